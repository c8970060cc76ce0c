using System.Globalization;
using System.Linq;
using System.Text;

namespace _ixvivex.Tauro.Utils
{
    /// <summary>
    /// Métodos de extensão usados pelos componentes.
    /// </summary>
    public static class Extensoes
    {
        #region String

        /// <summary>
        /// O texto com os caracteres em ordem inversa.
        /// </summary>
        public static string Reverse(this string texto)
        {
            char[] caracteres = texto.ToCharArray();
            System.Array.Reverse(caracteres);
            return new string(caracteres);
        }

        /// <summary>
        /// O texto sem acentos: "Licitação" dá "Licitacao".
        /// </summary>
        public static string NoAccents(this string texto)
        {
            string decomposto = texto.Normalize(NormalizationForm.FormD);
            return new string(decomposto.Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray()).Normalize(NormalizationForm.FormC);
        }

        #endregion
    }
}
