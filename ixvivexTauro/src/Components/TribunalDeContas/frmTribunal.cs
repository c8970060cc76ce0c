using System.Drawing;
using System.Windows.Forms;

namespace _ixvivex.Tauro.Components.TribunalDeContas
{
    /// <summary>
    /// Diálogo do botão Tribunal do DocGrid: dois campos com os seus rótulos (o usuário do tribunal,
    /// ou a prestação de contas e a classificação dos arquivos a transmitir), OK e Cancelar.
    /// </summary>
    public class frmTribunal : Form
    {
        #region Construtor

        public frmTribunal(string titulo, string rotulo1, Control campo1, string rotulo2, Control campo2)
        {
            Button btnOk = new Button { Name = "btnOk", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(236, 84), Size = new Size(75, 25) };
            Button btnCancelar = new Button { Text = "Cancelar", DialogResult = DialogResult.Cancel, Location = new Point(317, 84), Size = new Size(75, 25) };
            campo1.SetBounds(140, 12, 252, 21);
            campo2.SetBounds(140, 45, 252, 21);

            this.Controls.AddRange(new Control[]
            {
                new Label { Text = rotulo1, Location = new Point(12, 15), AutoSize = true }, campo1,
                new Label { Text = rotulo2, Location = new Point(12, 48), AutoSize = true }, campo2, btnOk, btnCancelar
            });
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancelar;
            this.ClientSize = new Size(404, 121);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = titulo;
        }

        #endregion
    }
}
