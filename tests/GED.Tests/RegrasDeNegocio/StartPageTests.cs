/*
 * Checks the start-page statistics for one unit. Documents and folders are seeded under a fresh
 * CNPJ with direct SQL, then getStatistics fills the totals, which are compared along with both
 * rankings, the monthly chart and the date-range report.
 */
using System;
using System.Data;
using System.Linq;
using _ixvivex.GEDBusinessRules;
using Xunit;

namespace GED.Tests.RegrasDeNegocio
{
    public class StartPageTests
    {
        /// <summary>
        /// Bytes per megabyte (1,048,576), so the sizes below add up to whole megabytes in the
        /// chart.
        /// </summary>
        private const long MB = 1024 * 1024;

        private static void InserirDocumento(string cnpj, string nome, int paginas, long bytes, DateTime? inclusao = null, bool lixeira = false)
        {
            BancoDeTeste.Executar("INSERT INTO docgrid (nu_cnpj, nm_arquivo, nu_paginas, nu_bytes, fl_lixeira) " +
                                  "VALUES (@nu_cnpj, @nm_arquivo, @nu_paginas, @nu_bytes, @fl_lixeira)",
                                  "@nu_cnpj", cnpj, "@nm_arquivo", nome, "@nu_paginas", paginas, "@nu_bytes", bytes, "@fl_lixeira", lixeira);

            // The insert leaves dt_inclusao out, and the test counts the undated files as added
            // today; a given date is set afterwards by matching CNPJ and file name, so names must
            // be unique within the unit.
            if (inclusao.HasValue)
            {
                BancoDeTeste.Executar("UPDATE docgrid SET dt_inclusao = @dt_inclusao WHERE nu_cnpj = @nu_cnpj AND nm_arquivo = @nm_arquivo",
                                      "@dt_inclusao", inclusao.Value, "@nu_cnpj", cnpj, "@nm_arquivo", nome);
            }
        }

        [Fact]
        public void PainelTotalizaOsDocumentosDaUnidade()
        {
            string cnpj = BancoDeTeste.NovoCnpj();
            BancoDeTeste.Executar("INSERT INTO diretorio (nu_cnpj, nm_diretorio) VALUES (@nu_cnpj, 'Contratos'), (@nu_cnpj, 'Licitações')", "@nu_cnpj", cnpj);
            InserirDocumento(cnpj, "a.pdf", 10, 3 * MB);
            InserirDocumento(cnpj, "b.pdf", 2, 5 * MB);
            // 400 days back is always before this year began, so this file counts only in the
            // all-time totals.
            InserirDocumento(cnpj, "antigo.pdf", 5, 1, DateTime.Now.AddDays(-400));
            InserirDocumento(cnpj, "lixeira.pdf", 100, 100 * MB, null, true);

            StartPage startPage = new StartPage { NuCnpj = cnpj };
            startPage.getStatistics();

            // Trashed files are excluded: 17 = 10 + 2 + 5 pages, and 12 = 10 + 2 from today's
            // files for year, month and day alike.
            Assert.Equal(new[] { 17, 12, 12, 12 }, new[] { startPage.TotalPaginas, startPage.TotalPaginasAno, startPage.TotalPaginasMes, startPage.TotalPaginasHoje });
            Assert.Equal(new[] { 3, 2, 2, 2 }, new[] { startPage.TotalArquivos, startPage.TotalArquivosAno, startPage.TotalArquivosMes, startPage.TotalArquivosHoje });
            Assert.Equal(2, startPage.TotalDiretorios);

            // Pages rank a (10), antigo (5), b (2); bytes rank b (5 MB), a (3 MB), antigo (1
            // byte).
            Assert.Equal(new[] { "a.pdf", "antigo.pdf", "b.pdf" }, startPage.getTop20ArquivosPaginas().Rows.Cast<DataRow>().Select(r => r["nm_arquivo"].ToString()));
            Assert.Equal(new[] { "b.pdf", "a.pdf", "antigo.pdf" }, startPage.getTop20ArquivosBytes().Rows.Cast<DataRow>().Select(r => r["nm_arquivo"].ToString()));

            // Gráfico por mês: os doze meses do ano corrente, só este mês com documentos.
            DataTable anual = startPage.getRelacaoArquivoAno();
            Assert.Equal(12, anual.Rows.Count);
            DataRow[] comDocumentos = anual.Select("qt_paginas > 0");
            Assert.Single(comDocumentos);
            Assert.Equal(12, Convert.ToInt32(comDocumentos[0]["qt_paginas"].ToString()));
            // 3 MB + 5 MB = 8; the value is parsed as invariant-culture text so the decimal
            // separator does not depend on the machine.
            Assert.Equal(8m, Convert.ToDecimal(comDocumentos[0]["qt_MBbytes"].ToString(), System.Globalization.CultureInfo.InvariantCulture));
            Assert.False(string.IsNullOrEmpty(comDocumentos[0]["nm_mes"].ToString()));

            // Relatório analítico de um período de três dias em volta de hoje.
            string periodo = DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy") + "|" + DateTime.Today.AddDays(1).ToString("dd/MM/yyyy");
            DataTable analitico = startPage.getRelacaoArquivoAnoAnalitico(periodo);
            // Sorted before comparing because the report's row order is not checked.
            Assert.Equal(new[] { "a.pdf", "b.pdf" }, analitico.Rows.Cast<DataRow>().Select(r => r["nm_arquivo"].ToString()).OrderBy(s => s));
        }
    }
}
