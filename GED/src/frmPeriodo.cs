/*
 * Lets the user pick a report period as two whole dates, by default from 1 January of the current
 * year to today. Callers read BeginDate and EndDate after the dialog returns OK. The OK button
 * refuses a start date later than the end date.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GED
{
    /// <summary>
    /// Período de um relatório: data inicial e final (inclusive); por padrão, do início do ano a hoje.
    /// </summary>
    public class frmPeriodo : Form
    {
        #region Controles

        private Label lblInicio;
        private DateTimePicker dtpInicio;
        private Label lblFim;
        private DateTimePicker dtpFim;
        private Button btnOk;
        private Button btnCancelar;

        #endregion

        #region Construtor

        public frmPeriodo()
        {
            InitializeComponent();
            // The start date defaults to day 1 of month 1 of today's year.
            dtpInicio.Value = new DateTime(DateTime.Today.Year, 1, 1);
            dtpFim.Value = DateTime.Today;
        }

        #endregion

        #region Propriedades

        public DateTime BeginDate
        {
            // .Date drops the time of day, so both ends are compared and returned as whole days.
            get { return dtpInicio.Value.Date; }
        }

        public DateTime EndDate
        {
            get { return dtpFim.Value.Date; }
        }

        #endregion

        #region Eventos dos controles

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Equal dates pass, so a one-day period is allowed. On failure DialogResult stays
            // unset, so the form stays open.
            if (BeginDate > EndDate)
            {
                MessageBox.Show("A data inicial deve ser anterior à final.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            this.DialogResult = DialogResult.OK;
        }

        #endregion

        #region InitializeComponent

        private void InitializeComponent()
        {
            this.lblInicio = new Label();
            this.dtpInicio = new DateTimePicker();
            this.lblFim = new Label();
            this.dtpFim = new DateTimePicker();
            this.btnOk = new Button();
            this.btnCancelar = new Button();
            this.SuspendLayout();
            //
            // lblInicio
            //
            this.lblInicio.AutoSize = true;
            this.lblInicio.Location = new Point(12, 16);
            this.lblInicio.Text = "De:";
            //
            // dtpInicio
            //
            this.dtpInicio.Format = DateTimePickerFormat.Short;
            this.dtpInicio.Location = new Point(50, 12);
            this.dtpInicio.Name = "dtpInicio";
            this.dtpInicio.Size = new Size(110, 20);
            //
            // lblFim
            //
            this.lblFim.AutoSize = true;
            this.lblFim.Location = new Point(172, 16);
            this.lblFim.Text = "Até:";
            //
            // dtpFim
            //
            this.dtpFim.Format = DateTimePickerFormat.Short;
            this.dtpFim.Location = new Point(210, 12);
            this.dtpFim.Name = "dtpFim";
            this.dtpFim.Size = new Size(110, 20);
            //
            // btnOk
            //
            this.btnOk.Location = new Point(164, 48);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 25);
            this.btnOk.Text = "OK";
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            //
            // btnCancelar
            //
            this.btnCancelar.DialogResult = DialogResult.Cancel;
            this.btnCancelar.Location = new Point(245, 48);
            this.btnCancelar.Size = new Size(75, 25);
            this.btnCancelar.Text = "Cancelar";
            //
            // frmPeriodo
            //
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancelar;
            this.ClientSize = new Size(334, 85);
            this.Controls.AddRange(new Control[] { this.lblInicio, this.dtpInicio, this.lblFim, this.dtpFim, this.btnOk, this.btnCancelar });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Período";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
