using System.Data;
using System.Linq;
using System.Windows.Forms;
using _ixvivex.GEDBusinessRules;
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
            Tela.Clicar(form, botao);
            Tela.Controle<DataGridView>(form, grade).EditingControl.Text = nome;
        }

        [Fact]
        public void GrupoEAtributosComSubatributosSaoGravados()
        {
            RuntimeInfo.Instance.NuCnpj = BancoDeTeste.NovoCnpj();

            using (frmGrupo frm = new frmGrupo())
            {
                frm.Show();
                Incluir(frm, "btnIncluir", "gvGrupo", "Contratos");
                Tela.Clicar(frm, "btnSalvar");
                Assert.Equal(DialogResult.OK, frm.DialogResult);
            }

            using (frmAtributo frm = new frmAtributo())
            {
                frm.Show();
                Incluir(frm, "btnIncluirAtributo", "gvAtributo", "Modalidade");
                Tela.Controle<DataGridView>(frm, "gvAtributo").EndEdit();
                Incluir(frm, "btnIncluirSubAtributo", "gvSubAtributo", "Pregão");
                Tela.Clicar(frm, "btnSalvar");
                Assert.Equal(DialogResult.OK, frm.DialogResult);
            }

            DataTable dt = new Grupo { NuCnpj = RuntimeInfo.Instance.NuCnpj }.getAllAtributo();
            DataRow pai = dt.Select("nm_atributo = 'Modalidade'").Single();
            DataRow filho = dt.Select("nm_atributo = 'Pregão'").Single();
            Assert.Equal(pai["sq_atributo"], filho["sq_atributopai"]);
            Assert.Equal(pai["id_grupo"], Grupo.Consultar("Contratos", new System.Collections.Hashtable { { "nu_cnpj", RuntimeInfo.Instance.NuCnpj } }).Rows[0]["id_grupo"]);
        }

        [Fact]
        public void FiltroMontaAsCondicoesDoGrupo()
        {
            DataTable dtGrupo = new DataTable();
            dtGrupo.Columns.Add("id_grupo", typeof(int));
            dtGrupo.Columns.Add("nm_grupo");
            dtGrupo.Rows.Add(null, "");
            dtGrupo.Rows.Add(1, "Contratos");

            DataTable dtAtributo = new DataTable();
            dtAtributo.Columns.Add("id_grupo", typeof(int));
            dtAtributo.Columns.Add("sq_atributo", typeof(int));
            dtAtributo.Columns.Add("sq_atributopai", typeof(int));
            dtAtributo.Columns.Add("nm_atributo");
            dtAtributo.Rows.Add(1, 10, null, "Modalidade");
            dtAtributo.Rows.Add(1, 11, 10, "Pregão");
            dtAtributo.Rows.Add(1, 12, null, "Número");

            using (frmFiltro frm = new frmFiltro("Raiz\\Contratos", dtGrupo, dtAtributo))
            {
                frm.Show();
                DataGridView gv = Tela.Controle<DataGridView>(frm, "gvFiltro");
                Assert.IsType<DataGridViewComboBoxCell>(gv.Rows[0].Cells[1]);
                gv.Rows[0].Cells[1].Value = "Pregão";
                gv.Rows[1].Cells[1].Value = " 12/2026 ";
                Tela.Clicar(frm, "btnFiltrar");

                Assert.Equal(DialogResult.OK, frm.DialogResult);
                Assert.Equal(1, frm.IdGrupo);
                Assert.Equal("[{\"sq_atributo\":10,\"ds_valor\":\"Pregão\"},{\"sq_atributo\":12,\"ds_valor\":\"12/2026\"}]", frm.FilterExpression);
            }
        }
    }
}
