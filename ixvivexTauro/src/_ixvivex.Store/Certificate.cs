using System.Security.Cryptography.X509Certificates;

namespace _ixvivex.Store
{
    /// <summary>
    /// Certificado digital (arquivo PFX e senha) que o DocGrid entrega ao AttachFile para assinar os PDFs enviados.
    /// </summary>
    public class Certificate
    {
        internal X509Certificate2 Certificado { get; private set; }

        public Certificate(byte[] certificado, string senha)
        {
            Certificado = new X509Certificate2(certificado, senha, X509KeyStorageFlags.Exportable);
        }
    }
}
