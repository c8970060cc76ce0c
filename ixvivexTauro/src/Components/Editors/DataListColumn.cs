/*
 * Holds one listing column's layout: its name, bound data property, header text, cell format,
 * alignment, visibility and width.
 */
using System.Windows.Forms;

namespace _ixvivex.Tauro.Components.Editors
{
    /// <summary>
    /// Coluna de uma listagem, lida do designer de um formulário por DataListImportColumns.
    /// </summary>
    public class DataListColumn
    {
        #region Enumeradores

        public enum Format
        {
            Text,
            Currency
        }

        #endregion

        #region Propriedades

        public string Name { get; set; }
        public string DataPropertyName { get; set; }
        public string HeaderText { get; set; }
        public Format CellFormat { get; set; }
        /// <summary>
        /// Unless set otherwise, a column is middle-left aligned, visible and 100 wide, and
        /// CellFormat starts as Text, the enum's first value.
        /// </summary>
        public DataGridViewContentAlignment Alignment { get; set; } = DataGridViewContentAlignment.MiddleLeft;
        public bool Visible { get; set; } = true;
        public int Width { get; set; } = 100;

        #endregion
    }
}
