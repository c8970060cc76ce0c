using System;
using System.Diagnostics;
using System.IO;
using _ixvivex.Tauro;
using Xunit;

namespace GED.Tests.Principal
{
    /// <summary>
    /// GED.exe (Program.Main) rodando como processo na tela dos testes, com o ConnectionString.xml
    /// ao lado: a verificação de versão nas duas formas. As janelas são achadas e respondidas com
    /// xdotool.
    /// </summary>
    public class ProgramaTests : IDisposable
    {
        private readonly string arquivoVersao = Funcoes.getPathByAssembly() + "GED.versao";

        public ProgramaTests()
        {
            File.Delete(arquivoVersao);
        }

        public void Dispose()
        {
            File.Delete(arquivoVersao);
        }

        private static Process Iniciar(string argumentos)
        {
            return Process.Start(new ProcessStartInfo("mono", "GED.exe " + argumentos) { UseShellExecute = false, WorkingDirectory = Funcoes.getPathByAssembly() });
        }

        /// <summary>
        /// Espera (até 60 s) a janela com o título dado; com tecla, manda-a para ela.
        /// </summary>
        private static bool Janela(string titulo, string tecla = null)
        {
            string comando = "search --sync --onlyvisible --name '^" + titulo + "$'" + (tecla == null ? "" : " windowfocus --sync key " + tecla);
            using (Process p = Process.Start(new ProcessStartInfo("timeout", "60 xdotool " + comando) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return p.ExitCode == 0;
            }
        }

        [Fact]
        public void VersaoInstaladaMenorTerminaNaFaltaDoAtualizador()
        {
            using (Process ged = Iniciar(""))
            {
                try
                {
                    Assert.True(Janela("Up3", "Return"));
                    Assert.True(ged.WaitForExit(30000));
                }
                finally
                {
                    if (!ged.HasExited)
                    {
                        ged.Kill();
                    }
                }
            }
        }

        [Fact]
        public void VersaoIgualSegueParaOLogin()
        {
            Funcoes.setVersaoAtual("GED", 1);

            using (Process ged = Iniciar(""))
            {
                try
                {
                    Assert.True(Janela("GED - Login"));
                    Assert.False(ged.HasExited);
                }
                finally
                {
                    ged.Kill();
                    ged.WaitForExit();
                }
            }
        }

        [Fact]
        public void ArgumentoGravaAVersaoESegueParaOLogin()
        {
            using (Process ged = Iniciar("1"))
            {
                try
                {
                    Assert.True(Janela("GED - Login"));
                    // A janela achada pode ser de outro processo: a versão gravada por este chega logo.
                    Assert.True(Tela.Esperar(() => { try { return Funcoes.getVersaoAtual("GED") == 1; } catch (Exception) { return false; } }));
                }
                finally
                {
                    ged.Kill();
                    ged.WaitForExit();
                }
            }
        }
    }
}
