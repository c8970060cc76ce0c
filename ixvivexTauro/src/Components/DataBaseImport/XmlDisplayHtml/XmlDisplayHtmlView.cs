/*
 * Renders an XML-style preview of a table as coloured HTML in an embedded browser. DisplayHtml
 * fills an embedded HTML template with a skeleton whose values are [column] placeholders. A
 * background worker then reads the table's first database row and swaps each placeholder for the
 * encoded value, and bgw_RunWorkerCompleted writes the page. DisplayHtmlFromXml instead parses a
 * given XML string and writes its values at once, without the worker. Names and values pass
 * through htmlEncode so they can sit in markup and single-quoted attributes.
 */
using _ixvivex.Dados;
using _ixvivex.Funcoes.Controllers;
using _ixvivex.Tauro.Components.DataBaseImport.Tables.Models;
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows.Forms;


namespace _ixvivex.Tauro.Components.DataBaseImport.XmlDisplayHtml
{
    public partial class XmlDisplayHtmlView : UserControl
    {
        /// <summary>
        /// Set only by DisplayHtml, and read by the parameterless xmlToFormatHtml and by
        /// bgw_DoWork.
        /// </summary>
        Table tableItem;

        public XmlDisplayHtmlView()
        {
            InitializeComponent();
        }

        public void DisplayHtml(Table tableItem)
        {
            // A call made while the worker is still busy is dropped, and the previous preview
            // stays on screen. tableItem is read by the worker, so it is not replaced meanwhile.
            if (bgw.IsBusy)
            {
                return;
            }

            this.tableItem = tableItem;

            string html = getHtmlTemplate();
            // The template must contain the [source-code] marker; without it, the page is written
            // without the preview.
            html = html.Replace("[source-code]", xmlToFormatHtml());

            bgw.RunWorkerAsync(html);
        }

        public void DisplayHtmlFromXml(string xml)
        {
            string html = getHtmlTemplate();
            html = html.Replace("[source-code]", xmlToFormatHtml(xml));

            webBrowser.Navigate("about:blank");
            // Navigating to about:blank provides a document, whose content OpenNew and Write then
            // replace on the UI thread.
            webBrowser.Document.OpenNew(true);
            webBrowser.Document.Write(html);
            webBrowser.Refresh();
        }

        /// <summary>
        /// Column names come from the COLUMN_NAME rows of the schema XML. Each value is written as
        /// a placeholder [name] built from the encoded name, which bgw_DoWork rebuilds the same way
        /// to find it.
        /// </summary>
        string xmlToFormatHtml()
        {
            var texto = new StringBuilder();

            texto.Append(getHeaderXml());

            var dt = Funcoes.XmlToDataTable(tableItem.TableSchemaXml);
            var tableName = htmlEncode(tableItem.TableName);

            texto.Append("<br><span class='tag'>&lt;CONTABILIS&gt;</span><br>");
            texto.Append("&nbsp;&nbsp;<span class='tag'>&lt;" + tableName + "&gt;</span><br>");

            foreach (DataRow drRow in dt.Rows)
            {
                var columnName = htmlEncode(drRow["COLUMN_NAME"].ToString());
                texto.Append("<div class='line-code' id='div_" + columnName + "' >&nbsp;&nbsp;&nbsp;&nbsp;<span class='tag'>&lt;" + columnName + "&gt;</span><span class='value'>[" + columnName + "]</span>");
                texto.Append("<span class='tag'>&lt;/" + columnName + "&gt;</span></div>");
            }

            texto.Append("&nbsp;&nbsp;<span class='tag'>&lt;/" + tableName + "&gt;</span><br>");
            texto.Append("<span class='tag'>&lt;/CONTABILIS&gt;</span>");

            texto.Capacity = texto.Length;
            return texto.ToString();
        }

        /// <summary>
        /// Only the first table of the parsed DataSet is shown; when it has several rows, each
        /// row's columns are appended in turn under one table element.
        /// </summary>
        string xmlToFormatHtml(string xml)
        {
            var texto = new StringBuilder();

            texto.Append(getHeaderXml());

            var ds = new DataSet();
            // ReadXml throws on malformed text, and ds.Tables[0] throws when the XML yields no
            // table; neither case is caught here.
            ds.ReadXml(new StringReader(xml));

            var dt = ds.Tables[0];
            var tableName = htmlEncode(dt.TableName);

            texto.Append("<br><span class='tag'>&lt;CONTABILIS&gt;</span><br>");
            texto.Append("&nbsp;&nbsp;<span class='tag'>&lt;" + tableName + "&gt;</span><br>");

            foreach (DataRow dr in dt.Rows)
            {
                foreach (DataColumn col in dt.Columns)
                {
                    var columnName = htmlEncode(col.ColumnName);
                    texto.Append("<div class='line-code' id='div_" + columnName + "' >&nbsp;&nbsp;&nbsp;&nbsp;<span class='tag'>&lt;" + columnName + "&gt;</span><span class='value'>" + htmlEncode(dr[col].ToString()) + "</span>");
                    texto.Append("<span class='tag'>&lt;/" + columnName + "&gt;</span></div>");
                }
            }

            texto.Append("&nbsp;&nbsp;<span class='tag'>&lt;/" + tableName + "&gt;</span><br>");
            texto.Append("<span class='tag'>&lt;/CONTABILIS&gt;</span>");

            texto.Capacity = texto.Length;
            return texto.ToString();
        }

        string getHtmlTemplate()
        {
            Assembly asm;

            asm = Assembly.GetCallingAssembly();

            // The resource name must match the embedded Model.html exactly; if it is not found,
            // the stream is null and the StreamReader constructor throws.
            using (Stream stream = asm.GetManifestResourceStream("_ixvivex.Tauro.Components.DataBaseImport.XmlDisplayHtml.Html.Model.html"))
            using (StreamReader sr = new StreamReader(stream))
            {
                return sr.ReadToEnd();
            }
        }

        private static string htmlEncode(string value)
        {
            // A null result from WebUtility.HtmlEncode becomes an empty string. Apostrophes are
            // also encoded because results are placed in single-quoted attributes such as
            // id='div_...'.
            return (WebUtility.HtmlEncode(value) ?? string.Empty).Replace("'", "&#39;");
        }

        /// <summary>
        /// Builds the coloured XML declaration line shown at the top of both previews.
        /// </summary>
        string getHeaderXml()
        {
            var texto = new StringBuilder();

            texto.Append("<span class='tag'>&lt;?xml </span>");
            texto.Append("<span class='atn'>version</span>");
            texto.Append("<span class='pun'>=</span>");
            texto.Append("<span class='atv'>\"1.0\" </span>");
            texto.Append("<span class='atn'>encoding</span>");
            texto.Append("<span class='pun'>=</span>");
            texto.Append("<span class='atv'>\"iso-8859-1\" </span>");
            texto.Append("<span class='tag'>?&gt;</span>");

            texto.Capacity = texto.Length;
            return texto.ToString();
        }

        #region Eventos de Controle

        private void bgw_DoWork(object sender, DoWorkEventArgs e)
        {
            string html = e.Argument as string;

            //
            // Sql não deve ser filtrado pelo CNPJ e Ano, pois os mesmos exitem no XML do primeiro registro
            string sql = "";

            var aDados = new clsAcessoDados();
            aDados.ComandoSql = true;

            // Closing brackets are doubled so the name stays one bracket-quoted identifier, e.g.
            // a]b becomes [a]]b].
            var tableName = "[" + tableItem.TableName.Replace("]", "]]") + "]";

            // Only the first row is read; when the table is empty, no replacement happens and the
            // [column] placeholders stay visible.
            DataTable dt = aDados._ixvivexGetDataTable("select top 1 * from [alriRia_Contabilis].dbo." + tableName + " (nolock)" + sql);

            foreach (DataRow dr in dt.Rows)
            {
                foreach (DataColumn col in dt.Columns)
                {
                    // Example: a column NOME with value A&B turns every [NOME] into A&amp;B. The
                    // name is encoded here to match how xmlToFormatHtml wrote the placeholder.
                    html = html.Replace("[" + htmlEncode(col.ColumnName) + "]", htmlEncode(dr[col.ColumnName].ToString()));
                }
            }

            e.Result = html;
        }

        private void bgw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                string html = e.Result as string;
                webBrowser.Navigate("about:blank");
                webBrowser.Document.OpenNew(true);
                webBrowser.Document.Write(html);
                webBrowser.Refresh();
            }
            else
            {
                // Query errors go to Funcoes.TratarExcecao, and the browser keeps its previous
                // page.
                Funcoes.TratarExcecao(e.Error);
            }
        }

        private void webBrowser_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // The designer disables the browser's own shortcuts, so Ctrl+C and Ctrl+A are mapped
            // here to the document's Copy and SelectAll commands.
            if (e.KeyData == (Keys.Control | Keys.C))
            {
                webBrowser.Document.ExecCommand("Copy", false, null);
            }
            else if (e.KeyData == (Keys.Control | Keys.A))
            {
                webBrowser.Document.ExecCommand("SelectAll", false, null);
            }
        }

        #endregion
    }
}
