/*
 * Compares an old and a new version of a table and sorts the new data into inserted, changed and
 * removed rows. The key columns come from a PrimaryKeyAttribute on a DataTable property of the
 * type argument, whose table name must match the old table's TableName. Rows are matched through
 * Select filter strings built from key values, and two rows differ when the text of any column
 * differs. Without a matching attribute or key columns, the three result tables come back empty.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Data;
using System.Linq;
using _ixvivex.Dados;


namespace _ixvivex.Tauro
{
    public class DifferenceTable
    {
        public DataTable RemovedRows { get; set; }
        public DataTable ChangedRows { get; set; }
        public DataTable InsertedRows { get; set; }

        /// <summary>
        /// Each result starts as an empty table with no columns, which is what Compare returns when
        /// no key is found. Otherwise each is replaced by a clone of the new table's schema.
        /// </summary>
        public DifferenceTable()
        {
            RemovedRows = new DataTable();
            ChangedRows = new DataTable();
            InsertedRows = new DataTable();
        }

        /// <summary>
        /// T needs a public parameterless constructor, because an instance is created only to read
        /// its properties by reflection. dtFirst is the old table and dtSecond the new one.
        /// </summary>
        public static DifferenceTable Compare<T>(DataTable dtFirst, DataTable dtSecond) 
        {
            if (string.IsNullOrEmpty(dtFirst.TableName))
            {
                throw new Exception("A propriedade TableName não está definida para o DataTable dtFirst.");
            }

            DifferenceTable objDifferenceTable = new DifferenceTable();

            // The work is done on a copy of the new table, because rows are removed from it as
            // they are classified; the caller's dtSecond keeps all its rows.
            DataTable dtSecondaryKey = dtSecond.Copy();

            T objClass = (T)Activator.CreateInstance(typeof(T));
            PropertyInfo[] propriedade = objClass.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);

            for (int i = 0; i < propriedade.Length; i++)
            {
                // Only public DataTable properties carrying the attribute are considered, and only
                // the first such attribute found on each is used.
                if (Attribute.IsDefined(propriedade[i], typeof(PrimaryKeyAttribute)) && (propriedade[i].PropertyType == typeof(DataTable)))
                {
                    object[] matchingAttributes = propriedade[i].GetCustomAttributes(typeof(PrimaryKeyAttribute), true);

                    if (matchingAttributes.Length > 0)
                    {
                        PrimaryKeyAttribute primaryKey = matchingAttributes[0] as PrimaryKeyAttribute;

                        if (primaryKey.TableName == dtFirst.TableName)
                        {
                            // Key columns are the table columns whose names appear in
                            // CollectionKey, compared ignoring case. A key name missing from a
                            // table is skipped without error.
                            var firstTableColumns = dtFirst.Columns.Cast<DataColumn>()
                                .Where(dc => primaryKey.CollectionKey.Contains(dc.ColumnName, StringComparer.Create(System.Globalization.CultureInfo.InvariantCulture, true)));

                            var secondTableColumns = dtSecondaryKey.Columns.Cast<DataColumn>()
                                .Where(dc => primaryKey.CollectionKey.Contains(dc.ColumnName, StringComparer.Create(System.Globalization.CultureInfo.InvariantCulture, true)));

                            DataColumn[] firstTablePrimaryKey = firstTableColumns.ToArray();
                            DataColumn[] secondTablePrimaryKey = secondTableColumns.ToArray();

                            if (firstTablePrimaryKey.Length != 0 && secondTablePrimaryKey.Length != 0)
                            {
                                StringBuilder value = new StringBuilder();

                                // Builds a filter for rows where any key column is null. For
                                // example, keys id and seq give "id is null or seq is null". Such
                                // rows have no usable key and count as inserted.
                                for (int j = 0; j < secondTablePrimaryKey.Length; j++)
                                {
                                    string columnName =  secondTablePrimaryKey[j].ColumnName;
                                    value.Append(columnName +  " is null");

                                    if (j < secondTablePrimaryKey.Length - 1)
                                    {
                                        value.Append(" or ");
                                    }
                                }
                               
                                objDifferenceTable.InsertedRows = dtSecondaryKey.Clone();

                                // With an empty old table every new row is inserted. The loop
                                // walks backwards so indexes stay valid while rows are removed,
                                // which leaves InsertedRows in reverse order.
                                if (dtFirst.Rows.Count == 0)
                                {
                                    for (int j = dtSecondaryKey.Rows.Count - 1; j >= 0; j--)
                                    {
                                        objDifferenceTable.InsertedRows.ImportRow(dtSecondaryKey.Rows[j]);
                                        dtSecondaryKey.Rows.Remove(dtSecondaryKey.Rows[j]);
                                    }
                                }
                                else
                                {
                                    DataRow[] insertedRows = dtSecondaryKey.Select(value.ToString());

                                    for (int j = 0; j < insertedRows.Length; j++)
                                    {
                                        objDifferenceTable.InsertedRows.ImportRow(insertedRows[j]);
                                        dtSecondaryKey.Rows.Remove(insertedRows[j]);
                                    }
                                }

                                // The keys are set only after null-key rows are gone from the
                                // copy, because a primary key forbids nulls and setting it fails
                                // on existing null or duplicate key values. The old table's key is
                                // set on the caller's dtFirst itself.
                                dtFirst.PrimaryKey = firstTablePrimaryKey;
                                dtSecondaryKey.PrimaryKey = secondTablePrimaryKey;

                                objDifferenceTable.ChangedRows = dtSecondaryKey.Clone();
                                objDifferenceTable.RemovedRows = dtSecondaryKey.Clone();

                                for (int j = 0; j < dtFirst.Rows.Count; j++)
                                {
                                    value.Clear();

                                    for (int k = 0; k < dtFirst.PrimaryKey.Count(); k++)
                                    {
                                        string columnName = dtFirst.PrimaryKey[k].ColumnName;
                                        // Each key value is quoted and its apostrophes doubled.
                                        // For example, id 5 and nome d'agua give "id = '5' and
                                        // nome = 'd''agua'".
                                        value.Append(columnName + " = '" + dtFirst.Rows[j][columnName].ToString().Replace("'", "''") + "'");

                                        if (k < dtFirst.PrimaryKey.Count() - 1)
                                        {
                                            value.Append(" and ");
                                        }
                                    }

                                    DataRow[] secondValidResults = dtSecondaryKey.Select(value.ToString());

                                    // An old key that is absent from the new table marks the old
                                    // row as removed.
                                    if (secondValidResults.Length == 0)
                                    {
                                        objDifferenceTable.RemovedRows.ImportRow(dtFirst.Rows[j]);
                                    }
                                    else
                                    {
                                        DataRow[] firstValidResults = dtFirst.Select(value.ToString());

                                        // Every column of the old table is compared as text, so
                                        // the new table must have each of those columns, and
                                        // DBNull equals an empty string. The first difference
                                        // imports the new row once and stops the comparison.
                                        for (int k = 0; k < dtFirst.Columns.Count; k++)
                                        {
                                            if (firstValidResults[0][dtFirst.Columns[k].ColumnName].ToString() != secondValidResults[0][dtFirst.Columns[k].ColumnName].ToString())
                                            {
                                                objDifferenceTable.ChangedRows.ImportRow(secondValidResults[0]);
                                                break;
                                            }
                                        }
                                    }
                                }

                                // Keys found only in the new table are inserted too, next to any
                                // empty-key rows found earlier (already taken out of
                                // dtSecondaryKey). With an empty old table every row was taken
                                // out above.
                                if (dtFirst.Rows.Count != 0)
                                {
                                    for (int j = 0; j < dtSecondaryKey.Rows.Count; j++)
                                    {
                                        value.Clear();

                                        for (int k = 0; k < dtSecondaryKey.PrimaryKey.Count(); k++)
                                        {
                                            string columnName = dtSecondaryKey.PrimaryKey[k].ColumnName;
                                            value.Append(columnName + " = '" + dtSecondaryKey.Rows[j][columnName].ToString().Replace("'", "''") + "'");

                                            if (k < dtSecondaryKey.PrimaryKey.Count() - 1)
                                            {
                                                value.Append(" and ");
                                            }
                                        }

                                        DataRow[] firstValidResults = dtFirst.Select(value.ToString());
                                        DataRow[] secondValidResults = dtSecondaryKey.Select(value.ToString());

                                        // A remaining new row is inserted only if its key is
                                        // missing from the old table. Because the key is set on
                                        // the copy, the filter finds just that one row.
                                        if (secondValidResults.Length != 0 && firstValidResults.Length == 0)
                                        {
                                            for (int k = 0; k < secondValidResults.Length; k++)
                                            {
                                                objDifferenceTable.InsertedRows.ImportRow(secondValidResults[k]);
                                            }
                                        }
                                    }
                                }                              
                            }
                        }
                    }
                }
            }

            return objDifferenceTable;
        }
    }
}
