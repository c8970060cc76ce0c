/*
 * Runs a modal dialog in one of two fixed modes: logging in with CPF and password, or changing the
 * password. OK goes through btnOk_Click to Entrar or Alterar. Each of those checks the fields,
 * calls the database through Autenticar or AlterarSenha, and sets DialogResult to OK only on
 * success, which closes the dialog. A failed check, a rejected credential or an exception shows a
 * message and returns, so the dialog stays open for another try. Only a successful Entrar writes
 * the user and system into RuntimeInfo.Instance and AppConfiguracao.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using _ixvivex.Dados;
using _ixvivex.Tauro.Components.ApplicationSettings;

namespace _ixvivex.Dominus
{
    /// <summary>
    /// Entrada do usuário no sistema por CPF e senha, conferidos no banco. Aberto com
    /// alterarSenha = true, o mesmo diálogo troca a senha do usuário informado em NuCpf.
    /// </summary>
    public class Login : Form
    {
        #region Atributos

        private readonly int sqSistema;
        /// <summary>
        /// Fixed at construction. It decides which fields are shown, which method OK runs, and
        /// which box gets focus when the dialog is shown.
        /// </summary>
        private readonly bool alterarSenha;

        /// <summary>
        /// Set only by Entrar. In password-change mode Usuario stays null even after the dialog
        /// closes with OK.
        /// </summary>
        private Usuario usuario = null;

        #endregion

        #region Controles

        private Panel pnTopo;
        private Label lblSgSistema;
        private Label lblNmSistema;
        private Label lblCpf;
        private TextBox txtCpf;
        private Label lblSenha;
        private TextBox txtSenha;
        private Label lblNovaSenha;
        private TextBox txtNovaSenha;
        private Label lblConfirmacao;
        private TextBox txtConfirmacao;
        private Button btnOk;
        private Button btnCancelar;

        #endregion

        #region Construtores

        public Login(string sgSistema, string nmSistema, int sqSistema)
            : this(sgSistema, nmSistema, sqSistema, false)
        {
        }

        public Login(string sgSistema, string nmSistema, int sqSistema, bool alterarSenha)
        {
            this.sqSistema = sqSistema;
            this.alterarSenha = alterarSenha;

            // Must run before the labels below are set, because the controls are created here.
            InitializeComponent();

            lblSgSistema.Text = sgSistema;
            lblNmSistema.Text = nmSistema;

            if (alterarSenha)
            {
                this.Text = sgSistema + " - Alterar senha";
                this.btnOk.Text = "Alterar";
                this.lblSenha.Text = "Senha atual:";
                // O CPF é o do usuário logado, informado em NuCpf.
                this.txtCpf.ReadOnly = true;
                // In this mode the CPF comes from the caller through NuCpf. The box cannot be
                // edited and is skipped when tabbing.
                this.txtCpf.TabStop = false;
            }
            else
            {
                this.Text = sgSistema + " - Login";
                this.btnOk.Text = "Entrar";
                this.lblNovaSenha.Visible = false;
                this.txtNovaSenha.Visible = false;
                this.lblConfirmacao.Visible = false;
                this.txtConfirmacao.Visible = false;
                // The two hidden rows sit 32 pixels apart (147 and 179), so removing 64 pixels
                // takes away exactly their space. The buttons are anchored Bottom|Right, so they
                // move up with the edge, from 214 to 150.
                this.ClientSize = new Size(this.ClientSize.Width, this.ClientSize.Height - 64);
            }
        }

        #endregion

        #region Propriedades

        /// <summary>
        /// Usuário aceito, preenchido quando o diálogo fecha com OK.
        /// </summary>
        public Usuario Usuario
        {
            get { return usuario; }
        }

        /// <summary>
        /// CPF mostrado no diálogo; no modo de alteração de senha é o do usuário logado.
        /// </summary>
        public string NuCpf
        {
            // Keeps only digits, so "123.456.789-01" reads as "12345678901". MaxLength 14 leaves
            // room for that punctuated form. The setter stores the text as given.
            get { return SomenteDigitos(txtCpf.Text); }
            set { txtCpf.Text = value; }
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Confere CPF e senha no banco para este sistema. Devolve o usuário, ou null quando o par
        /// não confere (ou o usuário não tem acesso ao sistema).
        /// </summary>
        public Usuario Autenticar(string nuCpf, string senha)
        {
            clsAcessoDados acessoDados = new clsAcessoDados();
            acessoDados._ixvivexAddParametro("@nu_cpf", SqlDbType.VarChar, nuCpf);
            acessoDados._ixvivexAddParametro("@ds_senha", SqlDbType.VarChar, senha);
            acessoDados._ixvivexAddParametro("@sq_sistema", SqlDbType.Int, sqSistema);

            // Only the first row is read. An empty result means the CPF, password and system did
            // not match.
            DataTable dt = acessoDados._ixvivexGetDataTable("[alriRia_Componentes].dbo.pd_Usuario_Autenticar");

            if (dt.Rows.Count == 0)
            {
                return null;
            }

            DataRow dr = dt.Rows[0];

            Usuario u = new Usuario();
            u.NuCpf = nuCpf;
            u.NmUsuario = dr["nm_usuario"].ToString();
            u.NmPerfil = dr["nm_perfil"].ToString();
            // Convert throws on a DB null in sq_grupoEmpresa or fl_root. The exception reaches the
            // catch in Entrar and is shown through TratarExcecao.
            u.SqGrupoEmpresa = Convert.ToInt32(dr["sq_grupoEmpresa"]);
            u.NmGrupoEmpresa = dr["nm_grupoEmpresa"].ToString();
            u.Root = Convert.ToBoolean(dr["fl_root"]);

            return u;
        }

        /// <summary>
        /// Troca a senha do usuário; devolve false quando a senha atual não confere.
        /// </summary>
        public bool AlterarSenha(string nuCpf, string senhaAtual, string novaSenha)
        {
            clsAcessoDados acessoDados = new clsAcessoDados();
            acessoDados._ixvivexAddParametro("@nu_cpf", SqlDbType.VarChar, nuCpf);
            acessoDados._ixvivexAddParametro("@ds_senha", SqlDbType.VarChar, senhaAtual);
            acessoDados._ixvivexAddParametro("@ds_novaSenha", SqlDbType.VarChar, novaSenha);
            // Reads the procedure's return code. Only 1 counts as success; any other value is
            // reported as a wrong current password.
            acessoDados._ixvivexAddParametro("ReturnValue", SqlDbType.Int, ParameterDirection.ReturnValue);

            acessoDados._ixvivexExecProcedure("[alriRia_Componentes].dbo.pd_Usuario_AlterarSenha");

            return Convert.ToInt32(acessoDados.Parametros["ReturnValue"].Value) == 1;
        }

        private static string SomenteDigitos(string texto)
        {
            StringBuilder sb = new StringBuilder();

            // A null text is treated as empty and yields "".
            foreach (char c in texto ?? string.Empty)
            {
                if (char.IsDigit(c))
                {
                    sb.Append(c);
                }
            }

            return sb.ToString();
        }

        private void Entrar()
        {
            string nuCpf = this.NuCpf;

            // The length is checked after non-digits are removed, so punctuated CPFs pass. The
            // password is only checked for being non-empty.
            if (nuCpf.Length != 11 || txtSenha.Text.Length == 0)
            {
                MessageBox.Show("Informe o CPF (11 dígitos) e a senha.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            Usuario u;

            try
            {
                u = Autenticar(nuCpf, txtSenha.Text);
            }
            catch (Exception ex)
            {
                _ixvivex.Tauro.Funcoes.TratarExcecao(ex);
                return;
            }

            if (u == null)
            {
                // O diálogo continua aberto para uma nova tentativa.
                MessageBox.Show("CPF ou senha inválidos.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtSenha.SelectAll();
                txtSenha.Focus();
                return;
            }

            // Session state is written only at this point, after authentication succeeded. An
            // early return leaves the session state untouched.
            this.usuario = u;

            // Os componentes leem o usuário e o sistema da sessão (UGBox, Up3Async, DocGrid).
            RuntimeInfo.Instance.NuCpf = u.NuCpf;
            RuntimeInfo.Instance.SqGrupoEmpresa = u.SqGrupoEmpresa;
            AppConfiguracao.setSqSistema(sqSistema);

            // On a modal form, setting DialogResult closes it and returns OK to whoever called
            // ShowDialog.
            this.DialogResult = DialogResult.OK;
        }

        private void Alterar()
        {
            if (txtSenha.Text.Length == 0 || txtNovaSenha.Text.Length == 0)
            {
                MessageBox.Show("Informe a senha atual e a nova senha.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Exact, case-sensitive comparison. It runs before the database call, so a mismatched
            // confirmation never reaches the server.
            if (txtNovaSenha.Text != txtConfirmacao.Text)
            {
                MessageBox.Show("A confirmação não confere com a nova senha.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtConfirmacao.SelectAll();
                txtConfirmacao.Focus();
                return;
            }

            bool alterada;

            try
            {
                alterada = AlterarSenha(this.NuCpf, txtSenha.Text, txtNovaSenha.Text);
            }
            catch (Exception ex)
            {
                _ixvivex.Tauro.Funcoes.TratarExcecao(ex);
                return;
            }

            if (!alterada)
            {
                MessageBox.Show("Senha atual incorreta.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtSenha.SelectAll();
                txtSenha.Focus();
                return;
            }

            MessageBox.Show("Senha alterada com sucesso.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            // DialogResult is set only after the change succeeded. It is not set on failure, so a
            // failed change leaves the dialog open.
            this.DialogResult = DialogResult.OK;
        }

        #endregion

        #region Eventos

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (alterarSenha)
            {
                Alterar();
            }
            else
            {
                Entrar();
            }
        }

        /// <summary>
        /// Shown fires once the form is visible, so Focus takes effect. In change mode the CPF is
        /// read-only, so focus goes to the current password.
        /// </summary>
        private void Login_Shown(object sender, EventArgs e)
        {
            if (alterarSenha)
            {
                txtSenha.Focus();
            }
            else
            {
                txtCpf.Focus();
            }
        }

        #endregion

        #region InitializeComponent

        /// <summary>
        /// Rows are laid out 32 pixels apart. AcceptButton makes Enter run btnOk_Click.
        /// CancelButton makes Esc close the dialog with DialogResult.Cancel, which skips all
        /// validation.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnTopo = new Panel();
            this.lblSgSistema = new Label();
            this.lblNmSistema = new Label();
            this.lblCpf = new Label();
            this.txtCpf = new TextBox();
            this.lblSenha = new Label();
            this.txtSenha = new TextBox();
            this.lblNovaSenha = new Label();
            this.txtNovaSenha = new TextBox();
            this.lblConfirmacao = new Label();
            this.txtConfirmacao = new TextBox();
            this.btnOk = new Button();
            this.btnCancelar = new Button();
            this.pnTopo.SuspendLayout();
            this.SuspendLayout();
            //
            // pnTopo
            //
            this.pnTopo.BackColor = Color.FromArgb(43, 87, 154);
            this.pnTopo.Controls.Add(this.lblSgSistema);
            this.pnTopo.Controls.Add(this.lblNmSistema);
            this.pnTopo.Dock = DockStyle.Top;
            this.pnTopo.Name = "pnTopo";
            this.pnTopo.Size = new Size(360, 64);
            //
            // lblSgSistema
            //
            this.lblSgSistema.AutoSize = true;
            this.lblSgSistema.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Bold);
            this.lblSgSistema.ForeColor = Color.White;
            this.lblSgSistema.Location = new Point(12, 6);
            this.lblSgSistema.Name = "lblSgSistema";
            //
            // lblNmSistema
            //
            this.lblNmSistema.AutoSize = true;
            this.lblNmSistema.ForeColor = Color.White;
            this.lblNmSistema.Location = new Point(14, 40);
            this.lblNmSistema.Name = "lblNmSistema";
            //
            // lblCpf
            //
            this.lblCpf.AutoSize = true;
            this.lblCpf.Location = new Point(12, 83);
            this.lblCpf.Name = "lblCpf";
            this.lblCpf.Text = "CPF:";
            //
            // txtCpf
            //
            this.txtCpf.Location = new Point(150, 80);
            this.txtCpf.MaxLength = 14;
            this.txtCpf.Name = "txtCpf";
            this.txtCpf.Size = new Size(196, 20);
            this.txtCpf.TabIndex = 0;
            //
            // lblSenha
            //
            this.lblSenha.AutoSize = true;
            this.lblSenha.Location = new Point(12, 115);
            this.lblSenha.Name = "lblSenha";
            this.lblSenha.Text = "Senha:";
            //
            // txtSenha
            //
            this.txtSenha.Location = new Point(150, 112);
            this.txtSenha.Name = "txtSenha";
            this.txtSenha.Size = new Size(196, 20);
            this.txtSenha.TabIndex = 1;
            this.txtSenha.UseSystemPasswordChar = true;
            //
            // lblNovaSenha
            //
            this.lblNovaSenha.AutoSize = true;
            this.lblNovaSenha.Location = new Point(12, 147);
            this.lblNovaSenha.Name = "lblNovaSenha";
            this.lblNovaSenha.Text = "Nova senha:";
            //
            // txtNovaSenha
            //
            this.txtNovaSenha.Location = new Point(150, 144);
            this.txtNovaSenha.Name = "txtNovaSenha";
            this.txtNovaSenha.Size = new Size(196, 20);
            this.txtNovaSenha.TabIndex = 2;
            this.txtNovaSenha.UseSystemPasswordChar = true;
            //
            // lblConfirmacao
            //
            this.lblConfirmacao.AutoSize = true;
            this.lblConfirmacao.Location = new Point(12, 179);
            this.lblConfirmacao.Name = "lblConfirmacao";
            this.lblConfirmacao.Text = "Confirmar nova senha:";
            //
            // txtConfirmacao
            //
            this.txtConfirmacao.Location = new Point(150, 176);
            this.txtConfirmacao.Name = "txtConfirmacao";
            this.txtConfirmacao.Size = new Size(196, 20);
            this.txtConfirmacao.TabIndex = 3;
            this.txtConfirmacao.UseSystemPasswordChar = true;
            //
            // btnOk
            //
            this.btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOk.Location = new Point(190, 214);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 25);
            this.btnOk.TabIndex = 4;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            //
            // btnCancelar
            //
            this.btnCancelar.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancelar.DialogResult = DialogResult.Cancel;
            this.btnCancelar.Location = new Point(271, 214);
            this.btnCancelar.Name = "btnCancelar";
            this.btnCancelar.Size = new Size(75, 25);
            this.btnCancelar.TabIndex = 5;
            this.btnCancelar.Text = "Cancelar";
            //
            // Login
            //
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancelar;
            this.ClientSize = new Size(360, 251);
            this.Controls.Add(this.pnTopo);
            this.Controls.Add(this.lblCpf);
            this.Controls.Add(this.txtCpf);
            this.Controls.Add(this.lblSenha);
            this.Controls.Add(this.txtSenha);
            this.Controls.Add(this.lblNovaSenha);
            this.Controls.Add(this.txtNovaSenha);
            this.Controls.Add(this.lblConfirmacao);
            this.Controls.Add(this.txtConfirmacao);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancelar);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Login";
            this.ShowInTaskbar = true;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Shown += new EventHandler(this.Login_Shown);
            this.pnTopo.ResumeLayout(false);
            this.pnTopo.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
