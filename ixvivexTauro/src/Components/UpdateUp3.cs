/*
 * Downloads a new Up3 executable in the background and swaps it into the Up3 folder. An Up3.ver
 * marker file stops later runs from downloading it again. StartDownload starts the transfer, and
 * the completion handler wired in both constructors does the swap. The URL and folder come from
 * configuration, with built-in defaults.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Net;
using System.IO;
using _ixvivex.Tauro.Utils;

namespace _ixvivex.Tauro.Components
{
    public class UpdateUp3 : Component
    {
        private System.ComponentModel.IContainer components;

        private string urlDownload = Funcoes.Configuracao("GED_UP3_URL", @"http://updates.example/update/NewUp3.zip");
        /// <summary>
        /// Paths are built by plain string concatenation, so a configured folder needs a trailing
        /// backslash.
        /// </summary>
        private string up3Path = Funcoes.Configuracao("GED_UP3_PASTA", @"C:\alriRia\Up3\");

        private System.Net.WebClient webClient = new System.Net.WebClient();

        public UpdateUp3()
        {
            InitializeComponent();

            webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(WebClient_DownloadFileCompleted);
        }

        public UpdateUp3(System.ComponentModel.IContainer container)
        {
            container.Add(this);

            InitializeComponent();

            webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(WebClient_DownloadFileCompleted);
        }

        /// <summary>
        /// Evento responsável por extrair e substitui os arquivos baixados
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WebClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // No swap happens unless the download succeeded and an Up3.exe already exists. In that
            // case no marker is written, so the next StartDownload downloads again.
            if (e.Error == null && File.Exists(up3Path + "Up3.exe"))
            {
                try
                {
                    File.Delete(up3Path + "Up3.exe");
                    FileInfo newUp3File = new FileInfo(up3Path + "NewUp3.zip");
                    // The downloaded file becomes Up3.exe by rename only; nothing is extracted
                    // from it.
                    newUp3File.Rename("Up3.exe");

                    //Cria um arquivo dizendo que já foi atualizado
                    using (FileStream fs = File.Create(up3Path + "Up3.ver"))
                    {
                        Byte[] msg = new UTF8Encoding(true).GetBytes("Up3 update version.");
                        fs.Write(msg, 0, msg.Length);
                    }
                }
                catch (Exception ex)
                {
                    // A failure after the delete can leave the folder with no Up3.exe and no
                    // marker.
                    Funcoes.TratarExcecao(ex);
                }
            }
        }

        public void StartDownload()
        {
            // Only this marker decides whether to download; deleting Up3.ver forces a new update.
            if (!File.Exists(up3Path + "Up3.ver"))
                webClient.DownloadFileAsync(new Uri(urlDownload), up3Path + "NewUp3.zip");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
