using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace GED.Tests.Principal
{
    /// <summary>
    /// Auxiliares para conduzir as janelas do GED: responder a um diálogo modal quando ele abre,
    /// esperar uma condição com a fila de mensagens rodando, clicar botões e ler campos privados.
    /// </summary>
    internal static class Tela
    {
        /// <summary>
        /// Roda a ação no formulário T assim que ele estiver visível, se ele abrir em até segundos;
        /// achar o localiza (por padrão, entre os abertos).
        /// </summary>
        public static void Quando<T>(Action<T> acao, Func<T> achar = null, int segundos = 30) where T : Form
        {
            Timer timer = new Timer { Interval = 100 };
            DateTime limite = DateTime.Now.AddSeconds(segundos);
            timer.Tick += (s, e) =>
            {
                T form = achar != null ? achar() : Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                form = form != null && form.Visible ? form : null;
                if (form != null || DateTime.Now > limite)
                {
                    timer.Dispose();
                    if (form != null)
                    {
                        acao(form);
                    }
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Responde com resposta a caixa de mensagem que abrir em até segundos; o retorno diz se ela abriu.
        /// </summary>
        public static Func<bool> Responder(DialogResult resposta, int segundos = 30)
        {
            bool abriu = false;
            Quando<Form>(f => { abriu = true; f.DialogResult = resposta; }, () => Application.OpenForms.OfType<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm"), segundos);
            return () => abriu;
        }

        public static bool Esperar(Func<bool> condicao, int segundos = 30)
        {
            DateTime limite = DateTime.Now.AddSeconds(segundos);
            while (!condicao() && DateTime.Now < limite)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return condicao();
        }

        public static void Clicar(Control raiz, string nome)
        {
            ((Button)raiz.Controls.Find(nome, true)[0]).PerformClick();
        }

        public static T Controle<T>(Control raiz, string nome) where T : Control
        {
            return (T)raiz.Controls.Find(nome, true)[0];
        }

        public static T Campo<T>(object objeto, string nome)
        {
            return (T)objeto.GetType().GetField(nome, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(objeto);
        }
    }
}
