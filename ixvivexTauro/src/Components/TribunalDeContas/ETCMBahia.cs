/*
 * Drives the e-TCM portal of the Tribunal de Contas dos Municípios da Bahia as a scripted browser:
 * it logs in, lists the pending accounts reports, reads the document classifications of one report
 * and uploads a PDF under a chosen classification. All steps share one RequisicaoWeb, one
 * parameter collection, one HtmlDocument and the fields uri, html and inputViewState. Each call
 * therefore works on the page and view state left by the previous call. The calls must run in this
 * order: Autenticate, PrestacaoContasCollection, getClassificacaoDocumentos for a row index, then
 * Upload. Login progress and failures are reported through WebRequestChanged, and Autenticate
 * returns false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HtmlAgilityPack;
using _ixvivex.Web;
using System.Collections.Specialized;
using System.Threading.Tasks;

namespace _ixvivex.Tauro.Components.TribunalDeContas
{
    public class ETCMBahia
    {
        /// <summary>
        /// Eventos
        /// </summary>
        public delegate void WebRequestChangedEventHandler(object sender, WebRequestStatus webRequestStatus);
        /// <summary>
        /// Handlers run on whichever thread runs Autenticate or getPrestacaoContasCollection,
        /// including the task started by AutenticateAsync.
        /// </summary>
        public event WebRequestChangedEventHandler WebRequestChanged;

        #region Propriedades

        /// <summary>
        /// Endereço do e-TCM: a variável de ambiente GED_ETCM_URL ou, sem ela, o do tribunal.
        /// </summary>
        public static string Endereco { get; set; } = Funcoes.Configuracao("GED_ETCM_URL", "https://e.tcm.ba.gov.br/epp");

        public string User { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// jIdtForm and jIdtPrestacao hold generated component ids read from the listing page;
        /// getClassificacaoDocumentos builds its request keys from both, so the listing must have
        /// been loaded first.
        /// </summary>
        private string jIdtForm;
        private string jIdtPrestacao;
        /// <summary>
        /// Set to true only after a successful login and never reset, so a later failed Autenticate
        /// leaves an earlier success in place.
        /// </summary>
        private bool autenticated = false;
        public bool Autenticated
        {
            get { return autenticated; }
        }

        private List<PrestacaoContas> prestacaoContasCollection = new List<PrestacaoContas>();
        /// <summary>
        /// Prestações de Contas disponíveis para envio. Correspondem às declarações pendentes de envio.
        /// </summary>
        public List<PrestacaoContas> PrestacaoContasCollection
        {
            get
            {
                if (!this.autenticated)
                    throw new Exception("O usuário não está autenticado no e-TCM.");

                // getPrestacaoContasCollection fetches only while the list is empty, so after a
                // non-empty result every read returns the same list with no new request, while an
                // empty result is fetched again on each read.
                getPrestacaoContasCollection();

                return prestacaoContasCollection;
            }
        }

        #endregion

        #region Variáveis

        private RequisicaoWeb webRequest = new RequisicaoWeb();
        /// <summary>
        /// Shared by every request; NameValueCollection.Add appends to an existing key instead of
        /// replacing it, which is why each request clears it first.
        /// </summary>
        private NameValueCollection parameters = new NameValueCollection();
        private string contentType = string.Empty;
        private string html = string.Empty;
        private string inputViewState = string.Empty;
        /// <summary>
        /// Built by the field initializer at construction, so changing Endereco afterwards does not
        /// change this login address; Get and Post take uri by ref and can change it for later
        /// calls.
        /// </summary>
        private Uri uri = new Uri(Endereco + "/login.seam?loginComAssinatura=false");
        private HtmlDocument htmlDocument = new HtmlDocument();

        #endregion

        /// <summary>
        /// Cria uma instância de acesso à ferramenta do Tribunal de Contas dos Municípios da Bahia (e-TCM).
        /// </summary>
        /// <param name="user">Usuário para autenticação na web.</param>
        /// <param name="password">Senha para autenticação na web.</param>
        public ETCMBahia(string user, string password)
        {
            this.User = user;
            this.Password = password;
        }

        /// <summary>
        /// Autentica o usuário na web, de modo que seja possível ler as declarações pendentes.
        /// </summary>
        /// <returns></returns>
        public bool Autenticate()
        {
            try
            {
                // The login page is fetched first only to obtain the javax.faces.ViewState token,
                // which the form post must echo back.
                html = webRequest.Get(ref uri, ref contentType);

                htmlDocument.LoadHtml(html);

                if (WebRequestChanged != null) WebRequestChanged.Invoke(this, WebRequestStatus.Autenticating);

                // SelectNodes returns null when there is no input and First throws when no
                // ViewState input exists; either exception falls into the catch below and becomes
                // a status event.
                HtmlNode node = htmlDocument.DocumentNode.SelectNodes("//input").Where(i => i.GetAttributeValue("name", "") == "javax.faces.ViewState").First();
                this.inputViewState = node.GetAttributeValue("value", "");
                parameters.Clear();
                parameters.Add("javax.faces.ViewState", this.inputViewState);
                parameters.Add("login", "login");
                parameters.Add("login:username", this.User);
                parameters.Add("login:password", this.Password);
                parameters.Add("login:btnEntrar", "Entrar");
                parameters.Add("login:certificacaoToken", "Entrar");

                // The response is kept in html because getPrestacaoContasCollection parses the
                // post-login page from this field.
                html = webRequest.Post(ref uri, ref contentType, parameters);
                
                // An empty view state is only checked after the post, and together with an "Erro
                // inesperado" page it counts as a server failure, not a login failure.
                if (html.Contains("Erro inesperado") || string.IsNullOrEmpty(this.inputViewState))
                {
                    if (WebRequestChanged != null) WebRequestChanged.Invoke(this, WebRequestStatus.ServerRequestFailed);
                }
                else
                {
                    // Finding the text "logout" in the response is the sole test of a successful
                    // login.
                    if (html.Contains("logout"))
                    {
                        this.autenticated = true;

                        if (WebRequestChanged != null)
                            WebRequestChanged.Invoke(this, WebRequestStatus.Autenticated);

                        return true;
                    }
                    else
                    {
                        if (WebRequestChanged != null) WebRequestChanged.Invoke(this, WebRequestStatus.LoginFailed);
                    }
                }
            }
            catch (Exception e)
            {
                // The exception itself is dropped; a connectivity check alone decides between
                // LoginFailed and InternetConnectionFailed.
                if (Funcoes.ConexaoInternet.Conectado())
                {
                    if (WebRequestChanged != null) WebRequestChanged.Invoke(this, WebRequestStatus.LoginFailed);
                }
                else
                {
                    if (WebRequestChanged != null) WebRequestChanged.Invoke(this, WebRequestStatus.InternetConnectionFailed);
                }
            }

            // Every path other than a confirmed login reaches this false.
            return false;
        }

        /// <summary>
        /// Executa a autenticação do usuário na web, de forma assincrona.
        /// </summary>
        /// <returns></returns>
        public Task<bool> AutenticateAsync()
        {
            // The task is created cold and started at once; because Autenticate catches its own
            // request errors, a failed login completes the task with false.
            Task<bool> task = new Task<bool>(() =>
            {
                return this.Autenticate();
            });

            task.Start();

            return task;
        }

        /// <summary>
        /// Obtém as declarações pendentes de envio.
        /// </summary>
        public void getPrestacaoContasCollection()
        {
            // Does nothing, without throwing, when the list already has entries or the user is not
            // logged in.
            if (this.prestacaoContasCollection.Count == 0 && this.autenticated == true)
            {
                // Parses html as the last request left it, which must be the post-login page; any
                // other request in between would make this read the wrong page.
                htmlDocument.LoadHtml(html);

                HtmlNode form = htmlDocument.DocumentNode.SelectNodes("//form").First();
                // scid is the text between the first and second '=' of the first form's action;
                // for "home.seam?scid=7" it is "7", and an action without '=' throws
                // IndexOutOfRangeException.
                string scid = form.GetAttributeValue("action", "").Split('=')[1];

                uri = new Uri(Endereco + "/PrestacaoContas/listView.seam?scid=" + scid);

                // From here on, html holds the listing page, and the later AJAX posts act on the
                // view this page opened.
                html = webRequest.Get(ref uri, ref contentType);

                if (WebRequestChanged != null) WebRequestChanged.Invoke(this, WebRequestStatus.GetPrestacaoContas);

                htmlDocument.LoadHtml(html);

                form = htmlDocument.DocumentNode.SelectNodes("//form").First();
                // Saved for the "defaultTabPanel:" + jIdtForm key that getClassificacaoDocumentos
                // posts when switching tabs.
                this.jIdtForm = form.GetAttributeValue("id", null);

                // Takes the first form whose id contains the list name and has exactly four colon
                // parts; for "defaultTabPanel:prestacaoContasList:0:abc" the last part "abc" is
                // stored.
                form = htmlDocument.DocumentNode.SelectNodes("//form")
                    .Where(i => i.GetAttributeValue("id", "").Contains("defaultTabPanel:prestacaoContasList")
                                && i.GetAttributeValue("id", null).Split(':').Length == 4)
                        .First();

                this.jIdtPrestacao = form.GetAttributeValue("id", null).Split(':')[3];

                // The view state is refreshed from the listing page, and every later post sends
                // this value.
                HtmlNode node = htmlDocument.DocumentNode.SelectNodes("//input").Where(i => i.GetAttributeValue("name", "") == "javax.faces.ViewState").First();
                this.inputViewState = node.GetAttributeValue("value", "");

                string idFormPagination = "defaultTabPanel:j_idt337";

                // Whether this fixed form id is present decides between reading rows directly and
                // the paginated branch.
                HtmlNode formOfPagination = htmlDocument.DocumentNode.SelectNodes("//form").Where(i => i.GetAttributeValue("id", "").Contains(idFormPagination)).FirstOrDefault();

                if (formOfPagination == null)
                {
                    // Row cells are the spans with an empty style attribute, read four at a time
                    // as periodicidade, competencia, tipo and status, so their count must be a
                    // multiple of four.
                    HtmlNodeCollection spans = htmlDocument.DocumentNode.SelectNodes("//div[@id='defaultTabPanel']//span[@style='']");
                    if (spans != null)
                    {
                        int indice = 0;
                        for (int i = 0; i < spans.Count; i = i + 4)
                        {
                            string periodicidade = spans[i].InnerText;
                            string competencia = spans[i + 1].InnerText;
                            string tipo = spans[i + 2].InnerText;
                            string status = spans[i + 3].InnerText;

                            // Only rows whose status is exactly "Pendente" are kept.
                            if (status == "Pendente")
                            {
                                prestacaoContasCollection.Add(new PrestacaoContas()
                                {
                                    Periodicidade = periodicidade,
                                    Competencia = competencia,
                                    Tipo = tipo,
                                    Status = status,
                                    Indice = indice
                                });
                            }
                            // indice counts every row, not just pending ones; with rows "Enviado"
                            // then "Pendente", the pending one gets Indice 1, matching the row
                            // number used in the ids getClassificacaoDocumentos builds.
                            indice++;
                        }
                    }
                }
                else
                {
                    int number;
                    HtmlNode[] pages = formOfPagination.SelectNodes("//span").Where(i => i.GetAttributeValue("id", "").Contains(idFormPagination)).FirstOrDefault().SelectNodes("//span[@class='rf-insl-trc-cntr']").FirstOrDefault().SelectNodes("//span").Where(s => int.TryParse(s.InnerText, out number)).ToArray();
                    int endPage = Convert.ToInt32(pages[pages.Length - 1].InnerText);
                }
            }
        }

        /// <summary>
        /// Needs jIdtPrestacao, jIdtForm and inputViewState from the listing. It makes two AJAX
        /// posts, the first opening the given row for editing and the second switching to the
        /// "documentos" tab, then reads the classification options from the second response.
        /// </summary>
        public List<ClassificacaoDocumento> getClassificacaoDocumentos(int indexPrestacaoContas)
        {
            List<ClassificacaoDocumento> classificacoesDocumentos = new List<ClassificacaoDocumento>();

            try
            {
                parameters.Clear();

                parameters.Add("javax.faces.partial.ajax", "true");
                // For index 2 and jIdtPrestacao "abc", this id is
                // "defaultTabPanel:prestacaoContasList:2:abc:editPrestacaoContas"; the same id
                // serves as source, execute target and a form field.
                parameters.Add("javax.faces.source", "defaultTabPanel:prestacaoContasList:" + indexPrestacaoContas.ToString() + ":" + this.jIdtPrestacao + ":editPrestacaoContas");
                parameters.Add("javax.faces.partial.execute", "defaultTabPanel:prestacaoContasList:" + indexPrestacaoContas.ToString() + ":" + this.jIdtPrestacao + ":editPrestacaoContas");
                parameters.Add("javax.faces.partial.render", "defaultTabPanel");
                parameters.Add("defaultTabPanel:prestacaoContasList:" + indexPrestacaoContas.ToString() + ":" + this.jIdtPrestacao + ":editPrestacaoContas", "defaultTabPanel:prestacaoContasList:" + indexPrestacaoContas.ToString() + ":" + this.jIdtPrestacao + ":editPrestacaoContas");
                parameters.Add("defaultTabPanel:prestacaoContasList:" + indexPrestacaoContas.ToString() + ":" + this.jIdtPrestacao, "defaultTabPanel:prestacaoContasList:" + indexPrestacaoContas.ToString() + ":" + this.jIdtPrestacao);
                parameters.Add("javax.faces.ViewState", this.inputViewState);

                // The listing address without scid; Upload's first post goes to uri as this method
                // leaves it.
                uri = new Uri(Endereco + "/PrestacaoContas/listView.seam");

                html = webRequest.Post(ref uri, ref contentType, parameters);

                parameters.Clear();

                parameters.Add("defaultTabPanel:" + this.jIdtForm, "defaultTabPanel:" + this.jIdtForm);
                parameters.Add("javax.faces.ViewState", this.inputViewState);
                parameters.Add("javax.faces.source", "defaultTabPanel:form");
                parameters.Add("javax.faces.partial.event", "activateTab");
                parameters.Add("javax.faces.partial.execute", "defaultTabPanel:form defaultTabPanel:form");
                parameters.Add("newTabId", "documentos");
                parameters.Add("AJAX:EVENTS_COUNT", "1");
                parameters.Add("rfExt", "null");
                parameters.Add("javax.faces.partial.ajax", "true");

                html = webRequest.Post(ref uri, ref contentType, parameters);

                // Accented text is repaired before parsing so that the option labels come out with
                // proper letters.
                html = corrigirCaracteres(html);

                htmlDocument.LoadHtml(html);
                // Only the first select in the response is read; if none exists, SelectNodes or
                // First throws, and the catch turns that into the generic message.
                HtmlNode classificacao = htmlDocument.DocumentNode.SelectNodes("//select").First();

                if (classificacao != null)
                {
                    int j = 0;
                    foreach (HtmlNode n in classificacao.ChildNodes)
                    {
                        // Only text children starting with "(" become classifications:
                        // "(Obrigatório) Ata" becomes "Ata", while "(Opcional) Ata" stays
                        // unchanged because only "(Obrigatório)" is removed.
                        if (n.NodeType == HtmlNodeType.Text && !string.IsNullOrEmpty(n.InnerText) && n.InnerText.Substring(0, 1) == "(")
                        {
                            string c = n.InnerText.Replace("(Obrigatório)", "").Trim();
                            classificacoesDocumentos.Add(new ClassificacaoDocumento() { Classificacao = c, Indice = j });
                            // j counts only the kept entries, so Indice is the position among the
                            // classifications, and Upload sends it as the select's value.
                            j++;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The original exception and its message are discarded, so callers see only this
                // fixed text.
                throw new Exception("Não foi possível obter os itens da classificação.");
            }

            return classificacoesDocumentos;
        }

        //Correção de caracteres acentuados que não são exibidos corretamente no html
        private string corrigirCaracteres(string s)
        {
            // Each Replace scans the whole string for a fixed two-character sequence, in this
            // order; "ClassificaÃ§Ã£o" becomes "Classificação". Sequences not listed are left as
            // they are.
            s = s.Replace("Ã§", "ç");
            s = s.Replace("Ã£", "ã");
            s = s.Replace("Ã¡", "á");
            s = s.Replace("Ã\u00AD", "í");
            s = s.Replace("Ã©", "é");
            s = s.Replace("Ã³", "ó");
            s = s.Replace("Ãµ", "õ");
            s = s.Replace("Ãº", "ú");
            s = s.Replace("Ãª", "ê");
            s = s.Replace("Ã´", "ô");

            return s;
        }

        /// <summary>
        /// Efetua o uplod de um documento pdf e classifica o documento de acordo com o índice especificado..
        /// </summary>
        /// <param name="fileName">Caminho do arquivo pdf a ser carregado.</param>
        /// <param name="indexClassificacao">Índice da classificação do documento conforme os índices obtidos em Classificacao.</param>
        /// <returns></returns>
        public bool Upload(byte[] fileBytes, string fileName, int indexClassificacao)
        {
            // Stays false unless the upload response contains "Gravar".
            bool result = false;

            try
            {
                // The first step fires the classification select's change event. It posts to uri
                // as the previous request left it, normally the listing address set by
                // getClassificacaoDocumentos, so that method must run first.
                parameters.Clear();

                //seleciona o tipo de classificação do documento
                parameters.Add("defaultTabPanel:uploadForm", "defaultTabPanel:uploadForm");
                parameters.Add("defaultTabPanel:uploadForm:uploadClassificacaoDecoration:uploadClassificacao", indexClassificacao.ToString());
                parameters.Add("javax.faces.ViewState", this.inputViewState);
                parameters.Add("javax.faces.source", "defaultTabPanel:uploadForm:uploadClassificacaoDecoration:uploadClassificacao");
                parameters.Add("javax.faces.partial.event", "change");
                parameters.Add("javax.faces.partial.execute", "defaultTabPanel:uploadForm:uploadClassificacaoDecoration:uploadClassificacao @component");
                parameters.Add("javax.faces.partial.render", "@component");
                parameters.Add("javax.faces.behavior.event", "change");
                parameters.Add("org.richfaces.ajax.component", "defaultTabPanel:uploadForm:uploadClassificacaoDecoration:uploadClassificacao");
                parameters.Add("rfExt", "null");
                parameters.Add("AJAX:EVENTS_COUNT", "1");
                parameters.Add("javax.faces.partial.ajax", "true");

                html = webRequest.Post(ref uri, ref contentType, parameters);

                // A fixed value that is only passed along as the rf_fu_uid query parameter of the
                // upload address.
                string rf_fu_uid = "0.23244821187108755";

                //chamado antes de fazer o upload do arquivo
                uri = new Uri(Endereco + "/PrestacaoContas/listView.seam?rf_fu_uid=" + rf_fu_uid +
                    "&javax.faces.partial.ajax=true&javax.faces.source=defaultTabPanel:uploadForm:uploadArquivoModelo" +
                    "&javax.faces.partial.execute=defaultTabPanel:uploadForm:uploadArquivoModelo&org.richfaces.ajax.component=defaultTabPanel:uploadForm:uploadArquivoModelo&javax.faces.ViewState=" + this.inputViewState);

                // The binary post carries only the form name and view state besides the file
                // itself.
                parameters.Clear();

                parameters.Add("defaultTabPanel:uploadForm", "defaultTabPanel:uploadForm");
                parameters.Add("javax.faces.ViewState", this.inputViewState);

                // contentType is passed by ref, so PostBinary starts from "application/pdf" and
                // may overwrite it.
                contentType = "application/pdf";

                //executa o upload do arquivo
                html = webRequest.PostBinary(ref uri, ref contentType, fileBytes, fileName, "defaultTabPanel:uploadForm:uploadArquivoModelo", parameters);

                // An error page returns false at once, before the final submit is sent.
                if (html.IndexOf("Erro inesperado") >= 0)
                {
                    return false;
                }

                htmlDocument.LoadHtml(html);

                // If the submit button is missing, First throws, and the catch below rethrows only
                // the message.
                HtmlNode node = htmlDocument.DocumentNode.SelectNodes("//input")
                                    .Where(i => i.GetAttributeValue("id", "") == "defaultTabPanel:uploadForm:uploadModeloSubmitButton")
                                    .First();

                // The onclick code is split on ':' and the first piece containing "j_idt" is cut
                // at its first backslash; "x:j_idt12\'y" yields "j_idt12". If none is found, the
                // id stays empty and the key below ends in "uploadForm:".
                string[] javaScriptCode = node.GetAttributeValue("onclick", "").Split(':');
                string jIdtUpload = "";
                for (int i = 0; i < javaScriptCode.Length; i++)
                {
                    if (javaScriptCode[i].IndexOf("j_idt") >= 0)
                    {
                        jIdtUpload = javaScriptCode[i].Split('\\')[0];
                        break;
                    }
                }

                // Success is judged from the binary upload response; the response of the final
                // submit below is not checked.
                result = html.IndexOf("Gravar") >= 0;

                //envia os parâmetros concluindo o UPLOAD
                parameters.Clear();

                // The final submit repeats the classification index and sends fileName under the
                // upload component's id.
                parameters.Add("defaultTabPanel:uploadForm", "defaultTabPanel:uploadForm");
                parameters.Add("defaultTabPanel:uploadForm:uploadClassificacaoDecoration:uploadClassificacao", indexClassificacao.ToString());
                parameters.Add("javax.faces.ViewState", this.inputViewState);
                parameters.Add("javax.faces.source", "defaultTabPanel:uploadForm:uploadModeloSubmitButton");
                parameters.Add("javax.faces.partial.event", "click");
                parameters.Add("javax.faces.partial.execute", "defaultTabPanel:uploadForm:uploadModeloSubmitButton @component");
                parameters.Add("javax.faces.partial.render", "@component");
                parameters.Add("defaultTabPanel:uploadForm:" + jIdtUpload, fileName);
                parameters.Add("org.richfaces.ajax.component", "defaultTabPanel:uploadForm:uploadModeloSubmitButton");
                parameters.Add("defaultTabPanel:uploadForm:uploadModeloSubmitButton", "defaultTabPanel:uploadForm:uploadModeloSubmitButton");
                parameters.Add("rfExt", "null");
                parameters.Add("AJAX:EVENTS_COUNT", "1");
                parameters.Add("javax.faces.partial.ajax", "true");

                // uri is pointed back at the listing, since the binary upload left it on the
                // upload address with its query string.
                uri = new Uri(Endereco + "/PrestacaoContas/listView.seam");

                html = webRequest.Post(ref uri, ref contentType, parameters);
            }
            catch (Exception e)
            {
                // Only the message survives; the exception type and stack trace are lost.
                throw new Exception(e.Message);
            }

            return result;
        }

        /// <summary>
        /// Status das Requisições Web
        /// </summary>
        public enum WebRequestStatus
        {
            /// <summary>
            /// Recuperando Informações dos Tribunais
            /// </summary>
            Autenticating,

            /// <summary>
            /// Autenticado
            /// </summary>
            Autenticated,

            /// <summary>
            /// Falha de Login
            /// </summary>
            LoginFailed,

            /// <summary>
            /// Falha na Requisição
            /// </summary>
            ServerRequestFailed,

            /// <summary>
            /// Falha na Conexão com a Internet
            /// </summary>
            InternetConnectionFailed,

            /// <summary>
            /// Obtendo Prestações de Contas
            /// </summary>
            GetPrestacaoContas = 5,

            /// <summary>
            /// Selecionando Prestação de Contas para Envio
            /// </summary>
            SelectPrestacaoContas
        };
    }
}
