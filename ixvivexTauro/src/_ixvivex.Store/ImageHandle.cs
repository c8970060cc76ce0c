using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace _ixvivex.Store
{
    /// <summary>
    /// Uma imagem carregada de um fluxo, que pode ser reduzida e gravada em outro formato.
    /// </summary>
    public class ImageHandle
    {
        private Bitmap imagem;

        public ImageHandle(Stream stream)
        {
            imagem = new Bitmap(stream);
        }

        /// <summary>
        /// Reduz a imagem, sem distorcê-la, para que caiba em largura x altura; a que já cabe fica
        /// como está. Ex.: 1600x1200 em 800x800 vira 800x600.
        /// </summary>
        public void Resize(int largura, int altura)
        {
            double escala = Math.Min((double)largura / imagem.Width, (double)altura / imagem.Height);

            if (escala < 1)
            {
                var reduzida = new Bitmap(Math.Max(1, (int)(imagem.Width * escala)), Math.Max(1, (int)(imagem.Height * escala)));
                using (Graphics g = Graphics.FromImage(reduzida))
                {
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.DrawImage(imagem, 0, 0, reduzida.Width, reduzida.Height);
                }
                imagem.Dispose();
                imagem = reduzida;
            }
        }

        public void Save(Stream stream, ImageFormat formato)
        {
            imagem.Save(stream, formato);
        }
    }
}
