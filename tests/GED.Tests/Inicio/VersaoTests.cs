using System;
using System.IO;
using _ixvivex.Dominus;
using _ixvivex.Tauro;
using Xunit;

namespace GED.Tests.Inicio
{
    /// <summary>
    /// A verificação de versão de Program.Main: com um argumento, grava a versão instalada; sem
    /// ele, compara a versão publicada no banco (Sistema.getVersaoInternet, 1 nos dados da
    /// primeira execução) com a instalada (Funcoes.getVersaoAtual). Program.Main mostra mensagens,
    /// por isso a decisão é refeita aqui com os mesmos valores e a mesma regra.
    /// </summary>
    public class VersaoTests : IDisposable
    {
        #region Constantes

        private const string Up3 = @"C:\alriria\Up3\Up3.exe";
        private const string Atualizar = "atualizar";
        private const string UpdaterAusente = "Aplicativo de atualização não encontrado.";
        private const string Continuar = "login";

        #endregion

        #region Preparação

        private readonly string arquivoVersao = Funcoes.getPathByAssembly() + "GED.versao";

        public VersaoTests()
        {
            File.Delete(arquivoVersao);
        }

        public void Dispose()
        {
            File.Delete(arquivoVersao);
        }

        #endregion

        #region Testes

        [Fact]
        public void ArgumentoGravaAVersaoInstalada()
        {
            Assert.Equal(0, Funcoes.getVersaoAtual("GED"));

            // Program.Main: GED.exe 7
            string[] args = { "GED.exe", "7" };
            Funcoes.setVersaoAtual("GED", Convert.ToInt32(args[1].ToString()));

            Assert.Equal(7, Funcoes.getVersaoAtual("GED"));
        }

        [Fact]
        public void VersaoDoServidorMaisNovaTerminaNaFaltaDoAtualizador()
        {
            SistemaConfiguracao sc = Sistema.getVersaoInternet(12, true);

            Assert.Equal(1, sc.NrVersao);
            Assert.Equal("127.0.0.1", sc.FtpServidor);
            Assert.Equal("ged", sc.FtpUsuario);
            // Gravada cifrada, lida em texto claro.
            Assert.Equal("ged", sc.FtpSenha);

            Assert.Equal(0, Funcoes.getVersaoAtual("GED"));
            Assert.Equal(UpdaterAusente, Decidir(sc, Funcoes.getVersaoAtual("GED")));
        }

        [Fact]
        public void VersaoIgualSegueParaOLogin()
        {
            SistemaConfiguracao sc = Sistema.getVersaoInternet(12, true);
            Funcoes.setVersaoAtual("GED", sc.NrVersao);

            Assert.Equal(Continuar, Decidir(sc, Funcoes.getVersaoAtual("GED")));
        }

        #endregion

        #region Auxiliares

        /// <summary>
        /// A regra de Program.Main: versão publicada maior que a instalada leva ao atualizador (ou
        /// à mensagem de que ele falta); senão segue para o login.
        /// </summary>
        private static string Decidir(SistemaConfiguracao sc, int versaoAtual)
        {
            if (sc.NrVersao > versaoAtual)
            {
                return File.Exists(Up3) ? Atualizar : UpdaterAusente;
            }

            return Continuar;
        }

        #endregion
    }
}
