/*
 * Runs the poppler-utils tools as child processes and turns their output into values. The page
 * count is parsed from pdfinfo, one page's text comes from pdftotext, and page images are read
 * back from the PNG files that pdftoppm writes to a temporary folder. Every call goes through
 * Executar, so a tool that exits with a non-zero code reaches the caller as an
 * InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace _ixvivex.PDF
{
    /// <summary>
    /// Lê PDFs pelo poppler-utils: número de páginas (pdfinfo), texto de uma página (pdftotext) e
    /// páginas como imagens PNG (pdftoppm).
    /// </summary>
    internal static class Poppler
    {
        internal static int Paginas(string arquivo)
        {
            // The Multiline option lets "Pages:" match at the start of any output line. With no
            // match the result is 0, so a page loop over the count runs zero times.
            Match paginas = Regex.Match(Executar("pdfinfo", "\"" + arquivo + "\""), @"^Pages:\s*(\d+)", RegexOptions.Multiline);
            return paginas.Success ? int.Parse(paginas.Groups[1].Value) : 0;
        }

        internal static string Texto(string arquivo, int pagina)
        {
            // For page 3 the arguments are "-enc UTF-8 -f 3 -l 3 "arquivo" -". The trailing "-"
            // sends the text to standard output, which Executar returns.
            return Executar("pdftotext", "-enc UTF-8 -f " + pagina + " -l " + pagina + " \"" + arquivo + "\" -");
        }

        /// <summary>
        /// As páginas em PNG, na ordem; pagina 0 = todas.
        /// </summary>
        internal static List<byte[]> Renderizar(string arquivo, int dpi, int pagina = 0)
        {
            // Each call gets its own GUID-named folder, so simultaneous renders never share PNG
            // files. The finally block deletes it with its contents, even on failure.
            string pasta = Path.Combine(Path.GetTempPath(), "ged-pdf-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pasta);

            try
            {
                // With pagina 0 the range is left out, so pdftoppm renders every page.
                string intervalo = pagina > 0 ? "-f " + pagina + " -l " + pagina + " " : "";
                Executar("pdftoppm", intervalo + "-r " + dpi + " -png \"" + arquivo + "\" \"" + Path.Combine(pasta, "p") + "\"");

                // pdftoppm numera p-1.png ou p-01.png, conforme o total de páginas.
                return Directory.GetFiles(pasta, "p-*.png")
                    .OrderBy(f => int.Parse(Path.GetFileNameWithoutExtension(f).Substring(2)))
                    .Select(File.ReadAllBytes)
                    .ToList();
            }
            finally
            {
                Directory.Delete(pasta, true);
            }
        }

        private static string Executar(string programa, string argumentos)
        {
            var inicio = new ProcessStartInfo(programa, argumentos)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8
            };

            using (Process processo = Process.Start(inicio))
            {
                // Standard error is read in the background while standard output is read to the
                // end, so a full error pipe cannot stall the tool.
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
