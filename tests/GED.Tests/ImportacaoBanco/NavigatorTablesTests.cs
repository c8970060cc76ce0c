/*
 * Tests NavigatorTables, the tree of server, systems, groups and tables that the tests expect to
 * find loaded from the database. Each test hands the navigator to Janela.Mostrar with a condition
 * that waits for the server's root node and an action that runs once the tree has loaded;
 * assertions run after it returns. The tests cover the tree's shape and the accent-insensitive
 * search, a repeated refresh, Ctrl+F with nothing selected, and an import through the wizard. For
 * the import, rows are prepared with BancoDeTeste and an XML file in a temporary folder, and the
 * Console attached to the navigator logs each step.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using _ixvivex.Tauro.Components.ApplicationSettings;
using _ixvivex.Tauro.Components.DataBaseImport.Tables;
using _ixvivex.Tauro.Components.DataBaseImport.Tables.Models;
using DevComponents.AdvTree;
using GED.Tests.Principal;
using GED.Tests.RegrasDeNegocio;
using Xunit;
using Console = _ixvivex.Tauro.Components.DataBaseImport.ConsoleOutput.Console;

namespace GED.Tests.ImportacaoBanco
{
    /// <summary>
    /// O navegador de tabelas com os dados da primeira execução (database/60_databaseimport.sql):
    /// credor no grupo Credores (sob Cadastros) e empenho em Execução Orçamentária, na
    /// Contabilidade; material, sem grupo, direto no Almoxarifado.
    /// </summary>
    public class NavigatorTablesTests
    {
        [Fact]
        public void CarregaGruposETabelasELocalizaSemAcento()
        {
            NavigatorTables navegador = new NavigatorTables();
            // Controls are looked up by name, searching children too.
            AdvTree tvTables = (AdvTree)navegador.Controls.Find("tvTables", true)[0];
            Node selecionado = null;
            bool habilitado = false;

            // The action runs only after the root node shows the server, that is, after the first
            // load.
            Assert.True(Janela.Mostrar(navegador, () => tvTables.Nodes[0].Text == "Servidor alriRia", () =>
            {
                // A busca começa no nó selecionado e ignora acentos e maiúsculas.
                tvTables.SelectedNode = tvTables.Nodes[0];
                ((ToolStrip)navegador.Controls.Find("toolStrip1", true)[0]).Items["btnLocalizar"].PerformClick();
                // The search form is open after the click, so it is reached by name through
                // OpenForms.
                Form localizar = Application.OpenForms["NavigatorFindTables"];
                // Typed without accent and in lower case, yet it selects "Execução Orçamentária".
                localizar.Controls["txtTexto"].Text = "execucao";
                ((Button)localizar.Controls["btnLocalizar"]).PerformClick();
                selecionado = tvTables.SelectedNode;
                localizar.Close();
                // Read after the search form is closed.
                habilitado = navegador.FindForm().Enabled;
            }));

            Node[] sistemas = tvTables.Nodes[0].Nodes.Cast<Node>().ToArray();
            // Systems are picked by DataKeyString rather than by position.
            Node contabilidade = sistemas.Single(n => n.DataKeyString == "2");
            Node cadastros = contabilidade.Nodes.Cast<Node>().Single(n => n.Text == "Cadastros");
            // A group is a child of the section, and its first child is the table.
            Node credor = cadastros.Nodes[0].Nodes[0];
            Assert.Equal("Credores", cadastros.Nodes[0].Text);
            // The image index tells groups (3) from tables (2).
            Assert.Equal(3, cadastros.Nodes[0].ImageIndex);
            Assert.Equal("credor", credor.Text);
            Assert.Equal(2, credor.ImageIndex);
            // Each table node's Tag carries its schema as XML with its columns.
            Assert.Contains("<column_name>cd_credor</column_name>", ((Table)credor.Tag).TableSchemaXml);
            Assert.Equal("empenho", contabilidade.Nodes.Cast<Node>().Single(n => n.Text == "Execução Orçamentária").Nodes[0].Text);
            Assert.Equal("material", sistemas.Single(n => n.DataKeyString == "3").Nodes[0].Text);
            // The load also fills the shared TableCollection with the three tables.
            Assert.Equal(new[] { "credor", "empenho", "material" }, TableCollection.Instance.Collection.Select(t => t.TableName).OrderBy(t => t));
            Assert.Equal("Execução Orçamentária", selecionado.Text);
            // O progresso da carga bloqueia o formulário só enquanto está aberto.
            Assert.True(habilitado);
        }

        /// <summary>
        /// Atualizar clicado de novo com a carga do primeiro clique em andamento não falha, e a
        /// árvore volta carregada.
        /// </summary>
        [Fact]
        public void AtualizarDuranteACargaNaoFalha()
        {
            NavigatorTables navegador = new NavigatorTables();
            AdvTree tvTables = (AdvTree)navegador.Controls.Find("tvTables", true)[0];
            Exception erro = null;
            bool recarregou = false;

            Assert.True(Janela.Mostrar(navegador, () => tvTables.Nodes[0].Text == "Servidor alriRia", () =>
            {
                // Two clicks in a row make the second refresh start while the first load is still
                // running.
                ToolStripItem atualizar = ((ToolStrip)navegador.Controls.Find("toolStrip1", true)[0]).Items["btnRefresh"];
                try
                {
                    atualizar.PerformClick();
                    atualizar.PerformClick();
                }
                catch (InvalidOperationException ex)
                {
                    erro = ex;
                }
                // Waits for the root node again, the sign that the reload has finished.
                recarregou = Tela.Esperar(() => tvTables.Nodes[0].Text == "Servidor alriRia");
            }));

            Assert.Null(erro);
            Assert.True(recarregou);
            Assert.Equal("material", tvTables.Nodes[0].Nodes.Cast<Node>().Single(n => n.DataKeyString == "3").Nodes[0].Text);
        }

        [Fact]
        public void CtrlFSemNoSelecionadoNaoAbreOFiltro()
        {
            NavigatorTables navegador = new NavigatorTables();
            AdvTree tvTables = (AdvTree)navegador.Controls.Find("tvTables", true)[0];
            bool abriu = false;
            navegador.TableDataViewClick += (s, e) => abriu = true;

            // OnKeyDown is protected, so it is invoked through reflection with Ctrl+F on the tree.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(tvTables, new object[] { new KeyEventArgs(Keys.Control | Keys.F) });

            // Nothing is selected, so TableDataViewClick must not be raised.
            Assert.Null(tvTables.SelectedNode);
            Assert.False(abriu);
        }

        /// <summary>
        /// Importar: o assistente exclui os credores da unidade no exercício e importa credor.xml;
        /// o registro sem nome falha e os demais entram. O console registra cada passo.
        /// </summary>
        [Fact]
        public void ImportaArquivosPeloAssistenteERegistraNoConsole()
        {
            // A new unit and the year 2026 are set in RuntimeInfo, as the import works on that
            // unit and year.
            string cnpj = BancoDeTeste.NovoCnpj();
            RuntimeInfo.Instance.NuCnpj = cnpj;
            RuntimeInfo.Instance.DtAno = "2026";
            BancoDeTeste.Executar("insert into databaseimport_migracao (nu_cnpj, dt_ano) values (@c, '2026')", "@c", cnpj);
            // An existing creditor, code 900, which the import must delete before loading the
            // file.
            BancoDeTeste.Executar("insert into [alriRia_Contabilis].dbo.credor (nu_cnpj, dt_ano, cd_credor, nm_credor) values (@c, '2026', '900', 'Antigo')", "@c", cnpj);

            string pasta = Path.Combine(Path.GetTempPath(), "importacao-" + cnpj);
            Directory.CreateDirectory(pasta);
            // {0} is the code and {1} the optional name element; the record 011 gets none, so it
            // is the one that fails.
            string registro = "<credor><nu_cnpj>" + cnpj + "</nu_cnpj><dt_ano>2026</dt_ano><cd_credor>{0}</cd_credor>{1}</credor>";
            File.WriteAllText(Path.Combine(pasta, "credor.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?><CONTABILIS>"
                + String.Format(registro, "010", "<nm_credor>Padaria Pão Quente</nm_credor>")
                + String.Format(registro, "011", "")
                + String.Format(registro, "012", "<nm_credor>Mercado São João</nm_credor>") + "</CONTABILIS>");

            NavigatorTables navegador = new NavigatorTables();
            Console console = new Console();
            // The console is attached before the window is shown, so every message of the import
            // lands in it.
            navegador.Console = console;
            AdvTree tvTables = (AdvTree)navegador.Controls.Find("tvTables", true)[0];

            Assert.True(Janela.Mostrar(navegador, () => tvTables.Nodes[0].Text == "Servidor alriRia", () =>
            {
                // The wizard opens on the import click, so a timer started first checks every 200
                // ms for its window.
                Timer assistente = new Timer { Interval = 200 };
                assistente.Tick += (s, e) =>
                {
                    Form janela = Application.OpenForms["WizardImportWindow"];
                    if (janela != null && janela.Visible)
                    {
                        // Disposed on the first hit so the folder is set and Importar clicked only
                        // once.
                        assistente.Dispose();
                        janela.Controls["txtPasta"].Text = pasta;
                        ((Button)janela.Controls["btnImportar"]).PerformClick();
                    }
                };
                assistente.Start();
                ((ToolStrip)navegador.Controls.Find("toolStrip1", true)[0]).Items["btnImportar"].PerformClick();
            }));

            DataTable credores = BancoDeTeste.Tabela("select cd_credor, nm_credor from [alriRia_Contabilis].dbo.credor where nu_cnpj = @c order by cd_credor", "@c", cnpj);
            // Only 010 and 012 remain: 900 was deleted and 011 was rejected.
            Assert.Equal(new[] { "010", "012" }, credores.Rows.Cast<DataRow>().Select(r => r["cd_credor"].ToString()));
            Assert.Equal("Padaria Pão Quente", credores.Rows[0]["nm_credor"]);

            // Each console line has its text in SubItems[1]; a failed record's XML is in its Tag.
            ListViewItem[] mensagens = ((ListView)console.Controls["lvMensagens"]).Items.Cast<ListViewItem>().ToArray();
            Assert.Equal("Importação iniciada.", mensagens[0].SubItems[1].Text);
            Assert.Equal("credor iniciada a importação.", mensagens[1].SubItems[1].Text);
            Assert.StartsWith("credor, registro 2:", mensagens[2].SubItems[1].Text);
            Assert.Contains("<cd_credor>011</cd_credor>", (string)mensagens[2].Tag);
            // The elapsed time starts with "00:00:", so the file takes under a minute.
            Assert.StartsWith("credor importação concluída em 00:00:", mensagens[3].SubItems[1].Text);
            Assert.StartsWith("Importação finalizada em", mensagens[4].SubItems[1].Text);
        }
    }
}
