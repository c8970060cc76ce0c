using System;
using System.Windows.Forms;
using System.Security;

namespace _ixvivex.Tauro.Components
{
    /// <summary>
    /// Classe utilizada para agregar dados de UF e CNPJ 
    /// </summary>
    public class UGSelectedEventArgs : EventArgs
    {
        /// <summary>
        /// UF
        /// </summary>
        public String SgUF { get; set; }
        /// <summary>
        /// CNPJ
        /// </summary>
        public String NuCnpj { get; set; }
        /// <summary>
        /// Nome da Empresa
        /// </summary>
        public String NmEmpresa { get; set; }
        /// <summary>
        /// Ano
        /// </summary>
        public String DtAno { get; set; }

        /// <summary>
        /// Construtor
        /// </summary>
        public UGSelectedEventArgs() { }
    }
}
