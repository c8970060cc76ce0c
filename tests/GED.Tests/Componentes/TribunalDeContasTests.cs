/*
 * Sends files to the court's e-TCM portal, using the local substitute service on GED_ETCM_PORT. It
 * covers how the court user's password is stored, the login with its reported statuses, the
 * listing of pending filings and their document classes, the upload of a PDF, and the DocGrid menu
 * that saves the user and transmits the selected rows. It also covers a refused login and a portal
 * that is down. ETCMBahia.Endereco is static and shared, so a test that points it somewhere else
 * puts it back afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using _ixvivex.Store;
using _ixvivex.Tauro.Components;
using _ixvivex.Tauro.Components.ApplicationSettings;
using _ixvivex.Tauro.Components.TribunalDeContas;
using GED.Tests.Principal;
using GED.Tests.RegrasDeNegocio;
using Xunit;

namespace GED.Tests.Componentes
{
    /// <summary>
    /// O envio de arquivos ao e-TCM (Tribunal de Contas dos Municípios da Bahia), contra o substituto
    /// stubs/ETCM iniciado por stubs/iniciar.sh (usuário 11111111111, senha 123456, em usuarios.conf).
    /// </summary>
    public class TribunalDeContasTests
    {
        #region Auxiliares

        /// <summary>
        /// Port of the substitute portal, taken from GED_ETCM_PORT and defaulting to 5087.
        /// </summary>
        private static string Porta
        {
            get { return Environment.GetEnvironmentVariable("GED_ETCM_PORT") ?? "5087"; }
        }

        /// <summary>
        /// Sets the shared static address before building the portal, and records every status it
        /// reports so the test can check the sequence.
        /// </summary>
        private static ETCMBahia Portal(string senha, List<ETCMBahia.WebRequestStatus> situacoes)
        {
            ETCMBahia.Endereco = "http://127.0.0.1:" + Porta + "/epp";
            ETCMBahia portal = new ETCMBahia("11111111111", senha);
            portal.WebRequestChanged += (s, situacao) => situacoes.Add(situacao);
            return portal;
        }

        #endregion

        [Fact]
        public void UsuarioTribunalGuardaASenhaCifradaELeDeVolta()
        {
            string cnpj = BancoDeTeste.NovoCnpj();
            new UsuarioTribunal { NuCnpj = cnpj, NuCpfUsuario = "11111111111", NuCpfTribunal = "22222222222", DsSenha = "primeira" }.Salvar();
            // Saving a second time for the same CNPJ and user replaces the first record: reading
            // it back gives "segredo" and 33333333333.
            new UsuarioTribunal { NuCnpj = cnpj, NuCpfUsuario = "11111111111", NuCpfTribunal = "33333333333", DsSenha = "segredo" }.Salvar();

            object gravada = BancoDeTeste.Escalar("SELECT ds_senha FROM usuario_tribunal WHERE nu_cnpj = @nu_cnpj", "@nu_cnpj", cnpj);
            // The stored column must differ from the plain password, while the constructor at 291
            // hands back the plain value.
            Assert.NotEqual("segredo", gravada);

            UsuarioTribunal usuario = new UsuarioTribunal(cnpj, "11111111111");
            Assert.Equal("segredo", usuario.DsSenha);
            Assert.Equal("33333333333", usuario.NuCpfTribunal);

            // Sem cadastro: senha vazia e nenhum CPF do tribunal.
            UsuarioTribunal outro = new UsuarioTribunal(cnpj, "44444444444");
            Assert.Equal("", outro.DsSenha);
            Assert.Null(outro.NuCpfTribunal);
        }

        [Fact]
        public void TransmiteUmPdfAUmaPrestacaoPendente()
        {
            var situacoes = new List<ETCMBahia.WebRequestStatus>();
            ETCMBahia portal = Portal("123456", situacoes);

            Assert.True(portal.Autenticate());
            // A successful login reports exactly two statuses, Autenticating and then
            // Autenticated, with nothing else in between.
            Assert.Equal(new[] { ETCMBahia.WebRequestStatus.Autenticating, ETCMBahia.WebRequestStatus.Autenticated }, situacoes.ToArray());

            List<PrestacaoContas> pendentes = portal.PrestacaoContasCollection;
            Assert.NotEmpty(pendentes);
            Assert.All(pendentes, p => Assert.Equal("Pendente", p.Status));
            PrestacaoContas mensal = pendentes.First(p => p.Periodicidade == "Mensal");

            // As acentuações chegam corrigidas e o "(Obrigatório)" sai do nome.
            List<ClassificacaoDocumento> classificacoes = portal.getClassificacaoDocumentos(mensal.Indice);
            // The classes keep the portal's order, and the expected names show the fixed accents
            // and that "(Obrigatório)" is removed while "(Facultativo)" stays.
            Assert.Equal(new[] { "Balancete Mensal", "Folha de Pagamento", "(Facultativo) Relação de Contratos", "(Facultativo) Extratos Bancários" }, classificacoes.Select(c => c.Classificacao));
            // Each class's index is its position in the list, and this is what Upload takes.
            Assert.Equal(new[] { 0, 1, 2, 3 }, classificacoes.Select(c => c.Indice));

            string nome = "balancete-" + Guid.NewGuid().ToString("N") + ".pdf";
            byte[] pdf = Encoding.ASCII.GetBytes("%PDF-1.4\n%teste\n%%EOF\n");
            // Index 2 is "(Facultativo) Relação de Contratos", yet the file is stored under
            // "Relação de Contratos".
            Assert.True(portal.Upload(pdf, nome, classificacoes[2].Indice));

            string pasta = Environment.GetEnvironmentVariable("GED_ETCM_PASTA") ?? "/tmp/ged-etcm";
            // The substitute portal stores files as folder/CPF/competência/class/name, with the
            // competência's slashes turned into dashes, so MM/AAAA becomes MM-AAAA.
            string gravado = Path.Combine(pasta, "11111111111", mensal.Competencia.Replace('/', '-'), "Relação de Contratos", nome);
            Assert.Equal(pdf, File.ReadAllBytes(gravado));
        }

        [Fact]
        public void BotaoTribunalGravaOUsuarioETransmiteOsPdfsSelecionados()
        {
            // A fresh CNPJ on the shared RuntimeInfo keeps this test's DocGrid rows and court user
            // separate from other runs.
            RuntimeInfo.Instance.NuCnpj = BancoDeTeste.NovoCnpj();
            RuntimeInfo.Instance.NuCpf = "11111111111";
            string chave = Guid.NewGuid().ToString();
            string[] nomes = { "balancete-" + Guid.NewGuid().ToString("N") + ".pdf", "folha-" + Guid.NewGuid().ToString("N") + ".pdf" };
            foreach (string nome in nomes)
            {
                // Each PDF is uploaded to storage first, and its docgrid row points to it by
                // FullFileId plus ".pdf", all under the same key so one Keys value loads both.
                StorageFile enviado = new AttachFile(RuntimeInfo.Instance.NuCnpj).Upload(Encoding.ASCII.GetBytes("%PDF-1.4\n%" + nome + "\n%%EOF\n"), nome, ".pdf");
                BancoDeTeste.Executar("insert into docgrid (nu_cnpj, nm_arquivo, gd_arquivo, nu_bytes, nu_key, sq_sistema, sg_formulario) values (@c, @n, @g, 30, @k, 12, 'frmTeste')",
                    "@c", RuntimeInfo.Instance.NuCnpj, "@n", nome, "@g", enviado.FullFileId + ".pdf", "@k", chave);
            }

            using (Form form = new Form { Name = "frmTeste" })
            {
                // With RequestAsync off, setting Keys loads the rows at once, so the count at 349
                // can be checked right away.
                DocGrid docGrid = new DocGrid { SqSistema = 12, ParentFormName = "frmTeste", ParentForm = form, RequestAsync = false };
                form.Controls.Add(docGrid);
                form.Show();
                docGrid.Keys = new object[] { chave };
                Assert.Equal(2, docGrid.ItemsCollection.Count);
                Action<string> clicar = item => Tela.Campo<ToolStripMenuItem>(docGrid, item).PerformClick();

                // The handler is registered before the menu click, so it fills in and confirms the
                // court window as soon as that window opens.
                Tela.Quando<frmTribunal>(f =>
                {
                    Tela.Controle<TextBox>(f, "txtCpf").Text = "11111111111";
                    Tela.Controle<TextBox>(f, "txtSenha").Text = "123456";
                    Tela.Clicar(f, "btnOk");
                });
                clicar("usuárioToolStripMenuItem");
                // Confirming the window saves the court user, and reading it back gives the typed
                // password.
                Assert.Equal("123456", new UsuarioTribunal(RuntimeInfo.Instance.NuCnpj, "11111111111").DsSenha);

                foreach (var item in docGrid.ItemsCollection)
                {
                    item.Selected = true;
                }
                Tela.Quando<frmTribunal>(f =>
                {
                    Tela.Controle<ComboBox>(f, "cbbPrestacao").SelectedIndex = 0;
                    Tela.Controle<ComboBox>(f, "cbbClassificacao").SelectedIndex = 0;
                    Tela.Responder(DialogResult.OK);
                    Tela.Clicar(f, "btnOk");
                });
                clicar("transmitirArquivosToolStripMenuItem");
                string pasta = Environment.GetEnvironmentVariable("GED_ETCM_PASTA") ?? "/tmp/ged-etcm";
                // Each file must turn up exactly once anywhere under the portal's storage folder.
                Assert.All(nomes, nome => Assert.Single(Directory.GetFiles(pasta, nome, SearchOption.AllDirectories)));

                // Com a senha errada gravada, o tribunal recusa o login e nada é perguntado.
                new UsuarioTribunal { NuCnpj = RuntimeInfo.Instance.NuCnpj, NuCpfUsuario = "11111111111", NuCpfTribunal = "11111111111", DsSenha = "errada" }.Salvar();
                // Saves a wrong password, then expects a warning and no court window: the refused
                // login ends the transmission before any question is asked.
                Func<bool> avisou = Tela.Responder(DialogResult.OK);
                bool perguntou = false;
                Tela.Quando<frmTribunal>(f => { perguntou = true; f.Close(); });
                clicar("transmitirArquivosToolStripMenuItem");
                Assert.True(avisou());
                Assert.False(perguntou);
            }
        }

        [Fact]
        public void LoginRecusadoEPortalForaDoArSoAvisam()
        {
            var situacoes = new List<ETCMBahia.WebRequestStatus>();
            ETCMBahia portal = Portal("errada", situacoes);

            // A refused login returns false, reports LoginFailed last, and leaves the filing list
            // throwing an Exception.
            Assert.False(portal.Autenticate());
            Assert.Equal(ETCMBahia.WebRequestStatus.LoginFailed, situacoes.Last());
            Assert.Throws<Exception>(() => portal.PrestacaoContasCollection);

            // A segunda tentativa, com a senha corrigida, manda os campos uma vez só.
            portal.Password = "123456";
            Assert.True(portal.Autenticate());

            // Port 1 has no service, so the connection fails and the login ends in LoginFailed,
            // just like a refused password.
            ETCMBahia.Endereco = "http://127.0.0.1:1/epp";
            ETCMBahia foraDoAr = new ETCMBahia("11111111111", "123456");
            foraDoAr.WebRequestChanged += (s, situacao) => situacoes.Add(situacao);
            Assert.False(foraDoAr.Autenticate());
            Assert.Equal(ETCMBahia.WebRequestStatus.LoginFailed, situacoes.Last());
            // Puts the shared static address back for the tests that run after this one.
            ETCMBahia.Endereco = "http://127.0.0.1:" + Porta + "/epp";
        }
    }
}
