/*
 * Looks up where an IP address is located. It downloads an XML reply from a lookup service whose
 * address comes from configuration, loads the reply into a DataSet, and copies the fields of its
 * first row into an IpDetails object. With no address given, the service reports on the caller's
 * own IP. Any failure is swallowed, and the object is returned as filled so far.
 */
using System;
using System.Data;
using System.Net;
using System.IO;
using System.Xml;

namespace _ixvivex.Tauro
{
    public class IpLocalization
    {
        /// <summary>
        /// Retorna detalhes do IP climente
        /// </summary>
        /// <returns>Retorna Objeto</returns>
        public static IpDetails getIpDetails()
        {
            // Passing null makes the overload request the base address alone, with no IP appended.
            return getIpDetails(null);
        }

        /// <summary>
        /// Retorna detalhes de um endereço IP informado
        /// </summary>
        /// <param name="nuIP">IP válido ou Inválido</param>
        /// <returns>Retorna Objeto</returns>
        public static IpDetails getIpDetails(string nuIP)
        {
            IpDetails objIpDetails = new IpDetails();

            try
            {
                DataSet objDataSet = new DataSet();
                string strXML = string.Empty;

                using (WebClient objWebClient = new WebClient())
                {
                    if (string.IsNullOrEmpty(nuIP))
                    {
                        strXML = objWebClient.DownloadString(Funcoes.Configuracao("GED_IPAPI_URL", "http://ip-api.com/xml/"));
                    }
                    else
                    {
                        strXML = objWebClient.DownloadString(Funcoes.Configuracao("GED_IPAPI_URL", "http://ip-api.com/xml/") + nuIP);
                    }
                }

                // Only the first opening and the last closing query tags are renamed, which is the
                // outermost element. This way it no longer shares its name with the inner query
                // field that is read below as the IP.
                strXML = Funcoes.ReplaceFirstOccurence(strXML, "<query>", "<iplocalization>");
                strXML = Funcoes.ReplaceLastOccurence(strXML, "</query>", "</iplocalization>");

                XmlReaderSettings objSettings = new XmlReaderSettings();
                // DTDs in the reply are ignored, and with no resolver no external resources are
                // fetched while parsing.
                objSettings.DtdProcessing = DtdProcessing.Ignore;
                objSettings.XmlResolver = null;

                using (XmlReader objReader = XmlReader.Create(new StringReader(strXML), objSettings))
                {
                    objDataSet.ReadXml(objReader);
                }

                if (objDataSet.Tables.Count > 0)
                {
                    DataTable objDataTable = objDataSet.Tables[0];

                    // Fields are read only when a status column exists, there is at least one row,
                    // and its status is success; otherwise all properties stay null.
                    if (objDataTable.Columns.Contains("status") && objDataTable.Rows.Count >= 1 && objDataTable.Rows[0]["status"].ToString() == "success")
                    {
                        // A missing column throws here and is caught below, which leaves the
                        // earlier properties set and the later ones null.
                        objIpDetails.HostName = objDataTable.Rows[0]["as"].ToString();
                        objIpDetails.Organization = objDataTable.Rows[0]["org"].ToString();
                        objIpDetails.Country = objDataTable.Rows[0]["country"].ToString();
                        objIpDetails.State = objDataTable.Rows[0]["regionName"].ToString();
                        objIpDetails.City = objDataTable.Rows[0]["city"].ToString();
                        objIpDetails.Latitude = objDataTable.Rows[0]["lat"].ToString();
                        objIpDetails.Longitude = objDataTable.Rows[0]["lon"].ToString();
                        objIpDetails.IP = objDataTable.Rows[0]["query"].ToString();
                    }
                }
            }
            catch (Exception)
            {

            }

            // The result is never null. IP is assigned last, so a non-null IP means every field
            // was read.
            return objIpDetails;
        }
    }

    /// <summary>
    /// A plain holder for the lookup fields as text, latitude and longitude included, with no
    /// parsing or validation.
    /// </summary>
    public class IpDetails
    {
        private string ip;
        private string hostName;
        private string organization;
        private string country;
        private string state;
        private string city;
        private string latitude;
        private string longitude;

        public string IP
        {
            get { return ip; }
            set { ip = value; }
        }

        public string HostName
        {
            get { return hostName; }
            set { hostName = value; }
        }

        public string Organization
        {
            get { return organization; }
            set { organization = value; }
        }

        public string Country
        {
            get 
            { 
                // The value Brazil is returned as Brasil; any other value, null included, passes
                // through unchanged.
                if (country == "Brazil")
                {
                    return "Brasil";
                }

                return country; 
            }

            set { country = value; }
        }

        public string State
        {
            get { return state; }
            set { state = value; }
        }

        public string City
        {
            get { return city; }
            set { city = value; }
        }

        public string Latitude
        {
            get { return latitude; }
            set { latitude = value; }
        }

        public string Longitude
        {
            get { return longitude; }
            set { longitude = value; }
        }
    }
}
