/*
 * Builds a select for one table from a row limit, a year and a free condition typed into a fixed
 * dialog. The year starts from the session year. OK closes the dialog only after the limit and the
 * year pass their checks, so a caller that reads SqlQueryResult after DialogResult.OK gets either
 * no limit or a positive integer one. The query restricts rows to the session unit's nu_cnpj and
 * the chosen year, and any typed condition is added on top of that.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using _ixvivex.Tauro.Components.ApplicationSettings;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;

namespace _ixvivex.Tauro.Components.DataBaseImport.Tables
{
    /// <summary>
    /// Diálogo do filtro dos dados de uma tabela: quantidade de registros (top), exercício e
    /// condição SQL livre; SqlQueryResult é o select que o TableDataView executa.
    /// </summary>
    public class FilterToSqlQuery : Office2007Form
    {
        #region Controles

        private TextBoxX txtTop;
        private TextBoxX txtAno;
        private TextBoxX txtWhere;
        private ButtonX btnOk;
        private ButtonX btnCancelar;

        #endregion

        private readonly Models.Table table;

        public FilterToSqlQuery(Models.Table table)
        {
            // Assigned before InitializeComponent, which reads table.TableName for the window
            // title.
            this.table = table;
            this.InitializeComponent();
            this.Ano = RuntimeInfo.Instance.DtAno;
        }

        #region Propriedades

        public string SqlTop
        {
            get { return txtTop.Text.Trim(); }
            set { txtTop.Text = value; }
        }

        public string Ano
        {
            get { return txtAno.Text.Trim(); }
            set { txtAno.Text = value; }
        }

        public string SqlWhere
        {
            get { return txtWhere.Text.Trim(); }
            set { txtWhere.Text = value; }
        }

        /// <summary>
        /// Os registros da unidade gestora da sessão no exercício, com a condição e o top
        /// informados.
        /// </summary>
        public string SqlQueryResult
        {
            get
            {
                StringBuilder sql = new StringBuilder("select ");
                if (SqlTop.Length > 0)
                    sql.Append("top " + SqlTop + " ");
                // Doubling each closing bracket keeps the name inside its brackets: a table named
                // a]b becomes [a]]b].
                sql.Append("* from [alriRia_Contabilis].dbo.[" + table.TableName.Replace("]", "]]") + "] (nolock)");
                // The unit identifier has its quotes doubled. The year goes in as typed, and
                // btnOk_Click accepts only four digits before returning OK.
                sql.Append(" where nu_cnpj = '" + RuntimeInfo.Instance.NuCnpj.Replace("'", "''") + "' and dt_ano = '" + Ano + "'");
                if (SqlWhere.Length > 0)
                    sql.Append(" and (" + SqlWhere + ")");
                return sql.ToString();
            }
        }

        #endregion

        private void btnOk_Click(object sender, EventArgs e)
        {
            int top;
            // An empty limit is allowed and means no top clause. "0", "-5" and "abc" are rejected.
            if (SqlTop.Length > 0 && (!int.TryParse(SqlTop, out top) || top <= 0))
            {
                MessageBox.Show("Informe no top um número maior que zero.", "Filtrar", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // MaxLength caps txtAno at four characters, but "24" or "20a4" are still refused here.
            if (Ano.Length != 4 || !Ano.All(char.IsDigit))
            {
                MessageBox.Show("Informe o exercício com quatro dígitos.", "Filtrar", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Setting DialogResult closes the modal dialog. Cancelar does the same through its own
            // DialogResult property.
            this.DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.txtTop = new TextBoxX { Location = new Point(100, 12), Size = new Size(60, 20), Name = "txtTop" };
            this.txtAno = new TextBoxX { Location = new Point(100, 40), Size = new Size(60, 20), Name = "txtAno", MaxLength = 4 };
            this.txtWhere = new TextBoxX { Location = new Point(100, 68), Size = new Size(320, 80), Name = "txtWhere", Multiline = true, ScrollBars = ScrollBars.Vertical };
            this.btnOk = new ButtonX { Location = new Point(264, 160), Size = new Size(75, 23), Name = "btnOk", Text = "OK" };
            this.btnCancelar = new ButtonX { Location = new Point(345, 160), Size = new Size(75, 23), Name = "btnCancelar", Text = "Cancelar", DialogResult = DialogResult.Cancel };
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            this.Controls.Add(new LabelX { Location = new Point(12, 12), Size = new Size(85, 20), Text = "Registros (top):" });
            this.Controls.Add(new LabelX { Location = new Point(12, 40), Size = new Size(85, 20), Text = "Exercício:" });
            this.Controls.Add(new LabelX { Location = new Point(12, 68), Size = new Size(85, 20), Text = "Condição:" });
            this.Controls.AddRange(new Control[] { this.txtTop, this.txtAno, this.txtWhere, this.btnOk, this.btnCancelar });
            this.CancelButton = this.btnCancelar;
            this.ClientSize = new Size(432, 195);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FilterToSqlQuery";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Filtrar " + table.TableName;
        }
    }
}
