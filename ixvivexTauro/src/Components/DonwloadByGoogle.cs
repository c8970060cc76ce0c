using System;
using System.IO;
using _ixvivex.Store;
using System.Data;
using System.ComponentModel;

namespace _ixvivex.Tauro.Components
{
    /// <summary>
    /// Classe responsável por realizar o download da última versão pelo serviço do google drive.
    /// </summary>
    public class DonwloadByGoogle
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
        /// Método que faz o download do arquivo pelo serviço do google drive.
        /// </summary>
        /// <param name="softwareName"></param>
        /// <param name="targetPath"></param>
        public void Download(string softwareName, string targetPath)  
        {
            started = false;

            try
            {
                AttachFile attachFile = new AttachFile("alririaUpdate");
                bool encontrado = false;

                DataTable files = attachFile.GetAllFiles("alririaUpdate");
                for (int i = 0; i < files.Rows.Count; i++)
                {
                    long totalFileBytes = 0; 

                    DataRow file = files.Rows[i];
                    if (file["title"].ToString().ToLower() == softwareName.ToLower() + ".zip")
                    {
                        encontrado = true;

                        // faz o download do zip da ultima versão
                        string fileId = file["fileId"].ToString();
                        StorageFile zipFile = attachFile.Download(fileId, new Action<long, long>((totalBytes, bytesDownloadedProgress) =>
                            {
                                totalFileBytes = totalBytes;
                                
                                if(bytesDownloadedProgress > 0 && !started)
                                {
                                    started = true;
                                    
                                    if (StartedBytesTransferred != null)
                                        StartedBytesTransferred(this, new EventArgs()); 
                                }
                            }));

                        // grava bytes no disco
                        if (zipFile.ByteArray != null && zipFile.ByteArray.Length == totalFileBytes)
                        {
                            File.WriteAllBytes(targetPath, zipFile.ByteArray);
                            RunEventDownloadFileCompleted();
                        }
                        else
                        {
                            RunEventDownloadFileCompleted(new Exception("Arquivo zip menor que o oficial."));
                        }
                        break;
                    }
                }

                if (!encontrado)
                    RunEventDownloadFileCompleted(new Exception("Arquivo " + softwareName.ToLower() + ".zip não encontrado."));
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
