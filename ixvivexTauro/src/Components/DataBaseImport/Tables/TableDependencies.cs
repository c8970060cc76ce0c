/*
 * Shows the tables and columns that TableModel reports as dependencies of a given table, as a
 * tree. ShowDependencies hands the table name to a BackgroundWorker, which fetches a DataTable of
 * table_name and column_name rows off the UI thread. On completion, back on the UI thread, each
 * row becomes a table node with a column child, and the whole tree is expanded.
 */
using System;
using System.Windows.Forms;
using _ixvivex.Tauro.Components.DataBaseImport.Tables.Models;
using DevComponents.AdvTree;
using System.Data;

namespace _ixvivex.Tauro.Components.DataBaseImport.Tables
{
    public partial class TableDependencies : global::System.Windows.Forms.UserControl
    {
        public TableDependencies()
        {
            InitializeComponent();
        }

        private void TableDependencies_Load(object sender, EventArgs e)
        {
        }

        public void ShowDependencies(string tableName)
        {
            // A call made while a load is still running is dropped, not queued.
            if (!this.bgw.IsBusy)
                this.bgw.RunWorkerAsync(tableName);
        }

        #region BackGround Worker

        private void bgw_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            TableModel model = new TableModel();
            // Runs on the worker thread and touches no controls; the DataTable is handed over
            // through e.Result.
            e.Result = model.GetDependenciesTable(e.Argument.ToString());
        }

        private void bgw_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Errors thrown in DoWork arrive here in e.Error and are reported instead of filling
            // the tree.
            if (e.Error == null)
            {
                foreach (DataRow item in (e.Result as System.Data.DataTable).Rows)
                {
                    var tableName = item["table_name"].ToString();
                    var column = item["column_name"].ToString();

                    // Only the top-level table nodes are searched; their children are named
                    // after columns.
                    var node = treview.Nodes.Find(tableName, false);

                    if (node.Length > 0)
                    {
                        // Rows for the same table go under one node, for example (A, x) and (A, y)
                        // give A with children x and y. A column already listed is not added again.
                        if (node[0].Nodes.Find(column, false).Length > 0)
                            continue;

                        // Image 1 is the primary-key icon and image 0 the table icon, per the
                        // designer's image list; Name is set so later Find calls match on it.
                        var childId = node[0].Nodes.Add(new Node(column));
                        node[0].Nodes[childId].ImageIndex = 1;
                        node[0].Nodes[childId].Name = column;
                    }
                    else
                    {
                        // The first row for a new table creates its node and its first column
                        // child together.
                        var id = treview.Nodes.Add(new Node(tableName));
                        treview.Nodes[id].ImageIndex = 0;
                        treview.Nodes[id].Name = tableName;

                        var childId = treview.Nodes[id].Nodes.Add(new Node(column));
                        treview.Nodes[id].Nodes[childId].ImageIndex = 1;
                        treview.Nodes[id].Nodes[childId].Name = column;
                    }
                }

                treview.ExpandAll();
            }
            else
            {
                Funcoes.TratarExcecao(e.Error);
            }
        }
        #endregion BackGround Worker
    }
}
