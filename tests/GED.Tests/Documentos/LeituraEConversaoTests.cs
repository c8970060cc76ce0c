/*
 * Tests reading words from documents with OCR and opening PDFs in DocGridFileView. The helpers
 * build inputs in memory: Imagem draws text into a JPEG, PdfDeImagens puts those images one per
 * Aspose section into a PDF without a text layer, and Docx zips three minimal OpenXML parts into a
 * .docx. The tests pass these to OCR as a stream or a FileInfo and to AddPdfDocument, then check
 * the lowercased words, the page events and the viewer's tab.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using _ixvivex.PDF;
using _ixvivex.Tauro.Forms;
using Aspose.Pdf.Generator;
using Xunit;

namespace GED.Tests.Documentos
{
    /// <summary>
    /// A leitura das palavras dos documentos (OCR, pelo Tesseract e o poppler-utils) e as conversões
    /// para PDF que o DocGrid faz ao abrir um documento (imagem pelo PDFsharp, .docx pelo LibreOffice).
    /// </summary>
    public class LeituraEConversaoTests
    {
        #region Auxiliares

        /// <summary>
        /// The text is drawn in a 48-point font on a white 900x200 bitmap, large enough for the OCR
        /// to read.
        /// </summary>
        private static MemoryStream Imagem(string texto)
        {
            var imagem = new MemoryStream();
            using (var bitmap = new Bitmap(900, 200))
            using (Graphics g = Graphics.FromImage(bitmap))
            using (var fonte = new Font(FontFamily.GenericSansSerif, 48))
            {
                g.Clear(Color.White);
                g.DrawString(texto, fonte, Brushes.Black, 20, 50);
                bitmap.Save(imagem, ImageFormat.Jpeg);
            }
            // Rewound so readers start from the first byte of the JPEG.
            imagem.Position = 0;
            return imagem;
        }

        /// <summary>
        /// PDF sem texto, uma página por imagem, como o DocGrid monta para abrir imagens.
        /// </summary>
        private static byte[] PdfDeImagens(params string[] textos)
        {
            // Each text gets its own section and image, which gives one page per text and no text
            // layer.
            Pdf pdf = new Pdf();
            foreach (string texto in textos)
            {
                Section secao = pdf.Sections.Add();
                Aspose.Pdf.Generator.Image imagem = new Aspose.Pdf.Generator.Image(secao);
                imagem.ImageInfo.ImageStream = Imagem(texto);
                secao.Paragraphs.Add(imagem);
            }
            var saida = new MemoryStream();
            pdf.Save(saida);
            return saida.ToArray();
        }

        /// <summary>
        /// Internal so other test classes can build a .docx too.
        /// </summary>
        internal static MemoryStream Docx(string texto)
        {
            var docx = new MemoryStream();
            // leaveOpen keeps the MemoryStream usable after the archive is disposed, and disposing
            // it is what completes the zip.
            using (var zip = new ZipArchive(docx, ZipArchiveMode.Create, true))
            {
                Action<string, string> parte = (nome, xml) =>
                {
                    // UTF8Encoding(false) writes the parts without a byte-order mark.
                    using (var escritor = new StreamWriter(zip.CreateEntry(nome).Open(), new UTF8Encoding(false)))
                    {
                        escritor.Write(xml);
                    }
                };
                parte("[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/word/document.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/></Types>");
                parte("_rels/.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"R1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"word/document.xml\"/></Relationships>");
                // The text goes into the XML unescaped, so it must not contain characters such as
                // < or &.
                parte("word/document.xml", "<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body><w:p><w:r><w:t>" + texto + "</w:t></w:r></w:p></w:body></w:document>");
            }
            // Rewound so the reader gets the archive from its start.
            docx.Position = 0;
            return docx;
        }

        #endregion

        [Fact]
        public void ImagemEPdfEscaneadoRendemSuasPalavrasPaginaAPagina()
        {
            // The words come back in lower case: "CONTRATO" gives "contrato".
            OCR imagem = new OCR(Imagem("CONTRATO PREFEITURA"), "contrato", ".jpg");
            imagem.Read();
            Assert.Contains("contrato", imagem.Words);
            Assert.Contains("prefeitura", imagem.Words);

            // Duas páginas sem texto: cada uma vai ao OCR. O DocGrid cancela na primeira.
            string pdf = Path.GetTempFileName() + ".pdf";
            File.WriteAllBytes(pdf, PdfDeImagens("LICITACAO", "EMPENHO"));
            var paginas = new List<OCRPageEventArgs>();
            OCR leitura = new OCR(new FileInfo(pdf));
            // Cancelling in the first page's handler stops the reading, so only one event arrives
            // and the second page is never read.
            leitura.AfterOCRReadPageHandler += (s, e) => { paginas.Add(e); ((OCR)s).CancelRead(); };
            leitura.Read();

            Assert.Contains("licitacao", leitura.Words);
            Assert.DoesNotContain("empenho", leitura.Words);
            Assert.Equal(1, paginas.Single().Page);
            Assert.Equal(2, paginas.Single().TotalPages);
            Assert.Equal(Path.GetFileName(pdf), paginas.Single().FileName);
            // TotalPages still counts both pages although only one was read.
            Assert.Equal(2, leitura.TotalPages);

            // O visualizador mostra as duas páginas, lendo o fluxo do início.
            var fluxo = new MemoryStream(File.ReadAllBytes(pdf));
            // The stream is left at its end to show that the viewer reads from the start anyway.
            fluxo.Position = fluxo.Length;
            using (DocGridFileView visualizador = new DocGridFileView())
            {
                visualizador.AddPdfDocument(fluxo, new PdfViewerFile { FileName = "licitacao.pdf", Path = "Raiz\\Contratos", FileSize = "10 KB" });
                TabPage aba = visualizador.Controls.OfType<TabControl>().Single().TabPages.Cast<TabPage>().Single();
                Assert.Equal("licitacao.pdf", aba.Text);
                // The label joins path, three spaces, size and the page count from the PDF.
                Assert.Equal("Raiz\\Contratos   10 KB, 2 página(s)", aba.Controls.OfType<Label>().Single().Text);
            }
            File.Delete(pdf);
        }

        [Fact]
        public void DocxViraPdfComSeuTexto()
        {
            // O OCR converte o .docx e lê o texto do PDF, sem passar pela imagem.
            OCR leitura = new OCR(Docx("Assembleia ordinaria"), "ata.docx", ".docx");
            leitura.Read();
            // Sorted because the order of Words is not checked here.
            Assert.Equal(new[] { "assembleia", "ordinaria" }, leitura.Words.OrderBy(p => p));
        }

        [Fact]
        public void PdfIlegivelFicaSemPalavrasENaoAbre()
        {
            byte[] lixo = Encoding.ASCII.GetBytes("isto não é um PDF");

            // O arquivo ainda é gravado, só sem palavras para a pesquisa.
            OCR leitura = new OCR(new MemoryStream(lixo), "quebrado.pdf", "pdf");
            // Read does not throw on bytes that are not a PDF; the file just has no words.
            leitura.Read();
            Assert.Empty(leitura.Words);

            using (DocGridFileView visualizador = new DocGridFileView())
            {
                // The viewer, unlike the OCR, throws on unreadable bytes.
                Assert.ThrowsAny<Exception>(() => visualizador.AddPdfDocument(new MemoryStream(lixo), new PdfViewerFile { FileName = "quebrado.pdf" }));
            }
        }
    }
}
