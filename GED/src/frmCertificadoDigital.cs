/*
 * Shows whether the current unidade gestora already has a stored certificate. On Salvar it reads
 * the chosen .pfx or .p12 file, opens it with the typed password, and stores its bytes, password
 * and expiry through CertificadoDigital. It then exposes the result in Certificate and closes with
 * OK.
 */
using System;
using System.Drawing;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using _ixvivex.GEDBusinessRules;
using _ixvivex.Store;
using _ixvivex.Tauro;
using _ixvivex.Tauro.Components.ApplicationSettings;

namespace GED
{
    /// <summary>
    /// Certificado digital (A1, arquivo .pfx com senha) da unidade gestora escolhida, usado para
    /// assinar os documentos. O arquivo só é gravado se abrir com a senha informada; a validade
    /// gravada é a do certificado.
    /// </summary>
    public class frmCertificadoDigital : Form
    {
        #region Controles

        private Label lblSituacao;
        private Label lblArquivo;
        private TextBox txtArquivo;
        private Button btnProcurar;
        private Label lblSenha;
        private TextBox txtSenha;
        private Button btnSalvar;
        private Button btnCancelar;
        private OpenFileDialog openFileDialog;

        #endregion

        #region Construtor

        public frmCertificadoDigital()
        {
            InitializeComponent();
        }

        #endregion

        #region Propriedades

        /// <summary>
        /// O certificado gravado, depois de Salvar.
        /// </summary>
        public Certificate Certificate { get; private set; }

        #endregion

        #region Eventos dos controles

        private void frmCertificadoDigital_Load(object sender, EventArgs e)
        {
            try
            {
                CertificadoDigital cd = new CertificadoDigital(RuntimeInfo.Instance.NuCnpj);
                // DtValidade is read only when a certificate image is stored.
                lblSituacao.Text = cd.ImCertificado == null
                    ? "Nenhum certificado gravado para esta unidade gestora."
                    : "Certificado gravado, válido até " + cd.DtValidade.Value.ToString("dd/MM/yyyy") + ".";
            }
            catch (Exception ex)
            {
                Funcoes.TratarExcecao(ex);
            }
        }

        private void btnProcurar_Click(object sender, EventArgs e)
        {
            // Only a confirmed choice fills the path; cancelling keeps the previous text.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                txtArquivo.Text = openFileDialog.FileName;
            }
        }

        private void btnSalvar_Click(object sender, EventArgs e)
        {
            // An empty or missing path fails here, before any reading.
            if (!File.Exists(txtArquivo.Text))
            {
                MessageBox.Show("Escolha o arquivo do certificado.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            try
            {
                byte[] bytes = File.ReadAllBytes(txtArquivo.Text);
                // Opening the certificate checks the password: a wrong password or an unreadable
                // file throws and goes to TratarExcecao, so nothing is saved and the dialog stays
                // open.
                X509Certificate2 x509 = new X509Certificate2(bytes, txtSenha.Text);

                CertificadoDigital cd = new CertificadoDigital();
                cd.NuCnpj = RuntimeInfo.Instance.NuCnpj;
                cd.ImCertificado = bytes;
                cd.DsSenha = txtSenha.Text;
                // The expiry comes from the certificate itself, not from user input.
                cd.DtValidade = x509.NotAfter;
                cd.Salvar();

                // Set only after Salvar succeeds, so callers read it only when the dialog returns
                // OK.
                Certificate = new Certificate(bytes, txtSenha.Text);
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                Funcoes.TratarExcecao(ex);
            }
        }

        #endregion

        #region InitializeComponent

        /// <summary>
        /// AcceptButton makes Enter trigger Salvar, and the password box shows asterisks.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblSituacao = new Label();
            this.lblArquivo = new Label();
            this.txtArquivo = new TextBox();
            this.btnProcurar = new Button();
            this.lblSenha = new Label();
            this.txtSenha = new TextBox();
            this.btnSalvar = new Button();
            this.btnCancelar = new Button();
            this.openFileDialog = new OpenFileDialog();
            this.SuspendLayout();
            //
            // lblSituacao
            //
            this.lblSituacao.Image = Properties.Resources.icoCertificateBig;
            this.lblSituacao.ImageAlign = ContentAlignment.MiddleLeft;
            this.lblSituacao.Location = new Point(12, 9);
            this.lblSituacao.Name = "lblSituacao";
            this.lblSituacao.Size = new Size(400, 32);
            this.lblSituacao.TextAlign = ContentAlignment.MiddleCenter;
            //
            // lblArquivo
            //
            this.lblArquivo.AutoSize = true;
            this.lblArquivo.Location = new Point(12, 55);
            this.lblArquivo.Text = "Arquivo:";
            //
            // txtArquivo
            //
            this.txtArquivo.Location = new Point(70, 52);
            this.txtArquivo.Name = "txtArquivo";
            this.txtArquivo.Size = new Size(306, 20);
            //
            // btnProcurar
            //
            this.btnProcurar.Location = new Point(382, 50);
            this.btnProcurar.Size = new Size(30, 23);
            this.btnProcurar.Text = "...";
            this.btnProcurar.Click += new EventHandler(this.btnProcurar_Click);
            //
            // lblSenha
            //
            this.lblSenha.AutoSize = true;
            this.lblSenha.Location = new Point(12, 85);
            this.lblSenha.Text = "Senha:";
            //
            // txtSenha
            //
            this.txtSenha.Location = new Point(70, 82);
            this.txtSenha.Name = "txtSenha";
            this.txtSenha.PasswordChar = '*';
            this.txtSenha.Size = new Size(150, 20);
            //
            // btnSalvar
            //
            this.btnSalvar.Location = new Point(256, 116);
            this.btnSalvar.Name = "btnSalvar";
            this.btnSalvar.Size = new Size(75, 25);
            this.btnSalvar.Text = "Salvar";
            this.btnSalvar.Click += new EventHandler(this.btnSalvar_Click);
            //
            // btnCancelar
            //
            this.btnCancelar.DialogResult = DialogResult.Cancel;
            this.btnCancelar.Location = new Point(337, 116);
            this.btnCancelar.Size = new Size(75, 25);
            this.btnCancelar.Text = "Cancelar";
            //
            // openFileDialog
            //
            this.openFileDialog.Filter = "Certificado digital (*.pfx;*.p12)|*.pfx;*.p12";
            //
            // frmCertificadoDigital
            //
            this.AcceptButton = this.btnSalvar;
            this.CancelButton = this.btnCancelar;
            this.ClientSize = new Size(424, 153);
            this.Controls.AddRange(new Control[] { this.lblSituacao, this.lblArquivo, this.txtArquivo, this.btnProcurar, this.lblSenha, this.txtSenha, this.btnSalvar, this.btnCancelar });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Certificado Digital";
            this.Load += new EventHandler(this.frmCertificadoDigital_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
