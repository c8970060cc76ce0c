using _ixvivex.Tauro.Components.DataBaseImport.Tables;

namespace _ixvivex.Tauro.Components.DataBaseImport.Tables
{
    partial class TableDependencies : global::System.Windows.Forms.UserControl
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
            this.components = new global::System.ComponentModel.Container();
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(TableDependencies));
            this.treview = new DevComponents.AdvTree.AdvTree();
            this.nodeConnector1 = new DevComponents.AdvTree.NodeConnector();
            this.elementStyle1 = new DevComponents.DotNetBar.ElementStyle();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.bgw = new System.ComponentModel.BackgroundWorker();
            ((System.ComponentModel.ISupportInitialize)(this.treview)).BeginInit();
            this.SuspendLayout();
            // 
            // treview
            // 
            this.treview.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
            this.treview.AllowUserToResizeColumns = false;
            this.treview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.treview.BackColor = System.Drawing.SystemColors.Window;
            this.treview.BackgroundStyle.Class = "TreeBorderKey";
            this.treview.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.treview.DragDropEnabled = false;
            this.treview.DragDropNodeCopyEnabled = false;
            this.treview.ImageList = this.imageList;
            this.treview.LicenseKey = "YOUR-LICENSE-KEY";
            this.treview.Location = new System.Drawing.Point(-2, -3);
            this.treview.Name = "treview";
            this.treview.NodesConnector = this.nodeConnector1;
            this.treview.NodeStyle = this.elementStyle1;
            this.treview.PathSeparator = ";";
            this.treview.Size = new System.Drawing.Size(297, 460);
            this.treview.Styles.Add(this.elementStyle1);
            this.treview.TabIndex = 2;
            this.treview.Text = "advTree1";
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
            // imageList
            // 
            this.imageList.Images.AddRange(new System.Drawing.Image[] { global::_ixvivex.Tauro.Properties.Resources.icoSqlServerTable, global::_ixvivex.Tauro.Properties.Resources.icoPrimaryKey });
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "icoSqlServerTable.png");
            this.imageList.Images.SetKeyName(1, "icoPrimaryKey.png");
            // 
            // bgw
            // 
            this.bgw.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgw_DoWork);
            this.bgw.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgw_RunWorkerCompleted);
            // 
            // TableDependencies
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.treview);
            this.Name = "TableDependencies";
            this.Size = new System.Drawing.Size(293, 454);
            this.Load += new System.EventHandler(this.TableDependencies_Load);
            ((System.ComponentModel.ISupportInitialize)(this.treview)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private DevComponents.AdvTree.AdvTree treview;
        private DevComponents.AdvTree.NodeConnector nodeConnector1;
        private DevComponents.DotNetBar.ElementStyle elementStyle1;
        private global::System.Windows.Forms.ImageList imageList;
        private global::System.ComponentModel.BackgroundWorker bgw;

    }
}
