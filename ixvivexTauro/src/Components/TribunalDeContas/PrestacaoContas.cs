namespace _ixvivex.Tauro.Components.TribunalDeContas
{
    /// <summary>
    /// Representa uma Declaração Pendente.
    /// </summary>
    public class PrestacaoContas
    {
        /// <summary>
        /// Nome da Declaração
        /// </summary>
        public string Periodicidade { get; set; }

        /// <summary>
        /// Período de Apuração
        /// </summary>
        public string Competencia { get; set; }

        /// <summary>
        /// Tipo da Declaração
        /// </summary>
        public string Tipo { get; set; }

        /// <summary>
        /// Status da Declaração
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Índice da Declaração
        /// </summary>
        public int Indice { get; set; }
    }
}
