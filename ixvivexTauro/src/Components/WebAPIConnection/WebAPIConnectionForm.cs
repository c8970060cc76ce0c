/*
 * Modal dialog that waits one second after loading. It then closes with OK if ConnectionString.xml
 * exists beside the assembly, or queries the web API on a BackgroundWorker. After the fourth
 * failed request, a red warning bar slides down offering proxy setup, and saving proxy settings
 * restarts the attempts. A non-empty reply goes through SC.D with a reversed K key and is stored
 * in RSC.Instance.S, then the form closes with OK. An empty reply shows an error and the form
 * closes with Abort.
 */
using _ixvivex.Dados;
using _ixvivex.Dados.Security;
using _ixvivex.Tauro.Components.WebAPIConnection.Service;
using _ixvivex.Tauro.Properties;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Windows.Forms;

namespace _ixvivex.Tauro.Components.WebAPIConnection
{
    public class WebAPIConnectionForm : Office2007Form
    {
        #region Proriedades
        /// <summary>
        /// Retries made so far; it is reset to 0 when the error is shown and by Reconnect.
        /// </summary>
        private int attempt;

        /// <summary>
        /// Forwards to the service, whose setter rebuilds the request URL. Set it before the load
        /// timer fires so the first request uses it.
        /// </summary>
        public int SqSistema
        {
            get
            {
                return this.api.SqSistema;
            }
            set
            {
                api.SqSistema = value;
            }
        }
        #endregion

        private IContainer components;
        private PictureBox pbClient;
        private PictureBox pbServer;
        private ProgressBarX progressBarSlim;
        private LabelX lblServer;
        private LabelX lblClient;
        private LabelX lblTitulo;
        private PanelEx panelEx1;
        private Timer timer;
        private WarningBox warningBox;
        private PictureBox pbConnectionError;
        private LabelX lblFalha;
        private Timer timerWarning;
        private BackgroundWorker backgroundWorker;

        private WebAPIConnectionService api  = new WebAPIConnectionService();

        public WebAPIConnectionForm()
        {
            this.InitializeComponent();
            this.WarningBoxResetLocation();
            this.lblClient.Text = SystemInformation.ComputerName;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Disabled first so the one-second timer acts only once per load.
            this.timer.Enabled = false;
            bool exists = System.IO.File.Exists(Funcoes.getPathByAssembly() + "ConnectionString.xml");
            
            if (!exists)
                this.backgroundWorker.RunWorkerAsync();
            else
                this.DialogResult = DialogResult.OK;
        }

        private void ShowConnectionError(bool visible = true)
        {
            this.lblTitulo.Visible = !visible;
            this.progressBarSlim.Visible = !visible;
            this.pbConnectionError.Visible = visible;
            this.lblFalha.Visible = visible;
            this.warningBox.Visible = visible;
            this.timerWarning.Enabled = visible;
        }

        private void WebAPIConnectionForm_Load(object sender, EventArgs e)
        {
            this.timer.Enabled = true;
        }

        private void timerWarning_Tick(object sender, EventArgs e)
        {
            // Moves the bar down 1 pixel per tick from y=-33, so it reaches y=0 and stops after 33
            // ticks.
            this.warningBox.Location = new Point(0, this.warningBox.Location.Y + 1);
            if (this.warningBox.Location.Y == 0)
                this.timerWarning.Enabled = false;
        }

        private void WarningBoxResetLocation()
        {
            // Places the bar, which is 33 pixels tall, fully above the top edge so the slide-in
            // starts out of view.
            this.warningBox.Location = new Point(0, -33);
        }

        private void warningBox_OptionsClick(object sender, EventArgs e)
        {
            using (var formProxy = new ProxyConfigForm())
            {
                if (formProxy.ShowDialog() == DialogResult.OK)
                {
                    WarningBoxResetLocation();
                    this.ShowConnectionError(false);
                    Reconnect();
                }
            }

        }

        private void Reconnect()
        {
            attempt = 0;
            // Restores the default text in case a proxy message replaced it.
            warningBox.Text = "<b>Falha.</b> Observe sua conexão com a Internet.";
            this.backgroundWorker.RunWorkerAsync();
        }

        #region Conexão Assíncrona
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Exceptions thrown by S do not escape here; BackgroundWorker passes them to
            // RunWorkerCompleted as e.Error.
            e.Result = api.S();
        }
        
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            //Se falhou a requisição
            if (e.Error != null)
            {
                // Failures at attempt 0, 1 and 2 each start another run. The fourth failure finds
                // 3 and shows the error.
                if (attempt == 3)
                {
                    attempt = 0;
                    // Only messages containing proxy, such as the one S raises, replace the
                    // warning text; other errors keep the generic text.
                    if (e.Error.Message.ToLower().IndexOf("proxy") >= 0)
                    {
                        warningBox.Text = "<b>Falha.</b>" + e.Error.Message;
                    }
                    this.ShowConnectionError(true);
                }
                else
                {
                    attempt++;
                    this.backgroundWorker.RunWorkerAsync();
                }

            }
            else
            {
                String RSC_Value = e.Result.ToString();
                //Se conectou com sucesso e obteve resposta do serviço web
                if (!String.IsNullOrEmpty(RSC_Value))
                {
                    Byte[] RSC_Key = K.B();
                    // These key bytes are read as ASCII, while the service reads the same reversed
                    // bytes as UTF-8 for proxy values.
                    Array.Reverse(RSC_Key);

                    RSC.Instance.S = new SC().D(RSC_Value, Encoding.ASCII.GetString(RSC_Key));
                    
                    this.DialogResult = DialogResult.OK;
                }
                else
                {
                    // An empty body, after S strips the quotes, is treated as no server.
                    MessageBox.Show("Servidor não encontrado.", "Conexão", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.DialogResult = DialogResult.Abort;
                }
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(WebAPIConnectionForm));
            this.pbClient = new PictureBox();
            this.pbServer = new PictureBox();
            this.progressBarSlim = new ProgressBarX();
            this.lblServer = new LabelX();
            this.lblClient = new LabelX();
            this.lblTitulo = new LabelX();
            this.panelEx1 = new PanelEx();
            this.timer = new Timer(this.components);
            this.warningBox = new WarningBox();
            this.pbConnectionError = new PictureBox();
            this.lblFalha = new LabelX();
            this.timerWarning = new Timer(this.components);
            this.backgroundWorker = new BackgroundWorker();
            ((ISupportInitialize)this.pbClient).BeginInit();
            ((ISupportInitialize)this.pbServer).BeginInit();
            ((ISupportInitialize)this.pbConnectionError).BeginInit();
            this.SuspendLayout();
            // 
            // pbClient
            // 
            this.pbClient.BackColor = Color.Transparent;
            this.pbClient.Image = Resources.icoComputerClient;
            this.pbClient.Location = new Point(52, 48);
            this.pbClient.Name = "pbClient";
            this.pbClient.Size = new Size(62, 64);
            this.pbClient.TabIndex = 0;
            this.pbClient.TabStop = false;
            // 
            // pbServer
            // 
            this.pbServer.BackColor = Color.Transparent;
            this.pbServer.Image = Resources.icoComputerServer;
            this.pbServer.Location = new Point(461, 48);
            this.pbServer.Name = "pbServer";
            this.pbServer.Size = new Size(64, 64);
            this.pbServer.TabIndex = 1;
            this.pbServer.TabStop = false;
            // 
            // progressBarSlim
            // 
            this.progressBarSlim.BackgroundStyle.BorderBottom = eStyleBorderType.Solid;
            this.progressBarSlim.BackgroundStyle.BorderLeft = eStyleBorderType.Solid;
            this.progressBarSlim.BackgroundStyle.BorderRight = eStyleBorderType.Solid;
            this.progressBarSlim.BackgroundStyle.BorderTop = eStyleBorderType.Solid;
            this.progressBarSlim.BackgroundStyle.CornerType = eCornerType.Square;
            this.progressBarSlim.Location = new Point(123, 82);
            this.progressBarSlim.MarqueeAnimationSpeed = 50;
            this.progressBarSlim.Name = "progressBarSlim";
            this.progressBarSlim.ProgressType = eProgressItemType.Marquee;
            this.progressBarSlim.Size = new Size(331, 1);
            this.progressBarSlim.Style = eDotNetBarStyle.OfficeXP;
            this.progressBarSlim.TabIndex = 18;
            // 
            // lblServer
            // 
            this.lblServer.BackgroundStyle.CornerType = eCornerType.Square;
            this.lblServer.Location = new Point(461, 118);
            this.lblServer.Name = "lblServer";
            this.lblServer.Size = new Size(64, 23);
            this.lblServer.TabIndex = 19;
            this.lblServer.Text = "alriRia";
            this.lblServer.TextAlignment = StringAlignment.Center;
            // 
            // lblClient
            // 
            this.lblClient.BackColor = Color.Transparent;
            this.lblClient.BackgroundStyle.CornerType = eCornerType.Square;
            this.lblClient.Location = new Point(3, 118);
            this.lblClient.Name = "lblClient";
            this.lblClient.Size = new Size(158, 23);
            this.lblClient.TabIndex = 20;
            this.lblClient.Text = "Computador";
            this.lblClient.TextAlignment = StringAlignment.Center;
            // 
            // lblTitulo
            // 
            this.lblTitulo.BackColor = Color.Transparent;
            this.lblTitulo.BackgroundStyle.CornerType = eCornerType.Square;
            this.lblTitulo.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblTitulo.Location = new Point(120, 41);
            this.lblTitulo.Name = "lblTitulo";
            this.lblTitulo.Size = new Size(334, 23);
            this.lblTitulo.TabIndex = 21;
            this.lblTitulo.Text = "Estabelecendo conexão";
            this.lblTitulo.TextAlignment = StringAlignment.Center;
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Dock = DockStyle.Bottom;
            this.panelEx1.Location = new Point(0, 153);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new Size(574, 25);
            this.panelEx1.Style.Alignment = StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = Color.FromArgb(248, 248, 248);
            this.panelEx1.Style.BackColor2.Color = Color.White;
            this.panelEx1.Style.Border = eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.Color = Color.FromArgb(224, 224, 224);
            this.panelEx1.Style.BorderSide = eBorderSide.Top;
            this.panelEx1.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 22;
            // 
            // timer
            // 
            this.timer.Interval = 1000;
            this.timer.Tick += new EventHandler(this.timer_Tick);
            // 
            // warningBox
            // 
            this.warningBox.BackColor = Color.FromArgb(221, 172, 172);
            this.warningBox.CloseButtonVisible = false;
            this.warningBox.ColorScheme = eWarningBoxColorScheme.Red;
            this.warningBox.Image = ((Image)(resources.GetObject("warningBox.Image")));
            this.warningBox.Location = new Point(0, 0);
            this.warningBox.Name = "warningBox";
            this.warningBox.OptionsText = "Configurar Proxy";
            this.warningBox.Size = new Size(574, 33);
            this.warningBox.TabIndex = 23;
            this.warningBox.Text = "<b>Falha.</b> Observe sua conexão com a Internet.";
            this.warningBox.Visible = false;
            this.warningBox.OptionsClick += new EventHandler(this.warningBox_OptionsClick);
            // 
            // pbConnectionError
            // 
            this.pbConnectionError.BackColor = Color.Transparent;
            this.pbConnectionError.Image = Resources.icoConnectionError;
            this.pbConnectionError.Location = new Point(127, 64);
            this.pbConnectionError.Name = "pbConnectionError";
            this.pbConnectionError.Size = new Size(322, 41);
            this.pbConnectionError.TabIndex = 24;
            this.pbConnectionError.TabStop = false;
            this.pbConnectionError.Visible = false;
            // 
            // lblFalha
            // 
            this.lblFalha.BackColor = Color.Transparent;
            this.lblFalha.BackgroundStyle.CornerType = eCornerType.Square;
            this.lblFalha.ForeColor = Color.FromArgb(244, 66, 53);
            this.lblFalha.Location = new Point(208, 118);
            this.lblFalha.Name = "lblFalha";
            this.lblFalha.Size = new Size(158, 23);
            this.lblFalha.TabIndex = 25;
            this.lblFalha.Text = "Falha na Conexão";
            this.lblFalha.TextAlignment = StringAlignment.Center;
            this.lblFalha.Visible = false;
            // 
            // timerWarning
            // 
            this.timerWarning.Interval = 10;
            this.timerWarning.Tick += new EventHandler(this.timerWarning_Tick);
            // 
            // backgroundWorker
            // 
            this.backgroundWorker.DoWork += new DoWorkEventHandler(this.backgroundWorker_DoWork);
            this.backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);
            // 
            // WebAPIConnectionForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.BackgroundImage = ((Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.ClientSize = new Size(574, 178);
            this.Controls.Add(this.lblFalha);
            this.Controls.Add(this.pbConnectionError);
            this.Controls.Add(this.lblTitulo);
            this.Controls.Add(this.warningBox);
            this.Controls.Add(this.panelEx1);
            this.Controls.Add(this.lblClient);
            this.Controls.Add(this.lblServer);
            this.Controls.Add(this.progressBarSlim);
            this.Controls.Add(this.pbServer);
            this.Controls.Add(this.pbClient);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WebAPIConnectionForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Load += new EventHandler(this.WebAPIConnectionForm_Load);
            ((ISupportInitialize)this.pbClient).EndInit();
            ((ISupportInitialize)this.pbServer).EndInit();
            ((ISupportInitialize)this.pbConnectionError).EndInit();
            this.ResumeLayout(false);
        }
    }
}
