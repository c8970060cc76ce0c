namespace _ixvivex.Dados.Model
{
    /// <summary>
    /// Tipos de arquivo do DocGrid, com os nomes das extensões.
    /// </summary>
    public enum DocGridFileExtensions
    {
        pdf, doc, docx, jpg, jpeg, gif, png, bmp, ppt, pptx, xls, xlsx, outro
    }
}
