using System;
using System.Windows.Forms;
using _ixvivex.Dominus;
using _ixvivex.Tauro.Components;
using _ixvivex.Tauro.Components.ApplicationSettings;
using _ixvivex.Tauro.Components.WebAPIConnection;

namespace ExemploTauro
{
    /// <summary>
    /// Exemplo de uso da biblioteca Tauro: conexão, login e unidade gestora como no GED (sistema 12),
    /// depois a janela com um botão por componente.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            WebAPIConnectionForm f = new WebAPIConnectionForm();
            f.SqSistema = 12;

            if (f.ShowDialog() == DialogResult.OK)
            {
                Login frmLogin = new Login("Tauro", "Exemplo da biblioteca Tauro", 12);

                if (frmLogin.ShowDialog() == DialogResult.OK)
                {
                    // A unidade e o exercício escolhidos valem para os componentes (RuntimeInfo).
                    UGBox ugBox = new UGBox();
                    ugBox.SqSistema = 12;
                    ugBox.AfterUGSelected += (s, e) =>
                    {
                        RuntimeInfo.Instance.NuCnpj = e.NuCnpj;
                        RuntimeInfo.Instance.DtAno = e.DtAno;
                    };

                    if (ugBox.ShowDialog() == DialogResult.OK)
                    {
                        Application.Run(new frmExemplo(frmLogin.Usuario));
                    }
                }
            }
        }
    }
}
