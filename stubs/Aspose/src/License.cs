// Substituto das licenças do Aspose.Pdf, Aspose.Words e Aspose.OCR. Sem chave: SetLicense lê o
// recurso (vazio neste projeto) e o componente continua sem licença, funcionando como na avaliação.
using System.IO;

namespace Aspose
{
    public abstract class LicencaAspose
    {
        public void SetLicense(Stream licenca)
        {
            licenca.CopyTo(Stream.Null);
        }
    }
}

namespace Aspose.Pdf
{
    public class License : LicencaAspose
    {
    }
}

namespace Aspose.Words
{
    public class License : LicencaAspose
    {
    }
}

namespace Aspose.OCR
{
    public class License : LicencaAspose
    {
    }
}
