/*
 * Tests the group, attribute and filter dialogs that the main window opens. Each database test
 * sets a fresh unit number, so the Nomes reads only see rows the test itself inserted. Those tests
 * seed rows through BancoDeTeste and register a Tela.Quando callback that drives the dialog. They
 * then open the dialog modally through Formulario.ShowDialog and read the table back afterwards.
 * The filter test builds its group and attribute tables in memory and shows frmFiltro non-modally,
 * so it never touches the database.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using _ixvivex.Tauro.Components;
using _ixvivex.Tauro.Components.ApplicationSettings;
using GED.Tests.RegrasDeNegocio;
using Xunit;

namespace GED.Tests.Principal
{
    /// <summary>
    /// Os diálogos do GED que a janela principal abre: grupos, atributos e o filtro. Cada teste usa
    /// uma unidade gestora própria (RuntimeInfo.Instance.NuCnpj, como a escolha da unidade grava).
    /// </summary>
    public class DialogosTests
    {
        /// <summary>
        /// Inclui uma linha pelo botão e digita o nome, como o usuário.
        /// </summary>
        private static void Incluir(Form form, string botao, string grade, string nome)
        {
            // The name is written into EditingControl, which WinForms only sets while a cell is in
            // edit mode. This step relies on the button click leaving the new row's cell in edit
            // mode; otherwise EditingControl is null and the assignment throws.
            Tela.Clicar(form, botao);
            Tela.Controle<DataGridView>(form, grade).EditingControl.Text = nome;
        }

        /// <summary>
        /// Single throws when the name is missing or repeated, so seeded names must be unique in
        /// the grid. Equals is called on nome, so a null cell value simply fails to match.
        /// </summary>
        private static DataGridViewRow Linha(Form form, string grade, string nome)
        {
            return Tela.Controle<DataGridView>(form, grade).Rows.Cast<DataGridViewRow>().Single(r => nome.Equals(r.Cells[0].Value));
        }

        private static string[] Nomes(string sql)
        {
            return BancoDeTeste.Tabela(sql + " where nu_cnpj = @c order by 1", "@c", RuntimeInfo.Instance.NuCnpj).Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToArray();
        }

        [Fact]
        public void GrupoExcluidoSaiDoBanco()
        {
            RuntimeInfo.Instance.NuCnpj = BancoDeTeste.NovoCnpj();
            BancoDeTeste.Executar("insert into grupo (nu_cnpj, nm_grupo) values (@c, 'Contratos'), (@c, 'Licitações'), (@c, 'Obras')", "@c", RuntimeInfo.Instance.NuCnpj);

            // The callback is registered before ShowDialog because the modal call does not return
            // until the form closes; it runs the user's steps while the dialog is open.
            Tela.Quando<frmGrupo>(frm =>
            {
                DataGridView gv = Tela.Controle<DataGridView>(frm, "gvGrupo");
                gv.CurrentCell = Linha(frm, "gvGrupo", "Licitações").Cells[0];
                // The Yes answer is queued before the click, so it is ready for the confirmation
                // that the delete raises.
                Tela.Responder(DialogResult.Yes);
                Tela.Clicar(frm, "btnExcluir");
                // The row leaves the grid at once, but only btnSalvar writes the change; the
                // database assertion after the dialog checks that it did.
                Assert.Equal(new[] { "Contratos", "Obras" }, gv.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));
                Tela.Clicar(frm, "btnSalvar");
            });

            // The OK result shows that saving closed the dialog.
            Assert.Equal(DialogResult.OK, new Formulario(null, null).ShowDialog(new frmGrupo()));
            Assert.Equal(new[] { "Contratos", "Obras" }, Nomes("select nm_grupo from grupo"));
        }

        [Fact]
        public void AtributoApagadoPelaTeclaDeleteSaiDoBancoComOsSubatributos()
        {
            RuntimeInfo.Instance.NuCnpj = BancoDeTeste.NovoCnpj();
            object idGrupo = BancoDeTeste.Escalar("insert into grupo (nu_cnpj, nm_grupo) values (@c, 'Contratos') returning id_grupo", "@c", RuntimeInfo.Instance.NuCnpj);
            object sqModalidade = BancoDeTeste.Escalar("insert into grupo_atributo (nu_cnpj, id_grupo, nm_atributo) values (@c, @g, 'Modalidade') returning sq_atributo", "@c", RuntimeInfo.Instance.NuCnpj, "@g", idGrupo);
            // Pregão hangs under Modalidade through sq_atributopai, while Número has no parent.
            // Deleting Modalidade should therefore take Pregão with it and leave only Número.
            BancoDeTeste.Executar("insert into grupo_atributo (nu_cnpj, id_grupo, sq_atributopai, nm_atributo) values (@c, @g, @p, 'Pregão'), (@c, @g, null, 'Número')", "@c", RuntimeInfo.Instance.NuCnpj, "@g", idGrupo, "@p", sqModalidade);

            Tela.Quando<frmAtributo>(frm =>
            {
                DataGridView gv = Tela.Controle<DataGridView>(frm, "gvAtributo");
                DataGridViewRow linha = Linha(frm, "gvAtributo", "Modalidade");
                gv.CurrentCell = linha.Cells[0];
                linha.Selected = true;
                // OnKeyDown is protected, so it is invoked by reflection to deliver Delete to the
                // grid as if the key had been typed.
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(gv, new object[] { new KeyEventArgs(Keys.Delete) });
                Tela.Clicar(frm, "btnSalvar");
            });

            Assert.Equal(DialogResult.OK, new Formulario(null, null).ShowDialog(new frmAtributo()));
            Assert.Equal(new[] { "Número" }, Nomes("select nm_atributo from grupo_atributo"));
        }

        [Fact]
        public void AtributoSemNomeNaoEGravado()
        {
            RuntimeInfo.Instance.NuCnpj = BancoDeTeste.NovoCnpj();
            BancoDeTeste.Executar("insert into grupo (nu_cnpj, nm_grupo) values (@c, 'Contratos')", "@c", RuntimeInfo.Instance.NuCnpj);
            // The check is assigned inside the callback, so it stays null until the dialog has
            // run.
            Func<bool> avisou = null;

            Tela.Quando<frmAtributo>(frm =>
            {
                Incluir(frm, "btnIncluirAtributo", "gvAtributo", "");
                // The OK answer is queued for the warning the save is expected to show; the
                // returned check is evaluated only after the dialog has closed.
                avisou = Tela.Responder(DialogResult.OK);
                Tela.Clicar(frm, "btnSalvar");
                // The save does not close the form when a row has no name, so the test closes it
                // itself, which yields Cancel.
                frm.Close();
            });

            Assert.Equal(DialogResult.Cancel, new Formulario(null, null).ShowDialog(new frmAtributo()));
            Assert.True(avisou());
            // No attribute row exists for the unit, so the nameless row was never written.
            Assert.Empty(Nomes("select nm_atributo from grupo_atributo"));
        }

        [Fact]
        public void FiltroMontaAsCondicoesDoGrupo()
        {
            DataTable dtGrupo = new DataTable();
            dtGrupo.Columns.Add("id_grupo", typeof(int));
            dtGrupo.Columns.Add("nm_grupo");
            // Group 1 sits in the second row, after a row with a null id and an empty name.
            dtGrupo.Rows.Add(null, "");
            dtGrupo.Rows.Add(1, "Contratos");

            DataTable dtAtributo = new DataTable();
            dtAtributo.Columns.Add("id_grupo", typeof(int));
            dtAtributo.Columns.Add("sq_atributo", typeof(int));
            dtAtributo.Columns.Add("sq_atributopai", typeof(int));
            dtAtributo.Columns.Add("nm_atributo");
            dtAtributo.Rows.Add(1, 10, null, "Modalidade");
            // Modalidade (10) has the child Pregão (11), which is why its filter cell is expected
            // to be a combo box; Número (12) has no child.
            dtAtributo.Rows.Add(1, 11, 10, "Pregão");
            dtAtributo.Rows.Add(1, 12, null, "Número");

            // The path ends in Contratos, and the dialog is expected to settle on group 1, the
            // group of that name.
            using (frmFiltro frm = new frmFiltro("Raiz\\Contratos", dtGrupo, dtAtributo))
            {
                // Show rather than ShowDialog keeps control in the test, so DialogResult can be
                // read after the click.
                frm.Show();
                DataGridView gv = Tela.Controle<DataGridView>(frm, "gvFiltro");
                Assert.IsType<DataGridViewComboBoxCell>(gv.Rows[0].Cells[1]);
                gv.Rows[0].Cells[1].Value = "Pregão";
                // The surrounding spaces check trimming: the expression holds "12/2026".
                gv.Rows[1].Cells[1].Value = " 12/2026 ";
                Tela.Clicar(frm, "btnFiltrar");

                Assert.Equal(DialogResult.OK, frm.DialogResult);
                Assert.Equal(1, frm.IdGrupo);
                // The expression is a JSON array of sq_atributo and ds_valor pairs in row order.
                // Modalidade is keyed by its own id 10, while its value is the child's name.
                Assert.Equal("[{\"sq_atributo\":10,\"ds_valor\":\"Pregão\"},{\"sq_atributo\":12,\"ds_valor\":\"12/2026\"}]", frm.FilterExpression);
            }
        }
    }
}
