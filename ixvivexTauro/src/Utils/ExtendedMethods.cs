using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace _ixvivex.Tauro.Utils
{
    /// <summary>
    /// Métodos de extensão usados pelos componentes.
    /// </summary>
    public static class ExtendedMethods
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

        #region FileInfo

        /// <summary>
        /// Renomeia o arquivo na sua pasta. Os caminhos do código usam '\' (Windows): sob o Mono ele
        /// também separa as pastas, aqui e no novo nome.
        /// </summary>
        public static void Rename(this FileInfo arquivo, string novoNome)
        {
            char[] separadores = { '/', '\\' };
            string pasta = arquivo.FullName.Substring(0, arquivo.FullName.LastIndexOfAny(separadores) + 1);
            arquivo.MoveTo(pasta + novoNome.Substring(novoNome.LastIndexOfAny(separadores) + 1));
        }

        #endregion

        #region Bitmap

        /// <summary>
        /// Uma cópia da imagem no tamanho dado.
        /// </summary>
        public static Bitmap Resize(this Bitmap imagem, Size tamanho)
        {
            Bitmap resultado = new Bitmap(tamanho.Width, tamanho.Height);
            using (Graphics g = Graphics.FromImage(resultado))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(imagem, new Rectangle(Point.Empty, tamanho));
            }
            return resultado;
        }

        /// <summary>
        /// Uma cópia da imagem com o contorno do retângulo desenhado por cima.
        /// </summary>
        public static Bitmap DrawRectangle(this Bitmap imagem, Rectangle retangulo)
        {
            Bitmap resultado = new Bitmap(imagem);
            using (Graphics g = Graphics.FromImage(resultado))
            using (Pen caneta = new Pen(Color.White, 2f) { DashStyle = DashStyle.Dash })
            {
                g.DrawRectangle(caneta, retangulo);
            }
            return resultado;
        }

        /// <summary>
        /// A parte da imagem dentro do retângulo (limitado às bordas da imagem).
        /// </summary>
        public static Bitmap Crop(this Bitmap imagem, Rectangle retangulo)
        {
            retangulo.Intersect(new Rectangle(Point.Empty, imagem.Size));
            return imagem.Clone(retangulo, imagem.PixelFormat);
        }

        #endregion
    }
}
