/*
 * Shows a vertical, scrollable column of LinkLabels built from CustomMenuItemCollection and turns
 * a click on one into a MenuItemClick event carrying its item. Any change to the collection
 * rebuilds every link, so the panel follows the collection's current order.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace GED
{
    /// <summary>
    /// Lista de links do painel (relatórios, arquivos recentes): um por CustomMenuItem, na ordem da
    /// coleção; o clique dispara MenuItemClick com o item.
    /// </summary>
    public class CustomMenu : FlowLayoutPanel
    {
        #region Eventos

        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        #endregion

        #region Construtor

        public CustomMenu()
        {
            FlowDirection = FlowDirection.TopDown;
            WrapContents = false;
            AutoScroll = true;
            // Adding, removing, moving or replacing an item triggers a full rebuild.
            CustomMenuItemCollection.CollectionChanged += (s, e) => Montar();
        }

        #endregion

        #region Propriedades

        public ObservableCollection<CustomMenuItem> CustomMenuItemCollection { get; } = new ObservableCollection<CustomMenuItem>();

        #endregion

        #region Métodos

        private void Montar()
        {
            // Existing links are dropped first, so a removed item loses its link and the rest are
            // re-added in collection order.
            Controls.Clear();

            foreach (CustomMenuItem item in CustomMenuItemCollection)
            {
                LinkLabel link = new LinkLabel { Text = item.Text, Tag = item, AutoSize = true, Margin = new Padding(3, 4, 3, 4) };
                // The item is read back from the clicked link's Tag.
                link.LinkClicked += (s, e) => MenuItemClick?.Invoke(this, new MenuItemClickEventArgs((CustomMenuItem)((Control)s).Tag));
                Controls.Add(link);
            }
        }

        #endregion
    }
}
