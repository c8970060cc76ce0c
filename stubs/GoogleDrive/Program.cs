// Substituto do Google Drive em que o _ixvivex.Store.AttachFile do Tauro guarda os documentos de cada
// unidade (e de onde o DonwloadByGoogle baixa as atualizações): um depósito HTTP de arquivos, uma
// pasta por unidade (a que o AttachFile recebe).
//   PUT    /pasta/            cria a pasta (se não existir)
//   GET    /pasta/            lista os arquivos, uma linha "id<TAB>nome" por arquivo
//   POST   /pasta/?nome=x     grava o corpo como novo arquivo e responde o id
//   GET    /pasta/id          devolve o conteúdo, com o nome no cabeçalho X-Nome (codificado para URL)
//   DELETE /pasta/id          apaga o arquivo
// Pasta ou arquivo inexistente: 404.
//
// Configurações: variáveis de ambiente GED_GOOGLEDRIVE_PORT (5092) e GED_GOOGLEDRIVE_PASTA (pasta dos
// arquivos no disco; /tmp/ged-googledrive). No disco, pasta/unidade/nome: o id de um arquivo é o nome
// até o primeiro ponto. Um arquivo enviado fica como id.extensão, com o nome original em id.titulo;
// um arquivo posto direto na pasta é servido com o próprio nome.

using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace GED.Substitutos.GoogleDrive
{
    public static class Program
    {
        #region Configurações

        private static string raiz;

        private static string Configuracao(string nome, string padrao)
        {
            string valor = Environment.GetEnvironmentVariable(nome);
            return string.IsNullOrEmpty(valor) ? padrao : valor;
        }

        #endregion

        #region Início

        public static void Main(string[] args)
        {
            string porta = Configuracao("GED_GOOGLEDRIVE_PORT", "5092");
            raiz = Configuracao("GED_GOOGLEDRIVE_PASTA", "/tmp/ged-googledrive");
            Directory.CreateDirectory(raiz);

            var ouvinte = new HttpListener();
            ouvinte.Prefixes.Add("http://127.0.0.1:" + porta + "/");
            ouvinte.Start();
            Log("Substituto do Google Drive ouvindo em 127.0.0.1:" + porta + ", arquivos em " + raiz);

            while (true)
            {
                HttpListenerContext contexto = ouvinte.GetContext();

                try
                {
                    Responder(contexto.Request, contexto.Response);
                    contexto.Response.Close();
                }
                catch (Exception ex)
                {
                    Log("Erro: " + ex.Message);
                    contexto.Response.Abort();
                }
            }
        }

        #endregion

        #region Requisições

        private static void Responder(HttpListenerRequest pedido, HttpListenerResponse resposta)
        {
            string[] partes = pedido.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            string metodo = pedido.HttpMethod;
            int estado = 404;
            byte[] corpo = new byte[0];

            if (partes.Length <= 2 && partes.All(p => p.Length > 0 && !p.StartsWith(".") && p.IndexOfAny(new[] { '/', '\\' }) < 0))
            {
                string pasta = Path.Combine(raiz, partes[0]);
                string arquivo = partes.Length == 2 && Directory.Exists(pasta) ? Arquivos(pasta).FirstOrDefault(a => Id(a) == partes[1]) : null;

                if (partes.Length == 1 && metodo == "PUT")
                {
                    Directory.CreateDirectory(pasta);
                    estado = 200;
                }
                else if (partes.Length == 1 && metodo == "GET" && Directory.Exists(pasta))
                {
                    corpo = Encoding.UTF8.GetBytes(string.Concat(Arquivos(pasta).Select(a => Id(a) + "\t" + Titulo(a) + "\n")));
                    estado = 200;
                }
                else if (partes.Length == 1 && metodo == "POST" && Directory.Exists(pasta) && !string.IsNullOrEmpty(pedido.QueryString["nome"]))
                {
                    string id = Guid.NewGuid().ToString("N");
                    using (FileStream destino = File.Create(Path.Combine(pasta, id + Path.GetExtension(pedido.QueryString["nome"]))))
                    {
                        pedido.InputStream.CopyTo(destino);
                    }
                    File.WriteAllText(Path.Combine(pasta, id + ".titulo"), pedido.QueryString["nome"]);
                    corpo = Encoding.UTF8.GetBytes(id);
                    estado = 201;
                }
                else if (arquivo != null && metodo == "GET")
                {
                    resposta.AddHeader("X-Nome", Uri.EscapeDataString(Titulo(arquivo)));
                    corpo = File.ReadAllBytes(arquivo);
                    estado = 200;
                }
                else if (arquivo != null && metodo == "DELETE")
                {
                    File.Delete(arquivo);
                    File.Delete(Path.Combine(pasta, Id(arquivo) + ".titulo"));
                    estado = 204;
                }
            }

            Log(metodo + " " + pedido.Url.PathAndQuery + " -> " + estado);
            resposta.StatusCode = estado;
            if (estado != 204)
            {
                resposta.ContentLength64 = corpo.Length;
                resposta.OutputStream.Write(corpo, 0, corpo.Length);
            }
        }

        /// <summary>
        /// Os arquivos da pasta, sem os .titulo.
        /// </summary>
        private static string[] Arquivos(string pasta)
        {
            return Directory.GetFiles(pasta).Where(a => Path.GetExtension(a) != ".titulo").ToArray();
        }

        private static string Id(string arquivo)
        {
            return Path.GetFileName(arquivo).Split('.')[0];
        }

        private static string Titulo(string arquivo)
        {
            string titulo = Path.Combine(Path.GetDirectoryName(arquivo), Id(arquivo) + ".titulo");
            return File.Exists(titulo) ? File.ReadAllText(titulo) : Path.GetFileName(arquivo);
        }

        private static void Log(string mensagem)
        {
            Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + mensagem);
        }

        #endregion
    }
}
