// Substituto do programa de suporte remoto (TeamViewer QuickSupport) que
// _ixvivex.Tauro.Components.SuporteRemoto.TeamViewer abre: uma janela que mostra o identificador
// desta máquina para o técnico, até ser fechada. Não faz conexão remota.

using System;
using System.Drawing;
using System.Windows.Forms;

namespace GED.Substitutos.TeamViewer
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Form janela = new Form { Text = "Suporte Remoto", ClientSize = new Size(320, 110), FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterScreen };
            janela.Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                Text = "Informe ao técnico o seu ID:\n" + (Environment.MachineName.GetHashCode() & 0x3FFFFFFF).ToString("### ### ###")
            });
            Application.Run(janela);
        }
    }
}
