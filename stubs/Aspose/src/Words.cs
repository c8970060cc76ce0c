// Substituto do Aspose.Words.Document: abre um .doc/.docx de um fluxo e o salva em PDF pelo
// LibreOffice (libreoffice --headless --convert-to pdf); um PDF é salvo como veio.
using System;
using System.IO;

namespace Aspose.Words
{
    public enum SaveFormat
    {
        Pdf
    }

    public class Document
    {
        private readonly byte[] conteudo;

        public Document(Stream stream)
        {
            var copia = new MemoryStream();
            stream.CopyTo(copia);
            conteudo = copia.ToArray();
        }

        public void Save(Stream stream, SaveFormat saveFormat)
        {
            // Um PDF, que a biblioteca também lê, sai como entrou.
            if (conteudo.Length > 3 && System.Text.Encoding.ASCII.GetString(conteudo, 0, 4) == "%PDF")
            {
                stream.Write(conteudo, 0, conteudo.Length);
                return;
            }

            string pasta = Path.Combine(Path.GetTempPath(), "aspose-words-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pasta);

            try
            {
                // .docx é um zip (PK); o resto vai como .doc, que o LibreOffice reconhece pelo conteúdo.
                string origem = Path.Combine(pasta, conteudo.Length > 1 && conteudo[0] == 'P' && conteudo[1] == 'K' ? "documento.docx" : "documento.doc");
                File.WriteAllBytes(origem, conteudo);
                Processo.Executar("libreoffice", "-env:UserInstallation=file://" + pasta + "/perfil --headless --convert-to pdf --outdir \"" + pasta + "\" \"" + origem + "\"");

                string pdf = Path.Combine(pasta, "documento.pdf");
                if (!File.Exists(pdf))
                {
                    throw new InvalidOperationException("O documento não pôde ser convertido em PDF.");
                }

                byte[] bytes = File.ReadAllBytes(pdf);
                stream.Write(bytes, 0, bytes.Length);
            }
            finally
            {
                Directory.Delete(pasta, true);
            }
        }
    }
}
