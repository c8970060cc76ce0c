/*
 * Builds a fixed, non-closable progress dialog in code and exposes its labels, bar and button as
 * properties for a caller to set. Elapsed time comes from a one-second WinForms timer started by
 * setting Timeout. ChangeState stops the timer, freezes the bar and re-enables the button,
 * relabelled for errors. However the form closes, OnFormClosed stops the timer and re-enables the
 * owner window through NativeMethods.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace _ixvivex.Tauro.Components
{
    /// <summary>
    /// Formulário exibido pelo ProgressBox: título, operação, detalhe, barra de progresso, tempo decorrido e botão cancelar.
    /// </summary>
    public class ProgressBoxForm : Form
    {
        #region Enumeradores

        /// <summary>
        /// Estado exibido pela barra de progresso.
        /// </summary>
        public enum Condition
        {
            /// <summary>
            /// Normal restores the default text colour and "Cancelar"; Error uses Firebrick and
            /// turns the button into "Fechar".
            /// </summary>
            Normal,
            Error
        }

        #endregion

        #region Controles

        private Label lblOperacao;
        private Label lblDetalhe;
        private Label lblTempo;
        private ProgressBar pgbProgresso;
        private Button btnCancelar;
        private Timer timer;
        /// <summary>
        /// Reset by every assignment to Timeout, whether true or false.
        /// </summary>
        private DateTime inicio;

        #endregion

        #region Construtor

        public ProgressBoxForm()
        {
            this.Text = "Progresso";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            // Without a control box there is no title-bar close, so the button is the user's only
            // way to close the dialog.
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.ClientSize = new Size(420, 130);

            lblOperacao = new Label { Location = new Point(12, 10), Size = new Size(396, 18), Font = new Font(this.Font, FontStyle.Bold) };
            lblDetalhe = new Label { Location = new Point(12, 30), Size = new Size(396, 18), AutoEllipsis = true };
            pgbProgresso = new ProgressBar { Location = new Point(12, 54), Size = new Size(396, 22) };
            lblTempo = new Label { Location = new Point(12, 92), Size = new Size(250, 18) };
            btnCancelar = new Button { Text = "Cancelar", Location = new Point(328, 88), Size = new Size(80, 26) };
            btnCancelar.Click += btnCancelar_Click;

            // Ticks every 1000 ms, so the time label stays empty until one second after Timeout is
            // switched on.
            timer = new Timer { Interval = 1000 };
            timer.Tick += timer_Tick;

            this.Controls.AddRange(new Control[] { lblOperacao, lblDetalhe, pgbProgresso, lblTempo, btnCancelar });
        }

        #endregion

        #region Propriedades

        public string Title
        {
            get { return this.Text; }
            set { this.Text = value; }
        }

        public string Operation
        {
            get { return lblOperacao.Text; }
            set { lblOperacao.Text = value; }
        }

        public string Detail
        {
            get { return lblDetalhe.Text; }
            set { lblDetalhe.Text = value; }
        }

        public int Min
        {
            get { return pgbProgresso.Minimum; }
            set { pgbProgresso.Minimum = value; }
        }

        public int Max
        {
            get { return pgbProgresso.Maximum; }
            set { pgbProgresso.Maximum = value; }
        }

        public int Value
        {
            get { return pgbProgresso.Value; }
            // Clamped so that ProgressBar does not throw: with Min 0 and Max 100, 150 becomes 100
            // and -5 becomes 0.
            set { pgbProgresso.Value = Math.Max(pgbProgresso.Minimum, Math.Min(pgbProgresso.Maximum, value)); }
        }

        /// <summary>
        /// Definido mostra o avanço; Indefinido, a barra contínua em movimento.
        /// </summary>
        public ProgressBox.ValueType ProgressType
        {
            // Marquee is the only style read as Indefinido; every other style reads as Definido.
            get { return pgbProgresso.Style == ProgressBarStyle.Marquee ? ProgressBox.ValueType.Indefinido : ProgressBox.ValueType.Definido; }
            set { pgbProgresso.Style = value == ProgressBox.ValueType.Indefinido ? ProgressBarStyle.Marquee : ProgressBarStyle.Continuous; }
        }

        public bool ButtonCancelEnable
        {
            get { return btnCancelar.Enabled; }
            set { btnCancelar.Enabled = value; }
        }

        /// <summary>
        /// Liga a contagem do tempo decorrido.
        /// </summary>
        public bool Timeout
        {
            get { return timer.Enabled; }
            set
            {
                // Turning the timer on restarts the count from zero; turning it off leaves the
                // last shown time in the label.
                inicio = DateTime.Now;
                timer.Enabled = value;
            }
        }

        #endregion

        #region Métodos

        public void ChangeState(Condition state)
        {
            // Stops the elapsed-time count, and the Continuous style halts a moving marquee.
            timer.Enabled = false;
            pgbProgresso.Style = ProgressBarStyle.Continuous;
            lblOperacao.ForeColor = state == Condition.Error ? Color.Firebrick : SystemColors.ControlText;
            btnCancelar.Text = state == Condition.Error ? "Fechar" : "Cancelar";
            // Re-enabled even if ButtonCancelEnable was false, so a finished or failed operation
            // can always be closed.
            btnCancelar.Enabled = true;
        }

        private void btnCancelar_Click(object sender, EventArgs e)
        {
            // Set before Close, so a ShowDialog caller receives Cancel for both "Cancelar" and
            // "Fechar".
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // The hours, minutes and seconds of the span: 3725 s shows "01:02:05".
            lblTempo.Text = "Tempo decorrido: " + (DateTime.Now - inicio).ToString(@"hh\:mm\:ss");
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Runs for every way of closing, so the timer stops and the owner is re-enabled even
            // when the form is closed from code.
            timer.Enabled = false;
            // Libera a janela que o ProgressBox bloqueou (BlockSourceForm).
            if (Owner != null)
                NativeMethods.EnableWindow(Owner.Handle, true);
            base.OnFormClosed(e);
        }

        #endregion
    }

    /// <summary>
    /// Habilita ou bloqueia a janela de origem enquanto o progresso está aberto.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Sets Enabled on the WinForms control behind the handle and reports whether one was
        /// found.
        /// </summary>
        public static bool EnableWindow(IntPtr hWnd, bool bEnable)
        {
            Control control = Control.FromHandle(hWnd);

            // A handle not tied to a Control in this process gives null, and nothing changes.
            if (control == null)
            {
                return false;
            }

            control.Enabled = bEnable;
            return true;
        }
    }
}
