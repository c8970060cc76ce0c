/*
 * Builds a filter for a folder's documents. The caller passes the groups and all attributes, the
 * group combo fills one grid row per top-level attribute, and Filtrar turns every non-blank value
 * into a JSON condition. Attributes with options get a drop-down cell listing them; the others
 * take free text. IdGrupo and FilterExpression are set only when the dialog closes with OK.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace GED
{
    /// <summary>
    /// Filtro dos documentos de uma pasta pelo grupo e pelos valores dos seus atributos. Um
    /// atributo com subatributos é escolhido numa lista; os demais, por texto.
    /// </summary>
    public class frmFiltro : Form
    {
        #region Atributos

        /// <summary>
        /// Rows need id_grupo, sq_atributo, sq_atributoPai and nm_atributo; a row with
        /// sq_atributoPai set is an option of that attribute.
        /// </summary>
        private readonly DataTable dtAtributo;

        #endregion

        #region Controles

        private Label lblPasta;
        private Label lblGrupo;
        private ComboBox cbbGrupo;
        private DataGridView gvFiltro;
        private DataGridViewTextBoxColumn colAtributo;
        private DataGridViewTextBoxColumn colValor;
        private Button btnFiltrar;
        private Button btnCancelar;

        #endregion

        #region Construtor

        public frmFiltro(string fullPath, DataTable dtGrupo, DataTable dtAtributo)
        {
            InitializeComponent();
            // Assigned before the combo is bound, since binding can select a group and run
            // cbbGrupo_SelectedIndexChanged, which reads this table.
            this.dtAtributo = dtAtributo;
            lblPasta.Text = "Pasta: " + fullPath;
            // Groups with a null id_grupo are left out, and the list is sorted by name.
            cbbGrupo.DataSource = new DataView(dtGrupo, "id_grupo is not null", "nm_grupo", DataViewRowState.CurrentRows);
        }

        #endregion

        #region Propriedades

        public int IdGrupo { get; private set; }

        /// <summary>
        /// As condições em JSON, uma por atributo informado:
        /// [{"sq_atributo":1,"ds_valor":"texto"}, ...]. Um documento passa quando tem, para cada
        /// atributo, um valor que contém o texto (sem diferenciar maiúsculas) ou o subatributo com
        /// esse nome.
        /// </summary>
        public string FilterExpression { get; private set; }

        #endregion

        #region Eventos dos controles

        private void cbbGrupo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Switching the group drops the previous rows and their values.
            gvFiltro.Rows.Clear();

            if (cbbGrupo.SelectedValue == null)
            {
                return;
            }

            foreach (DataRow atributo in dtAtributo.Select("id_grupo = " + cbbGrupo.SelectedValue + " and sq_atributoPai is null", "nm_atributo"))
            {
                DataGridViewRow row = gvFiltro.Rows[gvFiltro.Rows.Add(atributo["nm_atributo"], "")];
                row.Tag = atributo["sq_atributo"];

                DataRow[] opcoes = dtAtributo.Select("id_grupo = " + cbbGrupo.SelectedValue + " and sq_atributoPai = " + atributo["sq_atributo"], "nm_atributo");
                if (opcoes.Length > 0)
                {
                    DataGridViewComboBoxCell cell = new DataGridViewComboBoxCell();
                    // The blank first item lets the user choose no option, and it must be in Items
                    // before cell.Value is set to it.
                    cell.Items.Add("");
                    foreach (DataRow opcao in opcoes)
                    {
                        cell.Items.Add(opcao["nm_atributo"].ToString());
                    }
                    row.Cells[colValor.Index] = cell;
                    cell.Value = "";
                }
            }
        }

        private void btnFiltrar_Click(object sender, EventArgs e)
        {
            gvFiltro.EndEdit();

            var condicoes = new List<object>();
            foreach (DataGridViewRow row in gvFiltro.Rows)
            {
                // Convert.ToString gives "" for an unset cell, so untouched rows are skipped like
                // blank ones.
                string valor = Convert.ToString(row.Cells[colValor.Index].Value).Trim();
                if (valor != "")
                {
                    // Example: Tag 7 and value " abc " give {"sq_atributo":7,"ds_valor":"abc"}.
                    condicoes.Add(new { sq_atributo = Convert.ToInt32(row.Tag), ds_valor = valor });
                }
            }

            if (cbbGrupo.SelectedValue == null || condicoes.Count == 0)
            {
                MessageBox.Show("Escolha o grupo e informe o valor de pelo menos um atributo.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            IdGrupo = Convert.ToInt32(cbbGrupo.SelectedValue);
            FilterExpression = JsonConvert.SerializeObject(condicoes);
            this.DialogResult = DialogResult.OK;
        }

        #endregion

        #region InitializeComponent

        /// <summary>
        /// Users can't add or delete rows, so the grid holds only the attribute rows built for the
        /// group, and only Valor is editable.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblPasta = new Label();
            this.lblGrupo = new Label();
            this.cbbGrupo = new ComboBox();
            this.gvFiltro = new DataGridView();
            this.colAtributo = new DataGridViewTextBoxColumn();
            this.colValor = new DataGridViewTextBoxColumn();
            this.btnFiltrar = new Button();
            this.btnCancelar = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.gvFiltro)).BeginInit();
            this.SuspendLayout();
            //
            // lblPasta
            //
            this.lblPasta.AutoEllipsis = true;
            this.lblPasta.Location = new Point(12, 12);
            this.lblPasta.Size = new Size(400, 18);
            //
            // lblGrupo
            //
            this.lblGrupo.AutoSize = true;
            this.lblGrupo.Location = new Point(12, 41);
            this.lblGrupo.Text = "Grupo:";
            //
            // cbbGrupo
            //
            this.cbbGrupo.DisplayMember = "nm_grupo";
            this.cbbGrupo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbbGrupo.Location = new Point(60, 38);
            this.cbbGrupo.Name = "cbbGrupo";
            this.cbbGrupo.Size = new Size(250, 21);
            this.cbbGrupo.ValueMember = "id_grupo";
            this.cbbGrupo.SelectedIndexChanged += new EventHandler(this.cbbGrupo_SelectedIndexChanged);
            //
            // colAtributo
            //
            this.colAtributo.HeaderText = "Atributo";
            this.colAtributo.ReadOnly = true;
            this.colAtributo.Width = 150;
            //
            // colValor
            //
            this.colValor.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colValor.HeaderText = "Valor";
            //
            // gvFiltro
            //
            this.gvFiltro.AllowUserToAddRows = false;
            this.gvFiltro.AllowUserToDeleteRows = false;
            this.gvFiltro.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.gvFiltro.BackgroundColor = Color.White;
            this.gvFiltro.Columns.AddRange(new DataGridViewColumn[] { this.colAtributo, this.colValor });
            this.gvFiltro.Location = new Point(12, 68);
            this.gvFiltro.Name = "gvFiltro";
            this.gvFiltro.RowHeadersVisible = false;
            this.gvFiltro.Size = new Size(400, 220);
            //
            // btnFiltrar
            //
            this.btnFiltrar.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnFiltrar.Location = new Point(256, 300);
            this.btnFiltrar.Name = "btnFiltrar";
            this.btnFiltrar.Size = new Size(75, 25);
            this.btnFiltrar.Text = "Filtrar";
            this.btnFiltrar.Click += new EventHandler(this.btnFiltrar_Click);
            //
            // btnCancelar
            //
            this.btnCancelar.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancelar.DialogResult = DialogResult.Cancel;
            this.btnCancelar.Location = new Point(337, 300);
            this.btnCancelar.Size = new Size(75, 25);
            this.btnCancelar.Text = "Cancelar";
            //
            // frmFiltro
            //
            this.AcceptButton = this.btnFiltrar;
            this.CancelButton = this.btnCancelar;
            this.ClientSize = new Size(424, 337);
            this.Controls.AddRange(new Control[] { this.lblPasta, this.lblGrupo, this.cbbGrupo, this.gvFiltro, this.btnFiltrar, this.btnCancelar });
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Filtro";
            ((System.ComponentModel.ISupportInitialize)(this.gvFiltro)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
