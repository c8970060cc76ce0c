/*
 * Gives one shared, lazily created list of tables through Instance. The first read creates it, and
 * because Collection is get-only, every caller works on the same list object.
 */
using System.Collections.Generic;
using _ixvivex.Tauro.Components.DataBaseImport.Tables.Models;

namespace _ixvivex.Tauro.Components.DataBaseImport.Tables
{
    /// <summary>
    /// As tabelas mostradas pelo NavigatorTables, compartilhadas com quem as consulta.
    /// </summary>
    public class TableCollection
    {
        private static TableCollection instance;

        public static TableCollection Instance
        {
            get
            {
                if (instance == null)
                    instance = new TableCollection();
                return instance;
            }
        }

        public List<Table> Collection { get; } = new List<Table>();
    }
}
