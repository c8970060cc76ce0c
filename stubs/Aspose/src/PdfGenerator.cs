// Substituto do Aspose.Pdf.Generator: um documento de seções com parágrafos de imagem, salvo em PDF
// pelo PDFsharp. As imagens descem pela página, uma abaixo da outra, reduzidas (sem distorcer) para
// caber entre as margens; a que não cabe no que resta da página começa outra.
using System.Collections.Generic;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace Aspose.Pdf.Generator
{
    public class MarginInfo
    {
        public float Top { get; set; }
        public float Left { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }
    }

    public class PageSetup
    {
        public MarginInfo Margin { get; } = new MarginInfo();
    }

    /// <summary>
    /// Tamanho da página em pontos; o padrão é o A4.
    /// </summary>
    public class PageInfo
    {
        public float PageWidth { get; set; } = 595;
        public float PageHeight { get; set; } = 842;
    }

    public class ImageInfo
    {
        public Stream ImageStream { get; set; }
    }

    public abstract class Paragraph
    {
    }

    public class Image : Paragraph
    {
        public Image(Section section)
        {
        }

        public ImageInfo ImageInfo { get; } = new ImageInfo();
    }

    public class Section
    {
        public PageInfo PageInfo { get; } = new PageInfo();
        public List<Paragraph> Paragraphs { get; } = new List<Paragraph>();
    }

    public class Sections : List<Section>
    {
        public Section Add()
        {
            var section = new Section();
            Add(section);
            return section;
        }
    }

    public class Pdf
    {
        public PageSetup PageSetup { get; } = new PageSetup();
        public Sections Sections { get; } = new Sections();

        public void Save(Stream stream)
        {
            MarginInfo margem = PageSetup.Margin;
            var documento = new PdfDocument();

            foreach (Section secao in Sections)
            {
                PdfPage pagina = null;
                XGraphics grafico = null;
                double y = 0;

                // Every paragraph is cast to Image, so only image paragraphs can be saved, whereas
                // the Aspose generator also lays out text, tables and other paragraph types.
                foreach (Image imagem in secao.Paragraphs)
                {
                    imagem.ImageInfo.ImageStream.Position = 0;
                    XImage figura = XImage.FromStream(imagem.ImageInfo.ImageStream);
                    double largura = secao.PageInfo.PageWidth - margem.Left - margem.Right;
                    double altura = secao.PageInfo.PageHeight - margem.Top - margem.Bottom;
                    double escala = System.Math.Min(1, System.Math.Min(largura / figura.PixelWidth, altura / figura.PixelHeight));

                    if (pagina == null || y + figura.PixelHeight * escala > secao.PageInfo.PageHeight - margem.Bottom)
                    {
                        grafico?.Dispose();
                        pagina = documento.AddPage();
                        pagina.Width = XUnit.FromPoint(secao.PageInfo.PageWidth);
                        pagina.Height = XUnit.FromPoint(secao.PageInfo.PageHeight);
                        grafico = XGraphics.FromPdfPage(pagina);
                        y = margem.Top;
                    }

                    grafico.DrawImage(figura, margem.Left, y, figura.PixelWidth * escala, figura.PixelHeight * escala);
                    y += figura.PixelHeight * escala;
                }

                grafico?.Dispose();
            }

            documento.Save(stream, false);
        }
    }
}
