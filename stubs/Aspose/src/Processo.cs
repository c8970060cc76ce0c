// Parte do substituto do Aspose: executa os programas a que ele repassa o trabalho.
using System;
using System.Diagnostics;

namespace Aspose
{
    internal static class Processo
    {
        /// <summary>
        /// Executa o programa e devolve a saída padrão; saída diferente de zero vira exceção com o
        /// texto do erro.
        /// </summary>
        internal static string Executar(string programa, string argumentos)
        {
            var inicio = new ProcessStartInfo(programa, argumentos)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };

            using (Process processo = Process.Start(inicio))
            {
                var erro = processo.StandardError.ReadToEndAsync();
                string saida = processo.StandardOutput.ReadToEnd();
                processo.WaitForExit();

                if (processo.ExitCode != 0)
                {
                    throw new InvalidOperationException(programa + " falhou (" + processo.ExitCode + "): " + erro.Result.Trim());
                }

                return saida;
            }
        }
    }
}
