/*
 * Wraps an FTP library client to read files from one fixed remote folder. Connect must run first:
 * on its first call it creates the client in passive binary mode and relays its progress events
 * through BytesTransferred, and later calls only log in again. DownloadFile and FileInfo resolve
 * names against that folder, and FtpFile carries a file's name, existence and size.
 */
using EnterpriseDT.Net.Ftp;
using System;
using System.IO;
using System.Net.Sockets;

namespace _ixvivex.Tauro.Components
{
    public class FtpClient
    {
        public event BytesTransferredHandler BytesTransferred;
        /// <summary>
        /// Remote names are relative to this folder; for example, "setup.zip" is fetched from
        /// "/httpdocs/update/setup.zip".
        /// </summary>
        string dirFtp = "/httpdocs/update/";
        FTPClient ftp;

        /// <summary>
        /// Forwards the library's progress reports to subscribers, and drops them when there are
        /// none.
        /// </summary>
        void Ftp_BytesTransferred(object sender, BytesTransferredEventArgs e)
        {
            if (BytesTransferred != null){
                BytesTransferred(sender, e);
            }
        }

        public void Connect(string host, string usuario, string senha)
        {
            try
            {
                // The host is used only when the client is first created, so a later call with a
                // different host logs in to the first one.
                if (ftp == null)
                {
                    ftp = new FTPClient(host);
                    ftp.ConnectMode = FTPConnectMode.PASV;
                    ftp.TransferType = FTPTransferType.BINARY;

                    ftp.BytesTransferred += new BytesTransferredHandler(Ftp_BytesTransferred);
                }

                ftp.Login(usuario, senha);
            }
            catch (Exception)
            {
                // Any failure, including rejected credentials, is reported with this same message,
                // and the original exception is discarded.
                throw new Exception("Não foi possível a conexão com o servidor! Observe sua conexão com a Internet e tente novamente.");
            }
        }

        public void DownloadFile(string sourcePathFile, string targetPathFile)
        {
            // Connect must have run first, because ftp is null until then.
            if (ftp.IsConnected)
            {
                // The local target path comes first in this call and the remote path second.
                ftp.Get(targetPathFile, dirFtp + sourcePathFile);
            }
            else
            {
                throw new Exception("Não foi possível a conexão com o servidor! Observe sua conexão com a Internet e tente novamente.");
            }
        }

        public FtpFile FileInfo(string fileName)
        {
            string pathFile = dirFtp + fileName;

            FtpFile file = new FtpFile { Name = fileName, Exists = fileExists(pathFile) };
            // The server is asked for the size only when the file exists; an absent file reports
            // 0.
            file.Size = file.Exists ? ftp.Size(pathFile) : 0;

            return file;
        }

        private bool fileExists(string pathFile)
        {
            string[] files = null;

            // A refusal from the server (no such file) is treated as "file absent"; a network
            // error or timeout is passed to the caller.
            try
            {
                files = ftp.Dir(pathFile);
            }
            catch (IOException)
            {
                throw;
            }
            catch (SocketException)
            {
                throw;
            }
            catch (Exception)
            {                
            }

            // An empty listing is treated the same as a refused one: the file counts as absent.
            if (files == null || files.Length == 0)
                return false;

            return true;
        }
    }

    public class FtpFile
    {
        public string Name { get; set; }
        public bool Exists { get; set; }
        public long Size { get; set; }
    }
}
