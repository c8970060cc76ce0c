/*
 * Passes search text from a small always-on-top window to whoever subscribes to OnSearchText. The
 * window does no searching itself. Each click, or Enter because the button is the AcceptButton,
 * raises the event again with the trimmed text, so the subscriber decides which occurrence comes
 * next.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;

namespace _ixvivex.Tauro.Components.DataBaseImport.Tables
{
    public class SearchTextEventArgs : EventArgs
    {
        public string SearchText { get; private set; }

        public SearchTextEventArgs(string searchText)
        {
            SearchText = searchText;
        }
    }

    public delegate void SearchTextEventHandler(SearchTextEventArgs e);

    /// <summary>
    /// Janela "Localizar" do NavigatorTables: cada clique (ou Enter) pede a próxima ocorrência do
    /// texto.
    /// </summary>
    public class NavigatorFindTables : Office2007Form
    {
        public event SearchTextEventHandler OnSearchText;

        private TextBoxX txtTexto;
        private ButtonX btnLocalizar;

        public NavigatorFindTables()
        {
            this.InitializeComponent();
        }

        private void btnLocalizar_Click(object sender, EventArgs e)
        {
            // Nothing is raised when there is no subscriber or the text is only spaces.
            if (OnSearchText != null && txtTexto.Text.Trim().Length > 0)
            {
                OnSearchText(new SearchTextEventArgs(txtTexto.Text.Trim()));
            }
        }

        private void InitializeComponent()
        {
            this.txtTexto = new TextBoxX { Location = new Point(12, 12), Size = new Size(220, 20), Name = "txtTexto" };
            this.btnLocalizar = new ButtonX { Location = new Point(240, 10), Size = new Size(75, 23), Name = "btnLocalizar", Text = "Localizar" };
            this.btnLocalizar.Click += new EventHandler(this.btnLocalizar_Click);
            this.AcceptButton = this.btnLocalizar;
            this.ClientSize = new Size(327, 45);
            this.Controls.Add(this.txtTexto);
            this.Controls.Add(this.btnLocalizar);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "NavigatorFindTables";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Localizar";
            this.TopMost = true;
        }
    }
}
