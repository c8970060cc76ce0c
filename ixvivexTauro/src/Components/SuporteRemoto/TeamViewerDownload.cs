/*
 * Downloads one executable into the application's folder under a temporary name. Once the transfer
 * ends without error or cancellation, it moves the file to its final .exe name and closes with OK.
 * The WebClient field drives the flow: the constructor wires its progress and completion events,
 * OnShown starts the transfer, and the completion handler and the Cancelar button decide how the
 * dialog ends. With the control box hidden, those two handlers are the only ways the dialog
 * closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace _ixvivex.Tauro.Components.SuporteRemoto
{
    /// <summary>
    /// Baixa o programa de suporte remoto para a pasta do aplicativo (como .temp, renomeado para .exe
    /// no fim) mostrando o progresso. Fecha com OK quando o programa está pronto; Cancelar interrompe
    /// o download e fecha com Cancel. O endereço é a configuração GED_SUPORTE_URL.
    /// </summary>
    public class TeamViewerDownload : Form
    {
        #region Controles

        private Label lblMensagem;
        private ProgressBar pgbProgresso;
        private Button btnCancelar;
        private WebClient webClient = new WebClient();

        #endregion

        #region Atributos

        private const string Programa = "Suporte_alriRia_pt-idc3xkd39z.exe";
        /// <summary>
        /// This is the final path. The download writes to the same path with ".exe" replaced by
        /// ".temp", so an unfinished file never carries the final name.
        /// </summary>
        private string caminho = Funcoes.getPathByAssembly() + Programa;

        #endregion

        #region Construtor

        public TeamViewerDownload()
        {
            this.Text = "Suporte Remoto";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.ClientSize = new Size(380, 100);

            lblMensagem = new Label { Text = "Baixando o programa de suporte remoto...", Location = new Point(12, 10), Size = new Size(356, 32) };
            pgbProgresso = new ProgressBar { Location = new Point(12, 44), Size = new Size(356, 20) };
            btnCancelar = new Button { Text = "Cancelar", Location = new Point(288, 70), Size = new Size(80, 24) };
            btnCancelar.Click += btnCancelar_Click;
            this.Controls.AddRange(new Control[] { lblMensagem, pgbProgresso, btnCancelar });

            webClient.DownloadProgressChanged += (s, e) => pgbProgresso.Value = e.ProgressPercentage;
            webClient.DownloadFileCompleted += webClient_DownloadFileCompleted;
        }

        #endregion

        #region Eventos

        /// <summary>
        /// Starting the download here rather than in the constructor lets the window appear before
        /// the transfer begins. Progress and completion events are then raised on the UI thread
        /// that made this call.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            string url = Funcoes.Configuracao("GED_SUPORTE_URL", "http://127.0.0.1:5091/update/" + Programa);
            webClient.DownloadFileAsync(new Uri(url), caminho.Replace(".exe", ".temp"));
        }

        private void webClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                this.DialogResult = DialogResult.Cancel;
            }
            else if (e.Error != null)
            {
                // On error the dialog stays open and shows the message. The Cancelar button then
                // finds the client idle and closes with Cancel.
                lblMensagem.Text = "Não foi possível baixar o programa de suporte remoto: " + e.Error.Message;
            }
            else
            {
                File.Move(caminho.Replace(".exe", ".temp"), caminho);
                this.DialogResult = DialogResult.OK;
            }
        }

        private void btnCancelar_Click(object sender, EventArgs e)
        {
            // While a transfer is running, the click only requests cancellation. The dialog closes
            // later, when the completion handler sees Cancelled.
            if (webClient.IsBusy)
            {
                webClient.CancelAsync();
            }
            else
            {
                this.DialogResult = DialogResult.Cancel;
            }
        }

        #endregion
    }
}
