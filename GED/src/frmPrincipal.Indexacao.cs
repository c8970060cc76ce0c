/*
 * Runs the main form's report menu, clock, recent-file menu, document indexing panel, program
 * update and permission loading. Selecting one document in docGrid sets idDocGrid and streams its
 * stored index values into dtIndexacao through a callback that is run on the form's thread.
 * Binding that table to gvIndexacao lets gvIndexacao_DataBindingComplete turn attributes that have
 * children into dropdown cells. btnSalvarIndexacao_Click reads the cells back into Indexacao
 * objects. dtAtributo, dtIndexacao, idDocGrid and the cbbGrupo selection are shared by these
 * handlers, and the permission worker decides whether the indexing controls can be edited.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using _ixvivex.Tauro;
using _ixvivex.Tauro.Components;
using _ixvivex.Report;
using ComponentOwl.BetterListView;
using System.Diagnostics;
using System.Data;
using _ixvivex.Dominus;
using _ixvivex.Dados;
using System.IO;
using System.Data.SqlClient;
using _ixvivex.GEDBusinessRules;
using _ixvivex.Store;
using DevComponents.DotNetBar.SuperGrid;

namespace GED
{
    public partial class frmPrincipal : Office2007Form
    {
        /// <summary>
        /// The clicked item's Tag is the report file name. Each known name gets a title and its own
        /// data source; any other Tag reaches the viewer with dt still null and only the two common
        /// parameters.
        /// </summary>
        private void cmRelatorio_MenuItemClick(object sender, MenuItemClickEventArgs e)
        {
            string reportName = e.CustomMenuItem.Tag.ToString();
            DataTable dt = null;
            Hashtable ht = new Hashtable();

            if (reportName == "relArquivoAnual.frx")
            {
                ht["@Titulo"] = "Relação de Arquivos ";
                dt = startPage.getRelacaoArquivoAno();
            }
            else if (reportName == "relArquivoAnaliticoAnual.frx")
            {
                frmPeriodo frm = new frmPeriodo();
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    ht["@Titulo"] = "Relação de Arquivos - Analítico";
                    // Both dates use dd/MM/yyyy and are joined by a single pipe, giving one
                    // "begin|end" string for the query method.
                    string periodo = frm.BeginDate.ToString("dd/MM/yyyy") + "|" + frm.EndDate.ToString("dd/MM/yyyy");
                    dt = startPage.getRelacaoArquivoAnoAnalitico(periodo);
                }
                else
                {
                    return;
                }
            }

            // These parameters are set for every report; a cancelled period dialog returned
            // above without opening one.
            ht["@Empresa"] = sg_unidGestora;
            ht["@Federacao"] = Funcoes.GetFederacao(sg_uf);

            // The report is built, given its data and parameters, then handed to the shared Viewer
            // instance and shown.
            Relatorio relatorio = new Relatorio(reportName);
            relatorio.RegistrarDados(dt);
            relatorio.AddParametro(ht);
            Viewer.Instance.AddRelatorio(relatorio);
            Viewer.Instance.Show();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Both labels use the current culture's long formats, so they refresh on every timer
            // tick.
            lblData.Text = System.DateTime.Now.ToLongDateString();
            lblHora.Text = System.DateTime.Now.ToLongTimeString() + " h.";
        }

        private void docGrid_UploadFile(object sender, EventArgs e)
        {
            // An upload changes the start page's contents, so it is rebuilt.
            this.getStartPage();
        }

        private void docGrid_RecentFileChanged(object sender, EventArgs e)
        {
            getRecentFiles();
        }

        private void cmRecente_MenuItemClick(object sender, MenuItemClickEventArgs e)
        {
            // The menu item's Tag supplies OpenFile's first argument and its Text the second.
            docGrid.OpenFile(e.CustomMenuItem.Tag.ToString(), e.CustomMenuItem.Text);
        }
        private void gruposToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Groups are re-read only when the dialog closes with OK.
            if (formulario.ShowDialog(new frmGrupo()) == DialogResult.OK)
            {
                getGrupo();
            }
        }
        private void cbbGrupo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An empty group clears the grid and the document label, and nothing else is loaded.
            if (string.IsNullOrEmpty(cbbGrupo.Text))
            {
                gvIndexacao.PrimaryGrid.DataSource = null;
                lblDocumento.Text = "";
                return;
            }

            // With no attributes loaded, the grid keeps whatever it was last bound to.
            if (dtAtributo.Rows.Count > 0)
            {
                // The filter keeps only top-level attributes of the chosen group. For example,
                // group 3 gives "id_grupo = 3 and sq_atributoPai is null".
                dtAtributo.DefaultView.RowFilter = "id_grupo = " + cbbGrupo.SelectedValue + " and sq_atributoPai is null";
                // Clearing discards any values shown before, so changing the group always starts
                // the rows blank; the load callback below relies on this by setting the group
                // first and then filling values.
                dtIndexacao.Rows.Clear();
                for (int i = 0; i < dtAtributo.DefaultView.Count; i++)
                {
                    DataRow row = dtIndexacao.NewRow();
                    row["sq_atributo"] = dtAtributo.DefaultView[i]["sq_atributo"];
                    row["nm_atributo"] = dtAtributo.DefaultView[i]["nm_atributo"];
                    dtIndexacao.Rows.Add(row);
                }
                // Only sq_atributo and nm_atributo are set here; ds_valor and sq_atributoFilho
                // stay empty until a stored indexing or the user fills them.
                gvIndexacao.PrimaryGrid.DataSource = dtIndexacao;
            }
        }

        private void docGrid_SelectedItemsChanged(object sender, BetterListViewSelectedItemsChangedEventArgs eventArgs)
        {
            if (eventArgs.SelectedItemsNew == null)
                return;

            // A multi-selection cannot be indexed, so the panel is reset and idDocGrid set to 0,
            // which ValidarIndexacao later refuses.
            if (eventArgs.SelectedItemsNew.Count > 1)
            {
                cbbGrupo.SelectedIndex = 0;
                gvIndexacao.PrimaryGrid.DataSource = null;
                btnSalvarIndexacao.Enabled = false;
                lblDocumento.Text = "";
                idDocGrid = 0;

                return;
            }

            // lblDocumento.Tag is typed object, so != compares references; the load runs only when
            // the selected item's Tag is a different object from the one last shown.
            if (eventArgs.SelectedItemsNew.Count == 1 && docGrid.SelectedItems.Count == 1 && lblDocumento.Tag != docGrid.SelectedItems[0].Tag)
            {
                string fileName = docGrid.SelectedItems[0].Text;
                btnSalvarIndexacao.Enabled = true;
                lblDocumento.Text = fileName;
                lblDocumento.Tag = docGrid.SelectedItems[0].Tag; ;
                cbbGrupo.SelectedIndex = 0;
                dtIndexacao.Rows.Clear();

                // The list item's Name holds the document's numeric id.
                idDocGrid = Convert.ToInt32(docGrid.SelectedItems[0].Name);

                Indexacao indexacao = new Indexacao();
                indexacao.NuCnpj = nu_cnpj;
                indexacao.IdDocgrid = idDocGrid;

                try
                {
                    // The callback receives each stored row with finishReader false, then one more
                    // call with finishReader true to finish up.
                    indexacao.getIndexacao((datareaderRow, finishReader) =>
                    {

                        // Invoke runs the block on the form's thread, so the grid, combo and label
                        // are only touched there, whatever thread makes the callback.
                        this.Invoke(new Action(() =>
                        {
                            if (!finishReader)
                            {
                                // Setting the group rebuilds dtIndexacao through
                                // cbbGrupo_SelectedIndexChanged when the value changes, so the
                                // rows exist before the loop matches sq_atributo.
                                cbbGrupo.SelectedValue = datareaderRow["id_grupo"];
                                for (int i = 0; i < dtIndexacao.Rows.Count; i++)
                                {
                                    if (dtIndexacao.Rows[i]["sq_atributo"].ToString() == datareaderRow["sq_atributo"].ToString())
                                    {
                                        // A row with a child attribute shows the child's name,
                                        // which later matches the dropdown's value member;
                                        // otherwise the free-text ds_valor is shown.
                                        dtIndexacao.Rows[i]["ds_valor"] = string.IsNullOrEmpty(datareaderRow["nm_atributoFilho"].ToString()) ?
                                                                            datareaderRow["ds_valor"] :
                                                                            datareaderRow["nm_atributoFilho"].ToString();
                                        dtIndexacao.Rows[i]["sq_atributoFilho"] = datareaderRow["sq_atributoFilho"];
                                        break;
                                    }
                                }


                            }
                            else
                            {
                                // Changes are accepted before binding, and the binding is what
                                // lets the DataBindingComplete handler set up the dropdown cells.
                                dtIndexacao.AcceptChanges();
                                gvIndexacao.PrimaryGrid.DataSource = dtIndexacao;
                                lblDocumento.Text = fileName;
                            }


                        }));

                    });
                }
                catch (Exception ex)
                {
                    // Catches exceptions thrown by the getIndexacao call itself.
                    Funcoes.TratarExcecao(ex);
                }

            }
        }

        private bool ValidarIndexacao()
        {
            // idDocGrid is 0 when nothing is selected or after a multi-selection reset.
            if (idDocGrid == 0)
            {
                MessageBox.Show("Selecione pelo menos um documento para indexar.", "Indexação", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            if (cbbGrupo.Items.Count == 0)
            {
                MessageBox.Show("Cadastre pelo menos um Grupo.", "Indexação", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        private void btnSalvarIndexacao_Click(object sender, EventArgs e)
        {
            if (ValidarIndexacao())
            {
                List<Indexacao> listIndexacao = new List<Indexacao>();

                // Only rows whose ds_valor cell is non-empty become Indexacao entries; blank
                // attributes are left out of the list.
                for (int i = 0; i < gvIndexacao.PrimaryGrid.Rows.Count; i++)
                {

                    if (!string.IsNullOrEmpty(gvIndexacao.PrimaryGrid.Rows[i].GridPanel.GetCell(i, gvIndexacao.PrimaryGrid.Columns["ds_valor"].ColumnIndex).Value.ToString()))
                    {
                        Indexacao indexacao = new Indexacao();
                        indexacao.NuCnpj = nu_cnpj;
                        indexacao.SqAtributo = Convert.ToInt32(gvIndexacao.PrimaryGrid.Rows[i].GridPanel.GetCell(i, gvIndexacao.PrimaryGrid.Columns["sq_atributo"].ColumnIndex).Value.ToString());
                        // Every entry uses the group currently selected in cbbGrupo.
                        indexacao.IdGrupo = Convert.ToInt32(cbbGrupo.SelectedValue.ToString());
                        indexacao.IdDocgrid = idDocGrid;

                        GridCell gridcell = gvIndexacao.PrimaryGrid.Rows[i].GridPanel.GetCell(i, gvIndexacao.PrimaryGrid.Columns["ds_valor"].ColumnIndex);

                        if (gridcell.EditorType == typeof(GridComboBoxExEditControl))
                        {
                            GridComboBoxExEditControl editor = gridcell.EditControl as GridComboBoxExEditControl;

                            DataTable dt = editor.DataSource as System.Data.DataTable;

                            // SelectedIndex points into the dtCombo table built in
                            // gvIndexacao_DataBindingComplete, whose rows follow the same order,
                            // so the child attribute id is read from there rather than from the
                            // displayed name.
                            indexacao.SqAtributofilho = Convert.ToInt32(dt.Rows[editor.SelectedIndex]["sq_atributo"].ToString());
                        }
                        else
                        {
                            // Free-text cells save the typed value in DsValor and leave
                            // SqAtributofilho unset.
                            indexacao.DsValor = gridcell.Value.ToString();
                        }

                        listIndexacao.Add(indexacao);
                    }
                }

                // A separate Indexacao carries only the company and document id and saves the
                // whole list for that document in one call, even when the list is empty.
                Indexacao indexg = new Indexacao();
                indexg.NuCnpj = nu_cnpj;
                indexg.IdDocgrid = idDocGrid;

                try
                {
                    // The wait cursor is restored in finally, so it resets on failure too.
                    Cursor.Current = Cursors.WaitCursor;
                    indexg.Salvar(listIndexacao);
                }
                catch (Exception ex)
                {
                    Funcoes.TratarExcecao(ex);
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        private void gvIndexacao_DataBindingComplete(object sender, GridDataBindingCompleteEventArgs e)
        {
            // For each grid row, this looks up child attributes of that row's attribute in the
            // current group; rows without children keep a plain text cell.
            for (int i = 0; i < gvIndexacao.PrimaryGrid.Rows.Count; i++)
            {
                GridCell cell = gvIndexacao.PrimaryGrid.GetCell(i, gvIndexacao.PrimaryGrid.Columns["ds_valor"].ColumnIndex);

                string sqAtributo = gvIndexacao.PrimaryGrid.GetCell(i, gvIndexacao.PrimaryGrid.Columns["sq_atributo"].ColumnIndex).Value.ToString();
                string sqSqAtributoFilho = gvIndexacao.PrimaryGrid.GetCell(i, gvIndexacao.PrimaryGrid.Columns["sq_atributoFilho"].ColumnIndex).Value.ToString();

                // For example, group 3 and attribute 10 give "id_grupo = 3 and sq_atributoPai =
                // 10".
                DataRow[] rows = dtAtributo.Select("id_grupo = " + cbbGrupo.SelectedValue + " and sq_atributoPai = " + sqAtributo);



                if (rows.Length > 0)
                {
                    cell.EditorType = typeof(GridComboBoxExEditControl);
                    GridComboBoxExEditControl editor = cell.EditControl as GridComboBoxExEditControl;
                    // DropDownList allows only listed children, no free text.
                    editor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;

                    DataTable dtCombo = new DataTable();
                    dtCombo.Columns.Add("sq_atributo");
                    dtCombo.Columns.Add("nm_atributo");

                    foreach (DataRow row in rows)
                    {
                        DataRow newRow = dtCombo.NewRow();
                        newRow["sq_atributo"] = row["sq_atributo"];
                        newRow["nm_atributo"] = row["nm_atributo"];
                        dtCombo.Rows.Add(newRow);
                    }

                    editor.DataSource = dtCombo;
                    // The value member is the child's name, matching the name the load callback
                    // writes into ds_valor.
                    editor.ValueMember = "nm_atributo";
                    editor.DisplayMember = "nm_atributo";

                    // The first child is preselected, and a stored sq_atributoFilho replaces it
                    // when one of the options matches it.
                    editor.SelectedIndex = 0;
                    for (int k = 0; k < dtCombo.Rows.Count; k++)
                    {
                        if (dtCombo.Rows[k]["sq_atributo"].ToString() == sqSqAtributoFilho)
                        {
                            editor.SelectedIndex = k;
                            break;
                        }
                    }
                }
            }
        }

        private void atualizarToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // Compares the published version number with the installed one and offers an update
            // only when the published one is higher.
            SistemaConfiguracao versao = Sistema.getVersaoInternet(12, true);
            int versaoAtual = Funcoes.getVersaoAtual("GED");

            if (versao.NrVersao > versaoAtual)
            {
                // The configured folder is joined directly to "Up3.exe", so it must end with a
                // path separator.
                string app = Funcoes.Configuracao("GED_UP3_PASTA", @"C:\alriria\Up3\") + "Up3.exe";

                if (System.IO.File.Exists(app))
                {
                    string infocmd = versao.FtpServidor + " " + versao.FtpUsuario + " " + versao.FtpSenha;
                    // The updater is started with the arguments "GED", the new version, the FTP
                    // server, the user and the password, each separated by a space; then this
                    // thread's message loop ends.
                    Process.Start(app, "GED " + versao.NrVersao + " " + infocmd);
                    Application.ExitThread();
                }
                else
                {
                    MessageBox.Show("Aplicativo de atualização não encontrado.", "Up3", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // The message loop ends here as well, even though no updater was started.
                    Application.ExitThread();
                }
            }
            else
            {
                MessageBox.Show("O GED já está atualizado.", "Atualização", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void bgwUsuarioPermissao_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // The permission object is built on the worker thread from the company and user
            // identifiers and returned through e.Result.
            e.Result = new UsuarioPermissao(nu_cnpj, nu_cpfUsuario);
        }

        private void bgwUsuarioPermissao_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // The result belongs to the previous unit; the load starts again for the current one.
            if (recarregarPermissao)
            {
                recarregarPermissao = false;
                bgwUsuarioPermissao.RunWorkerAsync();
                return;
            }

            if (e.Error == null)
            {
                // The indexing permission decides three controls together: the save button's
                // visibility, whether the grid is read-only and whether the group combo is
                // enabled.
                usuarioPermissao = e.Result as UsuarioPermissao;

                btnSalvarIndexacao.Visible = usuarioPermissao.PossuiPermissaoIndexarDocumento;

                gvIndexacao.PrimaryGrid.ReadOnly = !usuarioPermissao.PossuiPermissaoIndexarDocumento;
                cbbGrupo.Enabled = usuarioPermissao.PossuiPermissaoIndexarDocumento;

                // Each document operation in docGrid gets the permission of the same name.
                docGrid.Permissions = new DocGridPermissions()
                {
                    DocumentCopy = usuarioPermissao.PossuiPermissaoCopiarDocumento,
                    DocumentDownload = usuarioPermissao.PossuiPermissaoDownloadDocumento,
                    DocumentDelete = usuarioPermissao.PossuiPermissaoExcluirDocumento,
                    DocumentImport = usuarioPermissao.PossuiPermissaoImportarDocumento,
                    DocumentRename = usuarioPermissao.PossuiPermissaoRenomearDocumento
                };
            }
            else
            {
                // An exception thrown in DoWork arrives here through e.Error, and the earlier
                // permissions stay in place.
                Funcoes.TratarExcecao(e.Error);
            }
        }

        private void sairToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The form closes only when the user answers Yes.
            if (MessageBox.Show("Deseja realmente sair do sistema? ", "Sair", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            // Container components are disposed only on an explicit Dispose, not during
            // finalization.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
