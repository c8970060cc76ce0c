/*
 * Keeps a single report window, reached through the static Instance property. Each Relatorio
 * passed in becomes a new tab with its "@Titulo" parameter as a bold heading, its other parameter
 * values one per line, and its DataTable in a read-only grid. Nothing here shows the window;
 * callers do that.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace _ixvivex.Report
{
    /// <summary>
    /// Janela única de relatórios: uma aba por relatório, com o título, os demais parâmetros e a
    /// tabela de dados. Fechada, a próxima chamada de Instance abre outra.
    /// </summary>
    public class Viewer : Form
    {
        #region Atributos

        private static Viewer instance;

        private readonly TabControl tabRelatorios = new TabControl { Dock = DockStyle.Fill };

        #endregion

        #region Construtor

        private Viewer()
        {
            Text = "Relatórios";
            Size = new Size(900, 600);
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(tabRelatorios);
        }

        #endregion

        #region Propriedades

        public static Viewer Instance
        {
            get
            {
                // Closing the form disposes it, and a disposed form cannot be reused, so a new,
                // empty Viewer takes its place.
                if (instance == null || instance.IsDisposed)
                {
                    instance = new Viewer();
                }

                return instance;
            }
        }

        #endregion

        #region Métodos

        public void AddRelatorio(Relatorio relatorio)
        {
            // When "@Titulo" is absent, the cast gives null and the heading stays empty.
            Label lblTitulo = new Label { Dock = DockStyle.Top, Height = 30, Font = new Font(Font.FontFamily, 12, FontStyle.Bold), Text = (string)relatorio.Parametros["@Titulo"] };
            Label lblParametros = new Label { Dock = DockStyle.Top, Height = 40 };

            foreach (DictionaryEntry parametro in relatorio.Parametros)
            {
                // The cast assumes every key is a string. Hashtable order is not fixed, so the
                // parameter lines can appear in any order.
                if ((string)parametro.Key != "@Titulo")
                {
                    lblParametros.Text += parametro.Value + "\n";
                }
            }

            DataGridView gvDados = new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                RowHeadersVisible = false,
                BackgroundColor = Color.White,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells,
                DataSource = relatorio.Dados
            };

            TabPage tab = new TabPage(relatorio.Nome);
            // Docking is applied from the last added control to the first. The title, added last,
            // takes the top edge, the parameters go below it, and the grid fills the rest.
            tab.Controls.Add(gvDados);
            tab.Controls.Add(lblParametros);
            tab.Controls.Add(lblTitulo);
            tabRelatorios.TabPages.Add(tab);
            tabRelatorios.SelectedTab = tab;
        }

        #endregion
    }
}
