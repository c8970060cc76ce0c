using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using GED.Properties;

namespace GED
{
    public partial class frmPrincipal
    {
        private System.ComponentModel.BackgroundWorker bgwUsuarioPermissao;

        #region InitializeComponent

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip = new MenuStrip();
            this.configuraçãoToolStripMenuItem = new ToolStripMenuItem();
            this.selecionarUnidadeGestoraToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem1 = new ToolStripSeparator();
            this.gruposToolStripMenuItem = new ToolStripMenuItem();
            this.atributosToolStripMenuItem = new ToolStripMenuItem();
            this.permissõesToolStripMenuItem = new ToolStripMenuItem();
            this.certificadoDigitalToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem9 = new ToolStripSeparator();
            this.alterarSenhaToolStripMenuItem = new ToolStripMenuItem();
            this.efetuarLogoffToolStripMenuItem = new ToolStripMenuItem();
            this.sairToolStripMenuItem = new ToolStripMenuItem();
            this.relatóriosToolStripMenuItem = new ToolStripMenuItem();
            this.gráficosToolStripMenuItem = new ToolStripMenuItem();
            this.ajudaToolStripMenuItem = new ToolStripMenuItem();
            this.telvatoOnlineToolStripMenuItem = new ToolStripMenuItem();
            this.faleConoscoToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem2 = new ToolStripSeparator();
            this.atualizarToolStripMenuItem1 = new ToolStripMenuItem();
            this.lblUsuario = new ToolStripMenuItem();
            this.lblUnidadeGestora = new ToolStripMenuItem();
            this.menuDocumento = new ContextMenuStrip(this.components);
            this.renomearToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem4 = new ToolStripSeparator();
            this.recortarToolStripMenuItem = new ToolStripMenuItem();
            this.copiarToolStripMenuItem = new ToolStripMenuItem();
            this.colarToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem5 = new ToolStripSeparator();
            this.enviarPorEmailToolStripMenuItem = new ToolStripMenuItem();
            this.editarIndexaçãoToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem6 = new ToolStripSeparator();
            this.excluirToolStripMenuItem = new ToolStripMenuItem();
            this.restaurarToolStripMenuItem1 = new ToolStripMenuItem();
            this.statusStrip1 = new StatusStrip();
            this.lblUsuarioFooter = new ToolStripStatusLabel();
            this.lblPerfil = new ToolStripStatusLabel();
            this.lblGrupoEmpresa = new ToolStripStatusLabel();
            this.lblData = new ToolStripStatusLabel();
            this.lblHora = new ToolStripStatusLabel();
            this.imageListFolder = new ImageList(this.components);
            this.imageListIcone = new ImageList(this.components);
            this.openFileDialog = new OpenFileDialog();
            this.toolTip = new ToolTip(this.components);
            this.timer = new Timer(this.components);
            this.bgwCertificate = new System.ComponentModel.BackgroundWorker();
            this.bgwUsuarioPermissao = new System.ComponentModel.BackgroundWorker();
            this.superTabControl1 = new SuperTabControl();
            this.superTabControlPanel1 = new SuperTabControlPanel();
            this.superTabItem1 = new SuperTabItem();
            this.superTabControlPanel2 = new SuperTabControlPanel();
            this.superTabItem2 = new SuperTabItem();
            this.metroTileItem2 = new DevComponents.DotNetBar.Metro.MetroTileItem();
            this.metroTileItem5 = new DevComponents.DotNetBar.Metro.MetroTileItem();
            this.pnDashboard = new Panel();
            this.pnBarraTopo = new Panel();
            this.pictureBox1 = new PictureBox();
            this.labelX1 = new LabelX();
            this.labelX2 = new LabelX();
            this.line1 = new Line();
            this.pnBarraBottom = new Panel();
            this.labelX10 = new LabelX();
            this.lblTotalDiretorio = new LabelX();
            this.labelX11 = new LabelX();
            this.lblTotalPagina = new LabelX();
            this.labelX13 = new LabelX();
            this.lblTotalArquivo = new LabelX();
            this.line2 = new Line();
            this.splitContainer2 = new SplitContainer();
            this.splitContainer4 = new SplitContainer();
            this.panelEx1 = new PanelEx();
            this.label11 = new Label();
            this.line6 = new Line();
            this.lblTotalPaginaTitulo = new Label();
            this.label19 = new Label();
            this.mcPaginas = new MicroChart();
            this.pnTotalPaginaAno = new Panel();
            this.label13 = new Label();
            this.lblTotalPaginaAno = new Label();
            this.pnTotalPaginaMes = new Panel();
            this.label15 = new Label();
            this.lblTotalPaginaMes = new Label();
            this.pnTotalPaginaHoje = new Panel();
            this.label17 = new Label();
            this.lblTotalPaginaHoje = new Label();
            this.panelEx2 = new PanelEx();
            this.label28 = new Label();
            this.line7 = new Line();
            this.lblTotalArquivoTitulo = new Label();
            this.label20 = new Label();
            this.mcArquivos = new MicroChart();
            this.pnTotalArquivoAno = new Panel();
            this.label27 = new Label();
            this.lblTotalArquivoAno = new Label();
            this.pnTotalArquivoMes = new Panel();
            this.label25 = new Label();
            this.lblTotalArquivoMes = new Label();
            this.pnTotalArquivoHoje = new Panel();
            this.label23 = new Label();
            this.lblTotalArquivoHoje = new Label();
            this.splitContainer5 = new SplitContainer();
            this.panelEx6 = new PanelEx();
            this.label3 = new Label();
            this.chartArquivoAno = new Chart();
            this.panelEx3 = new PanelEx();
            this.label29 = new Label();
            this.line8 = new Line();
            this.gvTopPagina = new DataGridView();
            this.nu_pagina = new DataGridViewTextBoxColumn();
            this.ds_path = new DataGridViewTextBoxColumn();
            this.label30 = new Label();
            this.line9 = new Line();
            this.gvTopBytes = new DataGridView();
            this.ds_bytes = new DataGridViewTextBoxColumn();
            this.ds_path2 = new DataGridViewTextBoxColumn();
            this.panel15 = new Panel();
            this.panelEx5 = new PanelEx();
            this.panel1 = new Panel();
            this.cmRelatorio = new CustomMenu();
            this.line3 = new Line();
            this.panelEx4 = new PanelEx();
            this.pictureBox4 = new PictureBox();
            this.panel2 = new Panel();
            this.cmRecente = new CustomMenu();
            this.panel4 = new Panel();
            this.customMenu1 = new CustomMenu();
            this.panel3 = new Panel();
            this.labelX6 = new LabelX();
            this.cbbPath = new ComboBoxEx();
            this.comboItem1 = new DevComponents.Editors.ComboItem();
            this.comboItem2 = new DevComponents.Editors.ComboItem();
            this.splitContainer1 = new SplitContainer();
            this.gedFolders = new _ixvivex.Tauro.Components.GedFolders();
            this.splitContainer3 = new SplitContainer();
            this.panel5 = new Panel();
            this.docGrid = new _ixvivex.Tauro.Components.DocGrid();
            this.panel8 = new Panel();
            this.panel12 = new Panel();
            this.panel13 = new Panel();
            this.panel14 = new Panel();
            this.toolStrip = new ToolStrip();
            this.btnSalvarIndexacao = new ToolStripButton();
            this.lblDocumento = new ToolStripLabel();
            this.panel7 = new Panel();
            this.label2 = new Label();
            this.cbbGrupo = new ComboBoxEx();
            this.panel9 = new Panel();
            this.gvIndexacao = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.panel16 = new Panel();
            ((System.ComponentModel.ISupportInitialize)(this.superTabControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvTopPagina)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvTopBytes)).BeginInit();
            this.SuspendLayout();
            //
            // menuStrip
            //
            this.configuraçãoToolStripMenuItem.Text = "Configuração";
            this.configuraçãoToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.selecionarUnidadeGestoraToolStripMenuItem, this.toolStripMenuItem1, this.gruposToolStripMenuItem, this.atributosToolStripMenuItem, this.permissõesToolStripMenuItem, this.certificadoDigitalToolStripMenuItem, this.toolStripMenuItem9, this.alterarSenhaToolStripMenuItem, this.efetuarLogoffToolStripMenuItem, this.sairToolStripMenuItem });
            this.selecionarUnidadeGestoraToolStripMenuItem.Text = "Selecionar Unidade Gestora";
            this.selecionarUnidadeGestoraToolStripMenuItem.Click += new System.EventHandler(this.selecionarUnidadeGestoraToolStripMenuItem_Click);
            this.gruposToolStripMenuItem.Image = Resources.icoGroup2;
            this.gruposToolStripMenuItem.Text = "Grupos";
            this.gruposToolStripMenuItem.Click += new System.EventHandler(this.gruposToolStripMenuItem_Click);
            this.atributosToolStripMenuItem.Image = Resources.icoComboBox;
            this.atributosToolStripMenuItem.Text = "Atributos";
            this.atributosToolStripMenuItem.Click += new System.EventHandler(this.atributosToolStripMenuItem_Click);
            this.permissõesToolStripMenuItem.Image = Resources.icoSmallUser;
            this.permissõesToolStripMenuItem.Text = "Permissões";
            this.permissõesToolStripMenuItem.Click += new System.EventHandler(this.permissõesToolStripMenuItem_Click);
            this.certificadoDigitalToolStripMenuItem.Image = Resources.icoCertificate;
            this.certificadoDigitalToolStripMenuItem.Text = "Certificado Digital";
            this.certificadoDigitalToolStripMenuItem.Click += new System.EventHandler(this.certificadoDigitalToolStripMenuItem_Click);
            this.alterarSenhaToolStripMenuItem.Image = Resources.icoPassword;
            this.alterarSenhaToolStripMenuItem.Text = "Alterar Senha";
            this.alterarSenhaToolStripMenuItem.Click += new System.EventHandler(this.alterarSenhaToolStripMenuItem_Click);
            this.efetuarLogoffToolStripMenuItem.Text = "Efetuar Logoff";
            this.efetuarLogoffToolStripMenuItem.Click += new System.EventHandler(this.efetuarLogoffToolStripMenuItem_Click);
            this.sairToolStripMenuItem.Text = "Sair";
            this.sairToolStripMenuItem.Click += new System.EventHandler(this.sairToolStripMenuItem_Click);
            this.relatóriosToolStripMenuItem.Text = "Relatórios";
            this.relatóriosToolStripMenuItem.DropDownItems.Add(this.gráficosToolStripMenuItem);
            this.gráficosToolStripMenuItem.Text = "Gráficos";
            this.ajudaToolStripMenuItem.Text = "Ajuda";
            this.ajudaToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.telvatoOnlineToolStripMenuItem, this.faleConoscoToolStripMenuItem, this.toolStripMenuItem2, this.atualizarToolStripMenuItem1 });
            this.telvatoOnlineToolStripMenuItem.Text = "Atendimento Online";
            this.faleConoscoToolStripMenuItem.Text = "Fale Conosco";
            this.atualizarToolStripMenuItem1.Image = Resources.icoRefresh;
            this.atualizarToolStripMenuItem1.Text = "Verificar Atualização";
            this.atualizarToolStripMenuItem1.Click += new System.EventHandler(this.atualizarToolStripMenuItem1_Click);
            this.lblUsuario.Alignment = ToolStripItemAlignment.Right;
            this.lblUsuario.Image = Resources.IcoUser;
            this.lblUsuario.Visible = false;
            this.lblUnidadeGestora.Alignment = ToolStripItemAlignment.Right;
            this.lblUnidadeGestora.Visible = false;
            this.menuStrip.Items.AddRange(new ToolStripItem[] { this.configuraçãoToolStripMenuItem, this.relatóriosToolStripMenuItem, this.ajudaToolStripMenuItem, this.lblUsuario, this.lblUnidadeGestora });
            this.menuStrip.Name = "menuStrip";
            //
            // menuDocumento
            //
            this.renomearToolStripMenuItem.Text = "Renomear";
            this.recortarToolStripMenuItem.Text = "Recortar";
            this.copiarToolStripMenuItem.Text = "Copiar";
            this.colarToolStripMenuItem.Text = "Colar";
            this.enviarPorEmailToolStripMenuItem.Text = "Enviar por e-mail";
            this.editarIndexaçãoToolStripMenuItem.Text = "Editar indexação";
            this.excluirToolStripMenuItem.Image = Resources.icoRemove;
            this.excluirToolStripMenuItem.Text = "Excluir";
            this.restaurarToolStripMenuItem1.Image = Resources.icoRestaurarTodos;
            this.restaurarToolStripMenuItem1.Text = "Restaurar todos";
            this.restaurarToolStripMenuItem1.Click += new System.EventHandler(this.restaurarToolStripMenuItem_Click);
            this.menuDocumento.Items.AddRange(new ToolStripItem[] { this.renomearToolStripMenuItem, this.toolStripMenuItem4, this.recortarToolStripMenuItem, this.copiarToolStripMenuItem, this.colarToolStripMenuItem, this.toolStripMenuItem5, this.enviarPorEmailToolStripMenuItem, this.editarIndexaçãoToolStripMenuItem, this.toolStripMenuItem6, this.excluirToolStripMenuItem, this.restaurarToolStripMenuItem1 });
            //
            // statusStrip1
            //
            this.lblUsuarioFooter.Image = Resources.icoSmallUser;
            this.lblData.Spring = true;
            this.lblData.TextAlign = ContentAlignment.MiddleRight;
            this.statusStrip1.Items.AddRange(new ToolStripItem[] { this.lblUsuarioFooter, this.lblPerfil, this.lblGrupoEmpresa, this.lblData, this.lblHora });
            //
            // imageListFolder, imageListIcone, timer e os BackgroundWorkers
            //
            this.imageListFolder.Images.Add(Resources.icoFolder);
            this.imageListIcone.Images.AddRange(new Image[] { Resources.file, Resources.pdf, Resources.icoSmallPdf });
            this.timer.Enabled = true;
            this.timer.Interval = 1000;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            this.bgwCertificate.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwCertificate_DoWork);
            this.bgwCertificate.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgwCertificate_RunWorkerCompleted);
            this.bgwUsuarioPermissao.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwUsuarioPermissao_DoWork);
            this.bgwUsuarioPermissao.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgwUsuarioPermissao_RunWorkerCompleted);
            this.metroTileItem2.Text = "Documentos";
            this.metroTileItem5.Text = "Relatórios";
            //
            // pnBarraTopo: título do painel
            //
            this.pictureBox1.Image = Resources.icoPapers;
            this.pictureBox1.Location = new Point(12, 10);
            this.pictureBox1.Size = new Size(36, 36);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            this.labelX1.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold);
            this.labelX1.Location = new Point(56, 6);
            this.labelX1.Size = new Size(400, 26);
            this.labelX1.Text = "Gestão Eletrônica de Documentos";
            this.labelX2.Location = new Point(58, 32);
            this.labelX2.Size = new Size(400, 18);
            this.labelX2.Text = "Estatísticas dos documentos da unidade gestora";
            this.line1.Dock = DockStyle.Bottom;
            this.line1.Height = 2;
            this.pictureBox4.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.pictureBox4.Image = Resources.bgTopo;
            this.pictureBox4.Location = new Point(1180, 10);
            this.pictureBox4.Size = new Size(90, 36);
            this.pnBarraTopo.Controls.AddRange(new Control[] { this.pictureBox1, this.labelX1, this.labelX2, this.pictureBox4, this.line1 });
            this.pnBarraTopo.Dock = DockStyle.Top;
            this.pnBarraTopo.Height = 58;
            //
            // pnBarraBottom: totais
            //
            this.labelX10.Location = new Point(14, 8);
            this.labelX10.Size = new Size(70, 22);
            this.labelX10.Text = "Diretórios:";
            this.lblTotalDiretorio.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold);
            this.lblTotalDiretorio.Location = new Point(86, 8);
            this.lblTotalDiretorio.Size = new Size(90, 22);
            this.labelX11.Location = new Point(190, 8);
            this.labelX11.Size = new Size(60, 22);
            this.labelX11.Text = "Páginas:";
            this.lblTotalPagina.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold);
            this.lblTotalPagina.Location = new Point(252, 8);
            this.lblTotalPagina.Size = new Size(90, 22);
            this.labelX13.Location = new Point(356, 8);
            this.labelX13.Size = new Size(60, 22);
            this.labelX13.Text = "Arquivos:";
            this.lblTotalArquivo.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold);
            this.lblTotalArquivo.Location = new Point(418, 8);
            this.lblTotalArquivo.Size = new Size(90, 22);
            this.line2.Dock = DockStyle.Bottom;
            this.line2.Height = 2;
            this.pnBarraBottom.Controls.AddRange(new Control[] { this.labelX10, this.lblTotalDiretorio, this.labelX11, this.lblTotalPagina, this.labelX13, this.lblTotalArquivo, this.line2 });
            this.pnBarraBottom.Dock = DockStyle.Top;
            this.pnBarraBottom.Height = 38;
            //
            // panelEx1: páginas
            //
            this.label11.Font = new Font("Microsoft Sans Serif", 11F, FontStyle.Bold);
            this.label11.Location = new Point(10, 8);
            this.label11.Size = new Size(200, 20);
            this.label11.Text = "Páginas";
            this.line6.Location = new Point(10, 30);
            this.line6.Size = new Size(300, 2);
            this.lblTotalPaginaTitulo.Font = new Font("Microsoft Sans Serif", 20F, FontStyle.Bold);
            this.lblTotalPaginaTitulo.Location = new Point(10, 38);
            this.lblTotalPaginaTitulo.Size = new Size(200, 34);
            this.label19.Location = new Point(12, 72);
            this.label19.Size = new Size(200, 16);
            this.label19.Text = "páginas digitalizadas";
            this.mcPaginas.Location = new Point(10, 94);
            this.mcPaginas.Size = new Size(300, 20);
            this.label13.Text = "No ano";
            this.label15.Text = "No mês";
            this.label17.Text = "Hoje";
            this.panelEx1.Controls.AddRange(new Control[] { this.label11, this.line6, this.lblTotalPaginaTitulo, this.label19, this.mcPaginas, this.pnTotalPaginaAno, this.label13, this.lblTotalPaginaAno, this.pnTotalPaginaMes, this.label15, this.lblTotalPaginaMes, this.pnTotalPaginaHoje, this.label17, this.lblTotalPaginaHoje });
            this.panelEx1.Dock = DockStyle.Fill;
            //
            // panelEx2: arquivos
            //
            this.label28.Font = new Font("Microsoft Sans Serif", 11F, FontStyle.Bold);
            this.label28.Location = new Point(10, 8);
            this.label28.Size = new Size(200, 20);
            this.label28.Text = "Arquivos";
            this.line7.Location = new Point(10, 30);
            this.line7.Size = new Size(300, 2);
            this.lblTotalArquivoTitulo.Font = new Font("Microsoft Sans Serif", 20F, FontStyle.Bold);
            this.lblTotalArquivoTitulo.Location = new Point(10, 38);
            this.lblTotalArquivoTitulo.Size = new Size(200, 34);
            this.label20.Location = new Point(12, 72);
            this.label20.Size = new Size(200, 16);
            this.label20.Text = "arquivos guardados";
            this.mcArquivos.Location = new Point(10, 94);
            this.mcArquivos.Size = new Size(300, 20);
            this.label27.Text = "No ano";
            this.label25.Text = "No mês";
            this.label23.Text = "Hoje";
            this.panelEx2.Controls.AddRange(new Control[] { this.label28, this.line7, this.lblTotalArquivoTitulo, this.label20, this.mcArquivos, this.pnTotalArquivoAno, this.label27, this.lblTotalArquivoAno, this.pnTotalArquivoMes, this.label25, this.lblTotalArquivoMes, this.pnTotalArquivoHoje, this.label23, this.lblTotalArquivoHoje });
            this.panelEx2.Dock = DockStyle.Fill;
            // Legendas (ano, mês, hoje): quadrado da cor da barra, nome e valor.
            Panel[] cores = { this.pnTotalPaginaAno, this.pnTotalPaginaMes, this.pnTotalPaginaHoje, this.pnTotalArquivoAno, this.pnTotalArquivoMes, this.pnTotalArquivoHoje };
            Label[] nomes = { this.label13, this.label15, this.label17, this.label27, this.label25, this.label23 };
            Label[] valores = { this.lblTotalPaginaAno, this.lblTotalPaginaMes, this.lblTotalPaginaHoje, this.lblTotalArquivoAno, this.lblTotalArquivoMes, this.lblTotalArquivoHoje };
            for (int i = 0; i < cores.Length; i++)
            {
                int y = 124 + i % 3 * 20;
                cores[i].Bounds = new Rectangle(10, y, 12, 12);
                nomes[i].Bounds = new Rectangle(28, y - 2, 80, 16);
                valores[i].Bounds = new Rectangle(110, y - 2, 100, 16);
            }
            //
            // splitContainer4: páginas em cima, arquivos embaixo
            //
            this.splitContainer4.Dock = DockStyle.Fill;
            this.splitContainer4.Orientation = Orientation.Horizontal;
            this.splitContainer4.Panel1.Controls.Add(this.panelEx1);
            this.splitContainer4.Panel2.Controls.Add(this.panelEx2);
            //
            // panelEx6: gráfico por mês
            //
            this.label3.Dock = DockStyle.Top;
            this.label3.Font = new Font("Microsoft Sans Serif", 11F, FontStyle.Bold);
            this.label3.Text = "Arquivos do ano, por mês";
            this.chartArquivoAno.Series.Add(new Series("Paginas"));
            this.chartArquivoAno.Series.Add(new Series("Bytes"));
            this.chartArquivoAno.Dock = DockStyle.Fill;
            this.panelEx6.Controls.AddRange(new Control[] { this.chartArquivoAno, this.label3 });
            this.panelEx6.Dock = DockStyle.Fill;
            //
            // panelEx3: os 20 maiores arquivos, por páginas e por bytes
            //
            this.nu_pagina.DataPropertyName = "qt_paginas";
            this.nu_pagina.HeaderText = "Páginas";
            this.nu_pagina.Width = 70;
            this.ds_path.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.ds_path.DataPropertyName = "nm_arquivo";
            this.ds_path.HeaderText = "Arquivo";
            this.ds_bytes.DataPropertyName = "qt_bytes";
            this.ds_bytes.HeaderText = "Bytes";
            this.ds_bytes.Width = 90;
            this.ds_path2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.ds_path2.DataPropertyName = "nm_arquivo";
            this.ds_path2.HeaderText = "Arquivo";
            this.gvTopPagina.Columns.AddRange(new DataGridViewColumn[] { this.nu_pagina, this.ds_path });
            this.gvTopBytes.AutoGenerateColumns = false;
            this.gvTopBytes.Columns.AddRange(new DataGridViewColumn[] { this.ds_bytes, this.ds_path2 });
            this.label29.Bounds = new Rectangle(8, 6, 300, 18);
            this.label29.Text = "Maiores arquivos em páginas";
            this.line8.Bounds = new Rectangle(8, 26, 300, 2);
            this.gvTopPagina.Bounds = new Rectangle(8, 32, 300, 200);
            this.label30.Bounds = new Rectangle(318, 6, 300, 18);
            this.label30.Text = "Maiores arquivos em bytes";
            this.line9.Bounds = new Rectangle(318, 26, 300, 2);
            this.gvTopBytes.Bounds = new Rectangle(318, 32, 300, 200);
            foreach (DataGridView gv in new[] { this.gvTopPagina, this.gvTopBytes })
            {
                gv.AllowUserToAddRows = false;
                gv.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
                gv.BackgroundColor = Color.White;
                gv.ReadOnly = true;
                gv.RowHeadersVisible = false;
            }
            this.panelEx3.Controls.AddRange(new Control[] { this.label29, this.line8, this.gvTopPagina, this.label30, this.line9, this.gvTopBytes });
            this.panelEx3.Dock = DockStyle.Fill;
            //
            // splitContainer5: gráfico em cima, maiores arquivos embaixo
            //
            this.splitContainer5.Dock = DockStyle.Fill;
            this.splitContainer5.Orientation = Orientation.Horizontal;
            this.splitContainer5.Panel1.Controls.Add(this.panelEx6);
            this.splitContainer5.Panel2.Controls.Add(this.panelEx3);
            //
            // panel15: relatórios e arquivos recentes
            //
            this.panelEx5.Dock = DockStyle.Top;
            this.panelEx5.Height = 24;
            this.panelEx5.Text = "Relatórios";
            this.cmRelatorio.Dock = DockStyle.Fill;
            this.cmRelatorio.MenuItemClick += new System.EventHandler<MenuItemClickEventArgs>(this.cmRelatorio_MenuItemClick);
            this.panel1.Controls.Add(this.cmRelatorio);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Height = 70;
            this.line3.Dock = DockStyle.Top;
            this.line3.Height = 2;
            this.panelEx4.Dock = DockStyle.Top;
            this.panelEx4.Height = 24;
            this.panelEx4.Text = "Arquivos recentes";
            this.cmRecente.Dock = DockStyle.Fill;
            this.cmRecente.MenuItemClick += new System.EventHandler<MenuItemClickEventArgs>(this.cmRecente_MenuItemClick);
            this.panel2.Controls.Add(this.cmRecente);
            this.panel2.Dock = DockStyle.Fill;
            this.panel4.Dock = DockStyle.Bottom;
            this.panel4.Height = 8;
            this.panel4.Controls.Add(this.customMenu1);
            this.panel15.Controls.AddRange(new Control[] { this.panel2, this.panelEx4, this.line3, this.panel1, this.panelEx5, this.panel4 });
            this.panel15.Dock = DockStyle.Right;
            this.panel15.Width = 250;
            //
            // splitContainer2: totais à esquerda; gráfico, maiores arquivos e listas à direita
            //
            this.splitContainer2.Dock = DockStyle.Fill;
            this.splitContainer2.Panel1.Controls.Add(this.splitContainer4);
            this.splitContainer2.Panel2.Controls.AddRange(new Control[] { this.splitContainer5, this.panel15 });
            //
            // pnDashboard
            //
            this.pnDashboard.BackColor = Color.White;
            this.pnDashboard.Controls.AddRange(new Control[] { this.splitContainer2, this.pnBarraBottom, this.pnBarraTopo });
            this.pnDashboard.Dock = DockStyle.Fill;
            //
            // panel3: caminho da pasta
            //
            this.labelX6.Location = new Point(8, 7);
            this.labelX6.Size = new Size(60, 20);
            this.labelX6.Text = "Caminho:";
            this.cbbPath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cbbPath.Location = new Point(70, 5);
            this.cbbPath.Size = new Size(1100, 21);
            this.cbbPath.SelectedIndexChanged += new System.EventHandler(this.cbbPath_SelectedIndexChanged);
            this.comboItem1.Text = "";
            this.comboItem2.Text = "";
            this.panel3.Controls.AddRange(new Control[] { this.labelX6, this.cbbPath });
            this.panel3.Dock = DockStyle.Top;
            this.panel3.Height = 32;
            //
            // painel de indexação: grupo, atributos e o botão de salvar
            //
            this.btnSalvarIndexacao.Enabled = false;
            this.btnSalvarIndexacao.Text = "Salvar indexação";
            this.btnSalvarIndexacao.Click += new System.EventHandler(this.btnSalvarIndexacao_Click);
            this.toolStrip.Items.AddRange(new ToolStripItem[] { this.btnSalvarIndexacao, this.lblDocumento });
            this.label2.Location = new Point(6, 9);
            this.label2.Size = new Size(44, 16);
            this.label2.Text = "Grupo:";
            this.cbbGrupo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cbbGrupo.DisplayMember = "nm_grupo";
            this.cbbGrupo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbbGrupo.Location = new Point(52, 6);
            this.cbbGrupo.Size = new Size(240, 21);
            this.cbbGrupo.ValueMember = "id_grupo";
            this.cbbGrupo.SelectedIndexChanged += new System.EventHandler(this.cbbGrupo_SelectedIndexChanged);
            this.panel7.Controls.AddRange(new Control[] { this.label2, this.cbbGrupo });
            this.panel7.Dock = DockStyle.Top;
            this.panel7.Height = 34;
            this.gvIndexacao.Dock = DockStyle.Fill;
            this.gvIndexacao.PrimaryGrid.AutoGenerateColumns = false;
            this.gvIndexacao.PrimaryGrid.Columns.Add(new DevComponents.DotNetBar.SuperGrid.GridColumn("sq_atributo") { DataPropertyName = "sq_atributo", Visible = false });
            this.gvIndexacao.PrimaryGrid.Columns.Add(new DevComponents.DotNetBar.SuperGrid.GridColumn("sq_atributoFilho") { DataPropertyName = "sq_atributoFilho", Visible = false });
            this.gvIndexacao.PrimaryGrid.Columns.Add(new DevComponents.DotNetBar.SuperGrid.GridColumn("nm_atributo") { DataPropertyName = "nm_atributo", HeaderText = "Atributo", ReadOnly = true, Width = 130 });
            this.gvIndexacao.PrimaryGrid.Columns.Add(new DevComponents.DotNetBar.SuperGrid.GridColumn("ds_valor") { DataPropertyName = "ds_valor", HeaderText = "Valor", Width = 170 });
            this.gvIndexacao.DataBindingComplete += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridDataBindingCompleteEventArgs>(this.gvIndexacao_DataBindingComplete);
            this.panel9.Controls.Add(this.gvIndexacao);
            this.panel9.Dock = DockStyle.Fill;
            // Bordas do painel: esquerda, direita e embaixo.
            this.panel12.BackColor = this.panel13.BackColor = this.panel14.BackColor = Color.FromArgb(165, 172, 181);
            this.panel12.Dock = DockStyle.Left;
            this.panel12.Width = 1;
            this.panel13.Dock = DockStyle.Right;
            this.panel13.Width = 1;
            this.panel14.Dock = DockStyle.Bottom;
            this.panel14.Height = 1;
            this.panel8.Controls.AddRange(new Control[] { this.panel9, this.panel7, this.toolStrip, this.panel12, this.panel13, this.panel14 });
            this.panel8.Dock = DockStyle.Fill;
            //
            // splitContainer1: pastas | documentos | indexação
            //
            this.docGrid.SqSistema = 12;
            this.docGrid.Mode = _ixvivex.Tauro.Components.DocGridMode.Automatic;
            this.docGrid.WorkTrash = true;
            this.docGrid.WorkRecentFiles = true;
            this.docGrid.ParentFormName = "frmPrincipal";
            this.docGrid.UploadFile += this.docGrid_UploadFile;
            this.docGrid.RecentFileChanged += this.docGrid_RecentFileChanged;
            this.docGrid.SelectedItemsChanged += this.docGrid_SelectedItemsChanged;
            this.panel5.Controls.Add(this.docGrid);
            this.panel5.Dock = DockStyle.Fill;
            this.gedFolders.Dock = DockStyle.Fill;
            this.gedFolders.DocGrid = this.docGrid;
            this.splitContainer3.Dock = DockStyle.Fill;
            this.splitContainer3.FixedPanel = FixedPanel.Panel2;
            this.splitContainer3.Size = new Size(1000, 700);
            this.splitContainer3.SplitterDistance = 680;
            this.splitContainer3.Panel1.Controls.Add(this.panel5);
            this.splitContainer3.Panel2.Controls.Add(this.panel8);
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.FixedPanel = FixedPanel.Panel1;
            this.splitContainer1.Size = new Size(1280, 700);
            this.splitContainer1.SplitterDistance = 260;
            this.splitContainer1.Panel1.Controls.Add(this.gedFolders);
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer3);
            this.panel16.Dock = DockStyle.Bottom;
            this.panel16.Height = 4;
            this.panel16.Paint += new PaintEventHandler(this.panel16_Paint);
            //
            // superTabControl1: Início (painel) e Documentos
            //
            this.superTabControlPanel1.Controls.Add(this.pnDashboard);
            this.superTabControlPanel1.Dock = DockStyle.Fill;
            this.superTabControlPanel1.TabItem = this.superTabItem1;
            this.superTabItem1.AttachedControl = this.superTabControlPanel1;
            this.superTabItem1.Text = "Início";
            this.superTabControlPanel2.Controls.AddRange(new Control[] { this.splitContainer1, this.panel3, this.panel16 });
            this.superTabControlPanel2.Dock = DockStyle.Fill;
            this.superTabControlPanel2.TabItem = this.superTabItem2;
            this.superTabItem2.AttachedControl = this.superTabControlPanel2;
            this.superTabItem2.Text = "Documentos";
            this.superTabControl1.Controls.AddRange(new Control[] { this.superTabControlPanel1, this.superTabControlPanel2 });
            this.superTabControl1.Dock = DockStyle.Fill;
            this.superTabControl1.Tabs.AddRange(new BaseItem[] { this.superTabItem1, this.superTabItem2 });
            //
            // frmPrincipal
            //
            this.ClientSize = new Size(1280, 800);
            this.Controls.AddRange(new Control[] { this.superTabControl1, this.statusStrip1, this.menuStrip });
            this.MainMenuStrip = this.menuStrip;
            this.Name = "frmPrincipal";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "GED - Gestão Eletrônica de Documentos";
            this.WindowState = FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.frmPrincipal_Load);
            ((System.ComponentModel.ISupportInitialize)(this.superTabControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvTopPagina)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvTopBytes)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
