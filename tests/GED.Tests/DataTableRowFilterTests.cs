using System.Data;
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
            Assert.Equal("nm_pastaAI like '%CONTRATO%'", dt.DefaultView.RowFilter);
        }
    }
}
