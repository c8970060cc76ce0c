// Substituto do portal e-TCM do Tribunal de Contas dos Municípios da Bahia (ETCMBahia do Tauro
// aponta para ele por GED_ETCM_URL=http://127.0.0.1:5087/epp). Serve as páginas e respostas AJAX
// que o ETCMBahia pede: o login (/epp/login.seam), a lista das prestações de contas de cada usuário
// (/epp/PrestacaoContas/listView.seam), a aba de documentos com as classificações e o envio de PDFs,
// que ficam gravados em GED_ETCM_PASTA/<cpf>/<competência>/<classificação>/. Uma prestação fica
// "Enviada" quando todas as classificações obrigatórias têm documento.
//
// Configurações: GED_ETCM_PORT (5087), GED_ETCM_PASTA (/tmp/ged-etcm), os usuários em usuarios.conf
// (linhas "cpf=senha") ao lado do programa ou no arquivo em GED_ETCM_USUARIOS.

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace GED.Substitutos.ETCM
{
    /// <summary>
    /// Runs one HTTP loop on a single thread and keeps all state in static dictionaries: a Sessao
    /// per JSESSIONID cookie and a list of Prestacao per CPF, each created on first use and never
    /// removed. A visit goes through login, which sets Usuario and a random Scid, then the list
    /// page by GET with that scid, then AJAX POSTs. Those POSTs pick a row (Linha), open the
    /// documents tab and pick a classification (Classificacao). Next comes the multipart file,
    /// which LerCorpo holds in the session, and finally the Gravar confirmation, which writes the
    /// file to disk and records it. Every POST must carry the session's ViewState, and any
    /// exception is answered with a 500 page.
    /// </summary>
    public static class Program
    {
        #region Dados

        private class Prestacao
        {
            public string Periodicidade, Competencia, Tipo;
            /// <summary>
            /// Keyed by classification index and kept only in memory, so after a restart every
            /// prestação shows Pendente again although its files are still on disk, unlike the
            /// portal, which keeps what was sent.
            /// </summary>
            public Dictionary<int, List<string>> Documentos = new Dictionary<int, List<string>>();
        }

        private class Sessao
        {
            public string ViewState = Guid.NewGuid().ToString("N");
            public string Usuario;
            public int Scid;
            public int Linha = -1;
            public int Classificacao = -1;
            public string Arquivo;
            public byte[] Conteudo;
        }

        /// <summary>
        /// Classificações da aba de documentos, na ordem dos índices que o formulário de envio usa.
        /// </summary>
        private static readonly string[] Classificacoes = { "(Obrigatório) Balancete Mensal", "(Obrigatório) Folha de Pagamento", "(Facultativo) Relação de Contratos", "(Facultativo) Extratos Bancários" };

        private const string IdLinha = "j_idt90";
        private const string IdGravar = "j_idt412";

        /// <summary>
        /// Sessions here never expire and are never cleared, unlike the sessions of a servlet
        /// container behind a JSESSIONID cookie, which end after a period of inactivity.
        /// </summary>
        private static readonly Dictionary<string, Sessao> sessoes = new Dictionary<string, Sessao>();
        private static readonly Dictionary<string, List<Prestacao>> prestacoes = new Dictionary<string, List<Prestacao>>();
        private static Dictionary<string, string> usuarios;
        private static string pasta;
        private static readonly Random aleatorio = new Random();

        private static string Configuracao(string nome, string padrao)
        {
            string valor = Environment.GetEnvironmentVariable(nome);
            return string.IsNullOrEmpty(valor) ? padrao : valor;
        }

        /// <summary>
        /// As prestações do usuário: a anual do exercício anterior e as mensais do exercício atual
        /// até o mês corrente.
        /// </summary>
        private static List<Prestacao> PrestacoesDe(string cpf)
        {
            if (!prestacoes.ContainsKey(cpf))
            {
                int ano = DateTime.Today.Year;
                var lista = new List<Prestacao> { new Prestacao { Periodicidade = "Anual", Competencia = (ano - 1).ToString(), Tipo = "Prestação de Contas Anual" } };
                for (int mes = 1; mes <= DateTime.Today.Month; mes++)
                {
                    lista.Add(new Prestacao { Periodicidade = "Mensal", Competencia = mes.ToString("00") + "/" + ano, Tipo = "Prestação de Contas Mensal" });
                }
                prestacoes[cpf] = lista;
            }
            return prestacoes[cpf];
        }

        private static string Status(Prestacao p)
        {
            bool completa = Enumerable.Range(0, Classificacoes.Length).All(i => !Classificacoes[i].StartsWith("(Obrigatório)") || p.Documentos.ContainsKey(i));
            return completa ? "Enviada" : "Pendente";
        }

        #endregion

        #region Início

        public static void Main(string[] args)
        {
            string porta = Configuracao("GED_ETCM_PORT", "5087");
            pasta = Configuracao("GED_ETCM_PASTA", "/tmp/ged-etcm");
            usuarios = File.ReadAllLines(Configuracao("GED_ETCM_USUARIOS", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "usuarios.conf")))
                .Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#") && l.IndexOf('=') > 0)
                .ToDictionary(l => l.Substring(0, l.IndexOf('=')).Trim(), l => l.Substring(l.IndexOf('=') + 1).Trim());

            var ouvinte = new HttpListener();
            ouvinte.Prefixes.Add("http://127.0.0.1:" + porta + "/");
            ouvinte.Start();
            Console.WriteLine("Substituto do e-TCM ouvindo em 127.0.0.1:" + porta + ", " + usuarios.Count + " usuário(s), arquivos em " + pasta);

            while (true)
            {
                HttpListenerContext contexto = ouvinte.GetContext();
                try
                {
                    Responder(contexto);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Erro: " + ex);
                    Enviar(contexto.Response, 500, "text/html; charset=UTF-8", Pagina("Erro", "<h1>Erro inesperado</h1><p>" + WebUtility.HtmlEncode(ex.Message) + "</p>"));
                }
            }
        }

        #endregion

        #region Requisições

        private static void Responder(HttpListenerContext contexto)
        {
            HttpListenerRequest requisicao = contexto.Request;
            string caminho = requisicao.Url.AbsolutePath;
            Console.WriteLine(requisicao.HttpMethod + " " + requisicao.Url.PathAndQuery);

            Cookie cookie = requisicao.Cookies["JSESSIONID"];
            Sessao sessao;
            if (cookie == null || !sessoes.TryGetValue(cookie.Value, out sessao))
            {
                string id = Guid.NewGuid().ToString("N");
                sessao = sessoes[id] = new Sessao();
                contexto.Response.AppendHeader("Set-Cookie", "JSESSIONID=" + id + "; Path=/epp");
            }

            NameValueCollection campos = requisicao.HttpMethod == "POST" ? LerCorpo(requisicao, sessao) : new NameValueCollection();

            // Um formulário postado com outro ViewState que não o da sessão é recusado, como no JSF.
            if (requisicao.HttpMethod == "POST" && campos["javax.faces.ViewState"] != sessao.ViewState)
            {
                throw new InvalidOperationException("ViewState inválido ou expirado.");
            }

            if (caminho == "/epp/login.seam")
            {
                Login(contexto, sessao, campos);
            }
            else if (caminho == "/epp/PrestacaoContas/listView.seam" && sessao.Usuario != null)
            {
                if (requisicao.HttpMethod == "GET")
                {
                    if (requisicao.QueryString["scid"] != sessao.Scid.ToString())
                    {
                        throw new InvalidOperationException("Conversação inexistente.");
                    }
                    Enviar(contexto.Response, 200, "text/html; charset=UTF-8", Lista(sessao));
                }
                else
                {
                    Enviar(contexto.Response, 200, "text/xml", Ajax(sessao, campos, requisicao.QueryString["rf_fu_uid"] != null));
                }
            }
            else
            {
                // Any other path is answered with 404 and leaves the session logged in. This
                // includes the /epp/logout.seam and /epp/home.seam targets that the generated
                // pages link to, and a list page asked for before login.
                Enviar(contexto.Response, 404, "text/html; charset=UTF-8", Pagina("Página não encontrada", "<h1>Página não encontrada</h1>"));
            }
        }

        private static void Login(HttpListenerContext contexto, Sessao sessao, NameValueCollection campos)
        {
            string aviso = "";
            if (campos["login"] != null)
            {
                string senha;
                string cpf = campos["login:username"] ?? "";
                if (usuarios.TryGetValue(cpf, out senha) && senha == campos["login:password"])
                {
                    sessao.Usuario = cpf;
                    sessao.Scid = aleatorio.Next(1, 1000);
                    Enviar(contexto.Response, 200, "text/html; charset=UTF-8", Pagina("e-TCM",
                        "<form id=\"menu\" method=\"post\" action=\"/epp/home.seam?scid=" + sessao.Scid + "\">" +
                        "<a href=\"/epp/PrestacaoContas/listView.seam?scid=" + sessao.Scid + "\">Prestação de Contas</a> " +
                        "<a href=\"/epp/logout.seam\">Sair (logout)</a>" + ViewState(sessao) + "</form>" +
                        "<p>Bem-vindo, " + cpf + ".</p>"));
                    return;
                }
                aviso = "<p class=\"erro\">Usuário ou senha inválidos.</p>";
            }

            Enviar(contexto.Response, 200, "text/html; charset=UTF-8", Pagina("e-TCM - Entrar",
                "<form id=\"login\" method=\"post\" action=\"/epp/login.seam\">" + aviso +
                "<input type=\"hidden\" name=\"login\" value=\"login\" />" +
                "<label>CPF <input type=\"text\" name=\"login:username\" /></label> " +
                "<label>Senha <input type=\"password\" name=\"login:password\" /></label> " +
                "<input type=\"submit\" name=\"login:btnEntrar\" value=\"Entrar\" />" + ViewState(sessao) + "</form>"));
        }

        /// <summary>
        /// A lista das prestações: uma linha com quatro spans (periodicidade, competência, tipo e
        /// status) e um formulário de edição por prestação.
        /// </summary>
        private static string Lista(Sessao sessao)
        {
            var linhas = new StringBuilder();
            List<Prestacao> lista = PrestacoesDe(sessao.Usuario);
            for (int i = 0; i < lista.Count; i++)
            {
                Prestacao p = lista[i];
                linhas.Append("<tr><td><span style=\"\">" + p.Periodicidade + "</span></td><td><span style=\"\">" + p.Competencia + "</span></td>" +
                    "<td><span style=\"\">" + p.Tipo + "</span></td><td><span style=\"\">" + Status(p) + "</span></td>" +
                    "<td><form id=\"defaultTabPanel:prestacaoContasList:" + i + ":" + IdLinha + "\" method=\"post\" action=\"/epp/PrestacaoContas/listView.seam\">" +
                    "<input type=\"submit\" id=\"defaultTabPanel:prestacaoContasList:" + i + ":" + IdLinha + ":editPrestacaoContas\" value=\"Editar\" /></form></td></tr>");
            }

            return Pagina("e-TCM - Prestação de Contas",
                "<form id=\"form\" method=\"post\" action=\"/epp/PrestacaoContas/listView.seam\"><a href=\"/epp/logout.seam\">Sair (logout)</a></form>" +
                "<div id=\"defaultTabPanel\"><table>" + linhas + "</table></div>" + ViewState(sessao));
        }

        /// <summary>
        /// Os pedidos AJAX da lista (abrir a prestação, ativar a aba de documentos, escolher a
        /// classificação, enviar e gravar o arquivo), respondidos como partial-response do JSF.
        /// </summary>
        private static string Ajax(Sessao sessao, NameValueCollection campos, bool envioDeArquivo)
        {
            string origem = campos["javax.faces.source"] ?? "";
            List<Prestacao> lista = PrestacoesDe(sessao.Usuario);

            if (envioDeArquivo)
            {
                return Parcial("defaultTabPanel:uploadForm", FormularioEnvio(sessao));
            }
            if (origem.EndsWith(":editPrestacaoContas"))
            {
                sessao.Linha = int.Parse(origem.Split(':')[2]);
                sessao.Classificacao = -1;
                Prestacao p = lista[sessao.Linha];
                return Parcial("defaultTabPanel", "<h2>" + p.Tipo + " - " + p.Competencia + "</h2><p>Situação: " + Status(p) + "</p>");
            }

            Prestacao atual = sessao.Linha >= 0 ? lista[sessao.Linha] : null;
            if (atual == null)
            {
                throw new InvalidOperationException("Nenhuma prestação de contas selecionada.");
            }
            if (origem == "defaultTabPanel:form" && campos["newTabId"] == "documentos")
            {
                return Parcial("defaultTabPanel", AbaDocumentos(atual, sessao));
            }
            if (origem == "defaultTabPanel:uploadForm:uploadClassificacaoDecoration:uploadClassificacao")
            {
                sessao.Classificacao = int.Parse(campos["defaultTabPanel:uploadForm:uploadClassificacaoDecoration:uploadClassificacao"]);
                return Parcial("defaultTabPanel:uploadForm", FormularioEnvio(sessao));
            }
            if (origem == "defaultTabPanel:uploadForm:uploadModeloSubmitButton" && sessao.Arquivo != null && campos["defaultTabPanel:uploadForm:" + IdGravar] == sessao.Arquivo)
            {
                string nomeClassificacao = Classificacoes[sessao.Classificacao].Substring(Classificacoes[sessao.Classificacao].IndexOf(')') + 2);
                string destino = Path.Combine(pasta, sessao.Usuario, atual.Competencia.Replace('/', '-'), nomeClassificacao);
                Directory.CreateDirectory(destino);
                File.WriteAllBytes(Path.Combine(destino, Path.GetFileName(sessao.Arquivo.Replace('\\', '/'))), sessao.Conteudo);

                if (!atual.Documentos.ContainsKey(sessao.Classificacao))
                {
                    atual.Documentos[sessao.Classificacao] = new List<string>();
                }
                atual.Documentos[sessao.Classificacao].Add(sessao.Arquivo);
                sessao.Arquivo = null;
                sessao.Conteudo = null;
                return Parcial("defaultTabPanel", AbaDocumentos(atual, sessao));
            }

            throw new InvalidOperationException("Pedido não reconhecido: " + origem);
        }

        /// <summary>
        /// A aba de documentos: a lista das classificações (cada opção seguida do seu texto) e os
        /// documentos já enviados.
        /// </summary>
        private static string AbaDocumentos(Prestacao p, Sessao sessao)
        {
            var html = new StringBuilder("<select id=\"defaultTabPanel:uploadForm:uploadClassificacaoDecoration:uploadClassificacao\"><option value=\"\"/>Selecione");
            for (int i = 0; i < Classificacoes.Length; i++)
            {
                html.Append("<option value=\"" + i + "\"/>" + Classificacoes[i]);
            }
            html.Append("</select><ul>");
            foreach (var documentos in p.Documentos)
            {
                foreach (string arquivo in documentos.Value)
                {
                    html.Append("<li>" + WebUtility.HtmlEncode(arquivo) + " - " + Classificacoes[documentos.Key] + "</li>");
                }
            }
            return html.Append("</ul>").Append(FormularioEnvio(sessao)).ToString();
        }

        /// <summary>
        /// O formulário de envio: com um arquivo recebido, o seu nome e o botão Gravar, que o
        /// confirma.
        /// </summary>
        private static string FormularioEnvio(Sessao sessao)
        {
            string conteudo = "<input type=\"file\" id=\"defaultTabPanel:uploadForm:uploadArquivoModelo\" />";
            if (sessao.Arquivo != null)
            {
                conteudo = "<span>" + WebUtility.HtmlEncode(sessao.Arquivo) + "</span>" +
                    "<input type=\"submit\" id=\"defaultTabPanel:uploadForm:uploadModeloSubmitButton\" value=\"Gravar\" " +
                    "onclick=\"jsf.util.chain(this,event,'RichFaces.ajax(\\'defaultTabPanel:uploadForm:uploadModeloSubmitButton\\',event,{\\'parameters\\':{\\'defaultTabPanel:uploadForm:" + IdGravar + "\\':\\'" + WebUtility.HtmlEncode(sessao.Arquivo) + "\\'}})');return false;\" />";
            }
            return "<form id=\"defaultTabPanel:uploadForm\" method=\"post\" enctype=\"multipart/form-data\">" + conteudo + "</form>";
        }

        #endregion

        #region Formulários e respostas

        /// <summary>
        /// Os campos do formulário (urlencoded ou multipart); o arquivo de um multipart fica na
        /// sessão, aceito só quando é um PDF e há classificação escolhida (senão, erro).
        /// </summary>
        private static NameValueCollection LerCorpo(HttpListenerRequest requisicao, Sessao sessao)
        {
            byte[] corpo;
            using (var memoria = new MemoryStream())
            {
                requisicao.InputStream.CopyTo(memoria);
                corpo = memoria.ToArray();
            }

            var campos = new NameValueCollection();
            string tipo = requisicao.ContentType ?? "";
            Encoding latin1 = Encoding.GetEncoding("ISO-8859-1");

            if (!tipo.StartsWith("multipart/form-data"))
            {
                foreach (string par in Encoding.UTF8.GetString(corpo).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] partes = par.Split(new[] { '=' }, 2);
                    campos.Add(Decodificar(partes[0]), partes.Length > 1 ? Decodificar(partes[1]) : "");
                }
                return campos;
            }

            string limite = "--" + tipo.Substring(tipo.IndexOf("boundary=") + 9).Trim('"');
            foreach (string parte in latin1.GetString(corpo).Split(new[] { limite }, StringSplitOptions.None))
            {
                int fim = parte.IndexOf("\r\n\r\n");
                if (fim < 0)
                {
                    continue;
                }
                string cabecalho = parte.Substring(0, fim);
                string valor = parte.Substring(fim + 4, parte.Length - fim - 6);
                string nome = Atributo(cabecalho, "name");
                string arquivo = Atributo(cabecalho, "filename");

                if (arquivo == null)
                {
                    campos.Add(nome, Encoding.UTF8.GetString(latin1.GetBytes(valor)));
                }
                else
                {
                    if (sessao.Classificacao < 0 || !valor.StartsWith("%PDF"))
                    {
                        throw new InvalidOperationException("O arquivo deve ser um PDF com a classificação escolhida.");
                    }
                    sessao.Conteudo = latin1.GetBytes(valor);
                    sessao.Arquivo = Encoding.UTF8.GetString(latin1.GetBytes(arquivo));
                }
            }
            return campos;
        }

        private static string Decodificar(string texto)
        {
            return Uri.UnescapeDataString(texto.Replace('+', ' '));
        }

        private static string Atributo(string cabecalho, string nome)
        {
            int i = cabecalho.IndexOf("; " + nome + "=\"");
            return i < 0 ? null : cabecalho.Substring(i + nome.Length + 4, cabecalho.IndexOf('"', i + nome.Length + 4) - i - nome.Length - 4);
        }

        private static string ViewState(Sessao sessao)
        {
            return "<input type=\"hidden\" name=\"javax.faces.ViewState\" value=\"" + sessao.ViewState + "\" />";
        }

        private static string Pagina(string titulo, string corpo)
        {
            return "<!DOCTYPE html><html><head><meta charset=\"UTF-8\" /><title>" + titulo + "</title></head><body>" + corpo + "</body></html>";
        }

        /// <summary>
        /// Uma partial-response do JSF; vai como text/xml sem charset, em UTF-8.
        /// </summary>
        private static string Parcial(string id, string html)
        {
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?><partial-response><changes><update id=\"" + id + "\"><![CDATA[<div id=\"" + id + "\">" + html + "</div>]]></update></changes></partial-response>";
        }

        private static void Enviar(HttpListenerResponse resposta, int status, string tipo, string texto)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(texto);
            resposta.StatusCode = status;
            resposta.ContentType = tipo;
            resposta.ContentLength64 = bytes.Length;
            resposta.OutputStream.Write(bytes, 0, bytes.Length);
            resposta.OutputStream.Close();
        }

        #endregion
    }
}
