/*
 * Stores documents through AttachFile on the substitute Drive service whose address is in
 * GED_GOOGLEDRIVE_URL. It covers upload, listing, download with progress, asynchronous download,
 * deletion, shrinking images that are too large, signing PDFs with the unit's certificate, and a
 * constructor that fails when the service is down. Each test builds its files in a temporary
 * folder of its own and saves them under a random unit name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using _ixvivex.Store;
using GED.Tests.Principal;
using Xunit;

namespace GED.Tests.Documentos
{
    /// <summary>
    /// Os documentos guardados pelo AttachFile no substituto do Google Drive (stubs/GoogleDrive,
    /// iniciado por stubs/iniciar.sh; endereço em GED_GOOGLEDRIVE_URL).
    /// </summary>
    public class ArmazenamentoTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own temporary folder,
        /// which Dispose deletes along with its contents.
        /// </summary>
        private readonly string pasta = Path.Combine(Path.GetTempPath(), "ged-armazenamento-" + Guid.NewGuid().ToString("N"));
        private readonly string unidade = "teste" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public ArmazenamentoTests()
        {
            Directory.CreateDirectory(pasta);
        }

        public void Dispose()
        {
            Directory.Delete(pasta, true);
        }

        [Fact]
        public void ArquivoVaiEVoltaComProgressoEEApagado()
        {
            // 300000 bytes of the pattern i*13, cut down to a byte, which is large enough for the
            // download to report progress more than once.
            byte[] conteudo = Enumerable.Range(0, 300000).Select(i => (byte)(i * 13)).ToArray();
            string caminho = Path.Combine(pasta, "nota fiscal.pdf");
            File.WriteAllBytes(caminho, conteudo);
            AttachFile attachFile = new AttachFile(unidade);

            StorageFile enviado = attachFile.Upload(new[] { caminho }).Single();
            Assert.Equal("nota fiscal.pdf", enviado.FileInfo.Name);
            Assert.Equal(".pdf", enviado.Extension);
            // The listing must contain a row whose fileId and title match the upload.
            Assert.Contains(attachFile.GetAllFiles(unidade).Rows.Cast<System.Data.DataRow>(), r => (string)r["fileId"] == enviado.FullFileId && (string)r["title"] == "nota fiscal.pdf");

            // O DocGrid guarda id + extensão e baixa por esse nome.
            var progresso = new List<long[]>();
            // The callback receives (total, downloaded), and the last call must have both equal to
            // the file length.
            StorageFile baixado = attachFile.Download(enviado.FullFileId + enviado.Extension, (total, baixados) => progresso.Add(new[] { total, baixados }));
            Assert.Equal(conteudo, baixado.ByteArray);
            // The downloaded file's Extension comes without the dot, unlike the ".pdf" returned by
            // the upload.
            Assert.Equal("pdf", baixado.Extension);
            Assert.True(progresso.Count > 1);
            Assert.Equal(new long[] { conteudo.Length, conteudo.Length }, progresso.Last());

            // O assíncrono, sem contexto de tela, conclui na thread do download.
            SynchronizationContext.SetSynchronizationContext(null);
            var concluido = new ManualResetEventSlim();
            StorageFile assincrono = null;
            attachFile.DownloadAsync(enviado.FullFileId, a => { assincrono = a; concluido.Set(); }, (total, baixados) => { });
            Assert.True(concluido.Wait(30000));
            Assert.Equal("nota fiscal.pdf", assincrono.FileName);

            attachFile.Excluir(enviado.FullFileId);
            // Downloading a deleted file throws FileNotFoundException, and the second Excluir on
            // the same file must not throw.
            Assert.Throws<FileNotFoundException>(() => attachFile.Download(enviado.FullFileId, null));
            // Já apagado: o DocGrid segue para apagar o registro.
            attachFile.Excluir(enviado.FullFileId);
        }

        [Fact]
        public void ImagemMaiorQueOMaximoEReduzidaAntesDoEnvio()
        {
            string caminho = Path.Combine(pasta, "foto.png");
            using (var imagem = new Bitmap(2000, 1000))
            {
                imagem.Save(caminho, ImageFormat.Png);
            }
            AttachFile attachFile = new AttachFile(unidade);
            // 2000x1000 is scaled by the smaller of 790/2000 = 0.395 and 1122/1000 = 1.122, which
            // keeps the aspect ratio and gives 790x395.
            attachFile.MaxSizeImage(790, 1122);

            StorageFile enviado = attachFile.Upload(new[] { caminho }).Single();
            using (var baixada = new Bitmap(new MemoryStream(attachFile.Download(enviado.FullFileId, null).ByteArray)))
            {
                Assert.Equal(new Size(790, 395), baixada.Size);
            }
            attachFile.Excluir(enviado.FullFileId);
        }

        [Fact]
        public void PdfEnviadoComOCertificadoDaUnidadeVoltaAssinado()
        {
            string pfx = Path.Combine(pasta, "a1.pfx");
            // Makes a self-signed certificate and its key with openssl, and then packs them into a
            // PFX protected by the password "segredo".
            PrincipalTests.Processo("openssl", $"req -x509 -newkey rsa:2048 -nodes -days 30 -subj /CN=GED -keyout {pasta}/k.pem -out {pasta}/c.pem");
            PrincipalTests.Processo("openssl", $"pkcs12 -export -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1 -inkey {pasta}/k.pem -in {pasta}/c.pem -out {pfx} -passout pass:segredo");
            string caminho = Path.Combine(pasta, "balancete.pdf");
            using (var documento = new PdfSharp.Pdf.PdfDocument())
            {
                documento.AddPage();
                documento.Save(caminho);
            }
            // Once a Certificate is set, PDFs sent by this AttachFile come back signed.
            AttachFile attachFile = new AttachFile(unidade) { Certificate = new Certificate(File.ReadAllBytes(pfx), "segredo") };

            StorageFile enviado = attachFile.Upload(new[] { caminho }).Single();
            byte[] baixado = attachFile.Download(enviado.FullFileId, null).ByteArray;

            // A assinatura (CMS em /Contents) cobre o arquivo todo menos ela mesma, pelo /ByteRange.
            string texto = Encoding.GetEncoding(28591).GetString(baixado);
            // /ByteRange holds [start1 length1 start2 length2]; the gap between the two ranges
            // holds the hex signature.
            int[] faixa = Regex.Match(texto, @"/ByteRange\s*\[\s*(\d+) (\d+) (\d+) (\d+)").Groups.Cast<Group>().Skip(1).Select(g => int.Parse(g.Value)).ToArray();
            Assert.Equal(4, faixa.Length);
            // faixa[1] is the offset of '<', so the text skips it, and the length
            // faixa[2]-faixa[1]-2 also drops the closing '>'.
            string hex = texto.Substring(faixa[1] + 1, faixa[2] - faixa[1] - 2);
            byte[] cms = Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
            // Signature over separate content: the signed data is the first range, taken from
            // offset 0, joined to the second range.
            var assinatura = new SignedCms(new ContentInfo(baixado.Take(faixa[1]).Concat(baixado.Skip(faixa[2]).Take(faixa[3])).ToArray()), true);
            assinatura.Decode(cms);
            // Passing true checks only the signature itself, not the certificate chain, which a
            // self-signed certificate would fail.
            assinatura.CheckSignature(true);
            Assert.Equal(new X509Certificate2(pfx, "segredo").Thumbprint, assinatura.SignerInfos[0].Certificate.Thumbprint);
            attachFile.Excluir(enviado.FullFileId);
        }

        [Fact]
        public void ServidorForaDoArImpedeOAttachFile()
        {
            string endereco = Environment.GetEnvironmentVariable("GED_GOOGLEDRIVE_URL");
            // Port 9 has no service, so building AttachFile must throw; the real address is put
            // back in finally.
            Environment.SetEnvironmentVariable("GED_GOOGLEDRIVE_URL", "http://127.0.0.1:9/");

            try
            {
                // O DocGrid fica sem o AttachFile e avisa que a conexão está incompleta.
                Assert.ThrowsAny<Exception>(() => new AttachFile(unidade));
            }
            finally
            {
                Environment.SetEnvironmentVariable("GED_GOOGLEDRIVE_URL", endereco);
            }
        }
    }
}
