/*
 * Shows the server's tables in a tree grouped by system and group, and forwards table actions to
 * the host through events. Loading starts when the host form is shown: the shared TableCollection
 * is cleared and bgwGrupo fetches the groups off the UI thread. Its completion builds the group
 * nodes under the fixed system nodes, then getTables streams the tables in, each attached under
 * its group or else under its system. Table nodes are told apart from system and group nodes only
 * by ImageIndex 2, and that check guards selection, double click, the context menu and the filter.
 * The import wizard's events drive the optional Console, and the ProgressBox singleton shows load
 * progress.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevComponents.AdvTree;
using _ixvivex.Tauro.Components.DataBaseImport.Messages;
using _ixvivex.Tauro.Components.DataBaseImport.Tables.Models;
using _ixvivex.Tauro.Components.DataBaseImport.WizardImport.Models;
using _ixvivex.Tauro.Utils;

namespace _ixvivex.Tauro.Components.DataBaseImport.Tables
{
    public partial class NavigatorTables : UserControl
    {
        /// <summary>
        /// Name of the table whose start was last logged; it is reset before each wizard run so the
        /// first table of a new run always logs its start.
        /// </summary>
        string actualTableImported = String.Empty;
        /// <summary>
        /// Time at which the current table's first successful record arrived; used to compute the
        /// elapsed time shown when its last record is logged.
        /// </summary>
        DateTime datetimeBeginImport;

        /// <summary>
        /// Raised only for table nodes, carrying the node's Table from its Tag.
        /// </summary>
        [Category("alriRia Events")]
        [Description("Disparado após o duplo clique na tabela")]
        public event TableDoubleClickHandler TableDoubleClick;

        [Category("alriRia Events")]
        [Description("Disparado para visualizar os dados da Tabela")]
        public event TableDataViewClickHandler TableDataViewClick;
        
        [Category("alriRia Properties")]
        [Description("Informa o objeto console")]
        public ConsoleOutput.Console Console { get; set; }

        [Category("alriRia Properties")]
        [Description("Informa o objeto TableDesign que irá trabalhar")]
        public TableDesign TableDesignTarget { get; set; }

        /// <summary>
        /// Changes only when a table node is selected; selecting a system or group node keeps the
        /// previous table.
        /// </summary>
        Models.Table selectedTable = null;
        public Models.Table SelectedTable
        {
            get { return selectedTable; }
        }

        public NavigatorTables()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Total reported by GetTablesCount, used as the progress maximum so each table read
        /// advances the bar by one.
        /// </summary>
        private int tablesCount;
        /// <summary>
        /// Runs after setGroups so the group nodes exist when tables are attached to them.
        /// GetTables calls back once per row and once more with finishReader true at the end. When
        /// the callback arrives off the UI thread, Invoke is synchronous, so addTableNode reads the
        /// reader's current row before the callback returns.
        /// </summary>
        private void getTables()
        {
            Models.TableModel table = new Models.TableModel();
            tablesCount = table.GetTablesCount();

            ProgressBox.Instance.Show("Tabelas", 1, tablesCount, ParentForm);
            ProgressBox.Instance.Operation = @"Carregando tabelas...";
            ProgressBox.Instance.BlockSourceForm = true;

            table.GetTables((asyncSqlDataReader, finishReader) =>
            {
                if (this.InvokeRequired) 
                {
                    MethodInvoker invoker = delegate
                    {
                        addTableNode(asyncSqlDataReader, finishReader);
                    };
                    Invoke(invoker);
                    return;
                }
                addTableNode(asyncSqlDataReader, finishReader);
            });
        }

        /// <summary>
        /// A table goes under the group node whose Name matches its group and system, searching the
        /// whole server subtree, and under its system node when no such group exists. Example:
        /// sq_grupo 7 and sq_sistema 16 look for "sqGrupo:7&amp;sqSistema:16", and without it the
        /// table goes under Licitação, whose DataKeyString is "16". A system value matching no node
        /// adds nothing, yet progress still advances.
        /// </summary>
        private void addTableNode(SqlDataReader asyncSqlDataReader, bool finishReader)
        {
            if (!finishReader)
            {
                string nameNode = asyncSqlDataReader["table_name"].ToString();
                string table_schema_xml = asyncSqlDataReader["table_schema_xml"].ToString();
                string sq_sistema = asyncSqlDataReader["sq_sistema"].ToString();
                string sq_grupo = asyncSqlDataReader["sq_grupo"].ToString();

                Node node = nodeServer.Nodes.Cast<Node>()
                    .Where(n => n.DataKeyString == sq_sistema)
                    .FirstOrDefault();

                if (node != null)
                {
                    var groupNodes = nodeServer.Nodes.Find("sqGrupo:" + sq_grupo + "&sqSistema:" + sq_sistema, true);
                    if (groupNodes.Length > 0)
                    {
                        var group = groupNodes[0];
                        int ni = group.Nodes.Add(new Node(nameNode));
                        group.Nodes[ni].ImageIndex = 2;
                        // The Table in the Tag is what double click, selection, filter and view
                        // read back from the node.
                        group.Nodes[ni].Tag = new Tables.Models.Table
                        {
                            TableName = nameNode,
                            TableSchemaXml = table_schema_xml
                        };
                        // Each table shown is also registered in the shared TableCollection. That
                        // collection is cleared when the host form is first shown and on refresh.
                        TableCollection.Instance.Collection.Add((Models.Table)group.Nodes[ni].Tag);
                    }
                    else
                    {
                        // Fallback for tables with no matching group node, so they remain
                        // reachable under their system.
                        int ni = node.Nodes.Add(new Node(nameNode));
                        node.Nodes[ni].ImageIndex = 2;
                        node.Nodes[ni].Tag = new Tables.Models.Table
                        {
                            TableName = nameNode,
                            TableSchemaXml = table_schema_xml
                        };
                        TableCollection.Instance.Collection.Add((Models.Table)node.Nodes[ni].Tag);
                    }


                }
                ProgressBox.Instance.Detail = nameNode;
                ProgressBox.Instance.Value++;
            }
            else
            {
                // Dropping the loading suffix is the only visible sign that the load has finished.
                nodeServer.Text = "Servidor alriRia";
            }
        }

        /// <summary>
        /// DesignMode keeps the designer from querying the database. Loading is deferred to the
        /// form's Shown event, so the group query and the progress box start once the host form is
        /// on screen.
        /// </summary>
        private void NavigatorTables_Load(object sender, EventArgs e)
        {
            if (!DesignMode)
            {
                FindForm().Shown += (s, ea) =>
                {
                    TableCollection.Instance.Collection.Clear();
                    bgwGrupo.RunWorkerAsync();
                };
            }
        }

        /// <summary>
        /// ImageIndex 2 restricts the event to table nodes; system (0) and group (3) nodes are
        /// ignored.
        /// </summary>
        private void tvTables_NodeDoubleClick(object sender, DevComponents.AdvTree.TreeNodeMouseEventArgs e)
        {
            if (null != TableDoubleClick && e.Node.ImageIndex == 2)
            {
                var table = e.Node.Tag as Tables.Models.Table;
                TableDoubleClick(this, new TableItemEventArgs(table));
            }
        }

        private void tvTables_AfterNodeSelect(object sender, DevComponents.AdvTree.AdvTreeNodeEventArgs e)
        {
            if (e.Node.ImageIndex == 2)
            {
                var table = e.Node.Tag as Tables.Models.Table;
                selectedTable = table;
            }
        }

        /// <summary>
        /// The wizard is modal, so its events arrive while ShowDialog is blocking here.
        /// </summary>
        private void btnImportar_Click(object sender, EventArgs e)
        {
            actualTableImported = "";
            WizardImport.WizardImportWindow wizard = new WizardImport.WizardImportWindow();
            wizard.AfterImported += Wizard_AfterImported;
            wizard.ImportStarted += Wizard_ImportStarted;
            wizard.ImportCompleted += Wizard_ImportCompleted;
            wizard.ImportCancelled += Wizard_ImportCancelled;
            wizard.ShowDialog();
        }

        void Wizard_ImportStarted(object sender, EventArgs e)
        {
            if (null != Console)
            {
                Console.Start();
            }
        }

        void Wizard_ImportCancelled(object sender, EventArgs e)
        {
            if (null != Console)
            {
                Console.LogWarning("Importação cancelada.");
                Console.Stop();
            }
        }

        void Wizard_ImportCompleted(object sender, EventArgs e)
        {
            if (null != Console)
            {
                Console.Stop();
            }
        }

        /// <summary>
        /// Called per record. Example with Count 3: record 1 logs the start and stores the time,
        /// record 2 logs nothing, record 3 logs the end with elapsed time as hh:mm:ss. A record
        /// with an error message logs only the error and does not touch the start tracking.
        /// </summary>
        void Wizard_AfterImported(object sender, RecordEventArgs e)
        {
            if (null != Console)
            {
                if (String.IsNullOrEmpty(e.ErrorMessage))
                {
                    // The start is logged first, so a table with a single record logs both its
                    // start and its end.
                    if (actualTableImported != e.TableName)
                    {
                        actualTableImported = e.TableName;
                        datetimeBeginImport = DateTime.Now;
                        Console.Log(String.Format("{0} iniciada a importação.", e.TableName));
                    }
                    if (e.Record == e.Count)
                    {
                        var tsp = DateTime.Now.Subtract(datetimeBeginImport);
                        Console.Log(String.Format("{0} importação concluída em {1}", e.TableName, tsp.ToString(@"hh\:mm\:ss")));
                    }
                }
                else
                {
                    Console.LogError(e.ErrorMessage, e.XmlRecordError);
                }
            }
        }

        /// <summary>
        /// The context menu opens only on a right click over a table node, at the click position
        /// inside the tree.
        /// </summary>
        private void tvTables_NodeClick(object sender, DevComponents.AdvTree.TreeNodeMouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right && e.Node.ImageIndex == 2)
            {
                contextMenuStrip.Show(tvTables, new System.Drawing.Point(e.X, e.Y));
            }
        }

        /// <summary>
        /// Builds group folders (ImageIndex 3) under the system node whose DataKeyString matches
        /// sq_sistema. A root group goes straight under the system; a child group is searched for
        /// by its parent's Name key within that system. A child row whose parent node does not
        /// exist yet is skipped, so parents must come before their children in the rows.
        /// </summary>
        private void setGroups(DataTable datatable)
        {
            foreach (DataRow row in datatable.Rows)
            {
                string sq_sistema = row["sq_sistema"].ToString();
                string sq_grupo = row["sq_grupo"].ToString();
                string sq_grupoPai = row["sq_grupoPai"].ToString();
                string nm_grupo = row["nm_grupo"].ToString();

                Node node = nodeServer.Nodes.Cast<Node>()
                    .Where(n => n.DataKeyString == sq_sistema)
                    .FirstOrDefault();

                if (node != null)
                {
                    if (String.IsNullOrEmpty(row["sq_grupoPai"].ToString()))
                    {
                        var i = node.Nodes.Add(new Node(nm_grupo));
                        node.Nodes[i].ImageIndex = 3;
                        node.Nodes[i].Name = @"sqGrupo:" + sq_grupo + "&sqSistema:" + sq_sistema;
                    }
                    else
                    {
                        var nodes = node.Nodes.Find("sqGrupo:" + sq_grupoPai + "&sqSistema:" + sq_sistema, true);
                        if (nodes.Length > 0)
                        {
                            var nodePai = nodes[0];
                            var i = nodePai.Nodes.Add(new Node(nm_grupo));
                            nodePai.Nodes[i].ImageIndex = 3;
                            nodePai.Nodes[i].Name = @"sqGrupo:" + sq_grupo + "&sqSistema:" + sq_sistema;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread; the DataTable is handed to RunWorkerCompleted through
        /// e.Result.
        /// </summary>
        private void bgwGrupo_DoWork(object sender, DoWorkEventArgs e)
        {
            Models.TableGroups model = new TableGroups();
            e.Result = model.GetGroups();
        }

        /// <summary>
        /// Back on the UI thread. On success the groups are built before the tables, since
        /// addTableNode looks up group nodes by Name. On error the tree keeps its loading text and
        /// no tables are read.
        /// </summary>
        private void bgwGrupo_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                var dt = e.Result as DataTable;
                setGroups(dt);
                getTables();
            }
            else
            {
                Funcoes.TratarExcecao(e.Error);
            }
        }

        /// <summary>
        /// Allows a single find window, detected by an open form named NavigatorFindTables.
        /// </summary>
        private void btnLocalizar_Click(object sender, EventArgs e)
        {
            if (Application.OpenForms.Cast<Form>().Where(f => f.Name == "NavigatorFindTables").Count() == 0)
            {
                var find = new NavigatorFindTables();
                find.OnSearchText += Find_OnSearchText;
                find.Show();
            }
        }

        /// <summary>
        /// The search starts from the selected node; with nothing selected nothing happens.
        /// </summary>
        private void Find_OnSearchText(SearchTextEventArgs e)
        {
            DevComponents.AdvTree.Node currentNode = tvTables.SelectedNode;
            if (currentNode != null)
            {
                findNodeByText(e.SearchText, tvTables.SelectedNode);
            }
        }

        /// <summary>
        /// Depth-first search from parentNode, comparing both texts after NoAccents and ToLower.
        /// The selected node itself is skipped, so repeating the search moves to the first match
        /// below it. Example: with Licitação selected and "lic" searched, Licitação matches but is
        /// selected, so the first descendant containing "lic" is selected and true stops the
        /// recursion.
        /// </summary>
        private bool findNodeByText(string searchText, DevComponents.AdvTree.Node parentNode)
        {
            if (parentNode.Text.NoAccents().ToLower().IndexOf(searchText.NoAccents().ToLower()) >= 0 &&
                tvTables.SelectedNode != parentNode)
            {
                tvTables.SelectedNode = parentNode;
                return true;
            }
            foreach (DevComponents.AdvTree.Node childNode in parentNode.Nodes)
            {
                bool found = findNodeByText(searchText, childNode);
                if (found == true) { return true; }
            }
            return false;
        }

        /// <summary>
        /// Builds the CREATE TABLE script for the selected table, always qualified with the dbo
        /// schema, e.g. "Empresa" becomes "dbo.Empresa", and puts it on the clipboard. Errors go to
        /// Funcoes.TratarExcecao, and the cursor is restored in every case.
        /// </summary>
        private void áreaDeTransferênciaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                var tableName = "dbo." + tvTables.SelectedNode.Text;
                var table = new Tables.Models.TableModel();
                string script = table.GetSqlScriptCreateTable(tableName);
                Clipboard.SetText(script);
            }
            catch (Exception ex)
            {
                Funcoes.TratarExcecao(ex);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// The dialog is prefilled with the table name plus ".sql". The script is fetched only
        /// after the user confirms, and File.Create overwrites an existing file before the UTF-8
        /// bytes are written.
        /// </summary>
        private void arquivoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            saveFileDialog.FileName = tvTables.SelectedNode.Text + ".sql";
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;

                    var tableName = "dbo." + tvTables.SelectedNode.Text;
                    var table = new Tables.Models.TableModel();
                    string script = table.GetSqlScriptCreateTable(tableName);

                    using (System.IO.FileStream fs = System.IO.File.Create(saveFileDialog.FileName))
                    {
                        byte[] info = new System.Text.UTF8Encoding(true).GetBytes(script);
                        fs.Write(info, 0, info.Length);
                    }
                }
                catch (Exception ex)
                {
                    Funcoes.TratarExcecao(ex);
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Only the children of the eight system nodes are removed; the system nodes themselves
        /// stay, since groups and tables are attached to them by DataKeyString.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            // A load already running (the initial one or a previous click) rebuilds the tree by
            // itself, so the click is ignored.
            if (bgwGrupo.IsBusy)
            {
                return;
            }

            nodeServer.Text = "Servidor alriRia(carregando...)";
            foreach (Node node in nodeServer.Nodes)
            {
                node.Nodes.Clear();
            }
            TableCollection.Instance.Collection.Clear();
            bgwGrupo.RunWorkerAsync();
        }

        /// <summary>
        /// The filter dialog is built for the selected table. OK raises TableDataViewClick with its
        /// SqlQueryResult, and Cancel keeps the stored filter unchanged.
        /// </summary>
        private void filtrarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (null != TableDataViewClick && null != tvTables.SelectedNode && tvTables.SelectedNode.ImageIndex == 2)
            {
                var table = tvTables.SelectedNode.Tag as Tables.Models.Table;
                var filterSql = new FilterToSqlQuery(table);

                // The node's AccessibleDescription keeps the last filter as "top|ano|where" so the
                // dialog reopens pre-filled. The where clause is everything after the second bar,
                // so a bar inside it is kept.
                if (!String.IsNullOrEmpty(tvTables.SelectedNode.AccessibleDescription))
                {
                    filterSql.SqlTop = tvTables.SelectedNode.AccessibleDescription.Split('|')[0];
                    filterSql.Ano = tvTables.SelectedNode.AccessibleDescription.Split('|')[1];
                    filterSql.SqlWhere = tvTables.SelectedNode.AccessibleDescription.Split(new[] { '|' }, 3)[2];
                }

                if (filterSql.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Example: top "100", ano "2020", where "a='x|y'" is stored as
                    // "100|2020|a='x|y'". On reopening, the three-part split gives back "a='x|y'"
                    // as the where clause.
                    tvTables.SelectedNode.AccessibleDescription = filterSql.SqlTop + "|" + filterSql.Ano + "|" + filterSql.SqlWhere;
                    TableDataViewClick(this, new TableItemEventArgs(table, filterSql.SqlQueryResult));
                }
            }
        }

        /// <summary>
        /// Raises the event without a query, for viewing the whole table.
        /// </summary>
        private void visualizarTodosToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (null != TableDataViewClick && tvTables.SelectedNode.ImageIndex == 2)
            {
                var table = tvTables.SelectedNode.Tag as Tables.Models.Table;
                TableDataViewClick(this, new TableItemEventArgs(table));
            }
        }

        private void tvTables_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.F)
            {
                // Ctrl+F reuses the Filtrar menu handler, with the same selected table-node check.
                filtrarToolStripMenuItem_Click(filtrarToolStripMenuItem, new EventArgs());
            }
        }

        /// <summary>
        /// Both delegates carry a TableItemEventArgs built from the node's Table, plus the filter
        /// query when it comes from Filtrar.
        /// </summary>
        public delegate void TableDoubleClickHandler(object sender, TableItemEventArgs e);
        public delegate void TableDataViewClickHandler(object sender, TableItemEventArgs e);
    }
}
