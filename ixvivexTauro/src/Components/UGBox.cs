/*
 * Lets the user pick a managing unit and a fiscal year from the rows a stored procedure returns
 * for the logged user's CPF and SqSistema. SqSistema is read on Load, so set it before showing.
 * Carregar keeps the raw unit-year rows in dtUnidadeExercicio and shows one grid row per distinct
 * unit. Each change of current row makes CarregarAnos refill the year combo from those rows.
 * Selecionar, reached by the button, Enter or a double-click, saves the choice in
 * UGBoxState.Instance, raises AfterUGSelected and closes with OK.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using _ixvivex.Dados;
using _ixvivex.Tauro.Components.ApplicationSettings;

namespace _ixvivex.Tauro.Components
{
    /// <summary>
    /// Escolha da unidade gestora e do exercício: lista as unidades do usuário logado
    /// (RuntimeInfo.Instance.NuCpf, gravado pelo Login) com os exercícios abertos no sistema
    /// SqSistema. A escolha fica em UGBoxState.Instance e é avisada por AfterUGSelected.
    /// </summary>
    public class UGBox : Form
    {
        #region Eventos

        public event EventHandler<UGSelectedEventArgs> AfterUGSelected;

        #endregion

        #region Atributos

        /// <summary>
        /// Uma linha por unidade e exercício, como vem do banco.
        /// </summary>
        private DataTable dtUnidadeExercicio = new DataTable();

        #endregion

        #region Controles

        private Label lblTitulo;
        private DataGridView gvUnidade;
        private DataGridViewTextBoxColumn colSgUf;
        private DataGridViewTextBoxColumn colNuCnpj;
        private DataGridViewTextBoxColumn colNmUnidade;
        private Label lblAno;
        private ComboBox cbbAno;
        private Button btnSelecionar;
        private Button btnCancelar;

        #endregion

        #region Construtor

        public UGBox()
        {
            InitializeComponent();
        }

        #endregion

        #region Propriedades

        /// <summary>
        /// Sistema cujos exercícios são listados.
        /// </summary>
        public int SqSistema { get; set; }

        #endregion

        #region Métodos

        /// <summary>
        /// Lê as unidades e exercícios do usuário e seleciona a última escolha, se houver.
        /// </summary>
        private void Carregar()
        {
            clsAcessoDados acessoDados = new clsAcessoDados();
            acessoDados._ixvivexAddParametro("@nu_cpf", SqlDbType.VarChar, RuntimeInfo.Instance.NuCpf);
            acessoDados._ixvivexAddParametro("@sq_sistema", SqlDbType.Int, this.SqSistema);

            dtUnidadeExercicio = acessoDados._ixvivexGetDataTable("[alriRia_Componentes].dbo.pd_UGBox_ObterUnidadesGestoras");

            DataView dv = new DataView(dtUnidadeExercicio);
            dv.Sort = "sg_uf, nm_unidgestora";
            // ToTable with distinct set to true collapses the sorted rows to one per UF, CNPJ and
            // name, and keeps the sort. For example, rows (SP, 12345678000190, X, 2023) and (SP,
            // 12345678000190, X, 2024) give a single grid row. The years stay in
            // dtUnidadeExercicio for CarregarAnos.
            gvUnidade.DataSource = dv.ToTable(true, "sg_uf", "nu_cnpj", "nm_unidgestora");

            bool vazio = gvUnidade.Rows.Count == 0;
            btnSelecionar.Enabled = !vazio;
            lblTitulo.Text = vazio
                ? "Nenhuma unidade gestora disponível para este usuário."
                : "Selecione a unidade gestora e o exercício.";

            // Volta à unidade escolhida da última vez.
            foreach (DataGridViewRow row in gvUnidade.Rows)
            {
                // Compares the raw cell value with the saved CNPJ, not the text produced by
                // CellFormatting. With no match, the grid keeps its default current row.
                if (row.Cells[colNuCnpj.Index].Value.ToString() == UGBoxState.Instance.NuCnpj)
                {
                    gvUnidade.CurrentCell = row.Cells[colSgUf.Index];
                    break;
                }
            }

            // Called explicitly so the year list matches the current row as it stands after the
            // restore loop.
            CarregarAnos();
        }

        /// <summary>
        /// Preenche os exercícios da unidade selecionada, do mais recente ao mais antigo.
        /// </summary>
        private void CarregarAnos()
        {
            cbbAno.Items.Clear();

            DataGridViewRow row = gvUnidade.CurrentRow;

            // There is no current row when the grid is empty. The combo then stays empty, and
            // Selecionar refuses to proceed.
            if (row == null)
            {
                return;
            }

            string nuCnpj = row.Cells[colNuCnpj.Index].Value.ToString();

            DataView dv = new DataView(dtUnidadeExercicio);
            // Single quotes are doubled so the CNPJ forms a valid string literal inside the
            // RowFilter expression.
            dv.RowFilter = "nu_cnpj = '" + nuCnpj.Replace("'", "''") + "'";
            dv.Sort = "dt_ano desc";

            foreach (DataRowView drv in dv)
            {
                cbbAno.Items.Add(drv["dt_ano"].ToString());
            }

            int indice = cbbAno.Items.IndexOf(UGBoxState.Instance.DtAno ?? string.Empty);
            // Keeps the saved year when this unit has it, otherwise picks the first (most recent)
            // year, otherwise selects nothing. For example, with items 2024 and 2023, a saved
            // "2023" selects index 1 and a saved "2020" selects index 0.
            cbbAno.SelectedIndex = indice >= 0 ? indice : (cbbAno.Items.Count > 0 ? 0 : -1);
        }

        private void Selecionar()
        {
            DataGridViewRow row = gvUnidade.CurrentRow;

            if (row == null || cbbAno.SelectedItem == null)
            {
                MessageBox.Show("Selecione a unidade gestora e o exercício.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            UGSelectedEventArgs args = new UGSelectedEventArgs();
            args.SgUF = row.Cells[colSgUf.Index].Value.ToString();
            args.NuCnpj = row.Cells[colNuCnpj.Index].Value.ToString();
            args.NmEmpresa = row.Cells[colNmUnidade.Index].Value.ToString();
            args.DtAno = cbbAno.SelectedItem.ToString();

            // The state is written before the event is raised, so handlers already find the new
            // choice in UGBoxState.Instance.
            UGBoxState.Instance.SgUf = args.SgUF;
            UGBoxState.Instance.NuCnpj = args.NuCnpj;
            UGBoxState.Instance.DtAno = args.DtAno;
            UGBoxState.Instance.Started = true;

            if (AfterUGSelected != null)
            {
                AfterUGSelected(this, args);
            }

            // Setting DialogResult closes the form when it was shown modally.
            this.DialogResult = DialogResult.OK;
        }

        #endregion

        #region Eventos dos controles

        private void UGBox_Load(object sender, EventArgs e)
        {
            try
            {
                Carregar();
            }
            catch (Exception ex)
            {
                // On any load failure the button is disabled so nothing can be selected from a
                // partial list. The exception is then passed to Funcoes.TratarExcecao.
                btnSelecionar.Enabled = false;
                Funcoes.TratarExcecao(ex);
            }
        }

        private void gvUnidade_SelectionChanged(object sender, EventArgs e)
        {
            CarregarAnos();
        }

        private void gvUnidade_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Double-clicks on the header arrive with RowIndex -1 and are ignored.
            if (e.RowIndex >= 0)
            {
                Selecionar();
            }
        }

        private void gvUnidade_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter na lista confirma a escolha, como o botão Selecionar.
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                Selecionar();
            }
        }

        private void gvUnidade_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // CNPJ mostrado como 00.000.000/0000-00.
            if (e.ColumnIndex == colNuCnpj.Index && e.Value != null)
            {
                string cnpj = e.Value.ToString().Trim();

                // Only 14-character values are reformatted, so "12345678000190" is shown as
                // "12.345.678/0001-90". Values of any other length are shown as stored.
                if (cnpj.Length == 14)
                {
                    e.Value = cnpj.Substring(0, 2) + "." + cnpj.Substring(2, 3) + "." + cnpj.Substring(5, 3) + "/" + cnpj.Substring(8, 4) + "-" + cnpj.Substring(12, 2);
                    e.FormattingApplied = true;
                }
            }
        }

        private void btnSelecionar_Click(object sender, EventArgs e)
        {
            Selecionar();
        }

        #endregion

        #region InitializeComponent

        private void InitializeComponent()
        {
            this.lblTitulo = new Label();
            this.gvUnidade = new DataGridView();
            this.colSgUf = new DataGridViewTextBoxColumn();
            this.colNuCnpj = new DataGridViewTextBoxColumn();
            this.colNmUnidade = new DataGridViewTextBoxColumn();
            this.lblAno = new Label();
            this.cbbAno = new ComboBox();
            this.btnSelecionar = new Button();
            this.btnCancelar = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.gvUnidade)).BeginInit();
            this.SuspendLayout();
            //
            // lblTitulo
            //
            this.lblTitulo.AutoSize = true;
            this.lblTitulo.Location = new Point(12, 12);
            this.lblTitulo.Name = "lblTitulo";
            this.lblTitulo.Text = "Selecione a unidade gestora e o exercício.";
            //
            // colSgUf
            //
            this.colSgUf.DataPropertyName = "sg_uf";
            this.colSgUf.HeaderText = "UF";
            this.colSgUf.Name = "colSgUf";
            this.colSgUf.Width = 40;
            //
            // colNuCnpj
            //
            this.colNuCnpj.DataPropertyName = "nu_cnpj";
            this.colNuCnpj.HeaderText = "CNPJ";
            this.colNuCnpj.Name = "colNuCnpj";
            this.colNuCnpj.Width = 130;
            //
            // colNmUnidade
            //
            this.colNmUnidade.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colNmUnidade.DataPropertyName = "nm_unidgestora";
            this.colNmUnidade.HeaderText = "Unidade gestora";
            this.colNmUnidade.Name = "colNmUnidade";
            //
            // gvUnidade
            //
            this.gvUnidade.AllowUserToAddRows = false;
            this.gvUnidade.AllowUserToDeleteRows = false;
            this.gvUnidade.AllowUserToResizeRows = false;
            this.gvUnidade.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.gvUnidade.AutoGenerateColumns = false;
            this.gvUnidade.BackgroundColor = Color.White;
            this.gvUnidade.Columns.AddRange(new DataGridViewColumn[] { this.colSgUf, this.colNuCnpj, this.colNmUnidade });
            this.gvUnidade.Location = new Point(12, 34);
            this.gvUnidade.MultiSelect = false;
            this.gvUnidade.Name = "gvUnidade";
            this.gvUnidade.ReadOnly = true;
            this.gvUnidade.RowHeadersVisible = false;
            this.gvUnidade.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.gvUnidade.Size = new Size(536, 250);
            this.gvUnidade.TabIndex = 0;
            this.gvUnidade.SelectionChanged += new EventHandler(this.gvUnidade_SelectionChanged);
            this.gvUnidade.CellDoubleClick += new DataGridViewCellEventHandler(this.gvUnidade_CellDoubleClick);
            this.gvUnidade.CellFormatting += new DataGridViewCellFormattingEventHandler(this.gvUnidade_CellFormatting);
            this.gvUnidade.KeyDown += new KeyEventHandler(this.gvUnidade_KeyDown);
            //
            // lblAno
            //
            this.lblAno.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblAno.AutoSize = true;
            this.lblAno.Location = new Point(12, 302);
            this.lblAno.Name = "lblAno";
            this.lblAno.Text = "Exercício:";
            //
            // cbbAno
            //
            this.cbbAno.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.cbbAno.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbbAno.Location = new Point(80, 298);
            this.cbbAno.Name = "cbbAno";
            this.cbbAno.Size = new Size(90, 21);
            this.cbbAno.TabIndex = 1;
            //
            // btnSelecionar
            //
            this.btnSelecionar.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnSelecionar.Location = new Point(392, 296);
            this.btnSelecionar.Name = "btnSelecionar";
            this.btnSelecionar.Size = new Size(75, 25);
            this.btnSelecionar.TabIndex = 2;
            this.btnSelecionar.Text = "Selecionar";
            this.btnSelecionar.Click += new EventHandler(this.btnSelecionar_Click);
            //
            // btnCancelar
            //
            this.btnCancelar.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancelar.DialogResult = DialogResult.Cancel;
            this.btnCancelar.Location = new Point(473, 296);
            this.btnCancelar.Name = "btnCancelar";
            this.btnCancelar.Size = new Size(75, 25);
            this.btnCancelar.TabIndex = 3;
            this.btnCancelar.Text = "Cancelar";
            //
            // UGBox
            //
            this.AcceptButton = this.btnSelecionar;
            this.CancelButton = this.btnCancelar;
            this.ClientSize = new Size(560, 333);
            this.Controls.Add(this.lblTitulo);
            this.Controls.Add(this.gvUnidade);
            this.Controls.Add(this.lblAno);
            this.Controls.Add(this.cbbAno);
            this.Controls.Add(this.btnSelecionar);
            this.Controls.Add(this.btnCancelar);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(400, 250);
            this.Name = "UGBox";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Unidade Gestora";
            this.Load += new EventHandler(this.UGBox_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gvUnidade)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
