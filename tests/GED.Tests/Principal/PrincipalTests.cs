/*
 * Drives the GED main window against the test database. The constructor logs in, opens
 * frmPrincipal and answers the unit box shown at start. Each test then switches units through the
 * menu, seeds rows, and polls with Tela.Esperar until background work settles. NovaUnidade records
 * every unit it creates in unidades, so Dispose can remove the test rows and every unit after the
 * first-run one. Modal dialogs are answered by callbacks registered with Tela.Quando or
 * Tela.Responder before the action that opens them, and private window members are reached through
 * Campo and reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using _ixvivex.Dominus;
using _ixvivex.GEDBusinessRules;
using _ixvivex.Report;
using _ixvivex.Store;
using _ixvivex.Tauro;
using _ixvivex.Tauro.Components;
using _ixvivex.Tauro.Components.ApplicationSettings;
using DevComponents.DotNetBar;
using GED.Tests.RegrasDeNegocio;
using Xunit;

namespace GED.Tests.Principal
{
    /// <summary>
    /// A janela principal do GED com o usuário e a unidade gestora dos dados da primeira execução
    /// (CPF 11111111111, unidade 11222333000181): a escolha da unidade, o painel, as permissões, o
    /// certificado e os relatórios. Roda sob xvfb-run; os diálogos modais são respondidos por Tela.
    /// </summary>
    public class PrincipalTests : IDisposable
    {
        #region Preparação

        private const string Cnpj = "11222333000181";
        private const string Cpf = "11111111111";

        private readonly frmPrincipal principal;
        /// <summary>
        /// The list starts with the first-run unit, and NovaUnidade appends the others. Dispose
        /// clears test rows for all of them but deletes the unit rows only from the second entry
        /// on.
        /// </summary>
        private readonly List<string> unidades = new List<string> { Cnpj };

        /// <summary>
        /// Abre a janela como Program.Main depois do login e escolhe a unidade no UGBox do início.
        /// </summary>
        public PrincipalTests()
        {
            RuntimeInfo.Instance.NuCpf = Cpf;
            Usuario usuario = new Login("GED", "Gestão Eletrônica de Documentos", 12).Autenticar(Cpf, "123456");

            // The callback is registered before the window exists. Its lookup returns null while
            // principal is unassigned, and finds the unit box once Show has run.
            Tela.Quando(ug => Tela.Clicar(ug, "btnSelecionar"), () => principal == null ? null : Campo<UGBox>("ugBox"));
            principal = new frmPrincipal(usuario);
            principal.Show();
            // The wait ends when the unit label is visible and both workers are idle, so every
            // test starts with the chosen unit fully loaded.
            Assert.True(Tela.Esperar(() => Campo<ToolStripMenuItem>("lblUnidadeGestora").Visible && !Ocupado()));
        }

        public void Dispose()
        {
            principal.Dispose();
            foreach (string cnpj in unidades)
            {
                // Only rows carrying the test names are deleted, so other data of the first-run
                // unit stays.
                BancoDeTeste.Executar("delete from docgrid where nu_cnpj = @c and nm_arquivo like 'teste %'", "@c", cnpj);
                BancoDeTeste.Executar("delete from diretorio where nu_cnpj = @c and nm_diretorio = 'Pasta de teste'", "@c", cnpj);
            }
            // Skip(1) keeps the first-run unit, which the constructor of the next test chooses
            // again.
            foreach (string cnpj in unidades.Skip(1))
            {
                BancoDeTeste.Executar("delete from unid_gestora_exercicio where nu_cnpj = @c", "@c", cnpj);
                BancoDeTeste.Executar("delete from unid_gestora where nu_cnpj = @c", "@c", cnpj);
            }
            // Removing saved permissions and the certificate returns the first-run unit to root
            // with no certificate for the next test.
            BancoDeTeste.Executar("delete from usuario_permissao where nu_cnpj = @c", "@c", Cnpj);
            BancoDeTeste.Executar("delete from certificado_digital where nu_cnpj = @c", "@c", Cnpj);
        }

        private T Campo<T>(string nome)
        {
            return Tela.Campo<T>(principal, nome);
        }

        private bool Ocupado()
        {
            // The window counts as busy while either the certificate worker or the permission
            // worker runs; waits use this to tell that a unit switch has finished.
            return Campo<System.ComponentModel.BackgroundWorker>("bgwCertificate").IsBusy || Campo<System.ComponentModel.BackgroundWorker>("bgwUsuarioPermissao").IsBusy;
        }

        #endregion

        #region Testes

        [Fact]
        public void UnidadeEscolhidaPeloMenuPreencheOPainel()
        {
            Assert.Equal("BA | Prefeitura Municipal de Exemplo", Campo<ToolStripMenuItem>("lblUnidadeGestora").Text);
            Assert.Equal(Cnpj, RuntimeInfo.Instance.NuCnpj);

            // Outra unidade, com uma pasta e um documento de hoje: o painel mostra só os seus números.
            string outra = NovaUnidade();
            NovaPasta(outra);
            BancoDeTeste.Executar("insert into docgrid (nu_cnpj, nm_arquivo, nu_paginas, nu_bytes) values (@c, 'teste painel.pdf', 7, 2048)", "@c", outra);

            // The data source is cleared so the wait below can tell when the panel is refilled for
            // the new unit.
            Campo<DataGridView>("gvTopPagina").DataSource = null;
            EscolherUnidadePeloMenu(outra);
            // The value 7 comes from nu_paginas of the inserted row, and the annual chart must
            // reach twelve points before the check passes.
            Assert.True(Tela.Esperar(() => Campo<DataGridView>("gvTopPagina").DataSource != null
                && Campo<System.Windows.Forms.Label>("lblTotalPaginaHoje").Text == "7"
                && Campo<System.Windows.Forms.DataVisualization.Charting.Chart>("chartArquivoAno").Series[0].Points.Count == 12));
            Assert.Equal("1", Campo<LabelX>("lblTotalArquivo").Text);
            Assert.Equal("1", Campo<LabelX>("lblTotalDiretorio").Text);
            // Only the other unit's document is listed, so the top-pages grid holds just the
            // chosen unit's files.
            Assert.Equal(new object[] { "teste painel.pdf" }, ((DataTable)Campo<DataGridView>("gvTopPagina").DataSource).Rows.Cast<DataRow>().Select(r => r["nm_arquivo"]));
        }

        [Fact]
        public void IndexacaoGravadaCarregadaNaSelecaoEFiltrada()
        {
            // A fresh key ties the folder and both documents together, and lets the finally block
            // delete the documents by key.
            string chave = Guid.NewGuid().ToString();
            object sqDiretorio = BancoDeTeste.Escalar("insert into diretorio (nu_cnpj, nm_diretorio, nu_key) values (@c, 'Indexação', @k) returning sq_diretorio", "@c", Cnpj, "@k", chave);
            object idDocGrid = BancoDeTeste.Escalar("insert into docgrid (nu_cnpj, sq_diretorio, nm_arquivo, nu_key, sq_sistema, sg_formulario) values (@c, @d, 'contrato.pdf', @k, 12, 'frmPrincipal') returning id_docgrid", "@c", Cnpj, "@d", sqDiretorio, "@k", chave);
            // A second document in the same folder shows that the list holds both files while only
            // contrato.pdf gets an indexing.
            BancoDeTeste.Executar("insert into docgrid (nu_cnpj, sq_diretorio, nm_arquivo, nu_key, sq_sistema, sg_formulario) values (@c, @d, 'teste sem indexação.pdf', @k, 12, 'frmPrincipal')", "@c", Cnpj, "@d", sqDiretorio, "@k", chave);
            object idGrupo = BancoDeTeste.Escalar("insert into grupo (nu_cnpj, nm_grupo) values (@c, 'Contratos') returning id_grupo", "@c", Cnpj);
            object sqModalidade = BancoDeTeste.Escalar("insert into grupo_atributo (nu_cnpj, id_grupo, nm_atributo) values (@c, @g, 'Modalidade') returning sq_atributo", "@c", Cnpj, "@g", idGrupo);
            object sqPregao = BancoDeTeste.Escalar("insert into grupo_atributo (nu_cnpj, id_grupo, sq_atributopai, nm_atributo) values (@c, @g, @p, 'Pregão') returning sq_atributo", "@c", Cnpj, "@g", idGrupo, "@p", sqModalidade);
            // Group Contratos has Modalidade with the child Pregão, plus Número with no parent.
            BancoDeTeste.Executar("insert into grupo_atributo (nu_cnpj, id_grupo, nm_atributo) values (@c, @g, 'Número')", "@c", Cnpj, "@g", idGrupo);
            try
            {
                // Tab 1 is selected first, matching what AbrirPasta does before a folder is
                // chosen.
                Campo<SuperTabControl>("superTabControl1").SelectedTabIndex = 1;
                DocGrid docGrid = Campo<DocGrid>("docGrid");
                var gv = Campo<DevComponents.DotNetBar.SuperGrid.SuperGridControl>("gvIndexacao").PrimaryGrid;
                EscolherUnidadePeloMenu();
                // The folder is selected only after the menu switch has reloaded the tree.
                AdvTreeSelecionar(sqDiretorio.ToString());
                // The helper waits for both documents, selects contrato.pdf and waits for its name
                // in the toolbar label. With recarregar it first reloads the grid from the
                // database, so the saved indexing is read back.
                Action<bool> abrirDocumento = recarregar =>
                {
                    if (recarregar)
                    {
                        docGrid.RefreshDocGrid();
                    }
                    Assert.True(Tela.Esperar(() => docGrid.ItemsCollection.Count == 2));
                    docGrid.ItemsCollection.Single(i => i.Text == "contrato.pdf").Selected = true;
                    Assert.True(Tela.Esperar(() => Campo<ToolStripLabel>("lblDocumento").Text == "contrato.pdf"));
                };

                abrirDocumento(false);
                // Choosing the group fills the indexing grid with its top-level attributes only;
                // Pregão is not a row because it has a parent.
                Campo<DevComponents.DotNetBar.Controls.ComboBoxEx>("cbbGrupo").SelectedValue = idGrupo;
                Assert.Equal(new[] { "Modalidade", "Número" }, gv.Rows.Select(r => r.GridPanel.GetCell(r.Index, gv.Columns["nm_atributo"].ColumnIndex).Value.ToString()));
                var lista = (DevComponents.DotNetBar.SuperGrid.GridComboBoxExEditControl)gv.GetCell(0, gv.Columns["ds_valor"].ColumnIndex).EditControl;
                // Modalidade's value cell is a combo list that starts at index 0.
                Assert.Equal(0, lista.SelectedIndex);
                gv.GetCell(0, gv.Columns["ds_valor"].ColumnIndex).Value = "Pregão";
                gv.GetCell(1, gv.Columns["ds_valor"].ColumnIndex).Value = "12/2026";
                Campo<ToolStripButton>("btnSalvarIndexacao").PerformClick();

                // The saved indexing is read straight through the business class, independent of
                // the window.
                DataTable gravada = new Indexacao { NuCnpj = Cnpj, IdDocgrid = Convert.ToInt32(idDocGrid) }.getIndexacao();
                // Modalidade's row stores the chosen child's id in sq_atributofilho.
                Assert.Equal(sqPregao, gravada.Select("sq_atributo = " + sqModalidade).Single()["sq_atributofilho"]);
                Assert.Equal("12/2026", gravada.Select("nm_atributo = 'Número'").Single()["ds_valor"]);

                // Reaberto, o documento mostra a indexação gravada.
                abrirDocumento(true);
                // The wait lasts until the reloaded rows show the saved text, since loading
                // happens after selection.
                Assert.True(Tela.Esperar(() => gv.Rows.Count == 2 && gv.GetCell(1, gv.Columns["ds_valor"].ColumnIndex).Value.ToString() == "12/2026"));
                Assert.Equal("Pregão", gv.GetCell(0, gv.Columns["ds_valor"].ColumnIndex).Value);

                // Atributo novo no grupo (OK no diálogo de atributos): a grade o mostra.
                BancoDeTeste.Executar("insert into grupo_atributo (nu_cnpj, id_grupo, nm_atributo) values (@c, @g, 'Valor')", "@c", Cnpj, "@g", idGrupo);
                // getAllAtributos is private, so it is invoked by reflection; the grid must then
                // grow to three rows with Valor.
                typeof(frmPrincipal).GetMethod("getAllAtributos", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(principal, null);
                Assert.True(Tela.Esperar(() => gv.Rows.Count == 3));

                // O filtro da pasta pelo valor indexado mostra o documento.
                Tela.Quando<frmFiltro>(f =>
                {
                    DataGridView filtro = Tela.Controle<DataGridView>(f, "gvFiltro");
                    Tela.Controle<ComboBox>(f, "cbbGrupo").SelectedValue = idGrupo;
                    filtro.Rows[1].Cells[1].Value = "12/";
                    Tela.Clicar(f, "btnFiltrar");
                });
                // Clearing the list ensures that a count of one can only come from the filter.
                docGrid.ItemsCollection.Clear();
                // The private folder filter handler is invoked directly with a null sender, which
                // opens frmFiltro.
                typeof(frmPrincipal).GetMethod("GedFolders_FiltrarClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(principal, new object[] { null, EventArgs.Empty });
                Assert.True(Tela.Esperar(() => docGrid.ItemsCollection.Count == 1));
                Assert.Equal("contrato.pdf", docGrid.ItemsCollection[0].Text);
            }
            finally
            {
                // Deletes run in dependency order: indexing, attributes, group, documents by key,
                // and then the folder.
                BancoDeTeste.Executar("delete from indexacao where nu_cnpj = @c and id_docgrid = @d", "@c", Cnpj, "@d", idDocGrid);
                BancoDeTeste.Executar("delete from grupo_atributo where nu_cnpj = @c and id_grupo = @g", "@c", Cnpj, "@g", idGrupo);
                BancoDeTeste.Executar("delete from grupo where nu_cnpj = @c and id_grupo = @g", "@c", Cnpj, "@g", idGrupo);
                BancoDeTeste.Executar("delete from docgrid where nu_key = @k", "@k", chave);
                BancoDeTeste.Executar("delete from diretorio where nu_cnpj = @c and sq_diretorio = @d", "@c", Cnpj, "@d", sqDiretorio);
            }
        }

        [Fact]
        public void PermissoesGravadasValemParaOPainelEODocGrid()
        {
            // O root sem permissões gravadas pode tudo.
            Assert.True(Campo<ToolStripButton>("btnSalvarIndexacao").Available);

            // The permission dialog works on a clone of the folder tree.
            using (frmPermissaoUsuario frm = new frmPermissaoUsuario(Funcoes.Clone(Campo<GedFolders>("gedFolders").TreeView)))
            {
                frm.Show();
                DataTable dt = (DataTable)Tela.Controle<DataGridView>(frm, "gvPermissao").DataSource;
                // Only the current user's row changes: indexing and deleting are turned off.
                DataRow row = dt.Select("nu_cpf = '" + Cpf + "'").Single();
                row["fl_indexar"] = false;
                row["fl_excluir"] = false;
                Tela.Clicar(frm, "btnSalvar");
                Assert.Equal(DialogResult.OK, frm.DialogResult);
            }

            EscolherUnidadePeloMenu();
            // Choosing the unit again loads the saved permissions, so the wait ends only once the
            // save-indexing button is hidden.
            Assert.True(Tela.Esperar(() => !Ocupado() && !Campo<ToolStripButton>("btnSalvarIndexacao").Available));

            DocGridPermissions permissoes = Campo<DocGrid>("docGrid").Permissions;
            // With fl_excluir off, documents cannot be deleted, while copy, download, import and
            // rename stay on; with fl_indexar off, the group combo is disabled.
            Assert.False(permissoes.DocumentDelete);
            Assert.True(permissoes.DocumentCopy && permissoes.DocumentDownload && permissoes.DocumentImport && permissoes.DocumentRename);
            Assert.False(Campo<DevComponents.DotNetBar.Controls.ComboBoxEx>("cbbGrupo").Enabled);
        }

        [Fact]
        public void CertificadoGravadoECarregadoParaAUnidade()
        {
            // A self-signed certificate is made with openssl in a fresh temp folder.
            string pasta = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pasta);
            string pfx = Path.Combine(pasta, "a1.pfx");
            Processo("openssl", $"req -x509 -newkey rsa:2048 -nodes -days 30 -subj /CN=GED -keyout {pasta}/k.pem -out {pasta}/c.pem");
            // The PFX is written with PBE-SHA1-3DES encryption, a SHA-1 MAC and the password
            // segredo.
            Processo("openssl", $"pkcs12 -export -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1 -inkey {pasta}/k.pem -in {pasta}/c.pem -out {pfx} -passout pass:segredo");

            using (frmCertificadoDigital frm = new frmCertificadoDigital())
            {
                frm.Show();
                Tela.Controle<TextBox>(frm, "txtArquivo").Text = pfx;
                Tela.Controle<TextBox>(frm, "txtSenha").Text = "segredo";
                Tela.Clicar(frm, "btnSalvar");
                Assert.Equal(DialogResult.OK, frm.DialogResult);
                Assert.NotNull(frm.Certificate);
            }

            // The stored certificate for the unit must carry the same bytes and password, and a
            // validity about 30 days out.
            CertificadoDigital cd = new CertificadoDigital(Cnpj);
            Assert.Equal(File.ReadAllBytes(pfx), cd.ImCertificado);
            Assert.Equal("segredo", cd.DsSenha);
            // The one-day tolerance absorbs the UTC-to-local conversion near midnight.
            Assert.Equal(DateTime.Today.AddDays(30), cd.DtValidade.Value.ToLocalTime().Date, TimeSpan.FromDays(1));

            // A troca de unidade carrega o certificado gravado em segundo plano.
            Campo<DocGrid>("docGrid").Certificate = null;
            EscolherUnidadePeloMenu();
            Assert.True(Tela.Esperar(() => !Ocupado() && Campo<DocGrid>("docGrid").Certificate != null));

            // Outra unidade e de volta esta enquanto o certificado da outra ainda é lido (a
            // tabela fica travada até lá): vale o desta.
            string outra = NovaUnidade();
            // A separate connection locks certificado_digital inside a transaction. The
            // certificate read started by each unit switch then stays pending until the lock ends.
            _ixvivex.Dados.clsAcessoDados trava = new _ixvivex.Dados.clsAcessoDados { ComandoSql = true };
            trava.IniciarTransacao();
            trava._ixvivexExecProcedure("lock table certificado_digital");
            try
            {
                // Neither switch waits, so both reads are pending while the table is locked, with
                // the first-run unit chosen last.
                EscolherUnidadePeloMenu(outra, false);
                EscolherUnidadePeloMenu(Cnpj, false);
            }
            finally
            {
                // The lock lasts until this connection is closed.
                trava.FecharConexao();
            }
            Assert.True(Tela.Esperar(() => !Ocupado()));
            // The other unit has no certificate, so a non-null certificate here shows that the
            // last choice won.
            Assert.NotNull(Campo<DocGrid>("docGrid").Certificate);
        }

        [Fact]
        public void GruposQueNaoCarregamMostramOErro()
        {
            // The original connection string is saved and restored in finally, so later tests
            // connect normally.
            string conexao = Persistence.Dados.SingletonConnection.Instance.String;
            // The OK answer is queued for the error box before the failing call.
            Func<bool> erro = Tela.Responder(DialogResult.OK);
            // Port 1 on localhost with a two-second timeout makes the connection fail quickly.
            Persistence.Dados.SingletonConnection.Instance.String = "Data Source=127.0.0.1,1;Initial Catalog=ged;User ID=ged;Password=ged;Connect Timeout=2";
            try
            {
                typeof(frmPrincipal).GetMethod("getGrupo", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(principal, null);
            }
            finally
            {
                Persistence.Dados.SingletonConnection.Instance.String = conexao;
            }
            // The check returns true only if an error message was answered.
            Assert.True(erro());
        }

        [Fact]
        public void RelatoriosMostramOsDadosDoPeriodo()
        {
            string outra = NovaUnidade();
            BancoDeTeste.Executar("insert into docgrid (nu_cnpj, nm_arquivo, nu_paginas, nu_bytes) values (@c, 'teste relatório.pdf', 3, 1024)", "@c", outra);
            EscolherUnidadePeloMenu(outra);
            CustomMenu cmRelatorio = Campo<CustomMenu>("cmRelatorio");
            // The report menu handler is private; each invocation passes the menu item whose Tag
            // names the report file.
            var abrir = typeof(frmPrincipal).GetMethod("cmRelatorio_MenuItemClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

            abrir.Invoke(principal, new object[] { cmRelatorio, new MenuItemClickEventArgs(cmRelatorio.CustomMenuItemCollection.Single(i => (string)i.Tag == "relArquivoAnual.frx")) });
            // btnOk accepts the period dialog with the values it already holds.
            Tela.Quando<frmPeriodo>(p => Tela.Clicar(p, "btnOk"));
            abrir.Invoke(principal, new object[] { cmRelatorio, new MenuItemClickEventArgs(cmRelatorio.CustomMenuItemCollection.Single(i => (string)i.Tag == "relArquivoAnaliticoAnual.frx")) });

            // Each report adds a tab to the shared viewer, so the last two tabs hold the two
            // reports in call order.
            TabControl abas = Viewer.Instance.Controls.OfType<TabControl>().Single();
            DataTable anual = (DataTable)abas.TabPages[abas.TabCount - 2].Controls.OfType<DataGridView>().Single().DataSource;
            DataTable analitico = (DataTable)abas.TabPages[abas.TabCount - 1].Controls.OfType<DataGridView>().Single().DataSource;
            // The annual report has twelve rows even though the unit has only one document.
            Assert.Equal(12, anual.Rows.Count);
            Assert.Equal("teste relatório.pdf", analitico.Rows.Cast<DataRow>().Single()["nm_arquivo"]);
            // The header carries the state of the unit, which NovaUnidade creates in SE.
            Assert.Contains("Estado de Sergipe", abas.SelectedTab.Controls.OfType<Label>().Select(l => l.Text).Aggregate((a, b) => a + b));
            Viewer.Instance.Dispose();
        }

        [Fact]
        public void DocumentoAdicionadoEGravadoSemAtualizarAPasta()
        {
            string[] pasta = NovaPasta(Cnpj);
            AbrirPasta(Cnpj, pasta[0]);
            // lblNoFiles is a private label of DocGrid and is visible while the folder is empty.
            System.Windows.Forms.Label nenhumArquivo = Tela.Campo<System.Windows.Forms.Label>(Campo<DocGrid>("docGrid"), "lblNoFiles");
            Assert.True(nenhumArquivo.Visible);

            // Adicionar goes through the file dialog, which the helper accepts with a preset file
            // name.
            Adicionar(Pdf("teste edital.pdf"));

            // The row is counted by folder key, showing that the file was stored without reopening
            // the folder.
            Assert.True(Tela.Esperar(() => Convert.ToInt32(BancoDeTeste.Escalar("select count(*) from docgrid where nu_key = @k", "@k", pasta[1])) == 1));
            // The label hides once a file is added, without the folder being reloaded.
            Assert.False(nenhumArquivo.Visible);
        }

        [Fact]
        public void DocumentoAdicionadoSelecionadoERemovidoSemVoltarAPasta()
        {
            string[] pasta = NovaPasta(Cnpj);
            AbrirPasta(Cnpj, pasta[0]);
            DocGrid docGrid = Campo<DocGrid>("docGrid");

            Adicionar(Pdf("teste contrato.pdf"));

            // The wait covers both the new item and its Tag, after which the item's Name must
            // equal the new id_docgrid.
            Assert.True(Tela.Esperar(() => docGrid.ItemsCollection.Count == 1 && docGrid.ItemsCollection[0].Tag != null));
            object id = BancoDeTeste.Escalar("select id_docgrid from docgrid where nu_key = @k", "@k", pasta[1]);
            Assert.Equal(id.ToString(), docGrid.ItemsCollection[0].Name);
            docGrid.ItemsCollection[0].Selected = true;
            Assert.Equal("teste contrato.pdf", Campo<ToolStripLabel>("lblDocumento").Text);

            // Removido, o documento vai para a lixeira da unidade.
            Tela.Responder(DialogResult.OK);
            Tela.Campo<ToolStripButton>(docGrid, "btnRemover").PerformClick();
            // Removal sets fl_lixeira on the row, which keeps the row in the table.
            Assert.True(Tela.Esperar(() => (bool)BancoDeTeste.Escalar("select fl_lixeira from docgrid where id_docgrid = @i", "@i", id)));
        }

        [Fact]
        public void TribunalAparecePelaUnidadeEscolhidaNoInicio()
        {
            // btnTribunal belongs to DocGrid and is reached through Tela.Campo.
            ToolStripItem tribunal = Tela.Campo<ToolStripDropDownButton>(Campo<DocGrid>("docGrid"), "btnTribunal");

            Campo<SuperTabControl>("superTabControl1").SelectedTabIndex = 1;

            // The first-run unit is shown as BA, so the button becomes available on the documents
            // tab.
            Assert.True(Tela.Esperar(() => tribunal.Available));
        }

        [Fact]
        public void VerificarAtualizacaoIniciaOAtualizadorDaPastaConfigurada()
        {
            // Sem GED.versao a versão instalada é 0, e a publicada é 1.
            File.Delete(Funcoes.getPathByAssembly() + "GED.versao");
            // The updater's path comes from the GED_UP3_PASTA setting, which defaults to empty.
            string up3 = Funcoes.Configuracao("GED_UP3_PASTA", "") + "Up3.exe";
            string processo = null;
            // The check is expected to stay false: the not-found message must not appear.
            Func<bool> naoEncontrado = Tela.Responder(DialogResult.OK, 1);

            Campo<ToolStripMenuItem>("atualizarToolStripMenuItem1").PerformClick();

            // The wait ends once ProgramaTests.Processo finds the updater process and returns its
            // id as a string.
            Assert.True(Tela.Esperar(() => (processo = ProgramaTests.Processo(up3)) != null));
            // The two arguments after the program path must be the system name and the published
            // version.
            string[] argumentos = ProgramaTests.LinhaDeComando(processo).SkipWhile(a => a != up3).Skip(1).Take(2).ToArray();
            // The updater is killed before the assertions, so a failed assertion does not leave it
            // running.
            Process.GetProcessById(int.Parse(processo)).Kill();
            Assert.Equal(new[] { "GED", "1" }, argumentos);
            Assert.False(naoEncontrado());
            // Starting the update hides the main window.
            Assert.False(principal.Visible);
            // A fila de mensagens roda mais um segundo: o fim pedido por ExitThread e a resposta
            // à caixa de mensagem não alcançam o teste seguinte.
            Tela.Esperar(() => false, 1);
        }

        [Fact]
        public void TrocaDeUnidadeLimpaOsDocumentosEMostraOTribunalSoNaBA()
        {
            string[] pasta = NovaPasta(Cnpj);
            // The folder gets one document in the first-run unit.
            BancoDeTeste.Executar("insert into docgrid (nu_cnpj, sq_diretorio, nm_arquivo, nu_key, sq_sistema, sg_formulario) values (@c, @d, 'teste ata.pdf', @k, 12, 'frmPrincipal')", "@c", Cnpj, "@d", Convert.ToInt32(pasta[0]), "@k", pasta[1]);
            string outra = NovaUnidade();
            DocGrid docGrid = Campo<DocGrid>("docGrid");
            ToolStripItem tribunal = Tela.Campo<ToolStripDropDownButton>(docGrid, "btnTribunal");

            AbrirPasta(Cnpj, pasta[0]);
            Assert.True(Tela.Esperar(() => docGrid.ItemsCollection.Count == 1 && tribunal.Available));

            EscolherUnidadePeloMenu(outra);
            // The other unit is in SE, so the button goes away and the document list is emptied.
            Assert.True(Tela.Esperar(() => !tribunal.Available));
            Assert.Empty(docGrid.ItemsCollection);

            // De volta à BA, a mesma pasta é lida de novo.
            AbrirPasta(Cnpj, pasta[0]);
            Assert.True(Tela.Esperar(() => docGrid.ItemsCollection.Count == 1 && tribunal.Available));
        }

        [Fact]
        public void DocumentoAdicionadoDepoisDaTrocaDeUnidadeFicaNaPastaDela()
        {
            string outra = NovaUnidade();
            string[] pasta = NovaPasta(outra);
            // The first-run unit's folder is opened first, so the switch must replace both the
            // unit and the folder that the later add uses.
            AbrirPasta(Cnpj, NovaPasta(Cnpj)[0]);
            AbrirPasta(outra, pasta[0]);

            Adicionar(Pdf("teste balancete.pdf"));

            // The row must sit under the other unit's CNPJ and that folder's key.
            Assert.True(Tela.Esperar(() => Convert.ToInt32(BancoDeTeste.Escalar("select count(*) from docgrid where nu_cnpj = @c and nu_key = @k", "@c", outra, "@k", pasta[1])) == 1));
            // The stored file must also be listed under the other unit in AttachFile.
            Assert.Contains(new AttachFile(outra).GetAllFiles(outra).Rows.Cast<DataRow>(), r => (string)r["title"] == "teste balancete.pdf");
        }

        [Fact]
        public void DocxAbertoDuasVezesNoVisualizador()
        {
            // A generated docx is uploaded straight to storage, without any docgrid row.
            StorageFile docx = new AttachFile(Cnpj).Upload(Documentos.LeituraEConversaoTests.Docx("Ata da reunião").ToArray(), "ata.docx", ".docx");
            DocGrid docGrid = Campo<DocGrid>("docGrid");

            docGrid.OpenFile(docx.FullFileId + ".docx", "ata.docx");
            // The second open happens only after the first file is in the cache, and the viewer
            // must then hold two tabs.
            Assert.True(Tela.Esperar(() => Tela.Campo<System.Collections.IList>(docGrid, "listDocGridCache").Count == 1, 60));
            docGrid.OpenFile(docx.FullFileId + ".docx", "ata.docx");

            using (var visualizador = Tela.Campo<_ixvivex.Tauro.Forms.DocGridFileView>(docGrid, "docGridFileView"))
            {
                Assert.Equal(2, visualizador.Controls.OfType<TabControl>().Single().TabCount);
            }
        }

        [Fact]
        public void DownloadDeImagemMostraOProgressoSemErro()
        {
            string[] pasta = NovaPasta(Cnpj);
            var png = new MemoryStream();
            // A 20 by 20 PNG is built in memory, and its length becomes nu_bytes.
            new System.Drawing.Bitmap(20, 20).Save(png, System.Drawing.Imaging.ImageFormat.Png);
            StorageFile enviado = new AttachFile(Cnpj).Upload(png.ToArray(), "teste foto.png", ".png");
            // gd_arquivo links the row to the uploaded file through FullFileId plus its extension.
            BancoDeTeste.Executar("insert into docgrid (nu_cnpj, sq_diretorio, nm_arquivo, gd_arquivo, nu_bytes, nu_key, sq_sistema, sg_formulario) values (@c, @d, 'teste foto.png', @g, @b, @k, 12, 'frmPrincipal')",
                "@c", Cnpj, "@d", Convert.ToInt32(pasta[0]), "@g", enviado.FullFileId + ".png", "@b", png.Length, "@k", pasta[1]);
            string destino = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(destino);
            var erros = new List<Exception>();
            System.Threading.ThreadExceptionEventHandler anotar = (s, e) => erros.Add(e.Exception);
            // Exceptions on the UI thread are collected, so an error raised while showing progress
            // fails the test.
            Application.ThreadException += anotar;
            try
            {
                DocGrid docGrid = Campo<DocGrid>("docGrid");
                AbrirPasta(Cnpj, pasta[0]);
                Assert.True(Tela.Esperar(() => docGrid.ItemsCollection.Count == 1));
                docGrid.ItemsCollection[0].Selected = true;
                Tela.Campo<FolderBrowserDialog>(docGrid, "folderBrowserDialog").SelectedPath = destino;
                // The destination folder is preset, and the folder dialog is accepted as it is.
                AceitarDialogo();
                Tela.Campo<ToolStripButton>(docGrid, "btnDownload").PerformClick();

                Assert.True(Tela.Esperar(() => File.Exists(Path.Combine(destino, "teste foto.png"))));
                // One more second of message processing lets late errors reach the list.
                Tela.Esperar(() => false, 1);
                Assert.Empty(erros);
            }
            finally
            {
                Application.ThreadException -= anotar;
                Directory.Delete(destino, true);
            }
        }

        #endregion

        #region Auxiliares

        /// <summary>
        /// Outra unidade gestora do grupo do usuário, fora da BA, apagada no fim do teste.
        /// </summary>
        private string NovaUnidade()
        {
            // The unit is placed in SE under group 1 with an exercise row for system 12, and is
            // recorded so Dispose can delete it.
            string cnpj = BancoDeTeste.NovoCnpj();
            BancoDeTeste.Executar("insert into unid_gestora (nu_cnpj, nm_unidgestora, sg_uf, sq_grupoempresa) values (@c, 'Câmara Municipal de Teste', 'SE', 1)", "@c", cnpj);
            BancoDeTeste.Executar("insert into unid_gestora_exercicio (nu_cnpj, sq_sistema, dt_ano) values (@c, 12, 2026)", "@c", cnpj);
            unidades.Add(cnpj);
            return cnpj;
        }

        /// <summary>
        /// Pasta nova da unidade: { sq_diretorio, nu_key }.
        /// </summary>
        private static string[] NovaPasta(string cnpj)
        {
            string chave = Guid.NewGuid().ToString();
            // The folder name Pasta de teste is the one Dispose deletes; the id is returned as a
            // string next to the key.
            return new[] { BancoDeTeste.Escalar("insert into diretorio (nu_cnpj, nm_diretorio, nu_key) values (@c, 'Pasta de teste', @k) returning sq_diretorio", "@c", cnpj, "@k", chave).ToString(), chave };
        }

        /// <summary>
        /// Na aba Documentos, escolhe a unidade pelo menu (a árvore é recarregada) e seleciona a pasta.
        /// </summary>
        private void AbrirPasta(string cnpj, string sqDiretorio)
        {
            // The tab is selected before the unit switch, so the folder is chosen on the documents
            // tab.
            Campo<SuperTabControl>("superTabControl1").SelectedTabIndex = 1;
            EscolherUnidadePeloMenu(cnpj);
            AdvTreeSelecionar(sqDiretorio);
        }

        private static string Pdf(string nome)
        {
            // A fresh temp subfolder per file lets the file keep its test name without clashing
            // with other runs.
            string caminho = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), nome);
            Directory.CreateDirectory(Path.GetDirectoryName(caminho));
            using (var documento = new PdfSharp.Pdf.PdfDocument())
            {
                // A single empty page is added before saving.
                documento.AddPage();
                documento.Save(caminho);
            }
            return caminho;
        }

        /// <summary>
        /// Responde OK ao diálogo de arquivo ou de pasta quando ele abre, com o que já foi preenchido.
        /// </summary>
        private static void AceitarDialogo()
        {
            // The open file or folder dialog is found among the open forms by its nested type's
            // full name, and its AcceptButton is clicked.
            Tela.Quando<Form>(f => ((IButtonControl)f.AcceptButton).PerformClick(), () => Application.OpenForms.OfType<Form>().FirstOrDefault(f => f.GetType().FullName == "System.Windows.Forms.CommonDialog+DialogForm"));
        }

        private void Adicionar(string caminho)
        {
            DocGrid docGrid = Campo<DocGrid>("docGrid");
            // The file name is preset and the accept callback is registered before AddFiles shows
            // the dialog.
            Tela.Campo<OpenFileDialog>(docGrid, "openFileDialog").FileName = caminho;
            AceitarDialogo();
            docGrid.AddFiles();
        }

        private void AdvTreeSelecionar(string nome)
        {
            DevComponents.AdvTree.AdvTree tree = Campo<GedFolders>("gedFolders").TreeView;
            // The wait lasts until the reloaded tree holds exactly one node named by the
            // sq_diretorio value.
            Assert.True(Tela.Esperar(() => tree.Nodes.Find(nome, true).Length == 1));
            tree.SelectedNode = tree.Nodes.Find(nome, true)[0];
        }

        private void EscolherUnidadePeloMenu(string cnpj = Cnpj, bool esperar = true)
        {
            // The callback is registered before the menu click opens the unit box. It picks the
            // row whose bound nu_cnpj equals cnpj.
            Tela.Quando(ug =>
            {
                DataGridView gv = Tela.Controle<DataGridView>(ug, "gvUnidade");
                gv.CurrentCell = gv.Rows.Cast<DataGridViewRow>().Single(r => cnpj.Equals(((DataRowView)r.DataBoundItem)["nu_cnpj"])).Cells[0];
                Tela.Clicar(ug, "btnSelecionar");
            }, () => Campo<UGBox>("ugBox"));
            Campo<ToolStripMenuItem>("selecionarUnidadeGestoraToolStripMenuItem").PerformClick();
            // With esperar false the helper returns at once and leaves the workers running.
            Assert.True(!esperar || Tela.Esperar(() => !Ocupado()));
        }

        internal static void Processo(string programa, string argumentos)
        {
            // Standard error is redirected and read to the end before WaitForExit, so a full pipe
            // cannot stall the child.
            using (Process p = Process.Start(new ProcessStartInfo(programa, argumentos) { UseShellExecute = false, RedirectStandardError = true }))
            {
                p.StandardError.ReadToEnd();
                p.WaitForExit();
                // A nonzero exit code fails the calling test.
                Assert.Equal(0, p.ExitCode);
            }
        }

        #endregion
    }
}
