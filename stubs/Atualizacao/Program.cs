// Substituto de dois serviços HTTP externos:
//   o servidor de atualizações: GET /update/<arquivo> entrega o arquivo da pasta httpdocs/update/
//   (a mesma que o servidor FTP de atualizações serve), 404 se não existe;
//   o ip-api.com: GET /xml/ ou /xml/<ip> responde em XML a localização do IP informado (sem ele, o
//   de quem pergunta), procurado nas faixas de ipapi.conf; fora delas, status "fail".
//
// Configurações: variáveis de ambiente GED_ATUALIZACAO_PORT (5091), GED_ATUALIZACAO_PASTA
// (/tmp/ged-atualizacao) e GED_IPAPI_FAIXAS (ipapi.conf ao lado do programa).

using System;
using System.IO;
using System.Net;
using System.Security;
using System.Text;

namespace GED.Substitutos.Atualizacao
{
    public static class Program
    {
        #region Configurações

        private static string Configuracao(string nome, string padrao)
        {
            string valor = Environment.GetEnvironmentVariable(nome);
            return string.IsNullOrEmpty(valor) ? padrao : valor;
        }

        #endregion

        #region Início

        public static void Main(string[] args)
        {
            string porta = Configuracao("GED_ATUALIZACAO_PORT", "5091");
            string pasta = Path.Combine(Configuracao("GED_ATUALIZACAO_PASTA", "/tmp/ged-atualizacao"), "httpdocs", "update");
            string[] faixas = File.ReadAllLines(Configuracao("GED_IPAPI_FAIXAS", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ipapi.conf")));
            Directory.CreateDirectory(pasta);

            var ouvinte = new HttpListener();
            // Listens only on the loopback address, so only clients on this machine reach it,
            // unlike the public ip-api.com.
            ouvinte.Prefixes.Add("http://127.0.0.1:" + porta + "/");
            ouvinte.Start();
            Log("Substituto das atualizações e do ip-api.com ouvindo em 127.0.0.1:" + porta + ", arquivos em " + pasta);

            while (true)
            {
                HttpListenerContext contexto = ouvinte.GetContext();

                try
                {
                    Responder(contexto, pasta, faixas);
                }
                catch (Exception ex)
                {
                    Log("Erro: " + ex.Message);
                }
            }
        }

        #endregion

        #region Requisições

        private static void Responder(HttpListenerContext contexto, string pasta, string[] faixas)
        {
            HttpListenerRequest pedido = contexto.Request;
            HttpListenerResponse resposta = contexto.Response;
            string caminho = Uri.UnescapeDataString(pedido.Url.AbsolutePath);
            byte[] dados = new byte[0];
            resposta.StatusCode = 404;

            if (caminho.StartsWith("/update/") && File.Exists(Path.Combine(pasta, Path.GetFileName(caminho))))
            {
                dados = File.ReadAllBytes(Path.Combine(pasta, Path.GetFileName(caminho)));
                resposta.StatusCode = 200;
                resposta.ContentType = "application/octet-stream";
            }
            else if (caminho.StartsWith("/xml"))
            {
                string ip = caminho.Length > 5 ? caminho.Substring(5) : pedido.RemoteEndPoint.Address.ToString();
                dados = Encoding.UTF8.GetBytes(Localizar(ip, faixas));
                resposta.StatusCode = 200;
                resposta.ContentType = "text/xml; charset=utf-8";
            }

            Log(pedido.HttpMethod + " " + pedido.Url.PathAndQuery + " -> " + resposta.StatusCode);
            resposta.ContentLength64 = dados.Length;
            resposta.OutputStream.Write(dados, 0, dados.Length);
            resposta.Close();
        }

        #endregion

        #region ip-api.com

        /// <summary>
        /// A resposta XML do ip-api.com: a raiz &lt;query&gt; com status, os campos da localização e,
        /// por último, o IP consultado num &lt;query&gt; interno.
        /// </summary>
        private static string Localizar(string ip, string[] faixas)
        {
            // Only these fields are returned, whereas ip-api.com also sends others such as
            // countryCode, region, zip and timezone.
            string[] campos = { "country", "regionName", "city", "lat", "lon", "isp", "org", "as" };
            StringBuilder xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<query>\n");
            string[] achada = null;
            IPAddress endereco;

            if (!IPAddress.TryParse(ip, out endereco))
            {
                xml.Append("<status>fail</status>\n<message>invalid query</message>\n");
            }
            else
            {
                foreach (string linha in faixas)
                {
                    string[] partes = linha.Split('|');
                    // The location comes from the first line of the ranges file that is not a
                    // comment and matches, laid out as the range followed by the eight fields
                    // separated by |, instead of from ip-api.com's geolocation data.
                    if (!linha.StartsWith("#") && partes.Length == campos.Length + 1 && NaFaixa(endereco, partes[0]))
                    {
                        achada = partes;
                        break;
                    }
                }

                if (achada == null)
                {
                    // Any valid address not in the file is reported as a reserved range, whereas
                    // ip-api.com uses that message only for reserved addresses and answers other
                    // addresses from its own data.
                    xml.Append("<status>fail</status>\n<message>reserved range</message>\n");
                }
                else
                {
                    xml.Append("<status>success</status>\n");
                    for (int i = 0; i < campos.Length; i++)
                    {
                        xml.Append("<" + campos[i] + ">" + SecurityElement.Escape(achada[i + 1]) + "</" + campos[i] + ">\n");
                    }
                }
            }

            return xml.Append("<query>" + SecurityElement.Escape(ip) + "</query>\n</query>\n").ToString();
        }

        /// <summary>
        /// Se o endereço IPv4 está na faixa "a.b.c.d/n".
        /// </summary>
        private static bool NaFaixa(IPAddress endereco, string faixa)
        {
            string[] partes = faixa.Split('/');
            byte[] a = endereco.GetAddressBytes();
            byte[] b = IPAddress.Parse(partes[0]).GetAddressBytes();
            int bits = int.Parse(partes[1]);

            if (a.Length != b.Length)
            {
                return false;
            }
            for (int i = 0; i < a.Length && bits > 0; i++, bits -= 8)
            {
                int mascara = bits >= 8 ? 0xFF : (0xFF << (8 - bits)) & 0xFF;
                if ((a[i] & mascara) != (b[i] & mascara))
                {
                    return false;
                }
            }
            return true;
        }

        private static void Log(string mensagem)
        {
            Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + mensagem);
        }

        #endregion
    }
}
