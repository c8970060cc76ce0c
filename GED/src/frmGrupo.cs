/*
 * Binds the unidade gestora's groups to a grid and lets the user add, rename and delete rows in
 * memory. On Salvar it copies only the changed rows into a separate table with an fl_excluir flag
 * and passes that table to Grupo.Salvar. Unchanged rows are never sent.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using _ixvivex.GEDBusinessRules;
using _ixvivex.Tauro;
using _ixvivex.Tauro.Components.ApplicationSettings;

namespace GED
{
    /// <summary>
    /// Grupos de documentos da unidade gestora escolhida: incluir, renomear e excluir (com os seus
    /// atributos e indexações). Só o que mudou é gravado, numa transação.
    /// </summary>
    public class frmGrupo : Form
    {
        #region Atributos

        private DataTable dtGrupo;

        #endregion

        #region Controles

        private DataGridView gvGrupo;
        private DataGridViewTextBoxColumn colNmGrupo;
        private Button btnIncluir;
        private Button btnExcluir;
        private Button btnSalvar;
        private Button btnCancelar;

        #endregion

        #region Construtor

        public frmGrupo()
        {
            InitializeComponent();
        }

        #endregion

        #region Eventos dos controles

        private void frmGrupo_Load(object sender, EventArgs e)
        {
            try
            {
                Hashtable ht = new Hashtable();
                ht["nu_cnpj"] = RuntimeInfo.Instance.NuCnpj;
                // dtGrupo is kept so btnSalvar_Click can read each row's RowState.
                dtGrupo = Grupo.Consultar(null, ht);
                gvGrupo.DataSource = dtGrupo;
            }
            catch (Exception ex)
            {
                Funcoes.TratarExcecao(ex);
            }
        }

        private void btnIncluir_Click(object sender, EventArgs e)
        {
            dtGrupo.Rows.Add();
            // Editing starts on the grid's last row, which holds the added row while the grid is
            // unsorted.
            gvGrupo.CurrentCell = gvGrupo.Rows[gvGrupo.Rows.Count - 1].Cells[0];
            gvGrupo.BeginEdit(true);
        }

        private void btnExcluir_Click(object sender, EventArgs e)
        {
            // Deletion happens only here, after confirmation, because the grid's own row deletion
            // is off. A row added in this session disappears, while a loaded one becomes Deleted
            // until Salvar.
            if (gvGrupo.CurrentRow != null &&
                MessageBox.Show("Excluir o grupo também exclui os seus atributos e indexações. Continuar?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                ((DataRowView)gvGrupo.CurrentRow.DataBoundItem).Row.Delete();
            }
        }

        private void btnSalvar_Click(object sender, EventArgs e)
        {
            gvGrupo.EndEdit();

            DataTable dtSalvar = new DataTable();
            dtSalvar.Columns.Add("id_grupo", typeof(int));
            dtSalvar.Columns.Add("nm_grupo");
            dtSalvar.Columns.Add("fl_excluir", typeof(bool));

            // Example: renaming A, deleting B and adding C gives three rows: A with its new name
            // and false, B with its original values and true, and C with false. Groups left alone
            // are not included.
            foreach (DataRow row in dtGrupo.Rows)
            {
                if (row.RowState == DataRowState.Deleted)
                {
                    // A deleted row's current values can't be read, so its Original id and name
                    // are sent with fl_excluir true.
                    dtSalvar.Rows.Add(row["id_grupo", DataRowVersion.Original], row["nm_grupo", DataRowVersion.Original], true);
                }
                else if (row.RowState != DataRowState.Unchanged)
                {
                    // Only added or modified rows are checked, and one blank name cancels the
                    // whole save before anything is sent.
                    if (string.IsNullOrWhiteSpace(row["nm_grupo"].ToString()))
                    {
                        MessageBox.Show("Informe o nome do grupo.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    dtSalvar.Rows.Add(row["id_grupo"], row["nm_grupo"], false);
                }
            }

            try
            {
                Grupo grupo = new Grupo();
                grupo.NuCnpj = RuntimeInfo.Instance.NuCnpj;
                // Grupo.Salvar receives only this table; OK ends the dialog when it returns.
                grupo.Salvar(dtSalvar);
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
            this.gvGrupo = new DataGridView();
            this.colNmGrupo = new DataGridViewTextBoxColumn();
            this.btnIncluir = new Button();
            this.btnExcluir = new Button();
            this.btnSalvar = new Button();
            this.btnCancelar = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.gvGrupo)).BeginInit();
            this.SuspendLayout();
            //
            // colNmGrupo
            //
            this.colNmGrupo.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colNmGrupo.DataPropertyName = "nm_grupo";
            this.colNmGrupo.HeaderText = "Grupo";
            //
            // gvGrupo
            //
            this.gvGrupo.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.gvGrupo.AllowUserToAddRows = false;
            this.gvGrupo.AllowUserToDeleteRows = false;
            this.gvGrupo.AutoGenerateColumns = false;
            this.gvGrupo.BackgroundColor = Color.White;
            this.gvGrupo.Columns.Add(this.colNmGrupo);
            this.gvGrupo.Location = new Point(12, 12);
            this.gvGrupo.Name = "gvGrupo";
            this.gvGrupo.RowHeadersWidth = 24;
            this.gvGrupo.Size = new Size(400, 260);
            //
            // btnIncluir
            //
            this.btnIncluir.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnIncluir.Location = new Point(12, 284);
            this.btnIncluir.Name = "btnIncluir";
            this.btnIncluir.Size = new Size(75, 25);
            this.btnIncluir.Text = "Incluir";
            this.btnIncluir.Click += new EventHandler(this.btnIncluir_Click);
            //
            // btnExcluir
            //
            this.btnExcluir.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnExcluir.Name = "btnExcluir";
            this.btnExcluir.Location = new Point(93, 284);
            this.btnExcluir.Size = new Size(75, 25);
            this.btnExcluir.Text = "Excluir";
            this.btnExcluir.Click += new EventHandler(this.btnExcluir_Click);
            //
            // btnSalvar
            //
            this.btnSalvar.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnSalvar.Location = new Point(256, 284);
            this.btnSalvar.Name = "btnSalvar";
            this.btnSalvar.Size = new Size(75, 25);
            this.btnSalvar.Text = "Salvar";
            this.btnSalvar.Click += new EventHandler(this.btnSalvar_Click);
            //
            // btnCancelar
            //
            this.btnCancelar.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancelar.DialogResult = DialogResult.Cancel;
            this.btnCancelar.Location = new Point(337, 284);
            this.btnCancelar.Size = new Size(75, 25);
            this.btnCancelar.Text = "Cancelar";
            //
            // frmGrupo
            //
            this.CancelButton = this.btnCancelar;
            this.ClientSize = new Size(424, 321);
            this.Controls.AddRange(new Control[] { this.gvGrupo, this.btnIncluir, this.btnExcluir, this.btnSalvar, this.btnCancelar });
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Text = "Grupos de Documentos";
            this.Load += new EventHandler(this.frmGrupo_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gvGrupo)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
