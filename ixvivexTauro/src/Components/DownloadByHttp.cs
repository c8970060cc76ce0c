using System;
using System.Net;
using System.ComponentModel;

namespace _ixvivex.Tauro.Components
{
    /// <summary>
    /// Classe responsável por realizar o download da última versão atravez do HTTP
    /// </summary>
    public class DownloadByHttp
    {
        private bool started;

        /// <summary>
        /// Evento monitora o inicio do download, caso ocorra algum problema no download.
        /// </summary>
        public event EventHandler StartedBytesTransferred; 

        /// <summary>
        /// Evento verifica se o download foi realizado com sucesso
        /// </summary>
        public event AsyncCompletedEventHandler DownloadFileCompleted;  

        /// <summary>
        /// Método que faz o download da última versão atravez do protocolo HTTP
        /// </summary>
        /// <param name="server">Servidor</param>
        /// <param name="softwareName">Nome do sistema</param>
        /// <param name="targetPath">Caminho do arquivo temporario para fazer o downloado</param>
        public void Download(Up3AsyncServidor server, string softwareName, string targetPath)
        {
            try
            {
                // Plain concatenation, so DsUrl must end with its separator. For example, a DsUrl
                // ending in "/" and softwareName "Tauro" give a URL ending in "/tauro.zip". A null
                // softwareName also ends up in the catch.
                string url = server.DsUrl + softwareName.ToLower() + ".zip";

                WebClient webClient = new WebClient();

                started = true;
                if (StartedBytesTransferred != null)
                    StartedBytesTransferred(this, new EventArgs());

                // DownloadFile is synchronous and blocks the caller until the file is written.
                // Network, URI or IO failures go to the catch and are reported through
                // DownloadFileCompleted, not thrown.
                webClient.DownloadFile(new Uri(url), targetPath);

                // A null error with cancelled false tells subscribers the download succeeded.
                if (DownloadFileCompleted != null)
                    DownloadFileCompleted(this, new AsyncCompletedEventArgs(null, false, null));

                started = false;
            }
            catch (Exception ex)
            {
                RunEventDownloadFileCompleted(ex);
            }
        }

        /// <summary>
        /// Método que dispara o evento que informa se o download foi realizado com sucesso, caso contrario se existiu alguma falha no processo.
        /// </summary>
        /// <param name="exception"></param>
        private void RunEventDownloadFileCompleted(Exception exception = null)
        {
            if (DownloadFileCompleted != null)
            {
                if (exception != null)
                    DownloadFileCompleted(this, new AsyncCompletedEventArgs(exception, false, null));
                else
                    DownloadFileCompleted(this, new AsyncCompletedEventArgs(null, false, null));
            }
        }
    }
}
