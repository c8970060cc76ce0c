/*
 * Fetches a single string from a web API endpoint, optionally through a proxy described in
 * Proxy.json beside the assembly. The constructor sets the base URL and the proxy file path, and
 * setting SqSistema rebuilds the URL with an s query parameter. S creates a new HttpClient per
 * call through GetHttpClient, blocks on the GET and strips double quotes from the body. Proxy
 * values are read by reflection, and each non-empty one is transformed by D.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using _ixvivex.Dados.Security;
using Newtonsoft.Json;
using _ixvivex.Tauro.Properties;
using _ixvivex.Tauro.Components.WebAPIConnection.Models;

namespace _ixvivex.Tauro.Components.WebAPIConnection.Service
{
    public class WebAPIConnectionService
    {
        private String url = "";
        private String proxyFile = "";
        private int sqSistema = 2;
        public int SqSistema
        {
            get
            {
                return sqSistema;
            }
            set
            {
                sqSistema = value;
                // Setting the property to 2 gives a URL ending in /sc?s=2. The constructor's URL
                // has no query, so the default 2 is sent only after this setter has run.
                this.url = Resources.WebApi + sufixUrl + "?s=" + sqSistema;
            }
        }
        private String sufixUrl = "/2fae32629d4ef4fc6341f1751b405e45/sc";

        public WebAPIConnectionService()
        {
            this.url = Resources.WebApi + this.sufixUrl;
            this.proxyFile = Funcoes.getPathByAssembly() + "Proxy.json";
        }

        public string S()
        {
            using (var client = GetHttpClient())
            {
                try
                {
                    // Waiting on Result wraps HTTP failures in an AggregateException, which is why
                    // the handler reads InnerException. Removing quotes turns a JSON string body
                    // "abc" into abc.
                    return (client.GetStringAsync(url).Result).Replace("\"", "");
                }
                catch (Exception ex)
                {
                    // A failure whose inner message mentions proxy is rethrown with a fixed
                    // proxy-authentication message. The form looks for the word proxy in that
                    // text.
                    if (ex.InnerException.Message.ToLower().IndexOf("proxy") >= 0)
                    {
                        throw new Exception("A Autenticação pelo Proxy é exigida.");
                    }
                    throw new Exception(ex.Message);
                }
            }
        }
        private HttpClient GetHttpClient()
        {

            if (FileProxyExists())
            {
                var proxy = ReadFileProxy();
                var host = String.IsNullOrEmpty(proxy.Port) ? proxy.Host : proxy.Host + ":" + proxy.Port;

                var httpClientHandler = new HttpClientHandler()
                {
                    Proxy = new WebProxy(host, false),
                    UseProxy = true,
                };
                if (!String.IsNullOrEmpty(proxy.UserName))
                {
                    var credential = new NetworkCredential(proxy.UserName, proxy.Password);
                    httpClientHandler.Proxy.Credentials = credential;
                }
                return new HttpClient(httpClientHandler);
            }
            return new HttpClient();
        }

        private bool FileProxyExists()
        {
            return File.Exists(this.proxyFile);
        }
        private Proxy ReadFileProxy()
        {
            var jsonStr = File.ReadAllText(this.proxyFile);
            var proxy = JsonConvert.DeserializeObject<Proxy>(jsonStr);
            foreach (PropertyInfo prop in proxy.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Every public property, including Host and Port, is replaced by its D result.
                // Empty strings are kept unchanged.
                if (!String.IsNullOrEmpty(prop.GetValue(proxy, null).ToString()))
                    prop.SetValue(proxy, D(prop.GetValue(proxy, null).ToString()), null);
            }

            return proxy;
        }

        private String D(String s)
        {
            // The key bytes are reversed and read as UTF-8 text before being passed to SC.D.
            Byte[] key = K.B();
            Array.Reverse(key);
            return new SC().D(s, Encoding.UTF8.GetString(key));
        }
    }
}
