/*
 * Carries a Table and an optional SQL query filter string as event data derived from EventArgs;
 * both properties remain settable after construction.
 */
using System;
using _ixvivex.Tauro.Components.DataBaseImport.Tables.Models;

namespace _ixvivex.Tauro.Components.DataBaseImport.Tables
{
    /// <summary>
    /// Event argumentos for <see cref="TableItem"/>.
    /// </summary>
    public class TableItemEventArgs : EventArgs
    {
        public Table Table { get; set; }
        /// <summary>
        /// Stays null when the one-argument constructor is used.
        /// </summary>
        public string SqlQueryFilter { get; set; }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="tableItem">The table item.</param>
        public TableItemEventArgs(Table tableItem)
        {
            Table = tableItem;
        }
        /// <summary>
        /// Sets both properties, storing the filter string exactly as given without checking for
        /// null or empty values.
        /// </summary>
        public TableItemEventArgs(Table tableItem,string sqlQueryFilter)
        {
            Table = tableItem;
            SqlQueryFilter = sqlQueryFilter;
        }
    }
}
