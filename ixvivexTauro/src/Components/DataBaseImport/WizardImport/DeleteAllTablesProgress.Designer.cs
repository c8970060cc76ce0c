namespace _ixvivex.Tauro.Components.DataBaseImport.WizardImport
{
    partial class DeleteAllTablesProgress
    {
        /// <summary> 
        /// Variável de designer necessária.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Limpar os recursos que estão sendo usados.
        /// </summary>
        /// <param name="disposing">true se for necessário descartar os recursos gerenciados; caso contrário, false.</param>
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
        /// Método necessário para suporte do Designer - não modifique 
        /// o conteúdo deste método com o editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBarX = new DevComponents.DotNetBar.Controls.ProgressBarX();
            this.labelX2 = new DevComponents.DotNetBar.LabelX();
            this.lblProgresso = new DevComponents.DotNetBar.LabelX();
            this.bgw = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            // 
            // progressBarX
            // 
            this.progressBarX.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // 
            // 
            this.progressBarX.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Rectangular;
            this.progressBarX.ChunkColor = System.Drawing.Color.LightGreen;
            this.progressBarX.ChunkColor2 = System.Drawing.Color.MediumSeaGreen;
            this.progressBarX.ChunkGradientAngle = 90;
            this.progressBarX.Location = new System.Drawing.Point(17, 25);
            this.progressBarX.Name = "progressBarX";
            this.progressBarX.Size = new System.Drawing.Size(428, 23);
            this.progressBarX.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.progressBarX.TabIndex = 8;
            this.progressBarX.Text = "0%";
            this.progressBarX.TextVisible = true;
            // 
            // labelX2
            // 
            // 
            // 
            // 
            this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Rectangular;
            this.labelX2.Location = new System.Drawing.Point(16, 6);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new System.Drawing.Size(354, 23);
            this.labelX2.TabIndex = 7;
            this.labelX2.Text = "Efetuando o processamento. Aguarde...";
            // 
            // lblProgresso
            // 
            // 
            // 
            // 
            this.lblProgresso.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Rectangular;
            this.lblProgresso.Location = new System.Drawing.Point(17, 44);
            this.lblProgresso.Name = "lblProgresso";
            this.lblProgresso.Size = new System.Drawing.Size(354, 23);
            this.lblProgresso.TabIndex = 6;
            this.lblProgresso.Text = "[lblProgresso]";
            // 
            // bgw
            // 
            this.bgw.WorkerReportsProgress = true;
            this.bgw.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgw_DoWork);
            this.bgw.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bgw_ProgressChanged);
            this.bgw.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgw_RunWorkerCompleted);
            // 
            // DeleteAllTablesProgress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.progressBarX);
            this.Controls.Add(this.labelX2);
            this.Controls.Add(this.lblProgresso);
            this.Name = "DeleteAllTablesProgress";
            this.Size = new System.Drawing.Size(460, 72);
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.Controls.ProgressBarX progressBarX;
        private DevComponents.DotNetBar.LabelX labelX2;
        private DevComponents.DotNetBar.LabelX lblProgresso;
        private System.ComponentModel.BackgroundWorker bgw;
    }
}
