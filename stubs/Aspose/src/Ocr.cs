// Substituto do motor de OCR do Aspose.OCR: reconhece o texto de uma imagem pelo Tesseract (idioma
// português).
using System;
using System.IO;

namespace Aspose.OCR
{
    public class OcrEngine
    {
        public string Recognize(Stream image)
        {
            string arquivo = Path.Combine(Path.GetTempPath(), "aspose-ocr-" + Guid.NewGuid().ToString("N"));

            try
            {
                using (FileStream destino = File.Create(arquivo))
                {
                    image.CopyTo(destino);
                }

                return Processo.Executar("tesseract", "\"" + arquivo + "\" stdout -l por");
            }
            finally
            {
                File.Delete(arquivo);
            }
        }
    }
}
