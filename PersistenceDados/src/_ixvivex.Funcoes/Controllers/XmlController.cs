using System.Data;
using System.IO;

namespace _ixvivex.Funcoes.Controllers
{
    /// <summary>
    /// Conversões de dados para XML.
    /// </summary>
    public static class XmlController
    {
        /// <summary>
        /// A linha como XML de uma tabela de um só registro:
        /// &lt;DocumentElement&gt;&lt;tabela&gt;&lt;coluna&gt;valor&lt;/coluna&gt;...&lt;/tabela&gt;&lt;/DocumentElement&gt;
        /// (colunas nulas ficam de fora).
        /// </summary>
        public static string DataRowToXml(DataRow row)
        {
            DataTable tabela = row.Table.Clone();
            tabela.ImportRow(row);

            using (StringWriter writer = new StringWriter())
            {
                tabela.WriteXml(writer);
                return writer.ToString();
            }
        }
    }
}
