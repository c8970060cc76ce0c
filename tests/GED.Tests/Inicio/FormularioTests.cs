using System;
using System.Windows.Forms;
using _ixvivex.Dominus;
using _ixvivex.Tauro.Components;
using Xunit;

namespace GED.Tests.Inicio
{
    /// <summary>
    /// Formulario abre o diálogo como filho da janela principal e devolve o seu resultado. Roda
    /// sob xvfb-run.
    /// </summary>
    public class FormularioTests
    {
        [Fact]
        public void ShowDialogAbreODialogoDaJanelaPrincipal()
        {
            using (Form principal = new Form())
            using (Form dialogo = new Form())
            {
                principal.Show();
                Formulario formulario = new Formulario(principal, new Usuario { NuCpf = "11111111111" });

                Form dono = null;
                dialogo.Shown += (s, e) => dialogo.BeginInvoke((Action)(() =>
                {
                    dono = dialogo.Owner;
                    dialogo.DialogResult = DialogResult.OK;
                }));

                Assert.Equal(DialogResult.OK, formulario.ShowDialog(dialogo));
                Assert.Same(principal, dono);
            }
        }
    }
}
