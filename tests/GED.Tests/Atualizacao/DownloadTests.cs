/*
 * Drives the Up3Async update download and its helpers against local substitute servers. Each test
 * instance gets a random system name, a 300000-byte payload and a temporary destination file. The
 * constructor points the URL environment variables at the substitutes, and Dispose removes the
 * published zip and the destination. Consultar reaches the private BackgroundWorker handlers
 * through reflection and runs DoWork, then RunWorkerCompleted, synchronously on the test thread,
 * so the version check and download finish before the asserts. The other tests call
 * DownloadByHttp, DownloadByFtp, DonwloadByGoogle, FtpClient, UpdateUp3 and IpLocalization
 * directly.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using _ixvivex.Dominus;
using _ixvivex.Tauro;
using _ixvivex.Tauro.Components;
using GED.Tests.Principal;
using GED.Tests.RegrasDeNegocio;
using Xunit;

namespace GED.Tests.Atualizacao
{
    /// <summary>
    /// O download da nova versão pelos servidores de pd_Up3Async_ObterServidores (70_up3.sql):
    /// HTTP (stubs/Atualizacao), FTP (pyftpdlib, mesma pasta) e Google Drive (stubs/GoogleDrive),
    /// todos iniciados por stubs/iniciar.sh. Cada teste publica o zip nos substitutos e o apaga no fim.
    /// </summary>
    public class DownloadTests : IDisposable
    {
        #region Preparação

        /// <summary>
        /// An eight-hex-digit random suffix keeps repeated or concurrent runs from clashing over
        /// the published zip and the download folder.
        /// </summary>
        private readonly string sistema = "teste" + Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// The bytes cycle through (i * 7) mod 256; for example, index 37 gives 259, which becomes
        /// 3. Because the payload is not uniform, a truncated or shifted copy fails Assert.Equal.
        /// </summary>
        private readonly byte[] zip = Enumerable.Range(0, 300000).Select(i => (byte)(i * 7)).ToArray();
        /// <summary>
        /// GetTempFileName creates an empty file, so the destination already exists before any
        /// download writes to it.
        /// </summary>
        private readonly string destino = Path.GetTempFileName();

        public DownloadTests()
        {
            Substitutos.Apontar();
        }

        public void Dispose()
        {
            // Matches the lowercase name most tests publish under; File.Delete does nothing when
            // that file was never published.
            Substitutos.Despublicar(sistema.ToLower() + ".zip");
            File.Delete(destino);
        }

        private Up3AsyncServidor Servidor(string protocolo)
        {
            // Picks the first configured server whose TpProtocolo equals the given text; First
            // throws if there is none, which fails the test.
            return new Up3AsyncData().GetServerCollection().First(s => s.TpProtocolo == protocolo);
        }

        private static MethodInfo Metodo(string nome)
        {
            // The handlers are private instance methods, so the lookup needs NonPublic | Instance;
            // a wrong name returns null and the later Invoke then throws.
            return typeof(Up3Async).GetMethod(nome, BindingFlags.NonPublic | BindingFlags.Instance);
        }

        /// <summary>
        /// O trabalho do BackgroundWorker que Start liga ao temporizador (consulta a versão e baixa a
        /// nova) e o seu fim, com o nome do sistema que Start lê do executável (o host dos testes não tem um).
        /// </summary>
        private Up3Async Consultar(out DoWorkEventArgs trabalho)
        {
            // The private static setter fixes system number 12 before the Up3Async object is
            // built.
            typeof(AppConfiguracao).GetMethod("setSqSistema", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { 12 });
            Up3Async up3 = new Up3Async();
            // Overwrites the private softwareName, so the version lookup and the downloaded file
            // name both use the random system name.
            typeof(Up3Async).GetField("softwareName", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(up3, sistema);
            trabalho = new DoWorkEventArgs(null);
            Metodo("BgwVersao_DoWork").Invoke(up3, new object[] { null, trabalho });
            // Passes DoWork's Result on, with no error and not cancelled, which is the shape a
            // normal worker finish would deliver.
            Metodo("BgwVersao_RunWorkerCompleted").Invoke(up3, new object[] { null, new RunWorkerCompletedEventArgs(trabalho.Result, null, false) });
            return up3;
        }

        #endregion

        #region Testes

        [Fact]
        public void Up3AsyncBaixaAVersaoNovaDoPrimeiroServidor()
        {
            // The test expects the file at <assembly folder>/Up3Async/<sistema>-1.zip, keeping the
            // original case of sistema even though the published zip name is lowercase.
            string baixado = Path.Combine(Funcoes.getPathByAssembly(), "Up3Async", sistema + "-1.zip");
            Substitutos.Publicar(sistema.ToLower() + ".zip", zip);

            try
            {
                Up3Async up3 = Consultar(out DoWorkEventArgs trabalho);

                Assert.Equal(zip, File.ReadAllBytes(baixado));
                // No ".tmp" file may remain beside the downloaded zip.
                Assert.False(File.Exists(baixado.Replace(".zip", ".tmp")));

                // Já baixada: a próxima consulta não baixa de novo.
                trabalho = new DoWorkEventArgs(null);
                Metodo("BgwVersao_DoWork").Invoke(up3, new object[] { null, trabalho });
                // A null Result from the second DoWork means nothing new is handed on for
                // download.
                Assert.Null(trabalho.Result);
            }
            finally
            {
                File.Delete(baixado);
            }
        }

        [Fact]
        public void Up3AsyncRegistraOInicioEOFimDoDownloadComOSistema()
        {
            // Sem o zip publicado: o HTTP começa e falha, o FTP falha antes de começar, o Google não acha.
            Up3Async up3 = Consultar(out _);

            // Reads the private idDonwload field through Tela.Campo to find the download row this
            // run wrote.
            int download = Tela.Campo<int>(up3, "idDonwload");
            DataRow registro = BancoDeTeste.Tabela("SELECT id_servidor, ds_versaoos, dt_fim, fl_falha FROM up3async_download WHERE id_download = @id", "@id", download).Rows[0];
            // The row must name server 1 and the current OS version, and it must have an end time
            // and the failure flag set.
            Assert.Equal(1, registro["id_servidor"]);
            Assert.Equal(Environment.OSVersion.VersionString, registro["ds_versaoos"]);
            Assert.NotEqual(DBNull.Value, registro["dt_fim"]);
            Assert.Equal(true, registro["fl_falha"]);
        }

        [Fact]
        public void HttpBaixaOZipOuAvisaAFalha()
        {
            Substitutos.Publicar(sistema.ToLower() + ".zip", zip);
            DownloadByHttp http = new DownloadByHttp();
            bool iniciado = false;
            AsyncCompletedEventArgs fim = null;
            http.StartedBytesTransferred += (s, e) => iniciado = true;
            http.DownloadFileCompleted += (s, e) => fim = e;

            // fim is read right after the call, so the test relies on DownloadFileCompleted having
            // fired before Download returns.
            http.Download(Servidor("http"), sistema, destino);

            Assert.True(iniciado);
            Assert.Null(fim.Error);
            Assert.Equal(zip, File.ReadAllBytes(destino));

            http.Download(Servidor("http"), "inexistente", destino);
            // The same instance and handlers are reused, so fim is overwritten; an unknown system
            // name must end with a WebException.
            Assert.IsType<System.Net.WebException>(fim.Error);
        }

        [Fact]
        public void FtpBaixaOZipComProgressoOuAvisaAFalha()
        {
            Substitutos.Publicar(sistema.ToLower() + ".zip", zip);
            DownloadByFtp ftp = new DownloadByFtp();
            int iniciado = 0;
            AsyncCompletedEventArgs fim = null;
            ftp.StartedBytesTransferred += (s, e) => iniciado++;
            ftp.DownloadFileCompleted += (s, e) => fim = e;

            ftp.Download(Servidor("ftp"), sistema, destino);

            // Exactly one start event is expected for a successful transfer.
            Assert.Equal(1, iniciado);
            Assert.Null(fim.Error);
            Assert.Equal(zip, File.ReadAllBytes(destino));

            // Senha gravada errada (a cifrada de "ged" é a do servidor 2).
            Up3AsyncServidor errado = Servidor("ftp");
            // Stores the encrypted form of "errada" as the server's password, so the FTP login is
            // made with the wrong password.
            errado.DsSenha = new _ixvivex.Funcoes.clsCriptografia()._ixvivexCriptografa("errada");
            ftp.Download(errado, sistema, destino);
            // Any error is accepted here, and start events are not checked for the failed call.
            Assert.NotNull(fim.Error);
        }

        [Fact]
        public void GoogleBaixaOZipComProgressoOuAvisaAFalta()
        {
            Substitutos.Publicar(sistema.ToLower() + ".zip", zip);
            DonwloadByGoogle google = new DonwloadByGoogle();
            bool iniciado = false;
            AsyncCompletedEventArgs fim = null;
            google.StartedBytesTransferred += (s, e) => iniciado = true;
            google.DownloadFileCompleted += (s, e) => fim = e;

            // The name is passed upper-case while the published file is lower-case, so the lookup
            // has to ignore case for these asserts to pass.
            google.Download(sistema.ToUpper(), destino);

            Assert.True(iniciado);
            Assert.Null(fim.Error);
            Assert.Equal(zip, File.ReadAllBytes(destino));

            // Sem o zip na pasta: o fim avisa a falha, e o Up3Async passa ao próximo servidor.
            google.Download("inexistente", destino);
            Assert.NotNull(fim.Error);
        }

        [Fact]
        public void FtpClientConectaConsultaEBaixa()
        {
            // Publishes under the original-case name, because FtpClient is asked for that exact
            // file name.
            Substitutos.Publicar(sistema + ".zip", zip);
            FtpClient cliente = new FtpClient();

            // With a wrong password, Connect must throw a plain Exception with this user-facing
            // message.
            Exception erro = Assert.Throws<Exception>(() => cliente.Connect("127.0.0.1", "ged", "errada"));
            Assert.Equal("Não foi possível a conexão com o servidor! Observe sua conexão com a Internet e tente novamente.", erro.Message);

            cliente.Connect("127.0.0.1", "ged", "ged");
            FtpFile arquivo = cliente.FileInfo(sistema + ".zip");
            Assert.True(arquivo.Exists);
            // The reported size must equal the 300000 payload bytes.
            Assert.Equal(zip.Length, arquivo.Size);

            FtpFile ausente = cliente.FileInfo("inexistente.zip");
            Assert.False(ausente.Exists);
            // A missing file gives Exists false and Size 0 instead of throwing.
            Assert.Equal(0, ausente.Size);

            cliente.DownloadFile(sistema + ".zip", destino);
            Assert.Equal(zip, File.ReadAllBytes(destino));
        }

        [Fact]
        public void UpdateUp3TrocaOAtualizadorEMarcaAVersao()
        {
            // Uma pasta só do teste no lugar da de GED_UP3_PASTA, cujo substituto o GED inicia.
            string pasta = Environment.GetEnvironmentVariable("GED_UP3_PASTA");
            // The trailing separator lets later plain concatenations such as up3 + "Up3.exe" form
            // valid paths.
            string up3 = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), sistema)).FullName + Path.DirectorySeparatorChar;
            // The previous value, kept in pasta, is restored in finally even when it was null.
            Environment.SetEnvironmentVariable("GED_UP3_PASTA", up3);
            // Seeds an old Up3.exe containing "antigo", so the later byte comparison proves the
            // file was replaced.
            File.WriteAllText(up3 + "Up3.exe", "antigo");
            Substitutos.Publicar("NewUp3.zip", zip);

            try
            {
                using (UpdateUp3 update = new UpdateUp3())
                {
                    update.StartDownload();
                    // The appearance of Up3.ver is the signal that the update finished; Esperar
                    // pumps messages for up to 30 s while waiting for it.
                    Substitutos.Esperar(() => File.Exists(up3 + "Up3.ver"));
                }

                // Up3.exe must now hold the published payload bytes, and no NewUp3.zip may remain
                // in the folder.
                Assert.Equal(zip, File.ReadAllBytes(up3 + "Up3.exe"));
                Assert.False(File.Exists(up3 + "NewUp3.zip"));
            }
            finally
            {
                Substitutos.Despublicar("NewUp3.zip");
                Environment.SetEnvironmentVariable("GED_UP3_PASTA", pasta);
                // The recursive delete removes the temporary folder together with everything the
                // update wrote into it.
                Directory.Delete(up3, true);
            }
        }

        [Fact]
        public void IpLocalizationLeALocalizacaoOuFicaVazio()
        {
            // Both addresses lie in ranges reserved for documentation, so the answers come from
            // the local location service that GED_IPAPI_URL points to.
            IpDetails ip = IpLocalization.getIpDetails("192.0.2.10");

            Assert.Equal("192.0.2.10", ip.IP);
            Assert.Equal("Brasil", ip.Country);
            Assert.Equal("Bahia", ip.State);
            Assert.Equal("Salvador", ip.City);
            Assert.Equal("-12.9711", ip.Latitude);
            Assert.Equal("-38.5108", ip.Longitude);
            Assert.Equal("Instituto Exemplo da Bahia", ip.Organization);
            Assert.Equal("AS64500 Rede Exemplo de Provedores", ip.HostName);

            // Consulta recusada pelo serviço (status "fail"): nenhum campo preenchido.
            ip = IpLocalization.getIpDetails("198.51.100.10");
            // When the service refuses the query, every field is expected to stay null.
            Assert.Null(ip.IP);
            Assert.Null(ip.City);
        }

        #endregion
    }
}
