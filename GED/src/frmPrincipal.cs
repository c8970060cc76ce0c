/*
 * Main window of the document-management client. It receives the logged-in user, then asks for a
 * managing unit through ugBox as soon as it loads. The chosen unit's CNPJ, year, UF and name go
 * into static fields that the queries and workers below read. Each unit choice clears the path
 * history and reloads the recent files, dashboard statistics, groups and attributes. It then
 * starts the folder tree and loads the certificate and permissions on BackgroundWorkers. Queries
 * run off the UI thread, and their results reach the controls through BeginInvoke or the workers'
 * completed events. Folder selection and the cbbPath combo keep each other in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using _ixvivex.Tauro.Components;
using _ixvivex.Tauro;
using _ixvivex.Dados;
using System.Threading;
using _ixvivex.Dominus;
using ComponentOwl.BetterListView;
using System.Collections;
using System.Data.SqlClient;
using _ixvivex.GEDBusinessRules;
using DevComponents.DotNetBar;
using DevComponents.Editors;
using DevComponents.AdvTree;
using DevComponents.DotNetBar.SuperGrid;

namespace GED
{
    public partial class frmPrincipal : Office2007Form
    {
        /// <summary>
        /// These statics are shared by every instance of the form and hold only the last unit
        /// chosen. Queries and workers read them when they run, not when they are queued.
        /// bgwCertificate_DoWork reads nu_cnpj this way.
        /// </summary>
        public static string nu_cnpj;
        public static string anoReferencia;
        public static string sg_unidGestora;
        public static string sg_uf;
        /// <summary>
        /// Copied from the user in the constructor and preset on the Login dialog opened to change
        /// the password.
        /// </summary>
        public static string nu_cpfUsuario;

        private Node nodeAtual = null;
        private Node nodeCopy = null;
        private int idDocGrid = 0;

        // Set when a unit is chosen while the worker is still loading for the previous one: the
        // worker then runs again for the current unit as soon as it finishes.
        private bool recarregarCertificado = false;
        /// <summary>
        /// Counterpart of recarregarCertificado for bgwUsuarioPermissao, set in getUnidadeGestora
        /// when that worker is still busy.
        /// </summary>
        private bool recarregarPermissao = false;

        /// <summary>
        /// Created in the constructor with this form and the user. It is used to show the attribute
        /// and permission dialogs, and each new frmPrincipal replaces it.
        /// </summary>
        public static Formulario formulario;

        // objects
        private UsuarioPermissao usuarioPermissao;
        private Usuario usuario;
        /// <summary>
        /// Replaced only on the UI thread by getAllAtributos. Its default view keeps only rows
        /// whose sq_atributoPai is null, and that filtered table is what frmFiltro receives.
        /// </summary>
        private DataTable dtAtributo = new DataTable();
        /// <summary>
        /// Groups of the current CNPJ plus one blank placeholder row that getGrupo inserts. A
        /// Rows.Count of 1 therefore means no real group exists.
        /// </summary>
        private DataTable dtGrupo = new DataTable();
        /// <summary>
        /// Schema set in the constructor: attribute id, child attribute id, attribute name and
        /// value.
        /// </summary>
        private DataTable dtIndexacao = new DataTable();

        /// <summary>
        /// Holds the CNPJ and the dashboard figures. getStartPage fills it on worker threads and
        /// reads its properties back on the UI thread.
        /// </summary>
        private StartPage startPage = new StartPage();
        /// <summary>
        /// Unit-selection dialog. Its AfterUGSelected event is wired in the constructor, so the
        /// dialog shown on load already updates the statics.
        /// </summary>
        private UGBox ugBox = new UGBox();

        // controls
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem configuraçãoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem atributosToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem efetuarLogoffToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selecionarUnidadeGestoraToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem permissõesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem alterarSenhaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sairToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem relatóriosToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem gráficosToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ajudaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem telvatoOnlineToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem faleConoscoToolStripMenuItem;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer3;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panel14;
        private System.Windows.Forms.Panel panel13;
        private System.Windows.Forms.Panel panel12;
        private System.Windows.Forms.Panel panel15;
        private System.Windows.Forms.ToolStripMenuItem lblUsuario;
        private System.Windows.Forms.ToolStripMenuItem lblUnidadeGestora;
        private System.Windows.Forms.ImageList imageListFolder;
        private System.Windows.Forms.ImageList imageListIcone;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.Panel panel16;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ContextMenuStrip menuDocumento;
        private System.Windows.Forms.ToolStripMenuItem renomearToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem recortarToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copiarToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem colarToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
        private System.Windows.Forms.ToolStripMenuItem enviarPorEmailToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editarIndexaçãoToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem6;
        private System.Windows.Forms.ToolStripMenuItem excluirToolStripMenuItem;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.ToolStripMenuItem restaurarToolStripMenuItem1;
        private _ixvivex.Tauro.Components.DocGrid docGrid;
        private System.Windows.Forms.Panel panel9;
        private System.Windows.Forms.ToolStripMenuItem certificadoDigitalToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem9;
        /// <summary>
        /// Loads the unit's stored certificate. It runs again when recarregarCertificado is set
        /// while a previous run is still going.
        /// </summary>
        private System.ComponentModel.BackgroundWorker bgwCertificate;
        private DevComponents.DotNetBar.SuperTabControl superTabControl1;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel2;
        private DevComponents.DotNetBar.SuperTabItem superTabItem2;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel1;
        private DevComponents.DotNetBar.SuperTabItem superTabItem1;
        private DevComponents.DotNetBar.Controls.Line line1;
        private DevComponents.DotNetBar.Metro.MetroTileItem metroTileItem2;
        private DevComponents.DotNetBar.Metro.MetroTileItem metroTileItem5;
        private DevComponents.DotNetBar.Controls.Line line2;
        private System.Windows.Forms.Panel pnDashboard;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.SplitContainer splitContainer4;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        private System.Windows.Forms.SplitContainer splitContainer5;
        private DevComponents.DotNetBar.PanelEx panelEx4;
        private DevComponents.DotNetBar.Controls.Line line6;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label lblTotalPaginaTitulo;
        private System.Windows.Forms.Label lblTotalPaginaHoje;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Panel pnTotalPaginaHoje;
        private System.Windows.Forms.Label lblTotalPaginaMes;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Panel pnTotalPaginaMes;
        private System.Windows.Forms.Label lblTotalPaginaAno;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Panel pnTotalPaginaAno;
        private DevComponents.DotNetBar.MicroChart mcPaginas;
        private System.Windows.Forms.Label label11;
        private DevComponents.DotNetBar.PanelEx panelEx2;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label lblTotalArquivoTitulo;
        private System.Windows.Forms.Label lblTotalArquivoHoje;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.Panel pnTotalArquivoHoje;
        private System.Windows.Forms.Label lblTotalArquivoMes;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Panel pnTotalArquivoMes;
        private System.Windows.Forms.Label lblTotalArquivoAno;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.Panel pnTotalArquivoAno;
        private DevComponents.DotNetBar.MicroChart mcArquivos;
        private System.Windows.Forms.Label label28;
        private DevComponents.DotNetBar.Controls.Line line7;
        private DevComponents.DotNetBar.PanelEx panelEx3;
        private DevComponents.DotNetBar.Controls.Line line8;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.Label label30;
        private DevComponents.DotNetBar.Controls.Line line9;
        private System.Windows.Forms.DataGridView gvTopBytes;
        private DevComponents.DotNetBar.PanelEx panelEx5;
        private DevComponents.DotNetBar.Controls.Line line3;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private DevComponents.DotNetBar.LabelX labelX2;
        private DevComponents.DotNetBar.LabelX labelX1;
        private System.Windows.Forms.PictureBox pictureBox4;
        private DevComponents.DotNetBar.PanelEx panelEx6;
        private System.Windows.Forms.DataVisualization.Charting.Chart chartArquivoAno;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel pnBarraTopo;
        private System.Windows.Forms.Panel pnBarraBottom;
        private DevComponents.DotNetBar.LabelX lblTotalArquivo;
        private DevComponents.DotNetBar.LabelX labelX13;
        private DevComponents.DotNetBar.LabelX lblTotalPagina;
        private DevComponents.DotNetBar.LabelX labelX11;
        private DevComponents.DotNetBar.LabelX lblTotalDiretorio;
        private DevComponents.DotNetBar.LabelX labelX10;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// Path history: each ComboItem has the node's full path as Text and the node's Name as
        /// Value, which cbbPath_SelectedIndexChanged uses to find the node again.
        /// </summary>
        private DevComponents.DotNetBar.Controls.ComboBoxEx cbbPath;
        private DevComponents.DotNetBar.LabelX labelX6;
        private DevComponents.Editors.ComboItem comboItem1;
        private DevComponents.Editors.ComboItem comboItem2;
        private System.Windows.Forms.DataGridViewTextBoxColumn nu_pagina;
        private System.Windows.Forms.DataGridViewTextBoxColumn ds_path;
        private System.Windows.Forms.DataGridView gvTopPagina;
        private System.Windows.Forms.DataGridViewTextBoxColumn ds_bytes;
        private System.Windows.Forms.DataGridViewTextBoxColumn ds_path2;
        private CustomMenu customMenu1;
        private CustomMenu cmRelatorio;
        private System.Windows.Forms.ToolStripStatusLabel lblData;
        private System.Windows.Forms.ToolStripStatusLabel lblHora;
        private System.Windows.Forms.Timer timer;
        private System.Windows.Forms.ToolStripStatusLabel lblUsuarioFooter;
        private System.Windows.Forms.ToolStripStatusLabel lblPerfil;
        private System.Windows.Forms.ToolStripStatusLabel lblGrupoEmpresa;
        private CustomMenu cmRecente;
        private System.Windows.Forms.ToolStripMenuItem gruposToolStripMenuItem;
        private DevComponents.DotNetBar.SuperGrid.SuperGridControl gvIndexacao;
        /// <summary>
        /// Bound in getGrupo to the sorted default view of dtGrupo, so index 0 is the first row of
        /// that view.
        /// </summary>
        private DevComponents.DotNetBar.Controls.ComboBoxEx cbbGrupo;
        private System.Windows.Forms.ToolStripButton btnSalvarIndexacao;
        private System.Windows.Forms.ToolStripLabel lblDocumento;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem atualizarToolStripMenuItem1;
        /// <summary>
        /// Folder tree control. Its TreeView selection, refresh, filter and delete events are
        /// handled in this form.
        /// </summary>
        private _ixvivex.Tauro.Components.GedFolders gedFolders;

        // methods
        #region Constructor
        public frmPrincipal(Usuario usuario)
        {
            // The statics and formulario are set before InitializeComponent, and the control setup
            // comes after it, because the designer-created controls are null until it runs.
            this.usuario = usuario;

            frmPrincipal.nu_cpfUsuario = usuario.NuCpf;

            // The same system number 12 is passed to the Login dialog when the password is
            // changed.
            ugBox.SqSistema = 12;

            // formulario is static, so it keeps pointing at the newest main form.
            frmPrincipal.formulario = new Formulario(this, this.usuario);

            // Every control access below depends on this call having created the controls.
            InitializeComponent();

            lblUsuarioFooter.Text = usuario.NmUsuario;
            lblPerfil.Text = usuario.NmPerfil;
            lblGrupoEmpresa.Text = usuario.NmGrupoEmpresa;
            // Each report item carries the report file name in Tag and the text shown to the user
            // in Text.
            cmRelatorio.CustomMenuItemCollection.Add(new CustomMenuItem { Tag = "relArquivoAnaliticoAnual.frx", Text = "Relação de Arquivos(Analítico)" });
            cmRelatorio.CustomMenuItemCollection.Add(new CustomMenuItem { Tag = "relArquivoAnual.frx", Text = "Balanço de Arquivos Anual" });

            //configuracoes iniciais

            gvTopPagina.AutoGenerateColumns = false;

            // Typed int columns for the two ids; name and value default to string columns.
            dtIndexacao.Columns.Add("sq_atributo", typeof(int));
            dtIndexacao.Columns.Add("sq_atributoFilho", typeof(int));
            dtIndexacao.Columns.Add("nm_atributo");
            dtIndexacao.Columns.Add("ds_valor");

            // Each strip gets its own MyRenderer instance.
            menuStrip.Renderer = new MyRenderer();
            menuDocumento.Renderer = new MyRenderer();
            toolStrip.Renderer = new MyRenderer();

            gedFolders.TreeView.AfterNodeSelect += TreeView_AfterNodeSelect;
            gedFolders.RefreshClick += GedFolders_RefreshClick;
            gedFolders.FiltrarClick += GedFolders_FiltrarClick;
            gedFolders.AfterDeletedDiretory += GedFolders_AfterDeletedDiretory;
            // The folder control is told whether the user is root, taken straight from
            // usuario.Root.
            gedFolders.IsRoot = usuario.Root;

            // Subscribed before Load fires, so the first ugBox.ShowDialog in frmPrincipal_Load
            // already stores its choice here.
            ugBox.AfterUGSelected += UgBox_AfterUGSelected;
        }

        /// <summary>
        /// Runs on every unit selection: copies the event data into the statics, then pushes the
        /// CNPJ and the user's group company into AppConfiguracao for code that reads configuration
        /// from there.
        /// </summary>
        void UgBox_AfterUGSelected(object sender, UGSelectedEventArgs e)
        {
            sg_uf = e.SgUF;
            nu_cnpj = e.NuCnpj;
            frmPrincipal.anoReferencia = e.DtAno;
            sg_unidGestora = e.NmEmpresa;

            AppConfiguracao.setNuCnpj(nu_cnpj);
            AppConfiguracao.setSqGrupoEmpresa(usuario.SqGrupoEmpresa);
        }
        #endregion

        /// <summary>
        /// The dashboard counts change after a directory is deleted, so every statistic is
        /// reloaded.
        /// </summary>
        void GedFolders_AfterDeletedDiretory(object sender, EventArgs e)
        {
            this.getStartPage();
        }

        /// <summary>
        /// Needs at least one real group besides the blank placeholder. For example, the
        /// placeholder plus one group gives Count 2 and opens the dialog, while the placeholder
        /// alone gives 1 and shows the warning.
        /// </summary>
        void GedFolders_FiltrarClick(object sender, EventArgs e)
        {
            if (dtGrupo.Rows.Count <= 1)
            {
                MessageBox.Show("Cadastre pelo menos um Grupo de Documentos.", "Filtro", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The filter dialog gets the selected folder's path together with the current group
            // and attribute tables.
            frmFiltro frm = new frmFiltro(this.gedFolders.TreeView.SelectedNode.FullPath, dtGrupo, dtAtributo);
            if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The selected node's Name is parsed as the numeric directory code;
                // Convert.ToInt32 throws FormatException if it is not numeric.
                int coDir = Convert.ToInt32(gedFolders.TreeView.SelectedNode.Name);
                this.docGrid.FilterInGED(nu_cnpj, frm.IdGrupo, coDir, frm.FilterExpression);
            }
        }

        /// <summary>
        /// Refresh reloads the groups with a wait, then starts the attribute reload, which finishes
        /// later on the UI thread.
        /// </summary>
        void GedFolders_RefreshClick(object sender, EventArgs e)
        {
            this.getGrupo();
            this.getAllAtributos();
        }

        /// <summary>
        /// A null node, such as when the selection is cleared, leaves the path combo and group
        /// combo untouched.
        /// </summary>
        void TreeView_AfterNodeSelect(object sender, AdvTreeNodeEventArgs e)
        {
            if (e.Node != null)
            {
                // The full path is read from the sender's SelectedNode, while the duplicate check
                // and Value use e.Node.Name.
                var tv = sender as AdvTree;

                // adiciona path na lista
                if (cbbPath.Items.OfType<ComboItem>().Where(ci => ci.Value.ToString() == e.Node.Name).Count() == 0)
                {
                    // Se o path não existir, adiciona na lista.
                    ComboItem ci = new ComboItem();
                    // Entries are keyed by node Name, so a folder already in the history is not
                    // added twice even if its path text changed.
                    ci.Text = tv.SelectedNode.FullPath;
                    ci.Value = e.Node.Name;
                    cbbPath.Items.Add(ci);
                }

                // Shows the selected folder's path. The line after this block then resets cbbGrupo
                // to its first row, which is the blank placeholder as long as it sorts first.
                if (cbbPath.Items.Count > 0)
                {
                    cbbPath.Text = tv.SelectedNode.FullPath;
                }

                // Seleciona o primeiro grupo
                cbbGrupo.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Loads the groups of the current CNPJ and binds them to cbbGrupo. Unlike getAllAtributos,
        /// it blocks the caller until the query ends.
        /// </summary>
        private void getGrupo()
        {
            var task = new Task<System.Data.DataTable>(
              () =>
              {
                  var ht = new Hashtable();
                  // Query parameters are passed by column name in a Hashtable; only the CNPJ is
                  // set.
                  ht["nu_cnpj"] = nu_cnpj;

                  return Grupo.Consultar(null, ht);
              }
              );

            // The task is created cold and started here, then waited for below.
            task.Start();

            // The groups are waited for here, because the combo must be filled before a folder
            // is selected (TreeView_AfterNodeSelect sets index 0); a failure is only observed by
            // the wait, and IsFaulted then sends it to the else branch.
            try
            {
                task.Wait();
            }
            catch (AggregateException)
            {
            }

            if (!task.IsFaulted)
            {
                // Result is read only after the wait and only when the task did not fault, so it
                // does not throw here.
                this.dtGrupo = task.Result;

                // Adiciona null como primeiro registro
                DataRow dr = this.dtGrupo.NewRow();
                // Only nm_grupo is set on the placeholder; its other columns keep their defaults.
                // It lets the combo show an empty choice.
                dr["nm_grupo"] = "";
                this.dtGrupo.Rows.InsertAt(dr, 0);

                // Ordena pela descrição.
                this.dtGrupo.DefaultView.Sort = "nm_grupo asc";

                // Binding the view rather than the table makes the sort apply. An empty name sorts
                // before non-empty names, so groups "Contratos" and "Atas" display as blank,
                // "Atas", "Contratos".
                cbbGrupo.DataSource = dtGrupo.DefaultView;
            }
            else
            {
                // task.Exception is the AggregateException wrapping the query failure; dtGrupo and
                // the combo keep their previous contents.
                Funcoes.TratarExcecao(task.Exception);
            }
        }

        /// <summary>
        /// Loads every attribute of the current CNPJ without blocking. Until the continuation runs,
        /// dtAtributo still holds the previous unit's table.
        /// </summary>
        private void getAllAtributos()
        {
            var task = Task.Factory.StartNew(
                        () =>
                        {
                            Grupo grupo = new Grupo();
                            // nu_cnpj is read when the task runs on the pool thread, not when
                            // getAllAtributos was called.
                            grupo.NuCnpj = nu_cnpj;

                            DataTable dt = grupo.getAllAtributo();

                            // Ordena pela descrição.
                            dt.DefaultView.Sort = "nm_atributo asc";

                            //só usado no filtro do doc
                            dt.DefaultView.RowFilter = "sq_atributoPai is null";

                            // The sort and row filter are set on the worker before the table
                            // reaches the UI, so the UI only swaps the reference.
                            return dt;
                        }
                        );

            // The query runs on a worker thread; its result (or its failure) is taken on the UI
            // thread once it has finished, so dtAtributo is only replaced where it is read and
            // the selected document is shown again with the new table.
            task.ContinueWith((cw) =>
            {
                // The continuation runs whether or not the query failed, and BeginInvoke queues
                // the handling onto the UI thread without waiting.
                this.BeginInvoke((Action)(() =>
                {
                    if (cw.IsFaulted)
                    {
                        Funcoes.TratarExcecao(cw.Exception);
                    }
                    else
                    {
                        // On failure the old dtAtributo is kept; it is replaced only here.
                        this.dtAtributo = cw.Result;

                        // busca os atributos
                        if (docGrid.SelectedItems.Count == 1) //exibir indexação 
                        {
                            // The collection holds only the single selected document and is passed
                            // as both the changed and current selection.
                            BetterListViewItemCollection itemsSelected = new BetterListViewItemCollection();
                            itemsSelected.Add(docGrid.SelectedItems[0]);

                            // Both handlers are called directly with built arguments, group first
                            // and then document selection. This rebuilds the shown indexing
                            // against the new attribute table without the user selecting again.
                            cbbGrupo_SelectedIndexChanged(cbbGrupo, new EventArgs());

                            // força evento de seleção do docs 
                            docGrid_SelectedItemsChanged(docGrid, new BetterListViewSelectedItemsChangedEventArgs(BetterListViewSelectionChangeMode.Selection, itemsSelected, itemsSelected));
                        }
                    }
                }));
            });
        }

         /// <summary>
         /// Rebuilds the recent-files menu from scratch, keeping only entries of the current unit.
         /// For example, with five recent files of which two share nu_cnpj, the menu shows two
         /// items, each with the file id in Tag.
         /// </summary>
         private void getRecentFiles()
        {
            cmRecente.CustomMenuItemCollection.Clear();

            // ToList takes a snapshot, so the loop does not enumerate the grid's collection while
            // items are added to the menu.
            var recentFilesNu_Cnpj = docGrid.RecentDocGridFilesCollection.Where(rc => rc.NuCnpj == nu_cnpj).ToList();
            foreach (var recent in recentFilesNu_Cnpj)
            {
                cmRecente.CustomMenuItemCollection.Add(new CustomMenuItem { Tag= recent.FileId, Text = recent.Name});
            }
        }

        #region frmPrincipal_Load
        /// <summary>
        /// The unit must be chosen before anything is loaded, so the selection dialog opens as soon
        /// as the form loads.
        /// </summary>
        private void frmPrincipal_Load(object sender, EventArgs e)
        {
            getUnidadeGestora(false);
        }
        #endregion

        /// <summary>
        /// If the dialog is cancelled nothing is reloaded, and the previous unit, or none on first
        /// load, stays in effect.
        /// </summary>
        private void getUnidadeGestora(bool jaIniciou)
        {

            DialogResult result = ugBox.ShowDialog();
            if (result == DialogResult.OK)
            {
                // Stored paths point at nodes of the previous unit's tree, so the history starts
                // empty.
                cbbPath.Items.Clear();

                // The CNPJ must be on startPage before getStartPage queues its queries.
                this.startPage.NuCnpj = nu_cnpj;

                this.getRecentFiles();
                this.getStartPage();
                // getGrupo blocks until the groups are bound, so cbbGrupo has rows before
                // gedFolders.Start and any folder selection it raises.
                this.getGrupo();
                this.getAllAtributos();

                // The header labels are shown only once a unit has been chosen.
                lblUsuario.Text = $"{usuario.NmUsuario} | {usuario.NmGrupoEmpresa}";
                lblUsuario.Visible = true;

                lblUnidadeGestora.Text = $"{sg_uf} | {sg_unidGestora}";
                lblUnidadeGestora.Visible = true;

                gedFolders.Start();

                // The certificate and the permissions are loaded in the background for the chosen
                // unit; a worker still busy with the previous unit runs again when it finishes.
                if (bgwCertificate.IsBusy)
                {
                    // A worker cannot be started again while busy; the flag makes the completed
                    // handler rerun it for this unit.
                    recarregarCertificado = true;
                }
                else
                {
                    bgwCertificate.RunWorkerAsync();
                }

                if (bgwUsuarioPermissao.IsBusy)
                {
                    recarregarPermissao = true;
                }
                else
                {
                    bgwUsuarioPermissao.RunWorkerAsync();
                }
            }
        }              

        /// <summary>
        /// Starts four independent loads for the dashboard: totals, top 20 files by pages, top 20
        /// by bytes, and the monthly chart. They finish in any order, and each applies its own
        /// controls on the UI thread.
        /// </summary>
        private void getStartPage()
        {
            // Created cold so the continuation can be attached before Start; the continuation runs
            // even if getStatistics throws.
            Task taskStartPage = new Task(() =>
            {
                startPage.getStatistics();
            });

            taskStartPage.ContinueWith((cw) =>
            {
                this.BeginInvoke((Action)(() =>
                {
                    // The page total appears in two labels, as do the file total below, with
                    // per-year, per-month and today counts next to them.
                    lblTotalPaginaTitulo.Text = startPage.TotalPaginas.ToString();
                    lblTotalPagina.Text = startPage.TotalPaginas.ToString();
                    lblTotalPaginaAno.Text = startPage.TotalPaginasAno.ToString();
                    lblTotalPaginaMes.Text = startPage.TotalPaginasMes.ToString();
                    lblTotalPaginaHoje.Text = startPage.TotalPaginasHoje.ToString();

                    lblTotalArquivoTitulo.Text = startPage.TotalArquivos.ToString();
                    lblTotalArquivo.Text = startPage.TotalArquivos.ToString();
                    lblTotalArquivoAno.Text = startPage.TotalArquivosAno.ToString();
                    lblTotalArquivoMes.Text = startPage.TotalArquivosMes.ToString();
                    lblTotalArquivoHoje.Text = startPage.TotalArquivosHoje.ToString();

                    lblTotalDiretorio.Text = startPage.TotalDiretorios.ToString();


                    // The three points are ordered year, month, today, with the total as maximum.
                    // For example, total 1000, year 400, month 50 and today 5 give bars scaled
                    // against 1000.
                    List<double> listPaginas = new List<double>();
                    listPaginas.Add(startPage.TotalPaginasAno);
                    listPaginas.Add(startPage.TotalPaginasMes);
                    listPaginas.Add(startPage.TotalPaginasHoje);
                    this.mcPaginas.DataMaxValue = startPage.TotalPaginas;
                    this.mcPaginas.DataMinValue = 0;
                    this.mcPaginas.DataPoints = listPaginas;
                    // The legend panels take the bar colors by the same index order as the data
                    // points, so each swatch matches its bar.
                    this.pnTotalPaginaAno.BackColor = this.mcPaginas.HundredPctChartStyle.BarColors[0];
                    this.pnTotalPaginaMes.BackColor = this.mcPaginas.HundredPctChartStyle.BarColors[1];
                    this.pnTotalPaginaHoje.BackColor = this.mcPaginas.HundredPctChartStyle.BarColors[2];



                    List<double> listArquivo = new List<double>();
                    listArquivo.Add(startPage.TotalArquivosAno);
                    listArquivo.Add(startPage.TotalArquivosMes);
                    listArquivo.Add(startPage.TotalArquivosHoje);
                    this.mcArquivos.DataMaxValue = startPage.TotalArquivos;
                    this.mcArquivos.DataMinValue = 0;
                    this.mcArquivos.DataPoints = listArquivo;
                    this.pnTotalArquivoAno.BackColor = this.mcArquivos.HundredPctChartStyle.BarColors[0];
                    this.pnTotalArquivoMes.BackColor = this.mcArquivos.HundredPctChartStyle.BarColors[1];
                    this.pnTotalArquivoHoje.BackColor = this.mcArquivos.HundredPctChartStyle.BarColors[2];
                }));
            });

            // Started only after the continuation is attached.
            taskStartPage.Start();

            Task.Factory.StartNew(() =>
            {
                DataTable dt = this.startPage.getTop20ArquivosPaginas();
                this.BeginInvoke((Action)(() =>
                {
                    // The grid was set in the constructor not to generate columns, so only its
                    // designed columns show the table's data.
                    gvTopPagina.DataSource = dt;
                }));
            });

            Task.Factory.StartNew(() =>
            {
                DataTable dt = this.startPage.getTop20ArquivosBytes();
                this.BeginInvoke((Action)(() =>
                {
                    gvTopBytes.DataSource = dt;
                }));
            });

            Task.Factory.StartNew(() =>
            {
                // Each row gives a month name, a page count and a size in MB; the values go
                // through ToString and Convert, so they are parsed with the current culture.
                System.Data.DataTable dtGrafico = this.startPage.getRelacaoArquivoAno();
                this.BeginInvoke((Action)(() =>
                {
                    // Both series are cleared first so reloading for another unit does not append
                    // to the old points.
                    this.chartArquivoAno.Series[0].Points.Clear();
                    this.chartArquivoAno.Series[1].Points.Clear();

                    for (int row = 0; row < dtGrafico.Rows.Count; row++)
                    {
                        string nomeMes = dtGrafico.Rows[row]["nm_mes"].ToString();
                        int quantPagina = Convert.ToInt32(dtGrafico.Rows[row]["qt_paginas"].ToString());
                        decimal quantBytes = Convert.ToDecimal(dtGrafico.Rows[row]["qt_MBbytes"].ToString());

                        // Series 0 receives pages and series 1 receives MB, both keyed by month
                        // name. For example, a row ("Jan", 120, 3.5) adds 120 to the first series
                        // and 3.5 to the second.
                        this.chartArquivoAno.Series[0].Points.AddXY(nomeMes, quantPagina);
                        this.chartArquivoAno.Series[1].Points.AddXY(nomeMes, quantBytes);
                    }

                    // Indexed X values place the points by position, with the month names as
                    // labels.
                    this.chartArquivoAno.Series[0].IsXValueIndexed = true;
                    this.chartArquivoAno.Series[0].IsVisibleInLegend = true;
                    this.chartArquivoAno.Series[0].LegendText = "Páginas";
                    this.chartArquivoAno.Series[0].IsValueShownAsLabel = true;

                    this.chartArquivoAno.Series[1].LegendText = "Bytes";
                }));
            });
        }

        private void selecionarUnidadeGestoraToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same flow as at load: a new unit reloads every per-unit view, while a cancelled
            // dialog changes nothing.
            getUnidadeGestora(true);
        }

        private void panel16_Paint(object sender, PaintEventArgs e)
        {
            // DrawBorder takes left, top, right and bottom edges in that order, so only the top
            // edge is drawn, as a 1-pixel gray line.
            ControlPaint.DrawBorder
            (
                e.Graphics,
                e.ClipRectangle,
                Color.Transparent,
                1,
                ButtonBorderStyle.Solid,
                Color.FromArgb(165, 172, 181),
                1,
                ButtonBorderStyle.Solid,
                Color.Transparent,
                1,
                ButtonBorderStyle.Solid,
                Color.Transparent,
                1,
                ButtonBorderStyle.Solid
            );
        }

        private void gvAtributo_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            // Only the bottom edge of each row is drawn, giving a light separator line under every
            // row.
            ControlPaint.DrawBorder
            (
                e.Graphics,
                e.RowBounds,
                Color.Transparent,
                1,
                ButtonBorderStyle.Solid,
                Color.Transparent,
                1,
                ButtonBorderStyle.Solid,
                Color.Transparent,
                1,
                ButtonBorderStyle.Solid,
                Color.FromArgb(241, 239, 225),
                1,
                ButtonBorderStyle.Solid
            );
        }

        private void esvaziarLixeiraToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Clearing and restoring the trash are both delegated entirely to docGrid.
            docGrid.TrashClearAll();
        }

        private void restaurarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            docGrid.RestoreTrashAll();
        }

        private void atributosToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Attributes are reloaded only when the dialog reports OK.
            if (formulario.ShowDialog(new frmAtributo()) == DialogResult.OK)
            {
                this.getAllAtributos();
            }
        }

        private void permissõesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The permission dialog receives the result of Funcoes.Clone on the folder tree, not
            // the tree control itself.
            formulario.ShowDialog(new frmPermissaoUsuario(Funcoes.Clone(gedFolders.TreeView)));
        }

        private void efetuarLogoffToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Deseja realmente efetuar o logoff?", "Logoff", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.OK)
            {
                // Ends this thread's message loop and restarts the application, so the next
                // session begins from a fresh process.
                Application.ExitThread();
                Application.Restart();
            }
        }

        private void alterarSenhaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The CPF of the logged-in user is preset before the dialog is shown.
            Login login = new Login("GED", "Gestão de Documentos", 12, true);
            login.NuCpf = nu_cpfUsuario;

            login.ShowDialog();
        }

        private void tvDiretorio_AfterCellEditComplete(object sender, CellEditEventArgs e)
        {

        }

        private void certificadoDigitalToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmCertificadoDigital frm = new frmCertificadoDigital();

            if (frm.ShowDialog() == DialogResult.OK)
            {
                // A manually chosen certificate replaces the current one only on OK. The next unit
                // change reloads the stored certificate and overwrites it.
                this.docGrid.Certificate = frm.Certificate;
            }
        }

        private void bgwCertificate_DoWork(object sender, DoWorkEventArgs e)
        {
            // Reads the static CNPJ when the worker runs, so a rerun caused by
            // recarregarCertificado loads the current unit's certificate.
            e.Result = new CertificadoDigital(frmPrincipal.nu_cnpj);
        }

        private void bgwCertificate_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The result belongs to the previous unit; the load starts again for the current one.
            if (recarregarCertificado)
            {
                recarregarCertificado = false;
                bgwCertificate.RunWorkerAsync();
                return;
            }

            if (e.Error == null)
            {
                // When the unit has no stored certificate image, Certificate is set to null, so
                // the previous unit's certificate is not kept.
                CertificadoDigital cd = (e.Result as CertificadoDigital);
                if (cd.ImCertificado != null)
                {
                    // The certificate is built from the stored image bytes and password.
                    this.docGrid.Certificate = new _ixvivex.Store.Certificate(cd.ImCertificado, cd.DsSenha);
                }
                else
                {
                    this.docGrid.Certificate = null;
                }
            }
            else
            {
                // On error docGrid keeps whatever certificate it already had.
                Funcoes.TratarExcecao(e.Error);
            }
        }

        /// <summary>
        /// Finds the node whose Name matches the item's Value, searching child nodes too, and
        /// selects it. That raises TreeView_AfterNodeSelect, which sets the combo text and resets
        /// the group. A missing node leaves the selection as it was.
        /// </summary>
        private void cbbPath_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbbPath.SelectedIndex >= 0)
            {
                var ci = cbbPath.Items[cbbPath.SelectedIndex] as ComboItem;

                var node = this.gedFolders.TreeView.Nodes.Find(ci.Value.ToString(), true);
                if (node.Length > 0)
                    this.gedFolders.TreeView.SelectedNode = node[0];
            }

        }
    }
}
