/*
 * Exercises three Tauro components: the remote-support program that TeamViewer.Show downloads and
 * starts, the TaskBarNotification window and its Click, and AccessToken generation and expiry. The
 * remote-support test first calls Substitutos.Apontar so the URL environment variables point at
 * the local HTTP substitute, then checks the real file system and /proc for the started process.
 * The other two tests work on in-memory objects, with the token's age measured on the clock from
 * Funcoes.DataHoraServidor.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using _ixvivex.Tauro;
using _ixvivex.Tauro.Components.SuporteRemoto;
using _ixvivex.Tauro.Security;
using Xunit;

namespace GED.Tests.Atualizacao
{
    /// <summary>
    /// Suporte remoto (baixado de stubs/Atualizacao e aberto), notificação na barra de tarefas e
    /// token de acesso.
    /// </summary>
    public class ComponentesTests
    {
        #region Suporte remoto

        [Fact]
        public void TeamViewerBaixaEAbreOSuporteRemoto()
        {
            Substitutos.Apontar();
            string programa = Funcoes.getPathByAssembly() + "Suporte_alriRia_pt-idc3xkd39z.exe";
            // Deleting first means the later File.Exists assertion proves a fresh download, not a
            // leftover from an earlier run.
            File.Delete(programa);
            // Se o download falhar, o diálogo fica aberto: fecha-o para o teste não travar.
            Timer limite = new Timer { Interval = 30000 };
            // This is a Windows Forms timer, so Tick runs on the message loop and can only fire
            // while TeamViewer.Show is pumping messages, for example inside the TeamViewerDownload
            // dialog.
            limite.Tick += (s, e) => Application.OpenForms.OfType<TeamViewerDownload>().ToList().ForEach(f => f.Close());
            limite.Start();

            try
            {
                TeamViewer.Show();

                Assert.True(File.Exists(programa));
                // The test expects no ".temp" file to remain beside the executable once Show
                // returns.
                Assert.False(File.Exists(programa.Replace(".exe", ".temp")));
                // O processo iniciado leva um instante para aparecer com a sua linha de comando.
                int processo = 0;
                // Polls up to 100 times with 100 ms between tries, about 10 s, stopping as soon as
                // a process id is found.
                for (int i = 0; i < 100 && processo == 0; i++, System.Threading.Thread.Sleep(100))
                {
                    // Scans every all-digit directory under /proc, one per Linux process, and
                    // reads its cmdline; the first one that contains the program path gives the
                    // id, otherwise 0. IOException is swallowed because a process can exit between
                    // listing and reading.
                    processo = Directory.GetDirectories("/proc").Select(Path.GetFileName).Where(p => p.All(char.IsDigit))
                        .FirstOrDefault(p => { try { return File.ReadAllText("/proc/" + p + "/cmdline").Contains(programa); } catch (IOException) { return false; } }) is string id ? int.Parse(id) : 0;
                }
                Assert.NotEqual(0, processo);
                // Kills the launched program so its window does not outlive the test.
                System.Diagnostics.Process.GetProcessById(processo).Kill();
            }
            finally
            {
                limite.Dispose();
                File.Delete(programa);
            }
        }

        #endregion

        #region Notificação

        [Fact]
        public void TaskBarNotificationMostraEFechaAoClicar()
        {
            TaskBarNotification notificacao = new TaskBarNotification("Atualização", "Nova versão disponível.");
            bool clicado = false;
            // Records true only when the sender is the notification itself, so the assertion also
            // checks which object raises Click.
            notificacao.Click += (s, e) => clicado = s == notificacao;

            notificacao.Show();
            // Assumes the window Show opened is the last form in Application.OpenForms.
            Form janela = Application.OpenForms.Cast<Form>().Last();
            Assert.True(janela.Visible);

            // Clique no corpo da janela: com quem trate o Click, ela se fecha.
            typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(janela, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 100, 60, 0) });

            // OnMouseClick is protected, so the click is delivered through reflection at a point
            // inside the window; the test expects it to raise Click and then dispose the window.
            Assert.True(clicado);
            Assert.True(janela.IsDisposed);
        }

        #endregion

        #region Token de acesso

        [Fact]
        public void AccessTokenValidaORecenteERecusaOVencido()
        {
            // The CNPJ has 14 digits and the CPF 11. The timestamp comes from the server clock,
            // because expiry is judged against that clock.
            Token token = new Token { NuCnpj = "11222333000181", NuCpfUsuario = "11111111111", SqSistema = 12, DataHoraServidor = Funcoes.DataHoraServidor().ToString() };

            string texto = AccessToken.Generate(token);

            Assert.True(AccessToken.StringIsValid(texto));
            Token lido = AccessToken.Deserialize(texto);
            Assert.Equal(token.NuCnpj, lido.NuCnpj);
            Assert.Equal(token.NuCpfUsuario, lido.NuCpfUsuario);
            Assert.Equal(12, lido.SqSistema);

            // Gerado há mais de 10 minutos (pela hora do servidor).
            token.DataHoraServidor = Funcoes.DataHoraServidor().AddMinutes(-11).ToString();
            // The same token object is reused, so DataHoraServidor is the only field that differs
            // from the first round.
            texto = AccessToken.Generate(token);

            Assert.False(AccessToken.StringIsValid(texto));
            // An expired token must both fail StringIsValid and make Deserialize throw a plain
            // Exception carrying this exact message.
            Assert.Equal("Token de autenticação inválido.", Assert.Throws<Exception>(() => AccessToken.Deserialize(texto)).Message);
        }

        #endregion
    }
}
