/*
 * Exercises the database import screens against the test database: the table data view with a SQL
 * filter, search and cell editing, a table's dependency tree, and the control that deletes
 * imported rows. Each test builds a Table from the schema XML the database returns for a table
 * name and sets the unit and year in RuntimeInfo before building filters or deleting. It then
 * shows the control through Janela.Mostrar and checks values captured while the control was shown.
 * A test that changes shared rows restores them in a finally block, and the deletion test uses a
 * unit from BancoDeTeste.NovoCnpj.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using _ixvivex.Tauro.Components;
using _ixvivex.Tauro.Components.ApplicationSettings;
using _ixvivex.Tauro.Components.DataBaseImport.Tables;
using _ixvivex.Tauro.Components.DataBaseImport.Tables.Models;
using _ixvivex.Tauro.Components.DataBaseImport.WizardImport;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using GED.Tests.RegrasDeNegocio;
using Xunit;

namespace GED.Tests.ImportacaoBanco
{
    /// <summary>
    /// Dados, dependências e exclusão das tabelas importadas (database/60_databaseimport.sql).
    /// </summary>
    public class TabelasTests
    {
        /// <summary>
        /// Builds the Table model the import components take from the table name and the schema XML
        /// that pd_databaseimportwindow_obtertabelas returns for it. The cast to string expects the
        /// query to return text or null.
        /// </summary>
        private static Table Tabela(string nome)
        {
            string esquema = (string)BancoDeTeste.Escalar("select table_schema_xml from pd_databaseimportwindow_obtertabelas() where table_name = @t", "@t", nome);
            return new Table { TableName = nome, TableSchemaXml = esquema };
        }

        /// <summary>
        /// Searches the whole control tree by name. Index 0 throws IndexOutOfRangeException when no
        /// control has that name, so a renamed control fails the test here instead of producing a
        /// null.
        /// </summary>
        private static T Controle<T>(Control pai, string nome) where T : Control
        {
            return (T)pai.Controls.Find(nome, true)[0];
        }

        /// <summary>
        /// O filtro do diálogo traz os empenhos do credor 001; a caixa de pesquisa filtra as linhas
        /// carregadas e a edição de uma célula grava a coluna pela chave primária.
        /// </summary>
        [Fact]
        public void MostraDadosFiltradosPesquisaEGravaEdicao()
        {
            // RuntimeInfo is process-wide state, so each test sets the unit and year again instead
            // of relying on an earlier test.
            RuntimeInfo.Instance.NuCnpj = "11222333000181";
            RuntimeInfo.Instance.DtAno = "2026";
            // SqlTop caps the result at 10 rows and SqlWhere keeps creditor 001. The expected
            // count of 2 therefore comes from the stored data for this unit and year, not from the
            // cap.
            FilterToSqlQuery filtro = new FilterToSqlQuery(Tabela("empenho")) { SqlTop = "10", SqlWhere = "cd_credor = '001'" };

            TableDataView view = new TableDataView();
            DataGridViewX grade = Controle<DataGridViewX>(view, "dataGridViewX");
            LabelX registros = Controle<LabelX>(view, "lblRegistro");
            // These are filled inside the callback given to Janela.Mostrar and asserted only after
            // it returns.
            string carregados = null, pesquisa = null;
            bool chaveSomenteLeitura = false;
            view.ShowTableData(Tabela("empenho"), filtro.SqlQueryResult);

            // The first lambda is the condition the test waits on, the find box being enabled.
            // Only after that does the callback read the count, edit a cell and search.
            Assert.True(Janela.Mostrar(view, () => Controle<FindBox>(view, "findBox").Enabled, () =>
            {
                carregados = registros.Text;
                chaveSomenteLeitura = grade.Columns["nu_empenho"].ReadOnly;
                // Editing the ds_historico cell of the row with nu_empenho 4 is what must persist.
                // The database query below reads it back by the same key.
                grade.Rows.Cast<DataGridViewRow>().First(r => r.Cells["nu_empenho"].Value.ToString() == "4").Cells["ds_historico"].Value = "Papel A4 reciclado";
                // The upper-case search term must still find the edited text, and the count drops
                // from 2 to 1 to show that the search filters the loaded rows.
                Controle<FindBox>(view, "findBox").Controls["txtPesquisa"].Text = "PAPEL";
                pesquisa = registros.Text;
            }));

            try
            {
                Assert.Equal("Registros: 2", carregados);
                Assert.True(chaveSomenteLeitura);
                Assert.Equal("Registros: 1", pesquisa);
                Assert.Equal("Papel A4 reciclado", BancoDeTeste.Escalar("select ds_historico from empenho where nu_cnpj = '11222333000181' and dt_ano = '2026' and nu_empenho = '4'"));
            }
            finally
            {
                // Restores the description so the test can run again. Because it sits in finally,
                // it runs even when an assertion above fails.
                BancoDeTeste.Executar("update empenho set ds_historico = 'Papel A4' where nu_cnpj = '11222333000181' and nu_empenho = '4'");
            }
        }

        /// <summary>
        /// A WHERE clause naming an unknown column still builds a query. The database's error is
        /// expected to reach the WarningBox, and its text must name that column.
        /// </summary>
        [Fact]
        public void FiltroInvalidoMostraOErroNoAviso()
        {
            RuntimeInfo.Instance.NuCnpj = "11222333000181";
            RuntimeInfo.Instance.DtAno = "2026";
            FilterToSqlQuery filtro = new FilterToSqlQuery(Tabela("credor")) { SqlWhere = "coluna_inexistente = 1" };
            TableDataView view = new TableDataView();
            WarningBox aviso = Controle<WarningBox>(view, "warningBox");
            view.ShowTableData(Tabela("credor"), filtro.SqlQueryResult);

            Assert.True(Janela.Mostrar(view, () => aviso.Visible));
            Assert.Contains("coluna_inexistente", aviso.Text);
        }

        [Fact]
        public void MostraAsTabelasDasQuaisATabelaDepende()
        {
            // Asks for the tables empenho depends on. The first node is the referenced table and
            // its children are the key columns, compared in order.
            TableDependencies dependencias = new TableDependencies();
            AdvTree arvore = Controle<AdvTree>(dependencias, "treview");
            dependencias.ShowDependencies("empenho");

            Assert.True(Janela.Mostrar(dependencias, () => arvore.Nodes.Count > 0));
            Assert.Equal("credor", arvore.Nodes[0].Text);
            Assert.Equal(new[] { "nu_cnpj", "dt_ano", "cd_credor" }, arvore.Nodes[0].Nodes.Cast<Node>().Select(n => n.Text));
        }

        /// <summary>
        /// Só as tabelas com arquivo XML na pasta perdem os dados, e só os da unidade no exercício.
        /// </summary>
        [Fact]
        public void ExcluiAsTabelasComArquivoDaUnidadeNoExercicio()
        {
            // A fresh unit keeps the row counts below independent of data left by other tests.
            string cnpj = BancoDeTeste.NovoCnpj();
            RuntimeInfo.Instance.NuCnpj = cnpj;
            RuntimeInfo.Instance.DtAno = "2026";
            // Rows go into two years per table so the test can show that deletion is limited to
            // the current year. credor goes from 2 rows to 1, while material keeps both.
            foreach (string ano in new[] { "2025", "2026" })
            {
                BancoDeTeste.Executar("insert into credor (nu_cnpj, dt_ano, cd_credor, nm_credor) values (@c, @a, '1', 'Credor')", "@c", cnpj, "@a", ano);
                BancoDeTeste.Executar("insert into material (nu_cnpj, dt_ano, cd_material, ds_material) values (@c, @a, '1', 'Papel')", "@c", cnpj, "@a", ano);
            }
            string pasta = Path.Combine(Path.GetTempPath(), "exclusao-" + cnpj);
            Directory.CreateDirectory(pasta);
            // Only credor has an XML file in the folder, so only credor is expected to lose rows.
            File.WriteAllText(Path.Combine(pasta, "credor.xml"), "<CONTABILIS/>");

            DeleteAllTablesProgress progresso = new DeleteAllTablesProgress { PathXmlFile = pasta };
            ProgressBarX barra = Controle<ProgressBarX>(progresso, "progressBarX");
            bool concluido = false;
            // Subscribing before Start means the completion event cannot be missed.
            progresso.OnCompleted += (s, e) => concluido = true;
            progresso.Start();

            Assert.True(Janela.Mostrar(progresso, () => concluido));
            Assert.Equal("100%", barra.Text);
            // Of the 2025 and 2026 credor rows, the one left is the 2025 row, outside the year set
            // in RuntimeInfo.
            Assert.Equal("1", BancoDeTeste.Escalar("select count(*) from credor where nu_cnpj = @c", "@c", cnpj).ToString());
            Assert.Equal("2", BancoDeTeste.Escalar("select count(*) from material where nu_cnpj = @c", "@c", cnpj).ToString());

            // Sem a pasta, o erro chega por OnError.
            DeleteAllTablesProgress semPasta = new DeleteAllTablesProgress();
            string erro = null;
            // The failure is reported through OnError's event args rather than thrown, so the test
            // waits for ErrorMessage to be set.
            semPasta.OnError += (s, e) => erro = e.ErrorMessage;
            semPasta.Start();
            Assert.True(Janela.Mostrar(semPasta, () => erro != null));
        }
    }
}
