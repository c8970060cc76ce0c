/*
 * Loads the user permission flags for the unit in RuntimeInfo.Instance.NuCnpj into a DataTable,
 * which is bound to a grid beside a directory tree supplied by the caller. Load fills dtPermissao.
 * Salvar reads back only the rows the user changed and saves one UsuarioPermissao per row, then
 * closes with OK. Any exception goes to Funcoes.TratarExcecao and leaves the form open.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using _ixvivex.GEDBusinessRules;
using _ixvivex.Tauro;
using _ixvivex.Tauro.Components.ApplicationSettings;
using DevComponents.AdvTree;

namespace GED
{
    /// <summary>
    /// Permissões dos usuários sobre os documentos da unidade gestora escolhida, ao lado de uma
    /// cópia da árvore de pastas da unidade. Só as linhas alteradas são gravadas.
    /// </summary>
    public class frmPermissaoUsuario : Form
    {
        #region Atributos

        private DataTable dtPermissao;

        #endregion

        #region Controles

        private AdvTree tvDiretorio;
        private DataGridView gvPermissao;
        private Button btnSalvar;
        private Button btnCancelar;

        #endregion

        #region Construtor

        /// <summary>
        /// The tree must be stored before InitializeComponent runs. That method sets the tree's
        /// anchor, position and size and adds it to this form's controls, but never creates it.
        /// </summary>
        public frmPermissaoUsuario(AdvTree tvDiretorio)
        {
            this.tvDiretorio = tvDiretorio;
            InitializeComponent();
        }

        #endregion

        #region Eventos dos controles

        private void frmPermissaoUsuario_Load(object sender, EventArgs e)
        {
            try
            {
                dtPermissao = UsuarioPermissao.Consultar(RuntimeInfo.Instance.NuCnpj, null);
                gvPermissao.DataSource = dtPermissao;
            }
            catch (Exception ex)
            {
                Funcoes.TratarExcecao(ex);
            }
        }

        private void btnSalvar_Click(object sender, EventArgs e)
        {
            // Commits any pending cell edit, such as a checkbox just clicked, into the DataTable.
            // The row is then marked Modified before the selection below.
            gvPermissao.EndEdit();

            try
            {
                // ModifiedCurrent selects only rows edited since loading, so unchanged users are
                // not saved.
                foreach (DataRow row in dtPermissao.Select("", "", DataViewRowState.ModifiedCurrent))
                {
                    UsuarioPermissao permissao = new UsuarioPermissao();
                    permissao.NuCnpj = RuntimeInfo.Instance.NuCnpj;
                    permissao.NuCpf = row["nu_cpf"].ToString();
                    // Each flag is cast straight to bool, so a null value throws and lands in the
                    // catch.
                    permissao.PossuiPermissaoIndexarDocumento = (bool)row["fl_indexar"];
                    permissao.PossuiPermissaoCopiarDocumento = (bool)row["fl_copiar"];
                    permissao.PossuiPermissaoDownloadDocumento = (bool)row["fl_download"];
                    permissao.PossuiPermissaoExcluirDocumento = (bool)row["fl_excluir"];
                    permissao.PossuiPermissaoImportarDocumento = (bool)row["fl_importar"];
                    permissao.PossuiPermissaoRenomearDocumento = (bool)row["fl_renomear"];
                    permissao.Salvar();
                }
                // Reached only after all rows have saved. An exception part-way leaves the earlier
                // rows saved and the dialog open.
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                Funcoes.TratarExcecao(ex);
            }
        }

        #endregion

        #region InitializeComponent

        private void InitializeComponent()
        {
            this.gvPermissao = new DataGridView();
            this.btnSalvar = new Button();
            this.btnCancelar = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.gvPermissao)).BeginInit();
            this.SuspendLayout();
            //
            // tvDiretorio
            //
            this.tvDiretorio.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.tvDiretorio.Location = new Point(12, 12);
            this.tvDiretorio.Size = new Size(220, 300);
            //
            // gvPermissao
            //
            string[] colunas = { "nm_usuario", "Usuário", "fl_indexar", "Indexar", "fl_copiar", "Copiar", "fl_download", "Download", "fl_excluir", "Excluir", "fl_importar", "Importar", "fl_renomear", "Renomear" };
            for (int i = 0; i < colunas.Length; i += 2)
            {
                DataGridViewColumn coluna = i == 0 ? (DataGridViewColumn)new DataGridViewTextBoxColumn { ReadOnly = true, Width = 160 } : new DataGridViewCheckBoxColumn { Width = 62 };
                coluna.DataPropertyName = colunas[i];
                coluna.HeaderText = colunas[i + 1];
                this.gvPermissao.Columns.Add(coluna);
            }
            this.gvPermissao.AllowUserToAddRows = false;
            this.gvPermissao.AllowUserToDeleteRows = false;
            this.gvPermissao.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.gvPermissao.AutoGenerateColumns = false;
            this.gvPermissao.BackgroundColor = Color.White;
            this.gvPermissao.Location = new Point(242, 12);
            this.gvPermissao.Name = "gvPermissao";
            this.gvPermissao.RowHeadersVisible = false;
            this.gvPermissao.Size = new Size(536, 300);
            //
            // btnSalvar
            //
            this.btnSalvar.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnSalvar.Location = new Point(622, 324);
            this.btnSalvar.Name = "btnSalvar";
            this.btnSalvar.Size = new Size(75, 25);
            this.btnSalvar.Text = "Salvar";
            this.btnSalvar.Click += new EventHandler(this.btnSalvar_Click);
            //
            // btnCancelar
            //
            this.btnCancelar.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancelar.DialogResult = DialogResult.Cancel;
            this.btnCancelar.Location = new Point(703, 324);
            this.btnCancelar.Size = new Size(75, 25);
            this.btnCancelar.Text = "Cancelar";
            //
            // frmPermissaoUsuario
            //
            this.CancelButton = this.btnCancelar;
            this.ClientSize = new Size(790, 361);
            this.Controls.AddRange(new Control[] { this.tvDiretorio, this.gvPermissao, this.btnSalvar, this.btnCancelar });
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Text = "Permissões dos Usuários";
            this.Load += new EventHandler(this.frmPermissaoUsuario_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gvPermissao)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
