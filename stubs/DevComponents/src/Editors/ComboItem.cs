// Substituto do DevComponents.Editors (ComboItem): item de ComboBoxEx com texto e valor; a caixa
// mostra o texto (ToString).
using System.ComponentModel;
using System.Drawing;

namespace DevComponents.Editors
{
    #region ComboItem

    [ToolboxItem(false)]
    public class ComboItem : Component
    {
        public ComboItem()
        {
        }

        public ComboItem(string text)
        {
            Text = text;
        }

        public string Text { get; set; } = "";

        public object Value { get; set; }

        public Image Image { get; set; }

        public object Tag { get; set; }

        public override string ToString()
        {
            return Text ?? "";
        }
    }

    #endregion
}
