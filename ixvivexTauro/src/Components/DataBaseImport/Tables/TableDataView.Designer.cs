using _ixvivex.Tauro.Components.DataBaseImport.Tables;

namespace _ixvivex.Tauro.Components.DataBaseImport.Tables
{
    partial class TableDataView : global::System.Windows.Forms.UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private global::System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            global::System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle12 = new global::System.Windows.Forms.DataGridViewCellStyle();
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(TableDataView));
            this.dataGridViewX = new global::DevComponents.DotNetBar.Controls.DataGridViewX();
            this.panelEx1 = new global::DevComponents.DotNetBar.PanelEx();
            this.pnProgress = new global::System.Windows.Forms.Panel();
            this.labelX1 = new global::DevComponents.DotNetBar.LabelX();
            this.pbProgress = new global::System.Windows.Forms.PictureBox();
            this.lblRegistro = new global::DevComponents.DotNetBar.LabelX();
            this.warningBox = new global::DevComponents.DotNetBar.Controls.WarningBox();
            this.panelEx2 = new global::DevComponents.DotNetBar.PanelEx();
            this.findBox = new FindBox();
            ((global::System.ComponentModel.ISupportInitialize)(this.dataGridViewX)).BeginInit();
            this.panelEx1.SuspendLayout();
            this.pnProgress.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.pbProgress)).BeginInit();
            this.panelEx2.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridViewX
            // 
            this.dataGridViewX.AllowUserToAddRows = false;
            this.dataGridViewX.AllowUserToDeleteRows = false;
            this.dataGridViewX.AllowUserToResizeRows = false;
            this.dataGridViewX.Anchor = ((global::System.Windows.Forms.AnchorStyles)((((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom)
                        | global::System.Windows.Forms.AnchorStyles.Left)
                        | global::System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewX.BackgroundColor = global::System.Drawing.Color.White;
            this.dataGridViewX.BorderStyle = global::System.Windows.Forms.BorderStyle.None;
            this.dataGridViewX.ColumnHeadersHeightSizeMode = global::System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle12.Alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle12.BackColor = global::System.Drawing.SystemColors.Window;
            dataGridViewCellStyle12.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 8.25F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle12.ForeColor = global::System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle12.SelectionBackColor = global::System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle12.SelectionForeColor = global::System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle12.WrapMode = global::System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewX.DefaultCellStyle = dataGridViewCellStyle12;
            this.dataGridViewX.GridColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(215)))), ((int)(((byte)(229)))));
            this.dataGridViewX.Location = new global::System.Drawing.Point(2, 25);
            this.dataGridViewX.Name = "dataGridViewX";
            this.dataGridViewX.SelectionMode = global::System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewX.Size = new global::System.Drawing.Size(594, 287);
            this.dataGridViewX.TabIndex = 1;
            this.dataGridViewX.CellBeginEdit += new global::System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridViewX_CellBeginEdit);
            this.dataGridViewX.CellValueChanged += new global::System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewX_CellValueChanged);
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = global::System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = global::DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.pnProgress);
            this.panelEx1.Controls.Add(this.lblRegistro);
            this.panelEx1.Dock = global::System.Windows.Forms.DockStyle.Bottom;
            this.panelEx1.Location = new global::System.Drawing.Point(0, 348);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new global::System.Drawing.Size(599, 30);
            this.panelEx1.Style.Alignment = global::System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = global::System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(204)))));
            this.panelEx1.Style.BackColor2.Color = global::System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(204)))));
            this.panelEx1.Style.Border = global::DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = global::DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.BorderSide = global::DevComponents.DotNetBar.eBorderSide.Top;
            this.panelEx1.Style.ForeColor.ColorSchemePart = global::DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 2;
            // 
            // pnProgress
            // 
            this.pnProgress.Controls.Add(this.labelX1);
            this.pnProgress.Controls.Add(this.pbProgress);
            this.pnProgress.Location = new global::System.Drawing.Point(4, 4);
            this.pnProgress.Name = "pnProgress";
            this.pnProgress.Size = new global::System.Drawing.Size(248, 22);
            this.pnProgress.TabIndex = 6;
            // 
            // labelX1
            // 
            this.labelX1.BackgroundStyle.CornerType = global::DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Location = new global::System.Drawing.Point(23, 3);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new global::System.Drawing.Size(170, 14);
            this.labelX1.TabIndex = 5;
            this.labelX1.Text = "Carregando dados. Aguarde...";
            // 
            // pbProgress
            // 
            this.pbProgress.Image = global::_ixvivex.Tauro.Properties.Resources.smallProgress;
            this.pbProgress.Location = new global::System.Drawing.Point(3, 2);
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.Size = new global::System.Drawing.Size(16, 16);
            this.pbProgress.TabIndex = 4;
            this.pbProgress.TabStop = false;
            // 
            // lblRegistro
            // 
            this.lblRegistro.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Right)));
            this.lblRegistro.BackgroundStyle.CornerType = global::DevComponents.DotNetBar.eCornerType.Square;
            this.lblRegistro.Location = new global::System.Drawing.Point(433, 7);
            this.lblRegistro.Name = "lblRegistro";
            this.lblRegistro.Size = new global::System.Drawing.Size(162, 15);
            this.lblRegistro.TabIndex = 0;
            this.lblRegistro.Text = "Registros: 0";
            this.lblRegistro.TextAlignment = global::System.Drawing.StringAlignment.Far;
            // 
            // warningBox
            // 
            this.warningBox.BackColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(172)))), ((int)(((byte)(172)))));
            this.warningBox.CloseButtonVisible = false;
            this.warningBox.ColorScheme = global::DevComponents.DotNetBar.Controls.eWarningBoxColorScheme.Red;
            this.warningBox.Dock = global::System.Windows.Forms.DockStyle.Top;
            this.warningBox.Image = ((global::System.Drawing.Image)(resources.GetObject("warningBox.Image")));
            this.warningBox.Location = new global::System.Drawing.Point(0, 0);
            this.warningBox.Name = "warningBox";
            this.warningBox.OptionsButtonVisible = false;
            this.warningBox.Size = new global::System.Drawing.Size(599, 33);
            this.warningBox.TabIndex = 4;
            this.warningBox.Text = "<b>Warning Box</b> control with <i>text-markup</i> support.";
            this.warningBox.Visible = false;
            // 
            // panelEx2
            // 
            this.panelEx2.CanvasColor = global::System.Drawing.SystemColors.Control;
            this.panelEx2.ColorSchemeStyle = global::DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx2.Controls.Add(this.findBox);
            this.panelEx2.Controls.Add(this.dataGridViewX);
            this.panelEx2.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.panelEx2.Location = new global::System.Drawing.Point(0, 33);
            this.panelEx2.Name = "panelEx2";
            this.panelEx2.Size = new global::System.Drawing.Size(599, 315);
            this.panelEx2.Style.Alignment = global::System.Drawing.StringAlignment.Center;
            this.panelEx2.Style.BackColor1.Color = global::System.Drawing.Color.White;
            this.panelEx2.Style.BackColor2.Color = global::System.Drawing.Color.White;
            this.panelEx2.Style.Border = global::DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx2.Style.BorderColor.Color = global::System.Drawing.Color.White;
            this.panelEx2.Style.ForeColor.ColorSchemePart = global::DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx2.Style.GradientAngle = 90;
            this.panelEx2.TabIndex = 5;
            this.panelEx2.Text = "panelEx2";
            // 
            // findBox
            // 
            this.findBox.AdvTree = null;
            this.findBox.AllowGridViewDoubleClickOnEnter = false;
            this.findBox.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left)
                        | global::System.Windows.Forms.AnchorStyles.Right)));
            this.findBox.BackColor = global::System.Drawing.Color.Transparent;
            this.findBox.BorderColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(101)))), ((int)(((byte)(147)))), ((int)(((byte)(207)))));
            this.findBox.Enabled = false;
            this.findBox.ExceptionColumns = ((global::System.Collections.Generic.List<string>)(resources.GetObject("findBox.ExceptionColumns")));
            this.findBox.FontTextBox = new global::System.Drawing.Font("Microsoft Sans Serif", 8.25F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.findBox.GridViewSource = this.dataGridViewX;
            this.findBox.HideTreeResultSearch = false;
            this.findBox.InvisibleColumns = ((global::System.Collections.Generic.List<string>)(resources.GetObject("findBox.InvisibleColumns")));
            this.findBox.Location = new global::System.Drawing.Point(2, 2);
            this.findBox.Margin = new global::System.Windows.Forms.Padding(2);
            this.findBox.Name = "findBox";
            this.findBox.Size = new global::System.Drawing.Size(596, 20);
            this.findBox.SuperGridViewSource = null;
            this.findBox.TabIndex = 3;
            this.findBox.WorkFilterCellsGrid = false;
            this.findBox.RowFiltered += new RowFilteredEventHandler(this.findBox_RowFiltered);
            // 
            // TableDataView
            // 
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = global::System.Drawing.Color.White;
            this.Controls.Add(this.panelEx2);
            this.Controls.Add(this.panelEx1);
            this.Controls.Add(this.warningBox);
            this.Name = "TableDataView";
            this.Size = new global::System.Drawing.Size(599, 378);
            this.Load += new global::System.EventHandler(this.TableDataView_Load);
            ((global::System.ComponentModel.ISupportInitialize)(this.dataGridViewX)).EndInit();
            this.panelEx1.ResumeLayout(false);
            this.pnProgress.ResumeLayout(false);
            ((global::System.ComponentModel.ISupportInitialize)(this.pbProgress)).EndInit();
            this.panelEx2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private global::DevComponents.DotNetBar.Controls.DataGridViewX dataGridViewX;
        private global::DevComponents.DotNetBar.PanelEx panelEx1;
        private global::DevComponents.DotNetBar.LabelX lblRegistro;
        private global::System.Windows.Forms.Panel pnProgress;
        private global::DevComponents.DotNetBar.LabelX labelX1;
        private global::System.Windows.Forms.PictureBox pbProgress;
        private FindBox findBox;
        private global::DevComponents.DotNetBar.Controls.WarningBox warningBox;
        private global::DevComponents.DotNetBar.PanelEx panelEx2;
    }
}
