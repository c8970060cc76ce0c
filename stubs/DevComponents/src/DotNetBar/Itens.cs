// Substituto do DevComponents.DotNetBar (BaseItem, ButtonItem, LabelItem, MetroTileItem e a
// coleção de subitens): itens sem janela própria que um controle hospedeiro (NavigationPane,
// SuperTabControl) desenha e cujos cliques repassa.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace DevComponents.DotNetBar
{
    #region BaseItem

    /// <summary>
    /// Item base: nome, texto, visibilidade e subitens. O hospedeiro redesenha quando muda.
    /// </summary>
    [ToolboxItem(false)]
    public class BaseItem : Component
    {
        public event EventHandler Click;

        internal event EventHandler Alterado;

        public BaseItem()
        {
            SubItems = new SubItemsCollection(this);
        }

        public string Name { get; set; } = "";

        private string text = "";
        public string Text
        {
            get { return text; }
            set { text = value; Avisar(); }
        }

        private bool visible = true;
        public bool Visible
        {
            get { return visible; }
            set { visible = value; Avisar(); }
        }

        public bool Enabled { get; set; } = true;

        public object Tag { get; set; }

        public bool GlobalItem { get; set; } = true;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SubItemsCollection SubItems { get; }

        /// <summary>
        /// O item que contém este na coleção de subitens.
        /// </summary>
        public BaseItem Parent { get; internal set; }

        /// <summary>
        /// Dispara o evento Click, como quando o usuário clica no item.
        /// </summary>
        public virtual void RaiseClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }

        internal void Avisar()
        {
            Alterado?.Invoke(this, EventArgs.Empty);
        }
    }

    #endregion

    #region SubItemsCollection

    /// <summary>
    /// Lista ordenada de itens filhos.
    /// </summary>
    public class SubItemsCollection : System.Collections.ObjectModel.Collection<BaseItem>
    {
        private readonly BaseItem dono;

        internal event EventHandler Alterada;

        public SubItemsCollection(BaseItem dono)
        {
            this.dono = dono;
        }

        public void AddRange(BaseItem[] itens)
        {
            foreach (var item in itens)
            {
                Add(item);
            }
        }

        protected override void InsertItem(int index, BaseItem item)
        {
            base.InsertItem(index, item);
            item.Parent = dono;
            Alterada?.Invoke(this, EventArgs.Empty);
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            Alterada?.Invoke(this, EventArgs.Empty);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            Alterada?.Invoke(this, EventArgs.Empty);
        }
    }

    #endregion

    #region ButtonItem e LabelItem

    /// <summary>
    /// Botão de barra: texto, imagem, marcado e grupo de opção (só um marcado por grupo).
    /// </summary>
    public class ButtonItem : BaseItem
    {
        public eButtonStyle ButtonStyle { get; set; }

        public ePopupAnimation PopupAnimation { get; set; }

        public string OptionGroup { get; set; } = "";

        public Image Image { get; set; }

        private bool isChecked;
        public bool Checked
        {
            get { return isChecked; }
            set { isChecked = value; Avisar(); }
        }
    }

    /// <summary>
    /// Rótulo de barra: só texto.
    /// </summary>
    public class LabelItem : BaseItem
    {
    }

    #endregion
}

namespace DevComponents.DotNetBar.Metro
{
    /// <summary>
    /// Ladrilho Metro: um item com texto.
    /// </summary>
    public class MetroTileItem : DevComponents.DotNetBar.BaseItem
    {
    }
}
