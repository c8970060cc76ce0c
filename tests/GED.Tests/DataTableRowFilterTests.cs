/*
 * Checks that DataTableRowFilter.Filter applies a RowFilter that ignores accents. The filter is
 * rewritten to test a companion column with the suffix AI, and the rows must be found again after
 * rows are added or changed between calls. DataView comparisons ignore case because a new
 * DataTable is not case sensitive, so "CONTRATO" also matches "Contratos".
 */
using System.Data;
using System.Linq;
using _ixvivex.Tauro;
using Xunit;

namespace GED.Tests
{
    public class DataTableRowFilterTests
    {
        [Fact]
        public void FiltraPelaColunaSemAcentos()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("nm_pasta");
            dt.Rows.Add("Licitação");
            dt.Rows.Add("Contratos");

            DataTableRowFilter.Filter("nm_pasta like '%CONTRATO%'", dt);

            Assert.Equal(1, dt.DefaultView.Count);
            Assert.Equal("Contratos", dt.DefaultView[0]["nm_pasta"]);
            // Shows the rewrite: the column name gains the AI suffix and the pattern is left as it
            // was.
            Assert.Equal("nm_pastaAI like '%CONTRATO%'", dt.DefaultView.RowFilter);
        }

        private static DataTable Cidades()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("nm_cidade");
            dt.Rows.Add("São Paulo");
            dt.Rows.Add("Conceição");
            dt.Rows.Add("Sertão");
            return dt;
        }

        [Fact]
        public void BuscaSemAcentosAchaONomeAcentuado()
        {
            DataTable dt = Cidades();

            DataTableRowFilter.Filter("nm_cidade like '%sao paulo%'", dt);

            Assert.Single(dt.DefaultView.Cast<DataRowView>());
            Assert.Equal("São Paulo", dt.DefaultView[0]["nm_cidade"]);
        }

        [Fact]
        public void LinhaIncluidaDepoisDoPrimeiroFiltroEAchada()
        {
            DataTable dt = Cidades();
            DataTableRowFilter.Filter("nm_cidade like '%conceicao%'", dt);

            dt.Rows.Add("Nova Conceição");
            DataTableRowFilter.Filter("nm_cidade like '%conceicao%'", dt);

            // The row added after the first call is matched by the second call, so the accent-free
            // values are refreshed on each call.
            Assert.Equal(new[] { "Conceição", "Nova Conceição" }, dt.DefaultView.Cast<DataRowView>().Select(r => (string)r["nm_cidade"]));
        }

        [Fact]
        public void LinhaAlteradaDepoisDoFiltroEAchadaPeloNovoNome()
        {
            DataTable dt = Cidades();
            DataTableRowFilter.Filter("nm_cidade like '%sertao%'", dt);

            dt.Rows[2]["nm_cidade"] = "Ribeirão";
            DataTableRowFilter.Filter("nm_cidade like '%ribeirao%'", dt);

            // After the edit, the new name is found, and the old "Sertão" value no longer matches
            // anything.
            Assert.Equal(new[] { "Ribeirão" }, dt.DefaultView.Cast<DataRowView>().Select(r => (string)r["nm_cidade"]));
        }

        [Fact]
        public void FiltroComAColunaDuasVezesEComNomesQueComecamIgual()
        {
            DataTable dt = Cidades();
            dt.Columns.Add("nm_cidadeNatal");
            dt.Rows[1]["nm_cidadeNatal"] = "Sertão";

            // nm_cidade is a prefix of nm_cidadeNatal, so renaming one must not damage the other.
            // São Paulo matches "paulo" and Conceição matches through its nm_cidadeNatal of
            // Sertão, while Sertão itself is left out because "sertao" does not contain "sao".
            DataTableRowFilter.Filter("nm_cidadeNatal like '%sertao%' or nm_cidade like '%paulo%' or nm_cidade like '%sao%'", dt);

            Assert.Equal(new[] { "São Paulo", "Conceição" }, dt.DefaultView.Cast<DataRowView>().Select(r => (string)r["nm_cidade"]));
        }

        [Fact]
        public void FiltroSemEspacoAntesDoOperador()
        {
            DataTable dt = Cidades();

            // An operator written right after the column name, with no space, must still be
            // rewritten: the equality test matches "Sertão".
            DataTableRowFilter.Filter("nm_cidade='Sertao'", dt);

            Assert.Equal(new[] { "Sertão" }, dt.DefaultView.Cast<DataRowView>().Select(r => (string)r["nm_cidade"]));
        }
    }
}
