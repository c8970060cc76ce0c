namespace _ixvivex.Tauro.Components
{
    partial class DocGrid
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tsDocGrid = new System.Windows.Forms.ToolStrip();
            this.btnAdd = new System.Windows.Forms.ToolStripButton();
            this.btnRemover = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnDownload = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.btnRecortar = new System.Windows.Forms.ToolStripButton();
            this.btnCopiar = new System.Windows.Forms.ToolStripButton();
            this.btnColar = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.btnTribunal = new System.Windows.Forms.ToolStripDropDownButton();
            this.usuárioToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.transmitirArquivosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnSeparadorLixeira = new System.Windows.Forms.ToolStripSeparator();
            this.btnRestaurarItem = new System.Windows.Forms.ToolStripButton();
            this.btnRestaurarTodos = new System.Windows.Forms.ToolStripButton();
            this.btnEsvaziarLixeira = new System.Windows.Forms.ToolStripButton();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.listView = new ComponentOwl.BetterListView.BetterListView();
            this.labelItem2 = new DevComponents.DotNetBar.LabelItem();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.adicionarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.downloadToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmLinha = new System.Windows.Forms.ToolStripSeparator();
            this.renomearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.recortarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copiarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.colarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.restaurarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.propriedadesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pnPesquisa = new DevComponents.DotNetBar.PanelEx();
            this.lblTextoPesquisar = new System.Windows.Forms.Label();
            this.txtPesquisar = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pnAutoComplete = new DevComponents.DotNetBar.PanelEx();
            this.gvAutoComplete = new System.Windows.Forms.DataGridView();
            this.ds_palavra = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.total_arquivo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.lnkFechar = new System.Windows.Forms.LinkLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.pnTop = new DevComponents.DotNetBar.PanelEx();
            this.pnBottom = new DevComponents.DotNetBar.PanelEx();
            this.pnLeft = new DevComponents.DotNetBar.PanelEx();
            this.pnRight = new DevComponents.DotNetBar.PanelEx();
            this.warningBox = new DevComponents.DotNetBar.Controls.WarningBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.progressBarSlim = new DevComponents.DotNetBar.Controls.ProgressBarX();
            this.timerInvalidGrant = new System.Windows.Forms.Timer(this.components);
            this.bgwAttachFile = new System.ComponentModel.BackgroundWorker();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.lblNoFiles = new System.Windows.Forms.Label();
            this.pnFooter = new DevComponents.DotNetBar.PanelEx();
            this.lblReadPage = new System.Windows.Forms.Label();
            this.progressReadPage = new DevComponents.DotNetBar.Controls.ProgressBarX();
            this.pnProgress = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.lblTotalItem = new System.Windows.Forms.Label();
            this.timerAutoComplete = new System.Windows.Forms.Timer(this.components);
            this.splitContainerGeral = new System.Windows.Forms.SplitContainer();
            this.docGridDownloadNotifier = new _ixvivex.Tauro.Components.DocGridDownloadNotifier();
            this.tsDocGrid.SuspendLayout();
            this.contextMenuStrip.SuspendLayout();
            this.pnPesquisa.SuspendLayout();
            this.pnAutoComplete.SuspendLayout();
            this.panelEx1.SuspendLayout();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.pnFooter.SuspendLayout();
            this.pnProgress.SuspendLayout();
            this.splitContainerGeral.Panel1.SuspendLayout();
            this.splitContainerGeral.Panel2.SuspendLayout();
            this.splitContainerGeral.SuspendLayout();
            this.SuspendLayout();
            // 
            // tsDocGrid
            // 
            this.tsDocGrid.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsDocGrid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnAdd,
            this.btnRemover,
            this.toolStripSeparator1,
            this.btnDownload,
            this.toolStripSeparator2,
            this.btnRecortar,
            this.btnCopiar,
            this.btnColar,
            this.toolStripSeparator3,
            this.btnTribunal,
            this.btnSeparadorLixeira,
            this.btnRestaurarItem,
            this.btnRestaurarTodos,
            this.btnEsvaziarLixeira});
            this.tsDocGrid.Name = "tsDocGrid";
            this.tsDocGrid.TabIndex = 0;
            // 
            // btnAdd
            // 
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Text = "Adicionar";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnRemover
            // 
            this.btnRemover.Name = "btnRemover";
            this.btnRemover.Text = "Remover";
            this.btnRemover.Click += new System.EventHandler(this.btnRemover_Click);
            // 
            // btnDownload
            // 
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.Text = "Download";
            this.btnDownload.Click += new System.EventHandler(this.btnDownload_Click);
            // 
            // btnRecortar
            // 
            this.btnRecortar.Name = "btnRecortar";
            this.btnRecortar.Text = "Recortar";
            this.btnRecortar.Click += new System.EventHandler(this.btnRecortar_Click);
            // 
            // btnCopiar
            // 
            this.btnCopiar.Name = "btnCopiar";
            this.btnCopiar.Text = "Copiar";
            this.btnCopiar.Click += new System.EventHandler(this.btnCopiar_Click);
            // 
            // btnColar
            // 
            this.btnColar.Enabled = false;
            this.btnColar.Name = "btnColar";
            this.btnColar.Text = "Colar";
            this.btnColar.Click += new System.EventHandler(this.btnColar_Click);
            // 
            // btnTribunal
            // 
            this.btnTribunal.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.usuárioToolStripMenuItem,
            this.transmitirArquivosToolStripMenuItem});
            this.btnTribunal.Name = "btnTribunal";
            this.btnTribunal.Text = "Tribunal de Contas";
            this.btnTribunal.Visible = false;
            // 
            // usuárioToolStripMenuItem
            // 
            this.usuárioToolStripMenuItem.Name = "usuárioToolStripMenuItem";
            this.usuárioToolStripMenuItem.Text = "Usuário";
            this.usuárioToolStripMenuItem.Click += new System.EventHandler(this.usuárioToolStripMenuItem_Click);
            // 
            // transmitirArquivosToolStripMenuItem
            // 
            this.transmitirArquivosToolStripMenuItem.Name = "transmitirArquivosToolStripMenuItem";
            this.transmitirArquivosToolStripMenuItem.Text = "Transmitir arquivos";
            this.transmitirArquivosToolStripMenuItem.Click += new System.EventHandler(this.transmitirArquivosToolStripMenuItem_Click);
            // 
            // btnSeparadorLixeira
            // 
            this.btnSeparadorLixeira.Name = "btnSeparadorLixeira";
            this.btnSeparadorLixeira.Tag = "Lixeira";
            // 
            // btnRestaurarItem
            // 
            this.btnRestaurarItem.Name = "btnRestaurarItem";
            this.btnRestaurarItem.Tag = "Lixeira";
            this.btnRestaurarItem.Text = "Restaurar item";
            this.btnRestaurarItem.Click += new System.EventHandler(this.btnRestaurarItem_Click);
            // 
            // btnRestaurarTodos
            // 
            this.btnRestaurarTodos.Name = "btnRestaurarTodos";
            this.btnRestaurarTodos.Tag = "Lixeira";
            this.btnRestaurarTodos.Text = "Restaurar todos";
            this.btnRestaurarTodos.Click += new System.EventHandler(this.btnRestaurarTodos_Click);
            // 
            // btnEsvaziarLixeira
            // 
            this.btnEsvaziarLixeira.Name = "btnEsvaziarLixeira";
            this.btnEsvaziarLixeira.Tag = "Lixeira";
            this.btnEsvaziarLixeira.Text = "Esvaziar lixeira";
            this.btnEsvaziarLixeira.Click += new System.EventHandler(this.btnEsvaziarLixeira_Click);
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "Documentos|*.pdf;*.doc;*.docx;*.jpg;*.jpeg;*.gif;*.png;*.bmp;*.ppt;*.pptx;*.xls;*.xlsx|Todos os arquivos|*.*";
            this.openFileDialog.Multiselect = true;
            this.openFileDialog.Title = "Adicionar arquivos";
            // 
            // imageList
            // 
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList.ImageSize = new System.Drawing.Size(32, 32);
            this.imageList.Images.AddStrip(global::_ixvivex.Tauro.Properties.Resources.DocGrid_imageList);
            // 
            // listView
            // 
            this.listView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listView.ContextMenuStrip = this.contextMenuStrip;
            this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView.LabelEdit = true;
            this.listView.LargeImageList = this.imageList;
            this.listView.Name = "listView";
            this.listView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listView.TabIndex = 0;
            this.listView.SelectedItemsChanged += new ComponentOwl.BetterListView.BetterListViewSelectedItemsChangedEventHandler(this.listView_SelectedItemsChanged);
            this.listView.BeforeLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listView_BeforeLabelEdit);
            this.listView.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listView_AfterLabelEdit);
            this.listView.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
            // 
            // labelItem2
            // 
            this.labelItem2.Name = "labelItem2";
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.adicionarToolStripMenuItem,
            this.removerToolStripMenuItem,
            this.toolStripMenuItem1,
            this.downloadToolStripMenuItem,
            this.tsmLinha,
            this.renomearToolStripMenuItem,
            this.toolStripMenuItem2,
            this.recortarToolStripMenuItem,
            this.copiarToolStripMenuItem,
            this.colarToolStripMenuItem,
            this.toolStripMenuItem3,
            this.restaurarToolStripMenuItem,
            this.propriedadesToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
            // 
            // adicionarToolStripMenuItem
            // 
            this.adicionarToolStripMenuItem.Name = "adicionarToolStripMenuItem";
            this.adicionarToolStripMenuItem.Text = "Adicionar";
            this.adicionarToolStripMenuItem.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // removerToolStripMenuItem
            // 
            this.removerToolStripMenuItem.Name = "removerToolStripMenuItem";
            this.removerToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.removerToolStripMenuItem.Text = "Remover";
            this.removerToolStripMenuItem.Click += new System.EventHandler(this.btnRemover_Click);
            // 
            // downloadToolStripMenuItem
            // 
            this.downloadToolStripMenuItem.Name = "downloadToolStripMenuItem";
            this.downloadToolStripMenuItem.Text = "Download";
            this.downloadToolStripMenuItem.Click += new System.EventHandler(this.btnDownload_Click);
            // 
            // renomearToolStripMenuItem
            // 
            this.renomearToolStripMenuItem.Name = "renomearToolStripMenuItem";
            this.renomearToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F2;
            this.renomearToolStripMenuItem.Text = "Renomear";
            this.renomearToolStripMenuItem.Click += new System.EventHandler(this.renomearToolStripMenuItem_Click);
            // 
            // recortarToolStripMenuItem
            // 
            this.recortarToolStripMenuItem.Name = "recortarToolStripMenuItem";
            this.recortarToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X;
            this.recortarToolStripMenuItem.Text = "Recortar";
            this.recortarToolStripMenuItem.Click += new System.EventHandler(this.btnRecortar_Click);
            // 
            // copiarToolStripMenuItem
            // 
            this.copiarToolStripMenuItem.Name = "copiarToolStripMenuItem";
            this.copiarToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C;
            this.copiarToolStripMenuItem.Text = "Copiar";
            this.copiarToolStripMenuItem.Click += new System.EventHandler(this.btnCopiar_Click);
            // 
            // colarToolStripMenuItem
            // 
            this.colarToolStripMenuItem.Name = "colarToolStripMenuItem";
            this.colarToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V;
            this.colarToolStripMenuItem.Text = "Colar";
            this.colarToolStripMenuItem.Click += new System.EventHandler(this.btnColar_Click);
            // 
            // restaurarToolStripMenuItem
            // 
            this.restaurarToolStripMenuItem.Name = "restaurarToolStripMenuItem";
            this.restaurarToolStripMenuItem.Text = "Restaurar";
            this.restaurarToolStripMenuItem.Click += new System.EventHandler(this.btnRestaurarItem_Click);
            // 
            // propriedadesToolStripMenuItem
            // 
            this.propriedadesToolStripMenuItem.Name = "propriedadesToolStripMenuItem";
            this.propriedadesToolStripMenuItem.Text = "Propriedades";
            this.propriedadesToolStripMenuItem.Click += new System.EventHandler(this.propriedadesToolStripMenuItem_Click);
            // 
            // pnPesquisa
            // 
            this.pnPesquisa.Controls.Add(this.lblTextoPesquisar);
            this.pnPesquisa.Controls.Add(this.txtPesquisar);
            this.pnPesquisa.Controls.Add(this.pictureBox1);
            this.pnPesquisa.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnPesquisa.Name = "pnPesquisa";
            this.pnPesquisa.Size = new System.Drawing.Size(600, 28);
            this.pnPesquisa.TabIndex = 1;
            // 
            // lblTextoPesquisar
            // 
            this.lblTextoPesquisar.AutoSize = true;
            this.lblTextoPesquisar.BackColor = System.Drawing.SystemColors.Window;
            this.lblTextoPesquisar.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lblTextoPesquisar.Location = new System.Drawing.Point(30, 7);
            this.lblTextoPesquisar.Name = "lblTextoPesquisar";
            this.lblTextoPesquisar.Text = "Pesquisar palavras nos documentos";
            this.lblTextoPesquisar.Click += new System.EventHandler(this.lblTextoPesquisar_Click);
            // 
            // txtPesquisar
            // 
            this.txtPesquisar.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtPesquisar.Location = new System.Drawing.Point(26, 4);
            this.txtPesquisar.Name = "txtPesquisar";
            this.txtPesquisar.Size = new System.Drawing.Size(568, 20);
            this.txtPesquisar.TabIndex = 0;
            this.txtPesquisar.TextChanged += new System.EventHandler(this.txtPesquisar_TextChanged);
            this.txtPesquisar.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtPesquisar_KeyDown);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::_ixvivex.Tauro.Properties.Resources.icoFilter;
            this.pictureBox1.Location = new System.Drawing.Point(4, 6);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 
            // pnAutoComplete
            // 
            this.pnAutoComplete.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            this.pnAutoComplete.Controls.Add(this.gvAutoComplete);
            this.pnAutoComplete.Controls.Add(this.panelEx1);
            this.pnAutoComplete.Location = new System.Drawing.Point(26, 0);
            this.pnAutoComplete.Name = "pnAutoComplete";
            this.pnAutoComplete.Size = new System.Drawing.Size(300, 180);
            this.pnAutoComplete.Visible = false;
            // 
            // gvAutoComplete
            // 
            this.gvAutoComplete.AllowUserToAddRows = false;
            this.gvAutoComplete.AllowUserToDeleteRows = false;
            this.gvAutoComplete.AutoGenerateColumns = false;
            this.gvAutoComplete.BackgroundColor = System.Drawing.Color.White;
            this.gvAutoComplete.ColumnHeadersVisible = false;
            this.gvAutoComplete.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ds_palavra,
            this.total_arquivo});
            this.gvAutoComplete.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gvAutoComplete.MultiSelect = false;
            this.gvAutoComplete.Name = "gvAutoComplete";
            this.gvAutoComplete.ReadOnly = true;
            this.gvAutoComplete.RowHeadersVisible = false;
            this.gvAutoComplete.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gvAutoComplete.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gvAutoComplete_CellDoubleClick);
            this.gvAutoComplete.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gvAutoComplete_KeyDown);
            // 
            // ds_palavra
            // 
            this.ds_palavra.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ds_palavra.DataPropertyName = "ds_palavra";
            this.ds_palavra.Name = "ds_palavra";
            // 
            // total_arquivo
            // 
            this.total_arquivo.DataPropertyName = "total_arquivo";
            this.total_arquivo.Name = "total_arquivo";
            this.total_arquivo.Width = 60;
            // 
            // panelEx1
            // 
            this.panelEx1.Controls.Add(this.lnkFechar);
            this.panelEx1.Controls.Add(this.label1);
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(300, 20);
            // 
            // lnkFechar
            // 
            this.lnkFechar.AutoSize = true;
            this.lnkFechar.Dock = System.Windows.Forms.DockStyle.Right;
            this.lnkFechar.Name = "lnkFechar";
            this.lnkFechar.Text = "Fechar";
            this.lnkFechar.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkFechar_LinkClicked);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Name = "label1";
            this.label1.Text = "Palavras encontradas (arquivos)";
            // 
            // pnTop
            // 
            this.pnTop.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnTop.Name = "pnTop";
            this.pnTop.Size = new System.Drawing.Size(600, 1);
            // 
            // pnBottom
            // 
            this.pnBottom.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnBottom.Name = "pnBottom";
            this.pnBottom.Size = new System.Drawing.Size(600, 1);
            // 
            // pnLeft
            // 
            this.pnLeft.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnLeft.Name = "pnLeft";
            this.pnLeft.Size = new System.Drawing.Size(1, 300);
            // 
            // pnRight
            // 
            this.pnRight.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnRight.Name = "pnRight";
            this.pnRight.Size = new System.Drawing.Size(1, 300);
            // 
            // warningBox
            // 
            this.warningBox.CloseButtonVisible = false;
            this.warningBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.warningBox.Image = global::_ixvivex.Tauro.Properties.Resources.Warning_48;
            this.warningBox.Name = "warningBox";
            this.warningBox.OptionsButtonVisible = false;
            this.warningBox.Size = new System.Drawing.Size(600, 40);
            this.warningBox.Visible = false;
            // 
            // progressBarSlim
            // 
            this.progressBarSlim.Dock = System.Windows.Forms.DockStyle.Top;
            this.progressBarSlim.Name = "progressBarSlim";
            this.progressBarSlim.ProgressType = DevComponents.DotNetBar.Controls.eProgressItemType.Marquee;
            this.progressBarSlim.Size = new System.Drawing.Size(600, 3);
            this.progressBarSlim.Visible = false;
            // 
            // timerInvalidGrant
            // 
            this.timerInvalidGrant.Interval = 60000;
            this.timerInvalidGrant.Tick += new System.EventHandler(this.timerInvalidGrant_Tick);
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer.IsSplitterFixed = true;
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer.Panel1.Controls.Add(this.pnAutoComplete);
            this.splitContainer.Panel1.Controls.Add(this.lblNoFiles);
            this.splitContainer.Panel1.Controls.Add(this.listView);
            this.splitContainer.Panel1.Controls.Add(this.pnTop);
            this.splitContainer.Panel1.Controls.Add(this.pnBottom);
            this.splitContainer.Panel1.Controls.Add(this.pnLeft);
            this.splitContainer.Panel1.Controls.Add(this.pnRight);
            this.splitContainer.Panel2.Controls.Add(this.pnFooter);
            this.splitContainer.Size = new System.Drawing.Size(600, 330);
            this.splitContainer.SplitterDistance = 300;
            this.splitContainer.SplitterWidth = 1;
            // 
            // lblNoFiles
            // 
            this.lblNoFiles.BackColor = System.Drawing.SystemColors.Window;
            this.lblNoFiles.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblNoFiles.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lblNoFiles.Name = "lblNoFiles";
            this.lblNoFiles.Size = new System.Drawing.Size(598, 40);
            this.lblNoFiles.Text = "Nenhum arquivo.";
            this.lblNoFiles.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblNoFiles.Visible = false;
            // 
            // pnFooter
            // 
            this.pnFooter.Controls.Add(this.lblReadPage);
            this.pnFooter.Controls.Add(this.progressReadPage);
            this.pnFooter.Controls.Add(this.pnProgress);
            this.pnFooter.Controls.Add(this.lblTotalItem);
            this.pnFooter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnFooter.Name = "pnFooter";
            // 
            // lblReadPage
            // 
            this.lblReadPage.AutoEllipsis = true;
            this.lblReadPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblReadPage.Name = "lblReadPage";
            this.lblReadPage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblReadPage.Visible = false;
            // 
            // progressReadPage
            // 
            this.progressReadPage.Dock = System.Windows.Forms.DockStyle.Right;
            this.progressReadPage.Name = "progressReadPage";
            this.progressReadPage.Size = new System.Drawing.Size(150, 29);
            this.progressReadPage.TextVisible = true;
            this.progressReadPage.Visible = false;
            // 
            // pnProgress
            // 
            this.pnProgress.Controls.Add(this.label2);
            this.pnProgress.Controls.Add(this.pictureBox2);
            this.pnProgress.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnProgress.Name = "pnProgress";
            this.pnProgress.Size = new System.Drawing.Size(140, 29);
            this.pnProgress.Visible = false;
            // 
            // label2
            // 
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.Name = "label2";
            this.label2.Text = "Gravando arquivos...";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Dock = System.Windows.Forms.DockStyle.Left;
            this.pictureBox2.Image = global::_ixvivex.Tauro.Properties.Resources.smallProgress;
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(20, 29);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            // 
            // lblTotalItem
            // 
            this.lblTotalItem.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblTotalItem.Name = "lblTotalItem";
            this.lblTotalItem.Size = new System.Drawing.Size(90, 29);
            this.lblTotalItem.Text = "Itens: 0";
            this.lblTotalItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // timerAutoComplete
            // 
            this.timerAutoComplete.Interval = 400;
            this.timerAutoComplete.Tick += new System.EventHandler(this.timerAutoComplete_Tick);
            // 
            // splitContainerGeral
            // 
            this.splitContainerGeral.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerGeral.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainerGeral.Name = "splitContainerGeral";
            this.splitContainerGeral.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainerGeral.Panel1.Controls.Add(this.splitContainer);
            this.splitContainerGeral.Panel1.Controls.Add(this.progressBarSlim);
            this.splitContainerGeral.Panel1.Controls.Add(this.pnPesquisa);
            this.splitContainerGeral.Panel1.Controls.Add(this.warningBox);
            this.splitContainerGeral.Panel1.Controls.Add(this.tsDocGrid);
            this.splitContainerGeral.Panel2.Controls.Add(this.docGridDownloadNotifier);
            this.splitContainerGeral.Size = new System.Drawing.Size(600, 520);
            this.splitContainerGeral.SplitterDistance = 390;
            // 
            // docGridDownloadNotifier
            // 
            this.docGridDownloadNotifier.Dock = System.Windows.Forms.DockStyle.Fill;
            this.docGridDownloadNotifier.Name = "docGridDownloadNotifier";
            this.docGridDownloadNotifier.NotifierItemChanged += new System.EventHandler(this.docGridDownloadNotifier_NotifierItemChanged);
            // 
            // DocGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainerGeral);
            this.Name = "DocGrid";
            this.Size = new System.Drawing.Size(600, 520);
            this.Load += new System.EventHandler(this.DocGrid_Load);
            this.tsDocGrid.ResumeLayout(false);
            this.tsDocGrid.PerformLayout();
            this.contextMenuStrip.ResumeLayout(false);
            this.pnPesquisa.ResumeLayout(false);
            this.pnPesquisa.PerformLayout();
            this.pnAutoComplete.ResumeLayout(false);
            this.panelEx1.ResumeLayout(false);
            this.panelEx1.PerformLayout();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.pnFooter.ResumeLayout(false);
            this.pnProgress.ResumeLayout(false);
            this.splitContainerGeral.Panel1.ResumeLayout(false);
            this.splitContainerGeral.Panel2.ResumeLayout(false);
            this.splitContainerGeral.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
