using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;

namespace _ixvivex.Web
{
    /// <summary>
    /// Requisições HTTP de uma mesma sessão: os cookies recebidos voltam nas requisições seguintes.
    /// Cada método devolve o texto da resposta (também o de uma resposta de erro do servidor) e deixa
    /// em uri e contentType o endereço final (depois dos redirecionamentos) e o tipo da resposta.
    /// </summary>
    public class RequisicaoWeb
    {
        #region Atributos

        private readonly CookieContainer cookies = new CookieContainer();

        #endregion

        #region Requisições

        public string Get(ref Uri uri, ref string contentType)
        {
            return Enviar(ref uri, ref contentType, "GET", null, null);
        }

        /// <summary>
        /// Envia os parâmetros como formulário (application/x-www-form-urlencoded).
        /// </summary>
        public string Post(ref Uri uri, ref string contentType, NameValueCollection parameters)
        {
            StringBuilder corpo = new StringBuilder();
            foreach (string nome in parameters.AllKeys)
            {
                corpo.Append(corpo.Length > 0 ? "&" : "").Append(Uri.EscapeDataString(nome)).Append('=').Append(Uri.EscapeDataString(parameters[nome] ?? ""));
            }

            return Enviar(ref uri, ref contentType, "POST", "application/x-www-form-urlencoded", Encoding.UTF8.GetBytes(corpo.ToString()));
        }

        /// <summary>
        /// Envia um arquivo (do tipo contentType, no campo fieldName) e os parâmetros como
        /// multipart/form-data.
        /// </summary>
        public string PostBinary(ref Uri uri, ref string contentType, byte[] fileBytes, string fileName, string fieldName, NameValueCollection parameters)
        {
            string limite = "----GED" + Guid.NewGuid().ToString("N");
            MemoryStream corpo = new MemoryStream();
            Action<string> escrever = texto =>
            {
                byte[] bytes = Encoding.UTF8.GetBytes(texto);
                corpo.Write(bytes, 0, bytes.Length);
            };

            foreach (string nome in parameters.AllKeys)
            {
                escrever("--" + limite + "\r\nContent-Disposition: form-data; name=\"" + nome + "\"\r\n\r\n" + parameters[nome] + "\r\n");
            }

            escrever("--" + limite + "\r\nContent-Disposition: form-data; name=\"" + fieldName + "\"; filename=\"" + fileName + "\"\r\nContent-Type: " + contentType + "\r\n\r\n");
            corpo.Write(fileBytes, 0, fileBytes.Length);
            escrever("\r\n--" + limite + "--\r\n");

            return Enviar(ref uri, ref contentType, "POST", "multipart/form-data; boundary=" + limite, corpo.ToArray());
        }

        private string Enviar(ref Uri uri, ref string contentType, string metodo, string tipoCorpo, byte[] corpo)
        {
            HttpWebRequest requisicao = (HttpWebRequest)WebRequest.Create(uri);
            requisicao.Method = metodo;
            requisicao.CookieContainer = cookies;
            requisicao.AllowAutoRedirect = true;

            if (corpo != null)
            {
                requisicao.ContentType = tipoCorpo;
                requisicao.ContentLength = corpo.Length;
                using (Stream fluxo = requisicao.GetRequestStream())
                {
                    fluxo.Write(corpo, 0, corpo.Length);
                }
            }

            HttpWebResponse resposta;
            try
            {
                resposta = (HttpWebResponse)requisicao.GetResponse();
            }
            catch (WebException ex) when (ex.Response != null)
            {
                resposta = (HttpWebResponse)ex.Response;
            }

            using (resposta)
            using (MemoryStream conteudo = new MemoryStream())
            {
                resposta.GetResponseStream().CopyTo(conteudo);
                uri = resposta.ResponseUri;
                contentType = resposta.ContentType;

                return Codificacao(contentType).GetString(conteudo.ToArray());
            }
        }

        /// <summary>
        /// O charset do Content-Type; sem ele, ISO-8859-1 (o padrão do HTTP para texto).
        /// </summary>
        private static Encoding Codificacao(string tipo)
        {
            int i = (tipo ?? "").IndexOf("charset=", StringComparison.OrdinalIgnoreCase);
            return Encoding.GetEncoding(i < 0 ? "ISO-8859-1" : tipo.Substring(i + 8).Split(';')[0].Trim(' ', '"'));
        }

        #endregion
    }
}
