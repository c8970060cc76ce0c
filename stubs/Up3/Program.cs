// Substituto do atualizador Up3 que Program.Main do GED inicia (na pasta GED_UP3_PASTA) quando há
// versão nova publicada: uma janela que mostra os argumentos recebidos (sistema, versão, servidor e
// usuário do FTP), até ser fechada. Não baixa nem instala nada.

using System;
using System.Drawing;
using System.Windows.Forms;

namespace GED.Substitutos.Up3
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] argumentos)
        {
            string[] nomes = { "Sistema", "Versão", "Servidor FTP", "Usuário FTP" };
            string texto = "";
            for (int i = 0; i < nomes.Length && i < argumentos.Length; i++)
            {
                texto += nomes[i] + ": " + argumentos[i] + "\n";
            }

            Form janela = new Form { Text = "Up3 (substituto)", ClientSize = new Size(320, 110), FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterScreen };
            janela.Controls.Add(new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Text = texto });
            Application.Run(janela);
        }
    }
}
