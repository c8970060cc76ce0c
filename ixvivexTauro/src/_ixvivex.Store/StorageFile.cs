using System.IO;

namespace _ixvivex.Store
{
    /// <summary>
    /// Um arquivo do servidor de documentos: o id que o servidor lhe deu e o que se sabe dele.
    /// </summary>
    public class StorageFile
    {
        #region Propriedades

        /// <summary>
        /// Id do arquivo no servidor de documentos.
        /// </summary>
        public string FullFileId { get; set; }

        public string FileName { get; set; }

        public string Extension { get; set; }

        public long FileLength { get; set; }

        /// <summary>
        /// Arquivo local de onde veio o envio (só nos enviados por caminho).
        /// </summary>
        public FileInfo FileInfo { get; set; }

        /// <summary>
        /// Conteúdo baixado.
        /// </summary>
        public byte[] ByteArray { get; set; }

        /// <summary>
        /// Dado livre de quem usa o arquivo (o DocGrid guarda aqui o sequencial do registro).
        /// </summary>
        public object Tag { get; set; }

        #endregion
    }
}
