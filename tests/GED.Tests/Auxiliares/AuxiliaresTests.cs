/*
 * Tests several Tauro helpers using WinForms objects created on the test thread and, in two of the
 * tests, the test database through BancoDeTeste. DataListImportColumns parses a designer file
 * written to a temporary path. EventsHandler is checked against Grade, which exposes the protected
 * Events list, and against a plain DataGridView. DifferenceTable and the report-filter models are
 * checked through their results and database rows. TaskManager with its ProgressBox, and Progress,
 * are driven with real forms; the tests read private fields through Tela.Campo and wait with
 * Tela.Esperar and Tela.Quando.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using _ixvivex.Tauro;
using _ixvivex.Tauro.Components;
using _ixvivex.Tauro.Components.Editors;
using _ixvivex.Tauro.Components.ReportFilter.Models;
using ComponentOwl.BetterListView;
using GED.Tests.Principal;
using GED.Tests.RegrasDeNegocio;
using Xunit;

namespace GED.Tests.Auxiliares
{
    /// <summary>
    /// Os auxiliares do Tauro: colunas lidas de um designer, eventos de uma grade, filtros de
    /// relatório, ProgressBox com TaskManager e o Progress. Roda sob xvfb-run.
    /// </summary>
    public class AuxiliaresTests
    {
        #region Testes

        [Fact]
        public void DataListImportColumnsLeAsColunasNaOrdemDoDesigner()
        {
            string designer = Path.GetTempFileName();
            // The AddRange lists the columns in the order colNome, colSemItem, colValor, while the
            // property assignments come in a different order; colSemItem has no DataPropertyName
            // and no other properties.
            File.WriteAllLines(designer, new[]
            {
                "this.gridConsulta.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {",
                "this.colNome,",
                "this.colSemItem,",
                "this.colValor});",
                "this.colValor.DataPropertyName = \"vl_total\";",
                "this.colValor.HeaderText = \"Valor Total\";",
                "this.colValor.FillWeight = 120.5F;",
                "this.colNome.DataPropertyName = \"nm_pessoa\";",
                "this.colNome.HeaderText = \"Nome\";",
                "this.colNome.Visible = false;",
                "this.ClientSize = new System.Drawing.Size(640, 480);",
                "this.Text = \"Listagem de Pessoas\";"
            });
            BetterListViewItemCollection itens = new BetterListViewItemCollection();
            itens.Add(new BetterListViewItem("vl_total") { Name = "vl_total" });
            itens.Add(new BetterListViewItem("nm_pessoa") { Name = "nm_pessoa" });
            // ds_outra is an item that no designer column maps to.
            itens.Add(new BetterListViewItem("ds_outra") { Name = "ds_outra" });

            DataListImportColumns importacao = new DataListImportColumns(itens, designer);
            // The file is deleted right after construction, so the constructor must have read it
            // completely.
            File.Delete(designer);

            Assert.Equal("Listagem de Pessoas", importacao.Title);
            Assert.Equal(new Size(640, 480), importacao.Size);
            // Expected are only the columns whose DataPropertyName matches an item, in AddRange
            // order: nm_pessoa before vl_total, with colSemItem dropped.
            Assert.Equal(new[] { "nm_pessoa", "vl_total" }, importacao.ColumnCollection.Select(c => c.Name));
            DataListColumn nome = importacao.ColumnCollection[0], valor = importacao.ColumnCollection[1];
            Assert.Equal("Nome", nome.HeaderText);
            Assert.False(nome.Visible);
            Assert.Equal(DataListColumn.Format.Text, nome.CellFormat);
            Assert.Equal("Valor Total", valor.HeaderText);
            Assert.True(valor.Visible);
            // A FillWeight of 120.5F is expected to come out as a Width of 120.
            Assert.Equal(120, valor.Width);
            Assert.Equal(DataListColumn.Format.Currency, valor.CellFormat);
            Assert.Equal(DataGridViewContentAlignment.MiddleRight, valor.Alignment);
        }

        [Fact]
        public void EventsHandlerDizSeHaTratadorNaChaveDoEvento()
        {
            Grade grade = new Grade();
            EventHandler tratador = (s, e) => { };

            // The handler is added under the string key "Consultar", and HasEvent must find it by
            // that key.
            grade.Associar("Consultar", tratador);
            Assert.True(EventsHandler.HasEvent(grade, "Consultar"));
            Assert.False(EventsHandler.HasEvent(grade, "Excluir"));

            grade.Desassociar("Consultar", tratador);
            // Removing the same delegate leaves the key with no handler, so HasEvent turns false.
            Assert.False(EventsHandler.HasEvent(grade, "Consultar"));
        }

        [Fact]
        public void EventsHandlerAchaOTratadorPeloNomeDoEvento()
        {
            DataGridView grade = new DataGridView();
            grade.CellClick += (s, e) => { };
            grade.Click += (s, e) => { };

            // These handlers go through the public events, and HasEvent must still find them by
            // the event names; CellDoubleClick was never subscribed.
            Assert.True(EventsHandler.HasEvent(grade, "CellClick"));
            Assert.True(EventsHandler.HasEvent(grade, "Click"));
            Assert.False(EventsHandler.HasEvent(grade, "CellDoubleClick"));
        }

        [Fact]
        public void ReportFilterResultModelNovoNaoTemResultado()
        {
            ReportFilterResultModel resultado = new ReportFilterResultModel();
            // A new model reports Contains false, and setting FieldValue is enough to make it
            // true.
            Assert.False(resultado.Contains);

            resultado.FieldValue = "2024";
            Assert.True(resultado.Contains);
        }

        [Fact]
        public void DifferenceTableInsereAsChavesNovasJuntoComAsVazias()
        {
            DataTable antiga = new DataTable("atributo");
            antiga.Columns.Add("nu_cnpj");
            antiga.Columns.Add("id_grupo");
            antiga.Columns.Add("sq_atributo");
            antiga.Columns.Add("nm_atributo");
            antiga.Rows.Add("1", "1", "1", "Ano");
            DataTable nova = antiga.Copy();
            nova.Rows.Add("1", "1", "2", "Mês");
            // Adds two new rows, one with sq_atributo 2 and one with a null sq_atributo; the "Ano"
            // row stays identical to the old table.
            nova.Rows.Add("1", "1", null, "Dia");

            // The expected outcome is both new rows inserted, including the one with the null key,
            // and nothing changed or removed.
            DifferenceTable diferenca = DifferenceTable.Compare<_ixvivex.GEDBusinessRules.Grupo>(antiga, nova);

            // Names are sorted before comparing, so the order in which the rows come out does not
            // matter.
            Assert.Equal(new[] { "Dia", "Mês" }, diferenca.InsertedRows.Rows.Cast<DataRow>().Select(r => (string)r["nm_atributo"]).OrderBy(n => n));
            Assert.Empty(diferenca.ChangedRows.Rows);
            Assert.Empty(diferenca.RemovedRows.Rows);
        }

        [Fact]
        public void ReportFilterModelGravaAlteraEExcluiOFiltro()
        {
            // A fresh CNPJ isolates this test's rows, so the query sees only the filter written
            // here.
            string cnpj = BancoDeTeste.NovoCnpj();
            ReportFilterModel filtro = new ReportFilterModel { SqSistema = 12, NuCnpj = cnpj, NuCPF = "11111111111", NmReport = "Anual", NmFiltro = "Janeiro", DsFiltros = "mes=1" };

            // Passed by ref; the first call is expected to fill SqFiltro, and the second call,
            // with SqFiltro set, must update that row rather than insert a new one.
            ReportFilterModel.GravarFiltro(ref filtro);
            int numero = filtro.SqFiltro.Value;
            filtro.NmFiltro = "Fevereiro";
            filtro.FlPublico = true;
            ReportFilterModel.GravarFiltro(ref filtro);

            Assert.Equal(numero, filtro.SqFiltro);
            // One row holding the second name and the public flag confirms the update in place.
            var linhas = BancoDeTeste.Tabela("SELECT nm_filtro, fl_publico FROM filtro WHERE nu_cnpj = @nu_cnpj", "@nu_cnpj", cnpj).Rows;
            Assert.Single(linhas);
            Assert.Equal("Fevereiro", linhas[0]["nm_filtro"]);
            Assert.True((bool)linhas[0]["fl_publico"]);

            Assert.True(ReportFilterModel.Excluir(filtro));
            // The first Excluir deletes the filter and returns true; the repeat finds nothing and
            // returns false.
            Assert.False(ReportFilterModel.Excluir(filtro));
        }

        [Fact]
        public void TaskManagerPoeOProgressBoxEmErroQuandoUmaTarefaFalha()
        {
            using (Form janela = new Form())
            {
                janela.Show();
                TaskManager tarefas = new TaskManager { ShowProgressBox = true, Tittle = "Importando" };
                string botao = null;
                bool completou = false;
                // completou becomes true only when the reported error is the
                // InvalidOperationException thrown by the first task.
                tarefas.RunWorkCompleted += (s, e) => completou = e.Error is InvalidOperationException;
                tarefas.Push(() => { throw new InvalidOperationException("Falhou a carga"); }, "Carga");
                // Runs off the UI thread, reading the private fields progressBox, then frm, then
                // btnCancelar every 20 ms, for up to 10 s.
                tarefas.Push(() =>
                {
                    // Espera o ProgressBox mudar para o estado de erro, que o botão mostra.
                    DateTime limite = DateTime.Now.AddSeconds(10);
                    while (botao != "Fechar" && DateTime.Now < limite)
                    {
                        ProgressBox caixa = Tela.Campo<ProgressBox>(tarefas, "progressBox");
                        botao = Tela.Campo<Button>(Tela.Campo<ProgressBoxForm>(caixa, "frm"), "btnCancelar").Text;
                        System.Threading.Thread.Sleep(20);
                    }
                }, "Conferência");
                string mensagem = null;
                // Answers the first visible modal form by recording its caption and closing it
                // with OK; the caption is expected to be "Atenção".
                Tela.Quando<Form>(f => { mensagem = f.Text; f.DialogResult = DialogResult.OK; },
                                  () => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible));

                // RunWorkParallel must return false when one of the tasks failed.
                Assert.False(tarefas.RunWorkParallel());

                Assert.Equal("Fechar", botao);
                Assert.Equal("Atenção", mensagem);
                Assert.True(completou);
            }
        }

        [Fact]
        public void ProgressApareceCentralizadoNoFormularioAposOTempo()
        {
            using (Form janela = new Form { Width = 800, Height = 600 })
            {
                janela.Show();
                // A Timeout of 50 ms delays the moment the control is added to the form.
                Progress progresso = new Progress { Timeout = 50 };

                progresso.Show(janela);
                Assert.True(Tela.Esperar(() => janela.Controls.Contains(progresso), 5));
                // An 800×600 form has its centre at (400, 300), and the expected location
                // subtracts half the control's size plus 20 and 30. For example, a 200×100 control
                // lands at (280, 220).
                Assert.Equal(new Point(400 - progresso.Width / 2 - 20, 300 - progresso.Height / 2 - 30), progresso.Location);

                janela.Width = 1000;
                // Re-centring must follow the resize: a width of 1000 moves the centre to 500.
                Assert.Equal(500 - progresso.Width / 2 - 20, progresso.Left);

                progresso.HideProgress();
                Assert.False(progresso.Visible);
            }
        }

        [Fact]
        public void ProgressEscondidoAntesDoTempoNaoReaparece()
        {
            using (Form janela = new Form())
            {
                janela.Show();
                Progress progresso = new Progress { Timeout = 50 };
                progresso.Show(janela);
                Assert.True(Tela.Esperar(() => janela.Controls.Contains(progresso), 5));

                // Shows again and hides at once; the control must then stay hidden for a full
                // second, even though the 50 ms timeout elapses in that time.
                progresso.Show(janela);
                progresso.HideProgress();

                Assert.False(Tela.Esperar(() => progresso.Visible, 1));
            }
        }

        #endregion

        #region Auxiliares

        /// <summary>
        /// Exposes the protected Component.Events list so the tests can add and remove handlers
        /// under arbitrary keys.
        /// </summary>
        private class Grade : DataGridView
        {
            public void Associar(object chave, Delegate tratador)
            {
                Events.AddHandler(chave, tratador);
            }

            public void Desassociar(object chave, Delegate tratador)
            {
                Events.RemoveHandler(chave, tratador);
            }
        }

        #endregion
    }
}
