using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Aspose.OCR;

namespace _ixvivex.PDF
{
    public class OCRPageEventArgs : EventArgs
    {
        public int Page { get; set; }

        public int TotalPages { get; set; }

        public string FileName { get; set; }
    }

    /// <summary>
    /// Lê as palavras de um documento, página a página, em segundo plano: PDF pelo texto da página
    /// (pdftotext) ou, se ela não tiver texto, pela imagem da página no OCR; imagens pelo OCR; .doc e
    /// .docx convertidos antes em PDF. Outros tipos não têm palavras.
    /// </summary>
    public class OCR
    {
        #region Eventos

        public delegate void OCRReadPageHandler(object sender, OCRPageEventArgs e);

        /// <summary>
        /// Disparado, na thread da leitura, a cada página lida.
        /// </summary>
        public event OCRReadPageHandler AfterOCRReadPageHandler;

        #endregion

        #region Campos

        private static readonly string[] imagens = { "jpg", "jpeg", "png", "bmp", "gif", "tif", "tiff" };
        private readonly FileInfo arquivo;
        private readonly byte[] conteudo;
        private readonly string extensao;
        private readonly HashSet<string> palavras = new HashSet<string>();
        private Task leitura;
        private volatile bool cancelada;

        #endregion

        #region Construtores

        public OCR(FileInfo fileInfo)
        {
            arquivo = fileInfo;
            FileName = fileInfo.Name;
            extensao = fileInfo.Extension;
        }

        public OCR(Stream stream, string fileName, string fileExtension)
        {
            var copia = new MemoryStream();
            stream.CopyTo(copia);
            conteudo = copia.ToArray();
            FileName = fileName;
            extensao = fileExtension;
        }

        #endregion

        #region Propriedades

        public string FileName { get; private set; }

        /// <summary>
        /// Páginas do documento (0 nos tipos que não são lidos); conhecido depois da primeira página lida.
        /// </summary>
        public int TotalPages { get; private set; }

        /// <summary>
        /// As palavras lidas (minúsculas, sem repetição, de 2 letras ou mais); espera a leitura
        /// terminar. Um documento que não pôde ser lido fica com as palavras lidas até a falha.
        /// </summary>
        public List<string> Words
        {
            get
            {
                leitura?.Wait();
                return palavras.ToList();
            }
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Começa a leitura em segundo plano.
        /// </summary>
        public void Read()
        {
            cancelada = false;
            leitura = Task.Run(() =>
            {
                try
                {
                    Ler();
                }
                catch (Exception)
                {
                    // Documento ilegível (corrompido, protegido): fica sem as palavras restantes.
                }
            });
        }

        /// <summary>
        /// Para a leitura depois da página atual.
        /// </summary>
        public void CancelRead()
        {
            cancelada = true;
        }

        private void Ler()
        {
            string tipo = extensao.TrimStart('.').ToLower();
            byte[] bytes = conteudo ?? File.ReadAllBytes(arquivo.FullName);

            if (imagens.Contains(tipo))
            {
                Adicionar(new OcrEngine().Recognize(new MemoryStream(bytes)));
                Pagina(1, 1);
            }
            else if (tipo == "pdf" || tipo == "doc" || tipo == "docx")
            {
                if (tipo != "pdf")
                {
                    var pdf = new MemoryStream();
                    new Aspose.Words.Document(new MemoryStream(bytes)).Save(pdf, Aspose.Words.SaveFormat.Pdf);
                    bytes = pdf.ToArray();
                }

                string temporario = Path.GetTempFileName();
                try
                {
                    File.WriteAllBytes(temporario, bytes);
                    int total = Poppler.Paginas(temporario);

                    for (int pagina = 1; pagina <= total && !cancelada; pagina++)
                    {
                        string texto = Poppler.Texto(temporario, pagina);
                        if (string.IsNullOrWhiteSpace(texto))
                        {
                            texto = new OcrEngine().Recognize(new MemoryStream(Poppler.Renderizar(temporario, 300, pagina)[0]));
                        }
                        Adicionar(texto);
                        Pagina(pagina, total);
                    }
                }
                finally
                {
                    File.Delete(temporario);
                }
            }
        }

        private void Adicionar(string texto)
        {
            foreach (Match palavra in Regex.Matches(texto, @"[\p{L}\p{N}]{2,}"))
            {
                palavras.Add(palavra.Value.ToLower(new CultureInfo("pt-BR")));
            }
        }

        private void Pagina(int pagina, int total)
        {
            TotalPages = total;
            AfterOCRReadPageHandler?.Invoke(this, new OCRPageEventArgs { Page = pagina, TotalPages = total, FileName = FileName });
        }

        #endregion
    }
}
