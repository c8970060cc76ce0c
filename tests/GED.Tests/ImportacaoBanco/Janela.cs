/*
 * Hosts a control in a modal 800x600 form and polls a readiness check every 100 ms on a WinForms
 * timer, whose ticks run on the UI thread while ShowDialog pumps messages, so the check and the
 * follow-up action can touch the control. The dialog closes on readiness or after 30 seconds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GED.Tests.ImportacaoBanco
{
    internal static class Janela
    {
        /// <summary>
        /// Mostra o controle num formulário até que pronto() seja verdadeiro (ou 30 s); então roda
        /// depois() e fecha. Devolve se ficou pronto.
        /// </summary>
        public static bool Mostrar(Control controle, Func<bool> pronto, Action depois = null)
        {
            using (Form form = new Form { Size = new Size(800, 600) })
            using (Timer timer = new Timer { Interval = 100 })
            {
                controle.Dock = DockStyle.Fill;
                form.Controls.Add(controle);
                bool ok = false;
                DateTime limite = DateTime.Now.AddSeconds(30);
                timer.Tick += (s, e) =>
                {
                    ok = pronto();
                    // On timeout, ok stays false, depois is skipped and the method returns false.
                    if (ok || DateTime.Now > limite)
                    {
                        timer.Stop();
                        if (ok && depois != null)
                            depois();
                        form.Close();
                    }
                };
                // Polling starts only once the form is displayed, though the deadline already
                // counts from before ShowDialog.
                form.Shown += (s, e) => timer.Start();
                form.ShowDialog();
                return ok;
            }
        }
    }
}
