/*
 * Builds an ordered list of grid column definitions, plus a title and client size, by scanning
 * WinForms designer-style source text. The constructor reads the file line by line, keeping
 * "this." lines and collecting the column field names listed in the grid's Columns.AddRange call.
 * Each list view item is then matched to a DataPropertyName line to find its column field, whose
 * header text, visibility and fill weight are read. Columns are emitted in AddRange order, and
 * Title and Size stay at their defaults unless matching lines appear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ComponentOwl.BetterListView;

namespace _ixvivex.Tauro.Components.Editors
{
    public class DataListImportColumns
    {
        /// <summary>
        /// Trimmed lines containing "this." are kept for the lookups after reading; title, size and
        /// AddRange-entry lines are not kept.
        /// </summary>
        List<string> readLines = new List<string>();

        List<DataListColumn> columnCollection = new List<DataListColumn>();
        public List<DataListColumn> ColumnCollection { get { return columnCollection; } }
        public DataListImportColumns(BetterListViewItemCollection itemCollection, string pathListagem)
        {
            // Maps column field name to its DataListColumn; a later item resolving to the same
            // field overwrites the earlier one.
            Hashtable columnsFinded = new Hashtable();
            // Field names in AddRange order, which sets the final column order.
            ArrayList columnNames = new ArrayList();
            bool initColumns = false;
            using (StreamReader content = new StreamReader(pathListagem, Encoding.GetEncoding("iso-8859-1")))
            {

                while (content.Peek() >= 0)
                {

                    string line = content.ReadLine();

                    if (line.IndexOf("this.Text") >= 0)
                    {
                        // "this.Text = \"Clientes\";" yields Clientes.
                        title = line.Split('=')[1].Replace("\"", "").Replace(";", "").Trim();
                    }
                    else if (line.IndexOf("this.ClientSize") >= 0)
                    {
                        // "this.ClientSize = new System.Drawing.Size(800, 600);" yields width 800
                        // and height 600.
                        int width = Convert.ToInt32(line.Split('=')[1].Trim().Split(',')[0].Replace("new System.Drawing.Size(", ""));
                        int height = Convert.ToInt32((line.Split('=')[1].Trim().Split(',')[1]).Replace(");", "").Trim());

                        size = new System.Drawing.Size(width, height);
                    }
                    else
                    {
                        if (initColumns)
                        {
                            // "this.colCodigo," yields colCodigo, and the closing
                            // "this.colValor});" yields colValor.
                            string columnFinded = line.IndexOf("});") >= 0
                                                            ? line.Split('.')[1].Split('}')[0]
                                                            : line.Split('.')[1].Split(',')[0];
                            columnNames.Add(columnFinded);

                            if (line.IndexOf("});") >= 0)
                            {
                                initColumns = false;
                            }
                        }
                        else if (line.Trim().IndexOf("this.") >= 0)
                        {
                            // The AddRange line itself lands here because initColumns is set only
                            // after this check, so collection starts on the next line.
                            readLines.Add(line.Trim());
                        }


                        if (line.IndexOf("this.gridConsulta.Columns.AddRange") >= 0)
                        {
                            initColumns = true;
                        }
                    }
                }

            }

            foreach (BetterListViewItem column in itemCollection)
            {
                // Case-insensitive substring match on the item's Name; the first matching line
                // wins.
                string headerLine = readLines.Where(s => s.IndexOf("DataPropertyName") >= 0
                                                                        && s.IndexOf(column.Name, StringComparison.OrdinalIgnoreCase) >= 0).FirstOrDefault();
                if (!string.IsNullOrEmpty(headerLine))
                {
                    // "this.colCodigo.DataPropertyName = ..." gives the field name colCodigo.
                    string columnName = headerLine.Split('.')[1];

                    DataListColumn dlColumn = new DataListColumn();

                    dlColumn.Name = column.Name;
                    dlColumn.DataPropertyName = column.Name;

                    // Tested on the item's Text, not its Name.
                    if (column.Text.IndexOf("vl_") >= 0)
                    {
                        dlColumn.CellFormat = DataListColumn.Format.Currency;
                        dlColumn.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
                    }

                    string headerText = readLines.Where(s => s.IndexOf("this." + columnName + ".HeaderText") >= 0).FirstOrDefault();
                    if (!string.IsNullOrEmpty(headerText))
                    {
                        dlColumn.HeaderText = headerText.Split('=')[1].Trim().Replace("\"", "").Replace(";", "");
                    }

                    string visibleText = readLines.Where(s => s.IndexOf("this." + columnName + ".Visible") >= 0).FirstOrDefault();
                    if (!string.IsNullOrEmpty(visibleText))
                    {
                        // Any line containing "false" hides the column; otherwise it is visible.
                        dlColumn.Visible = (visibleText.IndexOf("false") >= 0 ? false : true);
                    }

                    string widthText = readLines.Where(s => s.IndexOf("this." + columnName + ".FillWeight") >= 0).FirstOrDefault();
                    if (!string.IsNullOrEmpty(widthText))
                    {
                        // "80.5F;" loses F and ";", then is cut at the dot, giving 80.
                        dlColumn.Width = Convert.ToInt32((widthText.Split('=')[1].Trim().Replace("F", "").Replace(";", "").Split('.')[0]));
                    }

                    columnsFinded[columnName] = dlColumn;

                }
            }

            // Only fields both listed in AddRange and matched to an item are added.
            foreach (var item in columnNames)
            {
                if (columnsFinded.ContainsKey(item.ToString()))
                {
                    columnCollection.Add((DataListColumn)columnsFinded[item.ToString()]);
                }
            }
        }

        private string title;
        public string Title { get { return title; } }

        private System.Drawing.Size size;
        public System.Drawing.Size Size { get { return size; } }
    }
}
