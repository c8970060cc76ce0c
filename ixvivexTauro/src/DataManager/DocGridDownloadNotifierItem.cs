/*
 * Holds the state of one file download. Setting BytesDownloaded stores the new count and then
 * raises DownloadProgressChanged on the caller's thread, so a listener can read it against
 * TotalBytes.
 */
using System;
using _ixvivex.Dados.Model;

namespace _ixvivex.Tauro.DataManager
{
    /// <summary>
    /// Um download em andamento no DocGridDownloadNotifier; mudar BytesDownloaded avisa o
    /// progresso.
    /// </summary>
    public class DocGridDownloadNotifierItem
    {
        private long bytesDownloaded;

        public event EventHandler DownloadProgressChanged;

        public string FileId { get; set; }
        public string FileName { get; set; }
        public DocGridFileExtensions DocGridFileExtensions { get; set; }
        public long TotalBytes { get; set; }

        public long BytesDownloaded
        {
            get { return bytesDownloaded; }
            set
            {
                bytesDownloaded = value;
                // Raised on every set, even when the value is unchanged. Because the value is
                // stored first, handlers already see the new count.
                DownloadProgressChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
