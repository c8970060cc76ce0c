/*
 * Loads the chosen group's attributes into two DataTables, top-level attributes and their
 * subatributos, and shows them in two grids. The attribute grid's current row filters the
 * subatributo grid and supplies the parent of new subatributos. Edits stay in memory until Salvar
 * turns grid deletions of saved rows into fl_excluir marks, rejects empty names and sends both
 * tables to Grupo.SalvarAtributo. Changing the group reloads both tables and drops unsaved edits.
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
    /// Atributos de um grupo e os subatributos de cada um (as opções da lista do atributo). As
    /// linhas novas recebem um id_atributo negativo, que liga os subatributos ao seu atributo até a
    /// gravação; excluir marca fl_excluir. Salvar grava tudo do grupo numa transação.
    /// </summary>
    public class frmAtributo : Form
    {
        #region Atributos

        /// <summary>
        /// Null until a group loads; the Incluir and Salvar handlers do nothing before that.
        /// </summary>
        private DataTable dtAtributo;
        private DataTable dtSubAtributo;

        #endregion

        #region Controles

        private Label lblGrupo;
        private ComboBox cbbGrupo;
        private DataGridView gvAtributo;
        private DataGridView gvSubAtributo;
        private DataGridViewTextBoxColumn colNmAtributo;
        private DataGridViewTextBoxColumn colNmSubAtributo;
        private Button btnIncluirAtributo;
        private Button btnIncluirSubAtributo;
        private Button btnSalvar;
        private Button btnCancelar;

        #endregion

        #region Construtor

        public frmAtributo()
        {
            InitializeComponent();
        }

        #endregion

        #region Métodos

        /// <summary>
        /// CarregarAtributos adds rows by position, so the column order must stay; the defaults
        /// fill rows that Incluir adds empty.
        /// </summary>
        private DataTable NovaTabela(string coluna, int idGrupo)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("id_grupo", typeof(int)).DefaultValue = idGrupo;
            dt.Columns.Add("sq_atributo", typeof(int));
            dt.Columns.Add(coluna, typeof(int));
            dt.Columns.Add("nm_atributo");
            dt.Columns.Add("fl_excluir", typeof(bool)).DefaultValue = false;
            return dt;
        }

        private void CarregarAtributos()
        {
            int idGrupo = Convert.ToInt32(cbbGrupo.SelectedValue);

            Grupo grupo = new Grupo();
            grupo.NuCnpj = RuntimeInfo.Instance.NuCnpj;
            grupo.IdGrupo = idGrupo;
            DataTable dt = grupo.getAtributo();

            dtAtributo = NovaTabela("id_atributo", idGrupo);
            // Loaded rows carry their sq_atributo here; rows added later draw -1, -2, and so on.
            dtAtributo.Columns["id_atributo"].AutoIncrement = true;
            dtAtributo.Columns["id_atributo"].AutoIncrementSeed = -1;
            dtAtributo.Columns["id_atributo"].AutoIncrementStep = -1;
            dtSubAtributo = NovaTabela("id_atributoPai", idGrupo);

            foreach (DataRow row in dt.Rows)
            {
                // Example: a parent with sq_atributo 5 and a child with sq_atributopai 5 both get
                // id 5, in id_atributo and id_atributoPai respectively, which links them.
                DataTable destino = row["sq_atributopai"] == DBNull.Value ? dtAtributo : dtSubAtributo;
                object id = row["sq_atributopai"] == DBNull.Value ? row["sq_atributo"] : row["sq_atributopai"];
                destino.Rows.Add(idGrupo, row["sq_atributo"], id, row["nm_atributo"], false);
            }
            // Loaded rows become Unchanged, so the Deleted rows ExcluirApagadas finds later are
            // only the user's deletions.
            dtAtributo.AcceptChanges();
            dtSubAtributo.AcceptChanges();

            // Bound before gvAtributo, whose binding can raise gvAtributo_CurrentCellChanged; that
            // handler casts this DataSource and replaces the filter set here.
            gvSubAtributo.DataSource = new DataView(dtSubAtributo, "id_atributoPai = 0", "", DataViewRowState.CurrentRows);
            gvAtributo.DataSource = new DataView(dtAtributo, "fl_excluir = false", "", DataViewRowState.CurrentRows);
            gvAtributo_CurrentCellChanged(gvAtributo, EventArgs.Empty);
        }

        /// <summary>
        /// Linha já gravada: marcada para exclusão (e some da grade); linha nova: removida.
        /// </summary>
        private static void Excluir(DataRow row)
        {
            // No sq_atributo means the row was never saved, so it is simply dropped.
            if (row["sq_atributo"] == DBNull.Value)
            {
                row.Delete();
            }
            else
            {
                row["fl_excluir"] = true;
            }
        }

        /// <summary>
        /// As linhas gravadas que a grade apagou (tecla Delete) voltam marcadas para exclusão; as do
        /// atributo levam consigo os seus subatributos.
        /// </summary>
        private void ExcluirApagadas()
        {
            foreach (DataRow row in dtAtributo.Select("", "", DataViewRowState.Deleted))
            {
                // RejectChanges comes first because a deleted row's id_atributo can't be read; it
                // also restores the row's original values.
                row.RejectChanges();
                foreach (DataRow sub in dtSubAtributo.Select("id_atributoPai = " + row["id_atributo"]))
                {
                    Excluir(sub);
                }
                Excluir(row);
            }

            foreach (DataRow row in dtSubAtributo.Select("", "", DataViewRowState.Deleted))
            {
                row.RejectChanges();
                Excluir(row);
            }
        }

        private static void Incluir(DataGridView grade)
        {
            ((DataView)grade.DataSource).Table.Rows.Add();
            // Editing starts on the grid's last row, which holds the added row while the view is
            // unsorted.
            grade.CurrentCell = grade.Rows[grade.Rows.Count - 1].Cells[0];
            grade.BeginEdit(true);
        }

        #endregion

        #region Eventos dos controles

        private void frmAtributo_Load(object sender, EventArgs e)
        {
            try
            {
                Hashtable ht = new Hashtable();
                ht["nu_cnpj"] = RuntimeInfo.Instance.NuCnpj;
                cbbGrupo.DataSource = Grupo.Consultar(null, ht);
            }
            catch (Exception ex)
            {
                Funcoes.TratarExcecao(ex);
            }
        }

        private void cbbGrupo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when no group is selected.
            if (cbbGrupo.SelectedIndex >= 0)
            {
                try
                {
                    CarregarAtributos();
                }
                catch (Exception ex)
                {
                    Funcoes.TratarExcecao(ex);
                }
            }
        }

        private void gvAtributo_CurrentCellChanged(object sender, EventArgs e)
        {
            DataRowView drv = gvAtributo.CurrentRow == null ? null : gvAtributo.CurrentRow.DataBoundItem as DataRowView;
            // No current row, or one still new in the view, means no parent: the subatributo grid
            // and its button are disabled and the filter falls back to id 0.
            object id = drv == null || drv.IsNew ? null : drv["id_atributo"];

            gvSubAtributo.Enabled = btnIncluirSubAtributo.Enabled = id != null;
            // Subatributos added by Incluir take this default, which links them to the current
            // attribute even while its id is negative.
            dtSubAtributo.Columns["id_atributoPai"].DefaultValue = id ?? DBNull.Value;
            ((DataView)gvSubAtributo.DataSource).RowFilter = "fl_excluir = false and id_atributoPai = " + (id ?? 0);
        }

        private void btnIncluir_Click(object sender, EventArgs e)
        {
            if (dtAtributo != null)
            {
                // One handler serves both buttons; the sender picks the grid.
                Incluir(sender == btnIncluirAtributo ? gvAtributo : gvSubAtributo);
            }
        }

        private void btnSalvar_Click(object sender, EventArgs e)
        {
            if (dtAtributo == null)
            {
                return;
            }

            // Open edits reach the tables, and grid deletions become marks, before names are
            // checked.
            gvAtributo.EndEdit();
            gvSubAtributo.EndEdit();
            ExcluirApagadas();

            // A null, empty or blank name in either table blocks the whole save, and marked rows
            // are included in the check.
            if (dtAtributo.Select("trim(isnull(nm_atributo, '')) = ''").Length + dtSubAtributo.Select("trim(isnull(nm_atributo, '')) = ''").Length > 0)
            {
                MessageBox.Show("Informe o nome de todos os atributos.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            try
            {
                Grupo grupo = new Grupo();
                grupo.NuCnpj = RuntimeInfo.Instance.NuCnpj;
                grupo.SalvarAtributo(dtAtributo, dtSubAtributo);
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
        /// Users can't add grid rows directly, only through Incluir; Delete-key deletions are
        /// handled by ExcluirApagadas.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblGrupo = new Label();
            this.cbbGrupo = new ComboBox();
            this.gvAtributo = new DataGridView();
            this.gvSubAtributo = new DataGridView();
            this.colNmAtributo = new DataGridViewTextBoxColumn();
            this.colNmSubAtributo = new DataGridViewTextBoxColumn();
            this.btnIncluirAtributo = new Button();
            this.btnIncluirSubAtributo = new Button();
            this.btnSalvar = new Button();
            this.btnCancelar = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.gvAtributo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvSubAtributo)).BeginInit();
            this.SuspendLayout();
            //
            // lblGrupo
            //
            this.lblGrupo.AutoSize = true;
            this.lblGrupo.Location = new Point(12, 15);
            this.lblGrupo.Text = "Grupo:";
            //
            // cbbGrupo
            //
            this.cbbGrupo.DisplayMember = "nm_grupo";
            this.cbbGrupo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbbGrupo.Location = new Point(60, 12);
            this.cbbGrupo.Name = "cbbGrupo";
            this.cbbGrupo.Size = new Size(250, 21);
            this.cbbGrupo.ValueMember = "id_grupo";
            this.cbbGrupo.SelectedIndexChanged += new EventHandler(this.cbbGrupo_SelectedIndexChanged);
            //
            // colNmAtributo
            //
            this.colNmAtributo.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colNmAtributo.DataPropertyName = "nm_atributo";
            this.colNmAtributo.HeaderText = "Atributo";
            //
            // gvAtributo
            //
            this.gvAtributo.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.gvAtributo.AllowUserToAddRows = false;
            this.gvAtributo.AutoGenerateColumns = false;
            this.gvAtributo.BackgroundColor = Color.White;
            this.gvAtributo.Columns.Add(this.colNmAtributo);
            this.gvAtributo.Location = new Point(12, 44);
            this.gvAtributo.MultiSelect = false;
            this.gvAtributo.Name = "gvAtributo";
            this.gvAtributo.RowHeadersWidth = 24;
            this.gvAtributo.Size = new Size(270, 270);
            this.gvAtributo.CurrentCellChanged += new EventHandler(this.gvAtributo_CurrentCellChanged);
            //
            // colNmSubAtributo
            //
            this.colNmSubAtributo.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colNmSubAtributo.DataPropertyName = "nm_atributo";
            this.colNmSubAtributo.HeaderText = "Opções da lista (subatributos)";
            //
            // gvSubAtributo
            //
            this.gvSubAtributo.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.gvSubAtributo.AllowUserToAddRows = false;
            this.gvSubAtributo.AutoGenerateColumns = false;
            this.gvSubAtributo.BackgroundColor = Color.White;
            this.gvSubAtributo.Columns.Add(this.colNmSubAtributo);
            this.gvSubAtributo.Location = new Point(292, 44);
            this.gvSubAtributo.Name = "gvSubAtributo";
            this.gvSubAtributo.RowHeadersWidth = 24;
            this.gvSubAtributo.Size = new Size(270, 270);
            //
            // btnIncluirAtributo e btnIncluirSubAtributo
            //
            this.btnIncluirAtributo.Anchor = this.btnIncluirSubAtributo.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnIncluirAtributo.Location = new Point(12, 320);
            this.btnIncluirAtributo.Name = "btnIncluirAtributo";
            this.btnIncluirAtributo.Size = this.btnIncluirSubAtributo.Size = new Size(75, 25);
            this.btnIncluirAtributo.Text = this.btnIncluirSubAtributo.Text = "Incluir";
            this.btnIncluirAtributo.Click += new EventHandler(this.btnIncluir_Click);
            this.btnIncluirSubAtributo.Location = new Point(292, 320);
            this.btnIncluirSubAtributo.Name = "btnIncluirSubAtributo";
            this.btnIncluirSubAtributo.Click += new EventHandler(this.btnIncluir_Click);
            //
            // btnSalvar
            //
            this.btnSalvar.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnSalvar.Location = new Point(406, 356);
            this.btnSalvar.Name = "btnSalvar";
            this.btnSalvar.Size = new Size(75, 25);
            this.btnSalvar.Text = "Salvar";
            this.btnSalvar.Click += new EventHandler(this.btnSalvar_Click);
            //
            // btnCancelar
            //
            this.btnCancelar.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancelar.DialogResult = DialogResult.Cancel;
            this.btnCancelar.Location = new Point(487, 356);
            this.btnCancelar.Size = new Size(75, 25);
            this.btnCancelar.Text = "Cancelar";
            //
            // frmAtributo
            //
            this.CancelButton = this.btnCancelar;
            this.ClientSize = new Size(574, 393);
            this.Controls.AddRange(new Control[] { this.lblGrupo, this.cbbGrupo, this.gvAtributo, this.gvSubAtributo, this.btnIncluirAtributo, this.btnIncluirSubAtributo, this.btnSalvar, this.btnCancelar });
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Text = "Atributos";
            this.Load += new EventHandler(this.frmAtributo_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gvAtributo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvSubAtributo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
