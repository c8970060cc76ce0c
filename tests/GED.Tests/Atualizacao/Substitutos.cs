using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace GED.Tests.Atualizacao
{
    /// <summary>
    /// Os substitutos dos servidores de atualização iniciados por stubs/iniciar.sh: as configurações
    /// de endereço apontadas para eles e os arquivos que eles servem.
    /// </summary>
    internal static class Substitutos
    {
        private static readonly string Http = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("GED_ATUALIZACAO_PORT") ?? "5091") + "/";
        private static readonly string PastaUpdate = Path.Combine(Environment.GetEnvironmentVariable("GED_ATUALIZACAO_PASTA") ?? "/tmp/ged-atualizacao", "httpdocs", "update");
        private static readonly string PastaGoogle = Path.Combine(Environment.GetEnvironmentVariable("GED_GOOGLEDRIVE_PASTA") ?? "/tmp/ged-googledrive", "alririaUpdate");

        public static void Apontar()
        {
            Environment.SetEnvironmentVariable("GED_IPAPI_URL", Http + "xml/");
            Environment.SetEnvironmentVariable("GED_UP3_URL", Http + "update/NewUp3.zip");
            Environment.SetEnvironmentVariable("GED_SUPORTE_URL", Http + "update/Suporte_alriRia_pt-idc3xkd39z.exe");
            Environment.SetEnvironmentVariable("GED_GOOGLEDRIVE_URL", "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("GED_GOOGLEDRIVE_PORT") ?? "5092") + "/");
        }

        /// <summary>
        /// Publica o arquivo na pasta de atualizações (HTTP e FTP) e na pasta alririaUpdate do Google Drive.
        /// </summary>
        public static void Publicar(string nome, byte[] conteudo)
        {
            Directory.CreateDirectory(PastaGoogle);
            File.WriteAllBytes(Path.Combine(PastaUpdate, nome), conteudo);
            File.WriteAllBytes(Path.Combine(PastaGoogle, nome), conteudo);
        }

        public static void Despublicar(string nome)
        {
            File.Delete(Path.Combine(PastaUpdate, nome));
            File.Delete(Path.Combine(PastaGoogle, nome));
        }

        /// <summary>
        /// Espera até 30 s pela condição, atendendo a fila de mensagens (os avisos de fim dos
        /// downloads assíncronos chegam por ela).
        /// </summary>
        public static void Esperar(Func<bool> condicao)
        {
            Stopwatch relogio = Stopwatch.StartNew();
            while (!condicao() && relogio.Elapsed.TotalSeconds < 30)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            Assert.True(condicao());
        }
    }
}
