// Substituto do serviço web do fabricante que entrega a cadeia de conexão de cada sistema
// (Resources.WebApi do Tauro aponta para ele). Responde
//   GET /2fae32629d4ef4fc6341f1751b405e45/sc?s=N
// com a cadeia do sistema N cifrada por _ixvivex.Dados.Security.SC com a chave K (o mesmo código
// que o WebAPIConnectionForm usa para decifrar), como texto JSON ("..."). Sistema desconhecido:
// texto vazio (""), que o formulário trata como "Servidor não encontrado".
//
// Configurações: variável de ambiente GED_WEBAPI_PORT (5080); as cadeias vêm de sistemas.conf
// (linhas "número=cadeia") ao lado do programa, ou do arquivo em GED_WEBAPI_SISTEMAS.

using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using _ixvivex.Dados.Security;

namespace GED.Substitutos.WebApi
{
    public static class Program
    {
        #region Configurações

        private const string Caminho = "/2fae32629d4ef4fc6341f1751b405e45/sc";

        private static string Configuracao(string nome, string padrao)
        {
            string valor = Environment.GetEnvironmentVariable(nome);
            return string.IsNullOrEmpty(valor) ? padrao : valor;
        }

        /// <summary>
        /// Lê as linhas "número=cadeia" do arquivo; linhas vazias e as iniciadas por # são ignoradas.
        /// </summary>
        private static Dictionary<string, string> LerSistemas(string arquivo)
        {
            var sistemas = new Dictionary<string, string>();

            foreach (string linha in File.ReadAllLines(arquivo))
            {
                string texto = linha.Trim();
                int igual = texto.IndexOf('=');

                if (texto.Length == 0 || texto.StartsWith("#") || igual <= 0)
                {
                    continue;
                }

                sistemas[texto.Substring(0, igual).Trim()] = texto.Substring(igual + 1).Trim();
            }

            return sistemas;
        }

        #endregion

        #region Início

        public static void Main(string[] args)
        {
            string porta = Configuracao("GED_WEBAPI_PORT", "5080");
            string arquivo = Configuracao("GED_WEBAPI_SISTEMAS", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sistemas.conf"));
            Dictionary<string, string> sistemas = LerSistemas(arquivo);

            var ouvinte = new HttpListener();
            ouvinte.Prefixes.Add("http://127.0.0.1:" + porta + "/");
            ouvinte.Start();
            Log("Substituto do serviço web ouvindo em 127.0.0.1:" + porta + ", " + sistemas.Count + " sistema(s) de " + arquivo);

            while (true)
            {
                HttpListenerContext contexto = ouvinte.GetContext();

                try
                {
                    Responder(contexto, sistemas);
                }
                catch (Exception ex)
                {
                    Log("Erro: " + ex.Message);
                }
            }
        }

        #endregion

        #region Requisições

        private static void Responder(HttpListenerContext contexto, Dictionary<string, string> sistemas)
        {
            HttpListenerRequest pedido = contexto.Request;
            HttpListenerResponse resposta = contexto.Response;
            string corpo;

            if (pedido.HttpMethod == "GET" && pedido.Url.AbsolutePath.TrimEnd('/') == Caminho)
            {
                string sistema = pedido.QueryString["s"] ?? "";
                string cadeia;

                corpo = sistemas.TryGetValue(sistema, out cadeia) ? "\"" + Cifrar(cadeia) + "\"" : "\"\"";
                resposta.StatusCode = 200;
                resposta.ContentType = "application/json; charset=utf-8";
                Log("GET " + pedido.Url.PathAndQuery + " -> sistema " + sistema + (cadeia == null ? " desconhecido" : ""));
            }
            else
            {
                corpo = "";
                resposta.StatusCode = 404;
                Log(pedido.HttpMethod + " " + pedido.Url.PathAndQuery + " -> 404");
            }

            byte[] dados = Encoding.UTF8.GetBytes(corpo);
            resposta.ContentLength64 = dados.Length;
            resposta.OutputStream.Write(dados, 0, dados.Length);
            resposta.Close();
        }

        /// <summary>
        /// Cifra como o WebAPIConnectionForm decifra: SC com a chave de K, cujos bytes vêm invertidos.
        /// </summary>
        private static string Cifrar(string cadeia)
        {
            byte[] chave = K.B();
            Array.Reverse(chave);
            return new SC().E(cadeia, Encoding.ASCII.GetString(chave));
        }

        private static void Log(string mensagem)
        {
            Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + mensagem);
        }

        #endregion
    }
}
