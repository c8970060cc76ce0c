using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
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

        /// <summary>
        /// Inicia o GED; com pastaUp3, ele procura o atualizador nela (GED_UP3_PASTA) e não na do
        /// substituto posto por stubs/iniciar.sh.
        /// </summary>
        private static Process Iniciar(string argumentos, string pastaUp3 = null)
        {
            ProcessStartInfo inicio = new ProcessStartInfo("mono", "GED.exe " + argumentos) { UseShellExecute = false, WorkingDirectory = Funcoes.getPathByAssembly() };
            if (pastaUp3 != null)
            {
                inicio.EnvironmentVariables["GED_UP3_PASTA"] = pastaUp3;
            }
            return Process.Start(inicio);
        }

        /// <summary>
        /// Os argumentos do processo com o id dado (nenhum se ele já terminou).
        /// </summary>
        internal static string[] LinhaDeComando(string id)
        {
            try
            {
                return File.ReadAllText("/proc/" + id + "/cmdline").Split('\0');
            }
            catch (Exception)
            {
                return new string[0];
            }
        }

        /// <summary>
        /// O id do processo que roda o programa dado (null se nenhum).
        /// </summary>
        internal static string Processo(string programa)
        {
            return Directory.GetDirectories("/proc").Select(Path.GetFileName).FirstOrDefault(id => id.All(char.IsDigit) && LinhaDeComando(id).Contains(programa));
        }

        /// <summary>
        /// Espera (até 60 s) a janela com o título dado; com tecla, manda-a para ela. O xdotool
        /// termina com erro (BadWindow) quando uma janela se fecha durante a busca: busca-se de novo.
        /// </summary>
        private static bool Janela(string titulo, string tecla = null)
        {
            string janela = null;
            if (!Tela.Esperar(() => janela != null || (janela = Xdotool("search --onlyvisible --name '^" + titulo + "$'")) != null, 60))
            {
                return false;
            }
            return tecla == null || Xdotool("windowfocus --sync " + janela.Split('\n')[0] + " key " + tecla) != null;
        }

        /// <summary>
        /// A saída do xdotool com os argumentos dados (null se ele terminou com erro).
        /// </summary>
        private static string Xdotool(string comando)
        {
            using (Process p = Process.Start(new ProcessStartInfo("timeout", "10 xdotool " + comando) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                string saida = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return p.ExitCode == 0 ? saida.Trim() : null;
            }
        }

        [Fact]
        public void VersaoInstaladaMenorTerminaNaFaltaDoAtualizador()
        {
            using (Process ged = Iniciar("", Path.Combine(Path.GetTempPath(), "sem-up3") + Path.DirectorySeparatorChar))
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
        public void VersaoInstaladaMenorIniciaOAtualizadorETermina()
        {
            // O substituto de stubs/Up3 na pasta GED_UP3_PASTA, com os argumentos de Sistema.getVersaoInternet.
            string up3 = Funcoes.Configuracao("GED_UP3_PASTA", "") + "Up3.exe";
            string processo = null;

            using (Process ged = Iniciar(""))
            {
                bool terminou = ged.WaitForExit(60000);
                if (!terminou)
                {
                    ged.Kill();
                }
                Assert.True(terminou);
            }
            Assert.True(Tela.Esperar(() => (processo = Processo(up3)) != null));
            string[] argumentos = LinhaDeComando(processo).SkipWhile(a => a != up3).Skip(1).Take(5).ToArray();
            Process.GetProcessById(int.Parse(processo)).Kill();

            Assert.Equal(new[] { "GED", "1", "127.0.0.1", "ged", "ged" }, argumentos);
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
