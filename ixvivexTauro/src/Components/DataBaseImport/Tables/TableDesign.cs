using System.Windows.Forms;

namespace _ixvivex.Tauro.Components.DataBaseImport.Tables
{
    /// <summary>
    /// Área de desenho de tabela que o programa anfitrião associa ao NavigatorTables
    /// (TableDesignTarget).
    /// </summary>
    public class TableDesign : UserControl
    {
    }
}
