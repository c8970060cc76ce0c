namespace _ixvivex.Tauro.Components.TribunalDeContas
{
    /// <summary>
    /// Representa um Tipo de Classificação de Documento.
    /// </summary>
    public class ClassificacaoDocumento
    {
        /// <summary>
        /// Nome do Tipo de Classificação
        /// </summary>
        public string Classificacao { get; set; }

        /// <summary>
        /// Índice do Tipo de Classificação
        /// </summary>
        public int Indice { get; set; }
    }
}
