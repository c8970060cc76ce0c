using System;
using System.Data;
using System.Windows.Forms;
using _ixvivex.Dados;
using _ixvivex.Tauro.Components;
using _ixvivex.Tauro.Components.ApplicationSettings;
using Xunit;

namespace GED.Tests.Inicio
{
    /// <summary>
    /// A escolha da unidade gestora (dados da primeira execução: a unidade 11222333000181, na BA,
    /// com o exercício 2026, do grupo do usuário 11111111111). Roda sob xvfb-run.
    /// </summary>
    public class UGBoxTests
    {
        [Fact]
        public void SelecionarDisparaAfterUGSelectedComAUnidadeEscolhida()
        {
            // O Login grava o usuário da sessão; aqui ele é posto direto.
            RuntimeInfo.Instance.NuCpf = "11111111111";

            // Confere o banco antes de abrir o diálogo: uma falha ali mostraria uma mensagem.
            clsAcessoDados acessoDados = new clsAcessoDados();
            acessoDados._ixvivexAddParametro("@nu_cpf", SqlDbType.VarChar, "11111111111");
            acessoDados._ixvivexAddParametro("@sq_sistema", SqlDbType.Int, 12);
            Assert.True(acessoDados._ixvivexGetDataTable("[alriRia_Componentes].dbo.pd_UGBox_ObterUnidadesGestoras").Rows.Count > 0);

            using (UGBox ugBox = new UGBox())
            {
                ugBox.SqSistema = 12;

                UGSelectedEventArgs escolha = null;
                ugBox.AfterUGSelected += (s, e) => escolha = e;

                string anoNaLista = null;
                ugBox.Shown += (s, e) => ugBox.BeginInvoke((Action)(() =>
                {
                    DataGridView gvUnidade = (DataGridView)ugBox.Controls.Find("gvUnidade", true)[0];
                    ComboBox cbbAno = (ComboBox)ugBox.Controls.Find("cbbAno", true)[0];

                    foreach (DataGridViewRow row in gvUnidade.Rows)
                    {
                        if (row.Cells["colNuCnpj"].Value.ToString() == "11222333000181")
                        {
                            gvUnidade.CurrentCell = row.Cells[0];
                        }
                    }

                    cbbAno.SelectedItem = "2026";
                    anoNaLista = cbbAno.SelectedItem as string;

                    ((Button)ugBox.Controls.Find("btnSelecionar", true)[0]).PerformClick();
                }));

                Assert.Equal(DialogResult.OK, ugBox.ShowDialog());

                Assert.Equal("2026", anoNaLista);
                Assert.NotNull(escolha);
                Assert.Equal("BA", escolha.SgUF);
                Assert.Equal("11222333000181", escolha.NuCnpj);
                Assert.Equal("Prefeitura Municipal de Exemplo", escolha.NmEmpresa);
                Assert.Equal("2026", escolha.DtAno);

                // A escolha fica guardada para a próxima abertura.
                Assert.Equal("11222333000181", UGBoxState.Instance.NuCnpj);
                Assert.Equal("2026", UGBoxState.Instance.DtAno);
            }
        }
    }
}
