namespace _ixvivex.Tauro.Components.WebcamView
{
    partial class WebCamView
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A streaming webcam is stopped, so no frame reaches the disposed control.
                Stop();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebCamView));
            this.pnPicture = new System.Windows.Forms.Panel();
            this.pnMain = new DevComponents.DotNetBar.PanelEx();
            this.pictureBoxMain = new System.Windows.Forms.PictureBox();
            this.pnBot = new System.Windows.Forms.Panel();
            this.line1 = new DevComponents.DotNetBar.Controls.Line();
            this.buttonConfigurar = new DevComponents.DotNetBar.ButtonX();
            this.buttonCapturar = new DevComponents.DotNetBar.ButtonX();
            this.pnTop = new System.Windows.Forms.Panel();
            this.comboBoxConnectedDevices = new System.Windows.Forms.ComboBox();
            this.pictureBoxTopIcon = new System.Windows.Forms.PictureBox();
            this.pnPicture.SuspendLayout();
            this.pnMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMain)).BeginInit();
            this.pnBot.SuspendLayout();
            this.pnTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTopIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // pnPicture
            // 
            this.pnPicture.Controls.Add(this.pnMain);
            this.pnPicture.Controls.Add(this.pnBot);
            this.pnPicture.Controls.Add(this.pnTop);
            this.pnPicture.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnPicture.Location = new System.Drawing.Point(0, 0);
            this.pnPicture.Name = "pnPicture";
            this.pnPicture.Size = new System.Drawing.Size(386, 383);
            this.pnPicture.TabIndex = 7;
            // 
            // pnMain
            // 
            this.pnMain.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnMain.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnMain.Controls.Add(this.pictureBoxMain);
            this.pnMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnMain.Location = new System.Drawing.Point(0, 27);
            this.pnMain.Name = "pnMain";
            this.pnMain.Size = new System.Drawing.Size(386, 324);
            this.pnMain.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnMain.Style.BackColor1.Color = System.Drawing.SystemColors.Control;
            this.pnMain.Style.BackColor2.Color = System.Drawing.SystemColors.Control;
            this.pnMain.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.pnMain.Style.BorderColor.Color = System.Drawing.Color.FromArgb(64, 64, 64);
            this.pnMain.Style.BorderDashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            this.pnMain.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnMain.Style.GradientAngle = 90;
            this.pnMain.TabIndex = 12;
            // 
            // pictureBoxMain
            // 
            this.pictureBoxMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBoxMain.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxMain.Name = "pictureBoxMain";
            this.pictureBoxMain.Size = new System.Drawing.Size(386, 324);
            this.pictureBoxMain.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxMain.TabIndex = 0;
            this.pictureBoxMain.TabStop = false;
            this.pictureBoxMain.Resize += new System.EventHandler(this.pictureBoxMain_Resize);
            // 
            // pnBot
            // 
            this.pnBot.BackColor = System.Drawing.SystemColors.Control;
            this.pnBot.Controls.Add(this.line1);
            this.pnBot.Controls.Add(this.buttonConfigurar);
            this.pnBot.Controls.Add(this.buttonCapturar);
            this.pnBot.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnBot.Location = new System.Drawing.Point(0, 351);
            this.pnBot.Name = "pnBot";
            this.pnBot.Size = new System.Drawing.Size(386, 32);
            this.pnBot.TabIndex = 10;
            // 
            // line1
            // 
            this.line1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.line1.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.line1.Location = new System.Drawing.Point(3, 4);
            this.line1.Name = "line1";
            this.line1.Size = new System.Drawing.Size(10, 23);
            this.line1.TabIndex = 14;
            this.line1.VerticalLine = true;
            this.line1.Visible = false;
            // 
            // buttonConfigurar
            // 
            this.buttonConfigurar.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.buttonConfigurar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonConfigurar.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.buttonConfigurar.Image = ((System.Drawing.Image)(resources.GetObject("buttonConfigurar.Image")));
            this.buttonConfigurar.Location = new System.Drawing.Point(18, 4);
            this.buttonConfigurar.Name = "buttonConfigurar";
            this.buttonConfigurar.Size = new System.Drawing.Size(85, 23);
            this.buttonConfigurar.TabIndex = 11;
            this.buttonConfigurar.Text = "Opções";
            this.buttonConfigurar.TextColor = System.Drawing.Color.Black;
            this.buttonConfigurar.Visible = false;
            // 
            // buttonCapturar
            // 
            this.buttonCapturar.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.buttonCapturar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCapturar.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.buttonCapturar.Image = global::_ixvivex.Tauro.Properties.Resources.WCCameraNormal_24;
            this.buttonCapturar.Location = new System.Drawing.Point(298, 4);
            this.buttonCapturar.Name = "buttonCapturar";
            this.buttonCapturar.Size = new System.Drawing.Size(85, 23);
            this.buttonCapturar.TabIndex = 13;
            this.buttonCapturar.Text = "Capturar";
            this.buttonCapturar.TextColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.buttonCapturar.Click += new System.EventHandler(this.buttonCapturar_Click);
            // 
            // pnTop
            // 
            this.pnTop.Controls.Add(this.comboBoxConnectedDevices);
            this.pnTop.Controls.Add(this.pictureBoxTopIcon);
            this.pnTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnTop.Location = new System.Drawing.Point(0, 0);
            this.pnTop.Name = "pnTop";
            this.pnTop.Size = new System.Drawing.Size(386, 27);
            this.pnTop.TabIndex = 9;
            // 
            // comboBoxConnectedDevices
            // 
            this.comboBoxConnectedDevices.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxConnectedDevices.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxConnectedDevices.FormattingEnabled = true;
            this.comboBoxConnectedDevices.Location = new System.Drawing.Point(28, 3);
            this.comboBoxConnectedDevices.Name = "comboBoxConnectedDevices";
            this.comboBoxConnectedDevices.Size = new System.Drawing.Size(354, 21);
            this.comboBoxConnectedDevices.TabIndex = 2;
            this.comboBoxConnectedDevices.SelectedIndexChanged += new System.EventHandler(this.comboBoxConnectedDevices_SelectedIndexChanged);
            // 
            // pictureBoxTopIcon
            // 
            this.pictureBoxTopIcon.Image = global::_ixvivex.Tauro.Properties.Resources.WCCam_24;
            this.pictureBoxTopIcon.Location = new System.Drawing.Point(1, 1);
            this.pictureBoxTopIcon.Name = "pictureBoxTopIcon";
            this.pictureBoxTopIcon.Size = new System.Drawing.Size(25, 24);
            this.pictureBoxTopIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxTopIcon.TabIndex = 0;
            this.pictureBoxTopIcon.TabStop = false;
            // 
            // WebCamView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnPicture);
            this.Name = "WebCamView";
            this.Size = new System.Drawing.Size(386, 383);
            this.Resize += new System.EventHandler(this.WebCamView_Resize);
            this.pnPicture.ResumeLayout(false);
            this.pnMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMain)).EndInit();
            this.pnBot.ResumeLayout(false);
            this.pnTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTopIcon)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel pnPicture;
        private System.Windows.Forms.PictureBox pictureBoxMain;
        private System.Windows.Forms.Panel pnTop;
        private System.Windows.Forms.PictureBox pictureBoxTopIcon;
        private System.Windows.Forms.Panel pnBot;
        private DevComponents.DotNetBar.ButtonX buttonCapturar;
        private DevComponents.DotNetBar.ButtonX buttonConfigurar;
        private DevComponents.DotNetBar.PanelEx pnMain;
        private DevComponents.DotNetBar.Controls.Line line1;
        private System.Windows.Forms.ComboBox comboBoxConnectedDevices;
    }
}
