using _ixvivex.Dominus;
using Xunit;

namespace GED.Tests.Inicio
{
    /// <summary>
    /// A versão publicada no banco (dados da primeira execução: versão 1, FTP 127.0.0.1 com o
    /// usuário ged e a senha gravada cifrada). A decisão de Program.Main roda em ProgramaTests.
    /// </summary>
    public class VersaoTests
    {
        [Fact]
        public void VersaoDoServidorVemComASenhaDoFtpDecifrada()
        {
            SistemaConfiguracao sc = Sistema.getVersaoInternet(12, true);

            Assert.Equal(1, sc.NrVersao);
            Assert.Equal("127.0.0.1", sc.FtpServidor);
            Assert.Equal("ged", sc.FtpUsuario);
            Assert.Equal("ged", sc.FtpSenha);
        }
    }
}
