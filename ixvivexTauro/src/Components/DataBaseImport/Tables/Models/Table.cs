/*
 * Turns a table name and its schema XML into an empty XML skeleton. The schema is parsed into a
 * DataTable, and each column becomes an empty child element inside an element named after the
 * table, e.g. "<T><Id></Id><Nome></Nome></T>".
 */
using System.Text;
using System.Data;
using System.Data.SqlClient;
using _ixvivex.Dados;
using _ixvivex.Funcoes;

namespace _ixvivex.Tauro.Components.DataBaseImport.Tables.Models
{
    public class Table
    {
        public string TableName { get; set; }
        public string TableSchemaXml { get; set; }

        public string ToXmlString()
        {
            var stringBuilder = new StringBuilder();

            // If either value is null or empty, the result is an empty string.
            if (!string.IsNullOrEmpty(TableName) && !string.IsNullOrEmpty(TableSchemaXml))
            {
                stringBuilder.Append("<" + TableName + ">");
                foreach (DataColumn column in Funcoes.XmlToDataTable(TableSchemaXml).Columns)
                {
                    stringBuilder.Append("<" + column.ColumnName + ">" + "</" + column.ColumnName + ">");
                }
                stringBuilder.Append("</" + TableName + ">");
            }

            // Shrinks the buffer to the built length before copying it out.
            stringBuilder.Capacity = stringBuilder.Length;
            return stringBuilder.ToString();
        }
    }
}
