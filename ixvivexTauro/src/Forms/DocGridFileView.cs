using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using _ixvivex.PDF;

namespace _ixvivex.Tauro.Forms
{
    /// <summary>
    /// Visualizador dos documentos abertos no DocGrid: uma aba por documento, com as páginas do PDF
    /// (desenhadas pelo pdftoppm) uma abaixo da outra num painel com rolagem.
    /// </summary>
    public class DocGridFileView : Form
    {
        private const int dpi = 96;
        private const int margem = 10;
        private readonly TabControl tabDocumentos;

        public DocGridFileView()
        {
            Text = "Visualizar documento";
            Size = new Size(900, 700);
            StartPosition = FormStartPosition.CenterScreen;
            tabDocumentos = new TabControl { Dock = DockStyle.Fill, ShowToolTips = true };
            Controls.Add(tabDocumentos);
        }

        /// <summary>
        /// Abre o PDF do fluxo (lido do início) numa nova aba, que fica selecionada.
        /// </summary>
        public void AddPdfDocument(Stream stream, PdfViewerFile pdfViewerFile)
        {
            string temporario = Path.GetTempFileName();
            var paginas = new List<Image>();

            try
            {
                using (FileStream destino = File.Create(temporario))
                {
                    stream.Position = 0;
                    stream.CopyTo(destino);
                }

                foreach (byte[] pagina in Poppler.Renderizar(temporario, dpi))
                {
                    paginas.Add(Image.FromStream(new MemoryStream(pagina)));
                }
            }
            finally
            {
                File.Delete(temporario);
            }

            // O painel desenha as páginas ele mesmo (sob o Mono, um PictureBox grande num painel com
            // rolagem não mostra a imagem).
            var painel = new Panel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = Color.DimGray };
            painel.AutoScrollMinSize = new Size(paginas.Max(p => p.Width) + 2 * margem, paginas.Sum(p => p.Height + margem) + margem);
            painel.Paint += (sender, e) =>
            {
                int topo = margem;
                foreach (Image pagina in paginas)
                {
                    e.Graphics.DrawImage(pagina, margem + painel.AutoScrollPosition.X, topo + painel.AutoScrollPosition.Y, pagina.Width, pagina.Height);
                    topo += pagina.Height + margem;
                }
            };

            painel.Scroll += (sender, e) => painel.Invalidate();
            painel.MouseWheel += (sender, e) => painel.Invalidate();

            var aba = new TabPage(pdfViewerFile.FileName) { ToolTipText = pdfViewerFile.Path };
            aba.Controls.Add(painel);
            aba.Controls.Add(new Label { Dock = DockStyle.Top, Text = pdfViewerFile.Path + "   " + pdfViewerFile.FileSize + ", " + paginas.Count + " página(s)" });
            tabDocumentos.TabPages.Add(aba);
            tabDocumentos.SelectedTab = aba;
            Text = pdfViewerFile.FileName;
        }
    }
}
