/*
 * Shows the rows of one database table in an editable grid and writes each cell edit back to that
 * table. ShowTableData builds the grid columns and a matching DataTable from the table's schema
 * XML. After a one-second timer it asks TableModel to stream rows into addRow on the UI thread,
 * either for the whole table or for a given query. When the stream reports its end, the grid is
 * bound to the DataTable, the find box is enabled and edit tracking starts. Each committed edit
 * runs updateCell, which sends an UPDATE keyed on the read-only primary-key columns and restores
 * the old value if the update fails.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using _ixvivex.Tauro.Components.ApplicationSettings;
using _ixvivex.Tauro.Components.DataBaseImport.Tables.Models;

namespace _ixvivex.Tauro.Components.DataBaseImport.Tables
{
    #region TableDataView

    public partial class TableDataView : global::System.Windows.Forms.UserControl
    {
        /// <summary>
        /// The table being shown; updateCell uses it as the update target and RefreshData uses it
        /// to reload.
        /// </summary>
        private Models.Table tableItem;
        /// <summary>
        /// Receives the same values as the grid rows while loading; it becomes the grid's
        /// DataSource once the reader reports its end.
        /// </summary>
        private DataTable dataTable = new DataTable();
        private DataTable dtSchema;
        /// <summary>
        /// Value the cell held when editing began, put back if the database update fails.
        /// </summary>
        private object oldCellValue;

        #region Construtores

        public TableDataView()
        {
            InitializeComponent();
            // Columns come only from the schema, so binding dataTable in addRow does not add a
            // second, generated set of columns.
            this.dataGridViewX.AutoGenerateColumns = false;
        }

        #endregion Construtores

        private void ClearSchema()
        {
            this.dataTable.Rows.Clear();
            this.dataTable.Columns.Clear();
            this.dataGridViewX.Columns.Clear();
            this.dataGridViewX.DataSource = null;
        }

        public void ShowTableData(Models.Table tableItem, string sqlQueryFilter = null)
        {
            this.ClearSchema();
            // ClearSchema has just emptied the grid columns, so this block runs on every call and
            // rebuilds the columns from the schema.
            if (this.dataGridViewX.Columns.Count == 0)
            {
                this.tableItem = tableItem;
                this.dtSchema = Funcoes.XmlToDataTable(tableItem.TableSchemaXml);
                foreach (DataRow r in this.dtSchema.Rows)
                {
                    DataGridViewTextBoxColumn dc = new DataGridViewTextBoxColumn();
                    dc.DataPropertyName = r["column_name"].ToString();
                    dc.HeaderText = r["column_name"].ToString();
                    dc.Name = r["column_name"].ToString();
                    dc.Width = 150;

                    // Primary-key columns are made read-only, and updateCell later treats exactly
                    // the read-only columns as the key of its WHERE clause.
                    if (r["primary_key"].ToString() == "1")
                        dc.ReadOnly = true;

                    this.dataGridViewX.Columns.Add(dc);
                    this.dataTable.Columns.Add(dc.Name);
                }

                // Without a primary key no row can be identified for the update, so such a table
                // is shown read-only instead of failing on every edit.
                this.dataGridViewX.ReadOnly = !this.dtSchema.Rows.Cast<DataRow>().Any(r => r["primary_key"].ToString() == "1");
            }

            // Edit tracking is detached while loading so that filling cells sends no updates;
            // addRow attaches it again when the reader finishes.
            this.dataGridViewX.CellValueChanged -= new DataGridViewCellEventHandler(this.dataGridViewX_CellValueChanged);

            // The load starts once, one second later, on the UI thread: the tick runs the load and
            // then stops the timer.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 1000 };
            timer.Tick += (sender, e) =>
            {
                this.getDataView(sqlQueryFilter);
                timer.Enabled = false;
            };

            timer.Enabled = true;
        }

        private void getDataView(string sqlQueryFilter = null)
        {
            this.warningBox.Visible = false;
            this.lblRegistro.Text = "Registros: 0";

            // A null or empty filter loads the whole table for the RuntimeInfo values NuCnpj and
            // DtAno; otherwise the given query is run.
            if (string.IsNullOrEmpty(sqlQueryFilter))
                this.GetTableDataView();
            else
                this.GetTableDataViewByQueryFilter(sqlQueryFilter);
        }

        private void GetTableDataView()
        {
            var model = new TableModel();
            model.GetTableDataView(
                this.tableItem.TableName,
                RuntimeInfo.Instance.NuCnpj,
                RuntimeInfo.Instance.DtAno,
                (asyncSqlDataReader, finishReader) =>
                {
                    // The callback may arrive on another thread, so it is passed to the UI thread
                    // with Invoke before any control is touched; Invoke waits for the call to
                    // finish.
                    if (this.InvokeRequired)
                    {
                        MethodInvoker invoker = delegate
                        {
                            this.addRow(asyncSqlDataReader, finishReader);
                        };

                        this.Invoke(invoker);
                    }
                    else
                    {
                        this.addRow(asyncSqlDataReader, finishReader);
                    }
                });
        }

        private void GetTableDataViewByQueryFilter(string sqlQueryFilter)
        {
            var model = new TableModel();
            model.GetTableDataViewByQueryFilter(
                sqlQueryFilter,
                (asyncSqlDataReader, finishReader) =>
                {
                    if (this.InvokeRequired)
                    {
                        MethodInvoker invoker = delegate
                        {
                            this.addRow(asyncSqlDataReader, finishReader);
                        };

                        this.Invoke(invoker);
                    }
                    else
                    {
                        this.addRow(asyncSqlDataReader, finishReader);
                    }
                },
                (exception) =>
                {
                    // Query errors are shown in the warning bar, and the progress indicator is
                    // hidden.
                    if (this.InvokeRequired)
                    {
                        MethodInvoker invoker = delegate
                        {
                            this.showWarningBox(exception.Message);
                        };

                        this.Invoke(invoker);
                    }
                    else
                    {
                        this.showWarningBox(exception.Message);
                    }
                });
        }

        private void showWarningBox(string message)
        {
            this.pnProgress.Visible = false;
            this.warningBox.Text = message;
            this.warningBox.Visible = true;
            this.warningBox.Refresh();
        }


        private void addRow(System.Data.SqlClient.SqlDataReader asyncSqlDataReader, bool finishReader)
        {
            // A false flag means the reader holds a row to copy; true marks the end of the data.
            if (!finishReader)
            {
                var index = this.dataGridViewX.Rows.Add();
                var dtRow = this.dataTable.NewRow();
                // Each text column copies the reader field of the same name into both the new grid
                // cell and the new DataTable row.
                foreach (var item in this.dataGridViewX.Columns.Cast<DataGridViewColumn>().Where(c => c.GetType() == typeof(DataGridViewTextBoxColumn)))
                {
                    this.dataGridViewX.Rows[index].Cells[item.Name].Value = asyncSqlDataReader[item.Name];
                    dtRow[item.Name] = asyncSqlDataReader[item.Name];
                }

                this.dataTable.Rows.Add(dtRow);
                // The count is read back from the label: "Registros: 41" splits on the space into
                // "41", which gives 42.
                var scan = System.Convert.ToInt32(this.lblRegistro.Text.Split(' ')[1]) + 1;
                this.lblRegistro.Text = "Registros: " + scan.ToString();
            }
            else
            {
                // Binding happens only after the last row, and only then are the find box enabled
                // and edit tracking attached.
                this.dataGridViewX.DataSource = this.dataTable;
                this.pnProgress.Visible = false;
                this.findBox.Enabled = true;
                this.dataGridViewX.CellValueChanged += new DataGridViewCellEventHandler(this.dataGridViewX_CellValueChanged);
            }
        }

        private void TableDataView_Load(object sender, EventArgs e)
        {
            this.Dock = DockStyle.Fill;
        }

        private void dataGridViewX_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            this.updateCell(e);
        }

        private void updateCell(DataGridViewCellEventArgs e)
        {
            // Read-only columns are taken as the primary key, matching how ShowTableData marks
            // them.
            var columnPks = this.dataGridViewX.Columns.Cast<DataGridViewColumn>().Where(dc => dc.ReadOnly == true).ToList();
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("update [alriRia_Contabilis].dbo." + this.tableItem.TableName + " ");
            sbSql.Append("set " + this.dataGridViewX.Columns[e.ColumnIndex].Name + " = @" + this.dataGridViewX.Columns[e.ColumnIndex].Name + " ");
            sbSql.Append("where ");
            // For key columns id and seq and an edited column name, the text becomes "set name =
            // @name where id = @id  and seq = @seq"; each column name is also its parameter name.
            foreach (var item in columnPks)
            {
                sbSql.Append(item.Name + " = @" + item.Name + " ");
                // The separator is added after every key except the one named like the last key.
                if (!item.Name.Equals(columnPks.Last().Name))
                    sbSql.Append(" and ");
            }

            sbSql.Capacity = sbSql.Length;

            var ac = new _ixvivex.Dados.clsAcessoDados();
            ac.ComandoSql = true;
            DateTime dt;
            // A value is sent as a typed DateTime only when it parses as a date and the column
            // name starts with dt_; every other value is sent untyped.
            if (DateTime.TryParse(this.dataGridViewX[e.ColumnIndex, e.RowIndex].Value.ToString(), out dt) && this.dataGridViewX.Columns[e.ColumnIndex].Name.Substring(0, 3) == "dt_")
                ac._ixvivexAddParametro("@" + this.dataGridViewX.Columns[e.ColumnIndex].Name, SqlDbType.DateTime, this.dataGridViewX[e.ColumnIndex, e.RowIndex].Value);
            else
                ac._ixvivexAddParametro("@" + this.dataGridViewX.Columns[e.ColumnIndex].Name, this.dataGridViewX[e.ColumnIndex, e.RowIndex].Value);

            // Key values come from the same row's read-only cells, which the user cannot edit.
            foreach (var item in columnPks)
            {
                ac._ixvivexAddParametro("@" + item.Name, this.dataGridViewX.Rows[e.RowIndex].Cells[item.Name].Value);
            }

            try
            {
                ac._ixvivexExecProcedure(sbSql.ToString());
            }
            catch (Exception exception)
            {
                // On failure the error is reported and the cell gets back the value saved in
                // CellBeginEdit.
                Funcoes.TratarExcecao(exception);
                this.IgnoreCellValueChanges(e);
            }
        }

        private void IgnoreCellValueChanges(DataGridViewCellEventArgs e)
        {
            // Detaching first keeps the restore from firing CellValueChanged and sending the old
            // value as another update.
            this.dataGridViewX.CellValueChanged -= new DataGridViewCellEventHandler(this.dataGridViewX_CellValueChanged);
            this.dataGridViewX[e.ColumnIndex, e.RowIndex].Value = this.oldCellValue;
            this.dataGridViewX.CellValueChanged += new DataGridViewCellEventHandler(this.dataGridViewX_CellValueChanged);
        }

        public void RefreshData()
        {
            // Resets the view and reloads the same table with no query filter, even if it was
            // first shown with one.
            this.warningBox.Visible = false;
            this.dataTable.Rows.Clear();
            this.lblRegistro.Text = "Registros: 0";
            this.pnProgress.Visible = true;
            this.dataGridViewX.DataSource = null;
            this.ShowTableData(this.tableItem);
        }

        private void dataGridViewX_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Saved so that IgnoreCellValueChanges can restore it if the update fails.
            this.oldCellValue = this.dataGridViewX[e.ColumnIndex, e.RowIndex].Value;
        }

        private void findBox_RowFiltered(PesquisarEventArgs p)
        {
            // Shows the number of rows left after the find box filter rather than the number
            // loaded.
            this.lblRegistro.Text = "Registros: " + p.DefaultView.Count.ToString();
        }
    }
    #endregion TableDataView
}
