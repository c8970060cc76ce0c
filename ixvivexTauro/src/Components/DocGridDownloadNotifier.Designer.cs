namespace _ixvivex.Tauro.Components
{
    partial class DocGridDownloadNotifier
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.gvDownload = new DevComponents.DotNetBar.Controls.DataGridViewX();
            this.superTabControl = new DevComponents.DotNetBar.SuperTabControl();
            this.superTabControlPanel1 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.superTabItem1 = new DevComponents.DotNetBar.SuperTabItem();
            this.timerSpeed = new System.Windows.Forms.Timer(this.components);
            this.im_arquivo = new System.Windows.Forms.DataGridViewImageColumn();
            this.nm_arquivo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ds_velocidade = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ds_bytes = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.progressBar = new DevComponents.DotNetBar.Controls.DataGridViewProgressBarXColumn();
            ((System.ComponentModel.ISupportInitialize)(this.gvDownload)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.superTabControl)).BeginInit();
            this.superTabControl.SuspendLayout();
            this.superTabControlPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // gvDownload
            // 
            this.gvDownload.AllowUserToAddRows = false;
            this.gvDownload.AllowUserToDeleteRows = false;
            this.gvDownload.AllowUserToResizeColumns = false;
            this.gvDownload.AllowUserToResizeRows = false;
            this.gvDownload.BackgroundColor = System.Drawing.Color.White;
            this.gvDownload.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.gvDownload.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            this.gvDownload.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gvDownload.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.im_arquivo,
            this.nm_arquivo,
            this.ds_velocidade,
            this.ds_bytes,
            this.progressBar});
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.gvDownload.DefaultCellStyle = dataGridViewCellStyle1;
            this.gvDownload.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gvDownload.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(215)))), ((int)(((byte)(229)))));
            this.gvDownload.Location = new System.Drawing.Point(0, 0);
            this.gvDownload.MultiSelect = false;
            this.gvDownload.Name = "gvDownload";
            this.gvDownload.ReadOnly = true;
            this.gvDownload.RowTemplate.Height = 23;
            this.gvDownload.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gvDownload.Size = new System.Drawing.Size(707, 273);
            this.gvDownload.TabIndex = 2;
            // 
            // superTabControl
            // 
            // 
            // 
            // 
            // 
            // 
            // 
            this.superTabControl.ControlBox.CloseBox.Name = "";
            // 
            // 
            // 
            this.superTabControl.ControlBox.MenuBox.Name = "";
            this.superTabControl.ControlBox.MenuBox.Visible = false;
            this.superTabControl.ControlBox.Name = "";
            this.superTabControl.ControlBox.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.superTabControl.ControlBox.MenuBox,
            this.superTabControl.ControlBox.CloseBox});
            this.superTabControl.Controls.Add(this.superTabControlPanel1);
            this.superTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControl.Location = new System.Drawing.Point(0, 0);
            this.superTabControl.Name = "superTabControl";
            this.superTabControl.ReorderTabsEnabled = true;
            this.superTabControl.SelectedTabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.superTabControl.SelectedTabIndex = 0;
            this.superTabControl.Size = new System.Drawing.Size(707, 298);
            this.superTabControl.TabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.superTabControl.TabIndex = 21;
            this.superTabControl.Tabs.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.superTabItem1});
            this.superTabControl.TabStyle = DevComponents.DotNetBar.eSuperTabStyle.VisualStudio2008Document;
            this.superTabControl.Text = "superTabControl1";
            // 
            // superTabControlPanel1
            // 
            this.superTabControlPanel1.Controls.Add(this.gvDownload);
            this.superTabControlPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel1.Location = new System.Drawing.Point(0, 25);
            this.superTabControlPanel1.Name = "superTabControlPanel1";
            this.superTabControlPanel1.Size = new System.Drawing.Size(707, 273);
            this.superTabControlPanel1.TabIndex = 1;
            this.superTabControlPanel1.TabItem = this.superTabItem1;
            // 
            // superTabItem1
            // 
            this.superTabItem1.AttachedControl = this.superTabControlPanel1;
            this.superTabItem1.GlobalItem = false;
            this.superTabItem1.Name = "superTabItem1";
            this.superTabItem1.Text = "Baixando arquivos";
            // 
            // timerSpeed
            // 
            this.timerSpeed.Interval = 1000;
            this.timerSpeed.Tick += new System.EventHandler(this.timerSpeed_Tick);
            // 
            // im_arquivo
            // 
            this.im_arquivo.DataPropertyName = "im_arquivo";
            this.im_arquivo.HeaderText = " ";
            this.im_arquivo.Name = "im_arquivo";
            this.im_arquivo.ReadOnly = true;
            this.im_arquivo.Width = 25;
            // 
            // nm_arquivo
            // 
            this.nm_arquivo.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.nm_arquivo.DataPropertyName = "nm_arquivo";
            this.nm_arquivo.HeaderText = "Documento";
            this.nm_arquivo.Name = "nm_arquivo";
            this.nm_arquivo.ReadOnly = true;
            this.nm_arquivo.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.nm_arquivo.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ds_velocidade
            // 
            this.ds_velocidade.DataPropertyName = "ds_velocidade";
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.ds_velocidade.DefaultCellStyle = dataGridViewCellStyle2;
            this.ds_velocidade.HeaderText = "Velocidade";
            this.ds_velocidade.Name = "ds_velocidade";
            this.ds_velocidade.ReadOnly = true;
            // 
            // ds_bytes
            // 
            this.ds_bytes.DataPropertyName = "ds_bytes";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ds_bytes.DefaultCellStyle = dataGridViewCellStyle3;
            this.ds_bytes.HeaderText = "Tamanho";
            this.ds_bytes.Name = "ds_bytes";
            this.ds_bytes.ReadOnly = true;
            this.ds_bytes.Width = 150;
            // 
            // progressBar
            // 
            this.progressBar.ChunkColor = System.Drawing.Color.LightGreen;
            this.progressBar.ChunkColor2 = System.Drawing.Color.MediumSeaGreen;
            this.progressBar.ChunkGradientAngle = 90;
            this.progressBar.DataPropertyName = "progressBar";
            this.progressBar.HeaderText = "Progresso";
            this.progressBar.Name = "progressBar";
            this.progressBar.ReadOnly = true;
            this.progressBar.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2000;
            this.progressBar.Text = null;
            this.progressBar.TextVisible = true;
            // 
            // DocGridDownloadNotifier
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.superTabControl);
            this.Name = "DocGridDownloadNotifier";
            this.Size = new System.Drawing.Size(707, 298);
            this.Load += new System.EventHandler(this.DocGridDownloadNotifier_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gvDownload)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.superTabControl)).EndInit();
            this.superTabControl.ResumeLayout(false);
            this.superTabControlPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.Controls.DataGridViewX gvDownload;
        private DevComponents.DotNetBar.SuperTabControl superTabControl;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel1;
        private DevComponents.DotNetBar.SuperTabItem superTabItem1;
        private System.Windows.Forms.Timer timerSpeed;
        private System.Windows.Forms.DataGridViewImageColumn im_arquivo;
        private System.Windows.Forms.DataGridViewTextBoxColumn nm_arquivo;
        private System.Windows.Forms.DataGridViewTextBoxColumn ds_velocidade;
        private System.Windows.Forms.DataGridViewTextBoxColumn ds_bytes;
        private DevComponents.DotNetBar.Controls.DataGridViewProgressBarXColumn progressBar;
    }
}
