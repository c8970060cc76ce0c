namespace _ixvivex.PDF
{
    /// <summary>
    /// O que o visualizador mostra de um documento além das páginas.
    /// </summary>
    public class PdfViewerFile
    {
        public string FileName { get; set; }

        /// <summary>
        /// Caminho (pasta) do documento no GED.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Tamanho já formatado (ex.: "1,2 MB").
        /// </summary>
        public string FileSize { get; set; }
    }
}
