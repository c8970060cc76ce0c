/*
 * Builds a borderless TextBox that fills the control and paints a one-pixel border around it. Each
 * text change rebuilds the RowFilter of the bound table's DefaultView, so the grid shows only the
 * matching rows. The same view is then passed to RowFiltered subscribers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevComponents.AdvTree;
using DevComponents.DotNetBar.SuperGrid;

namespace _ixvivex.Tauro.Components
{
    public delegate void RowFilteredEventHandler(PesquisarEventArgs p);

    /// <summary>
    /// Caixa de pesquisa de uma grade: a cada texto digitado filtra as linhas da tabela ligada à
    /// GridViewSource pelas colunas visíveis da grade (menos ExceptionColumns) e dispara
    /// RowFiltered com a visão filtrada.
    /// </summary>
    public class FindBox : UserControl
    {
        #region Propriedades

        [Category("alriRia Events")]
        public event RowFilteredEventHandler RowFiltered;

        public DataGridView GridViewSource { get; set; }
        public SuperGridControl SuperGridViewSource { get; set; }
        public AdvTree AdvTree { get; set; }
        public List<string> ExceptionColumns { get; set; } = new List<string>();
        public List<string> InvisibleColumns { get; set; } = new List<string>();
        public bool AllowGridViewDoubleClickOnEnter { get; set; }
        public bool HideTreeResultSearch { get; set; }
        public bool WorkFilterCellsGrid { get; set; }
        public Color BorderColor { get; set; } = Color.Gray;

        public Font FontTextBox
        {
            get { return txtPesquisa.Font; }
            set { txtPesquisa.Font = value; }
        }

        #endregion

        private readonly TextBox txtPesquisa;

        public FindBox()
        {
            txtPesquisa = new TextBox { Dock = DockStyle.Fill, BorderStyle = BorderStyle.None, Name = "txtPesquisa" };
            txtPesquisa.TextChanged += new EventHandler(this.txtPesquisa_TextChanged);
            // The inset keeps the TextBox off the border that OnPaint draws along the control's
            // edges.
            this.Padding = new Padding(3, 3, 3, 1);
            this.Controls.Add(txtPesquisa);
        }

        private void txtPesquisa_TextChanged(object sender, EventArgs e)
        {
            // Filtering happens only when the grid's DataSource is itself a DataTable; with no
            // grid or any other source, typing does nothing.
            DataTable tabela = GridViewSource == null ? null : GridViewSource.DataSource as DataTable;
            if (tabela == null)
                return;

            // Os caracteres especiais do LIKE vão entre colchetes; o apóstrofo é dobrado.
            string texto = String.Concat(txtPesquisa.Text.Select(c => "[]*%".IndexOf(c) >= 0 ? "[" + c + "]" : c == '\'' ? "''" : c.ToString()));
            // Each qualifying column becomes one string comparison, so numbers and dates match as
            // text too. For a column "Nome" and the text "ab", it gives Convert([Nome],
            // 'System.String') LIKE '%ab%'.
            var condicoes = GridViewSource.Columns.Cast<DataGridViewColumn>()
                .Where(c => c.Visible && tabela.Columns.Contains(c.DataPropertyName) && !ExceptionColumns.Contains(c.DataPropertyName))
                .Select(c => "Convert([" + c.DataPropertyName.Replace("]", "\\]") + "], 'System.String') LIKE '%" + texto + "%'");

            // Empty text clears the filter and shows every row. If no column qualifies, the joined
            // string is also empty, so no filter applies.
            tabela.DefaultView.RowFilter = texto.Length == 0 ? "" : String.Join(" OR ", condicoes);

            // Raised on every change, including when the filter is cleared.
            if (RowFiltered != null)
                RowFiltered(new PesquisarEventArgs(tabela.DefaultView));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Width - 1 and Height - 1 keep the right and bottom edges inside the client area.
            using (Pen pen = new Pen(BorderColor))
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
        }
    }
}
