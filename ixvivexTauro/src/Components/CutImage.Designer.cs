namespace _ixvivex.Tauro.Components
{
    partial class CutImage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CutImage));
            this.tsBotoes = new System.Windows.Forms.ToolStrip();
            this.btnTirarFoto = new System.Windows.Forms.ToolStripButton();
            this.btnRemover = new System.Windows.Forms.ToolStripButton();
            this.btnAdicionar = new System.Windows.Forms.ToolStripButton();
            this.pnImage = new DevComponents.DotNetBar.PanelEx();
            this.pbImage = new System.Windows.Forms.PictureBox();
            this.pnPrincipal = new DevComponents.DotNetBar.PanelEx();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.tsBotoes.SuspendLayout();
            this.pnImage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
            this.pnPrincipal.SuspendLayout();
            this.SuspendLayout();
            // 
            // tsBotoes
            // 
            this.tsBotoes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tsBotoes.AutoSize = false;
            this.tsBotoes.Dock = System.Windows.Forms.DockStyle.None;
            this.tsBotoes.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnTirarFoto,
            this.btnRemover,
            this.btnAdicionar});
            this.tsBotoes.Location = new System.Drawing.Point(4, 86);
            this.tsBotoes.Name = "tsBotoes";
            this.tsBotoes.Size = new System.Drawing.Size(167, 25);
            this.tsBotoes.TabIndex = 2;
            this.tsBotoes.Text = "toolStrip1";
            // 
            // btnTirarFoto
            // 
            this.btnTirarFoto.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnTirarFoto.Image = global::_ixvivex.Tauro.Properties.Resources.WCCam_24;
            this.btnTirarFoto.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnTirarFoto.Name = "btnTirarFoto";
            this.btnTirarFoto.Size = new System.Drawing.Size(23, 22);
            this.btnTirarFoto.Text = "Tirar Foto";
            this.btnTirarFoto.Visible = false;
            this.btnTirarFoto.Click += new System.EventHandler(this.btnTirarFoto_Click);
            // 
            // btnRemover
            // 
            this.btnRemover.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btnRemover.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnRemover.Image = global::_ixvivex.Tauro.Properties.Resources.iconMinus;
            this.btnRemover.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnRemover.Name = "btnRemover";
            this.btnRemover.Size = new System.Drawing.Size(23, 22);
            this.btnRemover.Text = "Remover";
            this.btnRemover.ToolTipText = "Remover Imagem";
            this.btnRemover.Click += new System.EventHandler(this.btnRemover_Click);
            // 
            // btnAdicionar
            // 
            this.btnAdicionar.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btnAdicionar.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnAdicionar.Image = global::_ixvivex.Tauro.Properties.Resources.iconPlus;
            this.btnAdicionar.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnAdicionar.Name = "btnAdicionar";
            this.btnAdicionar.Size = new System.Drawing.Size(23, 22);
            this.btnAdicionar.Text = "Adicionar Imagem";
            this.btnAdicionar.Click += new System.EventHandler(this.btnAdicionar_Click);
            // 
            // pnImage
            // 
            this.pnImage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnImage.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnImage.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.pnImage.Controls.Add(this.pbImage);
            this.pnImage.Location = new System.Drawing.Point(4, 4);
            this.pnImage.Name = "pnImage";
            this.pnImage.Size = new System.Drawing.Size(168, 82);
            this.pnImage.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnImage.Style.BackColor1.Color = System.Drawing.Color.White;
            this.pnImage.Style.BackColor2.Color = System.Drawing.Color.White;
            this.pnImage.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.pnImage.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(120)))), ((int)(((byte)(120)))), ((int)(((byte)(120)))));
            this.pnImage.Style.BorderDashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            this.pnImage.Style.CornerDiameter = 2;
            this.pnImage.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.pnImage.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.pnImage.Style.GradientAngle = 90;
            this.pnImage.TabIndex = 4;
            // 
            // pbImage
            // 
            this.pbImage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pbImage.BackColor = System.Drawing.Color.Transparent;
            this.pbImage.InitialImage = ((System.Drawing.Image)(resources.GetObject("pbImage.InitialImage")));
            this.pbImage.Location = new System.Drawing.Point(3, 2);
            this.pbImage.Name = "pbImage";
            this.pbImage.Size = new System.Drawing.Size(162, 76);
            this.pbImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbImage.TabIndex = 3;
            this.pbImage.TabStop = false;
            // 
            // pnPrincipal
            // 
            this.pnPrincipal.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnPrincipal.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.pnPrincipal.Controls.Add(this.tsBotoes);
            this.pnPrincipal.Controls.Add(this.pnImage);
            this.pnPrincipal.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnPrincipal.Location = new System.Drawing.Point(0, 0);
            this.pnPrincipal.Name = "pnPrincipal";
            this.pnPrincipal.Size = new System.Drawing.Size(176, 116);
            this.pnPrincipal.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnPrincipal.Style.BackColor1.Color = System.Drawing.Color.White;
            this.pnPrincipal.Style.BackColor2.Color = System.Drawing.Color.White;
            this.pnPrincipal.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.pnPrincipal.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(120)))), ((int)(((byte)(120)))), ((int)(((byte)(120)))));
            this.pnPrincipal.Style.BorderDashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            this.pnPrincipal.Style.CornerDiameter = 2;
            this.pnPrincipal.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.pnPrincipal.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.pnPrincipal.Style.GradientAngle = 90;
            this.pnPrincipal.TabIndex = 5;
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "Imagens";
            this.openFileDialog.Filter = "Todo os arquivos (*.jpg, *.jpeg,*.png, *.bmp)|*.jpg;*.jpeg;*.png;*.bmp|Arquivos(*.j" +
                "peg)|*.jpeg|Arquivos(*.jpg)|*.jpg|Arquivos(*.bmp)|*.bmp|Arquivos(*.png)|*.png";
            // 
            // CutImage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(242)))), ((int)(((byte)(251)))));
            this.Controls.Add(this.pnPrincipal);
            this.Name = "CutImage";
            this.Size = new System.Drawing.Size(176, 116);
            this.Resize += new System.EventHandler(this.CutImage_Resize);
            this.tsBotoes.ResumeLayout(false);
            this.tsBotoes.PerformLayout();
            this.pnImage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
            this.pnPrincipal.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ToolStrip tsBotoes;
        private System.Windows.Forms.ToolStripButton btnRemover;
        private System.Windows.Forms.PictureBox pbImage;
        private System.Windows.Forms.ToolStripButton btnAdicionar;
        private DevComponents.DotNetBar.PanelEx pnImage;
        private DevComponents.DotNetBar.PanelEx pnPrincipal;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.ToolStripButton btnTirarFoto;
        
    }
}
