namespace _ixvivex.Tauro.Components.DataBaseImport.Tables
{
    partial class NavigatorTables
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NavigatorTables));
            this.navigationPane = new DevComponents.DotNetBar.NavigationPane();
            this.navigationPnLicitacao = new DevComponents.DotNetBar.NavigationPanePanel();
            this.tvTables = new DevComponents.AdvTree.AdvTree();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.nodeServer = new DevComponents.AdvTree.Node();
            this.nodeAlmoxarifado = new DevComponents.AdvTree.Node();
            this.nodeContabilidade = new DevComponents.AdvTree.Node();
            this.nodeFrota = new DevComponents.AdvTree.Node();
            this.nodeLicitacao = new DevComponents.AdvTree.Node();
            this.nodePatrimonio = new DevComponents.AdvTree.Node();
            this.nodeProcesso = new DevComponents.AdvTree.Node();
            this.nodeRH = new DevComponents.AdvTree.Node();
            this.nodeTributos = new DevComponents.AdvTree.Node();
            this.nodeConnector1 = new DevComponents.AdvTree.NodeConnector();
            this.elementStyle1 = new DevComponents.DotNetBar.ElementStyle();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnImportar = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnLocalizar = new System.Windows.Forms.ToolStripButton();
            this.btnRefresh = new System.Windows.Forms.ToolStripButton();
            this.btnTables = new DevComponents.DotNetBar.ButtonItem();
            this.navigationPnProposta = new DevComponents.DotNetBar.NavigationPanePanel();
            this.tvProposta = new DevComponents.AdvTree.AdvTree();
            this.nodeConnector2 = new DevComponents.AdvTree.NodeConnector();
            this.elementStyle2 = new DevComponents.DotNetBar.ElementStyle();
            this.btnMinhaProposta = new DevComponents.DotNetBar.ButtonItem();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.visualizarDadosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.filtrarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.visualizarTodosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.scriptDeTabelaComoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.arquivoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.áreaDeTransferênciaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bgwGrupo = new System.ComponentModel.BackgroundWorker();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.navigationPane.SuspendLayout();
            this.navigationPnLicitacao.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tvTables)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.navigationPnProposta.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tvProposta)).BeginInit();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // navigationPane
            // 
            this.navigationPane.ConfigureAddRemoveVisible = false;
            this.navigationPane.ConfigureItemVisible = false;
            this.navigationPane.ConfigureNavOptionsVisible = false;
            this.navigationPane.ConfigureShowHideVisible = false;
            this.navigationPane.Controls.Add(this.navigationPnLicitacao);
            this.navigationPane.Controls.Add(this.navigationPnProposta);
            this.navigationPane.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navigationPane.ItemPaddingBottom = 2;
            this.navigationPane.ItemPaddingTop = 2;
            this.navigationPane.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnTables,
            this.btnMinhaProposta});
            this.navigationPane.Location = new System.Drawing.Point(0, 0);
            this.navigationPane.Name = "navigationPane";
            this.navigationPane.NavigationBarHeight = 86;
            this.navigationPane.Padding = new System.Windows.Forms.Padding(1);
            this.navigationPane.Size = new System.Drawing.Size(285, 519);
            this.navigationPane.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.navigationPane.TabIndex = 1;
            // 
            // 
            // 
            this.navigationPane.TitlePanel.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.navigationPane.TitlePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.navigationPane.TitlePanel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.navigationPane.TitlePanel.Location = new System.Drawing.Point(1, 1);
            this.navigationPane.TitlePanel.Name = "panelTitle";
            this.navigationPane.TitlePanel.Size = new System.Drawing.Size(283, 24);
            this.navigationPane.TitlePanel.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.navigationPane.TitlePanel.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.navigationPane.TitlePanel.Style.Border = DevComponents.DotNetBar.eBorderType.RaisedInner;
            this.navigationPane.TitlePanel.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.navigationPane.TitlePanel.Style.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.navigationPane.TitlePanel.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.navigationPane.TitlePanel.Style.GradientAngle = 90;
            this.navigationPane.TitlePanel.Style.MarginLeft = 4;
            this.navigationPane.TitlePanel.TabIndex = 0;
            this.navigationPane.TitlePanel.Text = "Pesquisador de Objetos";
            // 
            // navigationPnLicitacao
            // 
            this.navigationPnLicitacao.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.navigationPnLicitacao.Controls.Add(this.tvTables);
            this.navigationPnLicitacao.Controls.Add(this.toolStrip1);
            this.navigationPnLicitacao.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navigationPnLicitacao.Location = new System.Drawing.Point(1, 25);
            this.navigationPnLicitacao.Name = "navigationPnLicitacao";
            this.navigationPnLicitacao.ParentItem = this.btnTables;
            this.navigationPnLicitacao.Size = new System.Drawing.Size(283, 407);
            this.navigationPnLicitacao.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.navigationPnLicitacao.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.navigationPnLicitacao.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.navigationPnLicitacao.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.navigationPnLicitacao.Style.GradientAngle = 90;
            this.navigationPnLicitacao.TabIndex = 2;
            // 
            // tvTables
            // 
            this.tvTables.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
            this.tvTables.AllowDrop = true;
            this.tvTables.BackColor = System.Drawing.SystemColors.Window;
            // 
            // 
            // 
            this.tvTables.BackgroundStyle.Class = "TreeBorderKey";
            this.tvTables.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.tvTables.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvTables.DragDropEnabled = false;
            this.tvTables.DragDropNodeCopyEnabled = false;
            this.tvTables.ImageList = this.imageList;
            this.tvTables.LicenseKey = "YOUR-LICENSE-KEY";
            this.tvTables.Location = new System.Drawing.Point(0, 25);
            this.tvTables.Name = "tvTables";
            this.tvTables.Nodes.AddRange(new DevComponents.AdvTree.Node[] {
            this.nodeServer});
            this.tvTables.NodesConnector = this.nodeConnector1;
            this.tvTables.NodeStyle = this.elementStyle1;
            this.tvTables.PathSeparator = ";";
            this.tvTables.Size = new System.Drawing.Size(283, 382);
            this.tvTables.Styles.Add(this.elementStyle1);
            this.tvTables.TabIndex = 0;
            this.tvTables.Text = "advTree1";
            this.tvTables.AfterNodeSelect += new DevComponents.AdvTree.AdvTreeNodeEventHandler(this.tvTables_AfterNodeSelect);
            this.tvTables.NodeClick += new DevComponents.AdvTree.TreeNodeMouseEventHandler(this.tvTables_NodeClick);
            this.tvTables.NodeDoubleClick += new DevComponents.AdvTree.TreeNodeMouseEventHandler(this.tvTables_NodeDoubleClick);
            this.tvTables.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tvTables_KeyDown);
            // 
            // imageList
            // 
            this.imageList.Images.AddRange(new System.Drawing.Image[] { global::_ixvivex.Tauro.Properties.Resources.icoSqlServer, global::_ixvivex.Tauro.Properties.Resources.icoSqlServerModulo, global::_ixvivex.Tauro.Properties.Resources.icoSqlServerTable, global::_ixvivex.Tauro.Properties.Resources.icoFolderSqlServer });
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "icoSqlServer.png");
            this.imageList.Images.SetKeyName(1, "icoSqlServerModulo.png");
            this.imageList.Images.SetKeyName(2, "icoSqlServerTable.png");
            this.imageList.Images.SetKeyName(3, "icoFolderSqlServer.png");
            // 
            // nodeServer
            // 
            this.nodeServer.Editable = false;
            this.nodeServer.Expanded = true;
            this.nodeServer.ImageIndex = 0;
            this.nodeServer.Name = "nodeServer";
            this.nodeServer.Nodes.AddRange(new DevComponents.AdvTree.Node[] {
            this.nodeAlmoxarifado,
            this.nodeContabilidade,
            this.nodeFrota,
            this.nodeLicitacao,
            this.nodePatrimonio,
            this.nodeProcesso,
            this.nodeRH,
            this.nodeTributos});
            this.nodeServer.Text = "Servidor alriRia(carregando...)";
            // 
            // nodeAlmoxarifado
            // 
            this.nodeAlmoxarifado.DataKeyString = "3";
            this.nodeAlmoxarifado.ImageIndex = 1;
            this.nodeAlmoxarifado.Name = "nodeAlmoxarifado";
            this.nodeAlmoxarifado.Text = "Almoxarifado";
            // 
            // nodeContabilidade
            // 
            this.nodeContabilidade.DataKeyString = "2";
            this.nodeContabilidade.ImageIndex = 1;
            this.nodeContabilidade.Name = "nodeContabilidade";
            this.nodeContabilidade.Text = "Contabilidade";
            // 
            // nodeFrota
            // 
            this.nodeFrota.DataKeyString = "4";
            this.nodeFrota.ImageIndex = 1;
            this.nodeFrota.Name = "nodeFrota";
            this.nodeFrota.Text = "Frota";
            // 
            // nodeLicitacao
            // 
            this.nodeLicitacao.DataKeyString = "16";
            this.nodeLicitacao.ImageIndex = 1;
            this.nodeLicitacao.Name = "nodeLicitacao";
            this.nodeLicitacao.Text = "Licitação";
            // 
            // nodePatrimonio
            // 
            this.nodePatrimonio.DataKeyString = "8";
            this.nodePatrimonio.ImageIndex = 1;
            this.nodePatrimonio.Name = "nodePatrimonio";
            this.nodePatrimonio.Text = "Patrimônio";
            // 
            // nodeProcesso
            // 
            this.nodeProcesso.DataKeyString = "21";
            this.nodeProcesso.ImageIndex = 1;
            this.nodeProcesso.Name = "nodeProcesso";
            this.nodeProcesso.Text = "Processo";
            // 
            // nodeRH
            // 
            this.nodeRH.DataKeyString = "5";
            this.nodeRH.ImageIndex = 1;
            this.nodeRH.Name = "nodeRH";
            this.nodeRH.Text = "Recursos Humanos";
            // 
            // nodeTributos
            // 
            this.nodeTributos.DataKeyString = "20";
            this.nodeTributos.ImageIndex = 1;
            this.nodeTributos.Name = "nodeTributos";
            this.nodeTributos.Text = "Tributos";
            // 
            // nodeConnector1
            // 
            this.nodeConnector1.LineColor = System.Drawing.SystemColors.ControlText;
            // 
            // elementStyle1
            // 
            this.elementStyle1.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.elementStyle1.Name = "elementStyle1";
            this.elementStyle1.TextColor = System.Drawing.SystemColors.ControlText;
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnImportar,
            this.toolStripSeparator1,
            this.btnLocalizar,
            this.btnRefresh});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(283, 25);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // btnImportar
            // 
            this.btnImportar.Image = global::_ixvivex.Tauro.Properties.Resources.icoSqlServerImport;
            this.btnImportar.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnImportar.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnImportar.Name = "btnImportar";
            this.btnImportar.Size = new System.Drawing.Size(73, 22);
            this.btnImportar.Text = "Importar";
            this.btnImportar.Click += new System.EventHandler(this.btnImportar_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // btnLocalizar
            // 
            this.btnLocalizar.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnLocalizar.Image = global::_ixvivex.Tauro.Properties.Resources.icoFilter;
            this.btnLocalizar.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnLocalizar.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnLocalizar.Name = "btnLocalizar";
            this.btnLocalizar.Size = new System.Drawing.Size(23, 22);
            this.btnLocalizar.Text = "Localizar";
            this.btnLocalizar.Click += new System.EventHandler(this.btnLocalizar_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnRefresh.Image = global::_ixvivex.Tauro.Properties.Resources.icoRefresh;
            this.btnRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(23, 22);
            this.btnRefresh.Text = "Atualizar";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // btnTables
            // 
            this.btnTables.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnTables.Checked = true;
            this.btnTables.Name = "btnTables";
            this.btnTables.OptionGroup = "navBar";
            this.btnTables.PopupAnimation = DevComponents.DotNetBar.ePopupAnimation.SystemDefault;
            this.btnTables.Text = "Pesquisador de Objetos";
            // 
            // navigationPnProposta
            // 
            this.navigationPnProposta.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.navigationPnProposta.Controls.Add(this.tvProposta);
            this.navigationPnProposta.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navigationPnProposta.Location = new System.Drawing.Point(1, 1);
            this.navigationPnProposta.Name = "navigationPnProposta";
            this.navigationPnProposta.ParentItem = this.btnMinhaProposta;
            this.navigationPnProposta.Size = new System.Drawing.Size(283, 431);
            this.navigationPnProposta.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.navigationPnProposta.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.navigationPnProposta.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.navigationPnProposta.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.navigationPnProposta.Style.GradientAngle = 90;
            this.navigationPnProposta.TabIndex = 3;
            // 
            // tvProposta
            // 
            this.tvProposta.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
            this.tvProposta.AllowDrop = true;
            this.tvProposta.BackColor = System.Drawing.SystemColors.Window;
            // 
            // 
            // 
            this.tvProposta.BackgroundStyle.Class = "TreeBorderKey";
            this.tvProposta.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.tvProposta.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvProposta.DragDropEnabled = false;
            this.tvProposta.DragDropNodeCopyEnabled = false;
            this.tvProposta.LicenseKey = "YOUR-LICENSE-KEY";
            this.tvProposta.Location = new System.Drawing.Point(0, 0);
            this.tvProposta.Name = "tvProposta";
            this.tvProposta.NodesConnector = this.nodeConnector2;
            this.tvProposta.NodeStyle = this.elementStyle2;
            this.tvProposta.PathSeparator = ";";
            this.tvProposta.Size = new System.Drawing.Size(283, 431);
            this.tvProposta.Styles.Add(this.elementStyle2);
            this.tvProposta.TabIndex = 0;
            this.tvProposta.Text = "advTree1";
            // 
            // nodeConnector2
            // 
            this.nodeConnector2.LineColor = System.Drawing.SystemColors.ControlText;
            // 
            // elementStyle2
            // 
            this.elementStyle2.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.elementStyle2.Name = "elementStyle2";
            this.elementStyle2.TextColor = System.Drawing.SystemColors.ControlText;
            // 
            // btnMinhaProposta
            // 
            this.btnMinhaProposta.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnMinhaProposta.Name = "btnMinhaProposta";
            this.btnMinhaProposta.OptionGroup = "navBar";
            this.btnMinhaProposta.Text = "Minhas Propostas";
            this.btnMinhaProposta.Visible = false;
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.visualizarDadosToolStripMenuItem,
            this.scriptDeTabelaComoToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(192, 48);
            // 
            // visualizarDadosToolStripMenuItem
            // 
            this.visualizarDadosToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.filtrarToolStripMenuItem,
            this.visualizarTodosToolStripMenuItem});
            this.visualizarDadosToolStripMenuItem.Image = global::_ixvivex.Tauro.Properties.Resources.icoDataGridView;
            this.visualizarDadosToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.visualizarDadosToolStripMenuItem.Name = "visualizarDadosToolStripMenuItem";
            this.visualizarDadosToolStripMenuItem.Size = new System.Drawing.Size(191, 22);
            this.visualizarDadosToolStripMenuItem.Text = "Visualizar Dados";
            // 
            // filtrarToolStripMenuItem
            // 
            this.filtrarToolStripMenuItem.Image = global::_ixvivex.Tauro.Properties.Resources.icoFilter;
            this.filtrarToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.filtrarToolStripMenuItem.Name = "filtrarToolStripMenuItem";
            this.filtrarToolStripMenuItem.ShortcutKeyDisplayString = "Crtl + F";
            this.filtrarToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            this.filtrarToolStripMenuItem.Text = "Filtrar";
            this.filtrarToolStripMenuItem.Click += new System.EventHandler(this.filtrarToolStripMenuItem_Click);
            // 
            // visualizarTodosToolStripMenuItem
            // 
            this.visualizarTodosToolStripMenuItem.Name = "visualizarTodosToolStripMenuItem";
            this.visualizarTodosToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            this.visualizarTodosToolStripMenuItem.Text = "Visualizar Todos";
            this.visualizarTodosToolStripMenuItem.Click += new System.EventHandler(this.visualizarTodosToolStripMenuItem_Click);
            // 
            // scriptDeTabelaComoToolStripMenuItem
            // 
            this.scriptDeTabelaComoToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.arquivoToolStripMenuItem,
            this.áreaDeTransferênciaToolStripMenuItem});
            this.scriptDeTabelaComoToolStripMenuItem.Name = "scriptDeTabelaComoToolStripMenuItem";
            this.scriptDeTabelaComoToolStripMenuItem.Size = new System.Drawing.Size(191, 22);
            this.scriptDeTabelaComoToolStripMenuItem.Text = "Script de Tabela como";
            // 
            // arquivoToolStripMenuItem
            // 
            this.arquivoToolStripMenuItem.Image = global::_ixvivex.Tauro.Properties.Resources.icoSaveFile;
            this.arquivoToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.arquivoToolStripMenuItem.Name = "arquivoToolStripMenuItem";
            this.arquivoToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
            this.arquivoToolStripMenuItem.Text = "Arquivo";
            this.arquivoToolStripMenuItem.Click += new System.EventHandler(this.arquivoToolStripMenuItem_Click);
            // 
            // áreaDeTransferênciaToolStripMenuItem
            // 
            this.áreaDeTransferênciaToolStripMenuItem.Image = global::_ixvivex.Tauro.Properties.Resources.icoClipboard;
            this.áreaDeTransferênciaToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.áreaDeTransferênciaToolStripMenuItem.Name = "áreaDeTransferênciaToolStripMenuItem";
            this.áreaDeTransferênciaToolStripMenuItem.Size = new System.Drawing.Size(187, 22);
            this.áreaDeTransferênciaToolStripMenuItem.Text = "Área de Transferência";
            this.áreaDeTransferênciaToolStripMenuItem.Click += new System.EventHandler(this.áreaDeTransferênciaToolStripMenuItem_Click);
            // 
            // bgwGrupo
            // 
            this.bgwGrupo.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwGrupo_DoWork);
            this.bgwGrupo.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgwGrupo_RunWorkerCompleted);
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.Filter = "Arquivo sql|*.sql";
            // 
            // NavigatorTables
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.navigationPane);
            this.Name = "NavigatorTables";
            this.Size = new System.Drawing.Size(285, 519);
            this.Load += new System.EventHandler(this.NavigatorTables_Load);
            this.navigationPane.ResumeLayout(false);
            this.navigationPnLicitacao.ResumeLayout(false);
            this.navigationPnLicitacao.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tvTables)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.navigationPnProposta.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tvProposta)).EndInit();
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.NavigationPane navigationPane;
        private DevComponents.DotNetBar.NavigationPanePanel navigationPnLicitacao;
        private DevComponents.AdvTree.AdvTree tvTables;
        private DevComponents.AdvTree.Node nodeServer;
        private DevComponents.AdvTree.NodeConnector nodeConnector1;
        private DevComponents.DotNetBar.ElementStyle elementStyle1;
        private DevComponents.DotNetBar.ButtonItem btnTables;
        private DevComponents.DotNetBar.NavigationPanePanel navigationPnProposta;
        private DevComponents.AdvTree.AdvTree tvProposta;
        private DevComponents.AdvTree.NodeConnector nodeConnector2;
        private DevComponents.DotNetBar.ElementStyle elementStyle2;
        private DevComponents.DotNetBar.ButtonItem btnMinhaProposta;
        private System.Windows.Forms.ImageList imageList;
        private DevComponents.AdvTree.Node nodeContabilidade;
        private DevComponents.AdvTree.Node nodeAlmoxarifado;
        private DevComponents.AdvTree.Node nodeFrota;
        private DevComponents.AdvTree.Node nodeLicitacao;
        private DevComponents.AdvTree.Node nodePatrimonio;
        private DevComponents.AdvTree.Node nodeProcesso;
        private DevComponents.AdvTree.Node nodeRH;
        private DevComponents.AdvTree.Node nodeTributos;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnImportar;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem visualizarDadosToolStripMenuItem;
        private System.ComponentModel.BackgroundWorker bgwGrupo;
        private System.Windows.Forms.ToolStripButton btnLocalizar;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem scriptDeTabelaComoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem arquivoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem áreaDeTransferênciaToolStripMenuItem;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.ToolStripButton btnRefresh;
        private System.Windows.Forms.ToolStripMenuItem filtrarToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem visualizarTodosToolStripMenuItem;
    }
}
