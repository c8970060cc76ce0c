using System;
using System.Text;

namespace _ixvivex.Dados.Security
{
    /// <summary>
    /// Chave compartilhada com o serviço web que fornece a cadeia de conexão. Os bytes são
    /// guardados de trás para frente: quem chama B() os inverte antes de usar a chave.
    /// </summary>
    public static class K
    {
        #region Atributos

        private const string Invertida = "DEG/oaxenoC-ipAbeW/xevivxi_";

        #endregion

        #region Métodos

        /// <summary>
        /// Bytes (ASCII) da chave invertida; cada chamada devolve uma cópia nova, que o chamador
        /// pode inverter sem alterar a próxima.
        /// </summary>
        public static byte[] B()
        {
            return Encoding.ASCII.GetBytes(Invertida);
        }

        #endregion
    }
}
