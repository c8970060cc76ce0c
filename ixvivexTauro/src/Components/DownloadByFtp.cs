using System;
using _ixvivex.Funcoes;
using System.IO;
using System.ComponentModel;
using EnterpriseDT.Net.Ftp;
using _ixvivex.Dados;

namespace _ixvivex.Tauro.Components
{
    /// <summary>
    /// Classe responsável por realizar o download da última versão atravez do FTP
    /// </summary>
    public class DownloadByFtp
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
        /// Método que faz o download da última versão atravez do protocolo FTP
        /// </summary>
        /// <param name="server">Servidor</param>
        /// <param name="softwareName">Nome do sistema</param>
        /// <param name="targetPath">Caminho do arquivo temporario para fazer o downloado</param>
        public void Download(Up3AsyncServidor server, string softwareName, string targetPath)
        {
            FTPClient ftp = null;

            try
            {
                string ftpDirectory = "/httpdocs/update/";
                
                clsCriptografia criptografia = new clsCriptografia()                ;
                ftp = new FTPClient(server.DsUrl);
                ftp.BytesTransferred += new BytesTransferredHandler(Ftp_BytesTransferred);
                ftp.Login(server.DsUsuario, criptografia._ixvivexDescriptografa(server.DsSenha));
                ftp.ConnectMode = FTPConnectMode.PASV;
                ftp.TransferType = FTPTransferType.BINARY;
                
                if (ftp.IsConnected)
                {
                    //faz o download do zip da ultima versão
                    string fileName = ftpDirectory + softwareName.ToLower() + ".zip";
                    long totalFileBytes = ftp.Size(fileName);
                    ftp.Get(targetPath, fileName);

                    started = false;

                    
                    FileInfo fileInfo = new FileInfo(targetPath);
                    if (fileInfo.Length == totalFileBytes)
                        RunEventDownloadFileCompleted();
                    else
                        RunEventDownloadFileCompleted(new Exception("Arquivo zip menor que o oficial."));
                }
            }
            catch (Exception ex)
            {
                RunEventDownloadFileCompleted(ex);
            }
            finally
            {
                // Encerra a sessão de controle no servidor em qualquer saída
                if (ftp != null && ftp.IsConnected)
                    ftp.Quit();
            }
        }

        private void Ftp_BytesTransferred(object sender, BytesTransferredEventArgs e)
        {
            if (e.ByteCount > 0 && !started)
            {
                started = true;
                if (StartedBytesTransferred != null)
                    StartedBytesTransferred(this, new EventArgs());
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
