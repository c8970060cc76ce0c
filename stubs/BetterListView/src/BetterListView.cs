// Substituto do ComponentOwl.BetterListView (BetterListView, BetterListViewItem, as coleções de
// itens e de selecionados, e o evento de troca de seleção): uma ListView do Windows Forms com
// itens tipados, contagem de atualização (IsUpdating) e o evento SelectedItemsChanged com os
// selecionados novos.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ComponentOwl.BetterListView
{
    #region BetterListView

    public class BetterListView : ListView
    {
        private int atualizando;

        /// <summary>
        /// Disparado quando os itens selecionados mudam.
        /// </summary>
        public event BetterListViewSelectedItemsChangedEventHandler SelectedItemsChanged;

        public BetterListView()
        {
            Items = new BetterListViewItemCollection(this);
            HideSelection = false;
        }

        public new BetterListViewItemCollection Items { get; }

        public new BetterListViewSelectedItemCollection SelectedItems
        {
            get { return new BetterListViewSelectedItemCollection(base.SelectedItems); }
        }

        internal ListViewItemCollection ItensBase
        {
            get { return base.Items; }
        }

        /// <summary>
        /// Verdadeiro entre BeginUpdate e o EndUpdate correspondente.
        /// </summary>
        public bool IsUpdating
        {
            get { return atualizando > 0; }
        }

        public new void BeginUpdate()
        {
            if (atualizando++ == 0)
            {
                base.BeginUpdate();
            }
        }

        public new void EndUpdate()
        {
            if (atualizando > 0 && --atualizando == 0)
            {
                base.EndUpdate();
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            var novos = new BetterListViewItemCollection();
            foreach (var item in SelectedItems)
            {
                novos.Add(item);
            }
            SelectedItemsChanged?.Invoke(this, new BetterListViewSelectedItemsChangedEventArgs(BetterListViewSelectionChangeMode.Selection, novos, null));
        }
    }

    #endregion

    #region BetterListViewItem

    public class BetterListViewItem : ListViewItem
    {
        public BetterListViewItem()
        {
        }

        public BetterListViewItem(string text) : base(text)
        {
        }

        public BetterListViewItem(string text, int imageIndex) : base(text, imageIndex)
        {
        }
    }

    #endregion

    #region Coleções

    /// <summary>
    /// Itens de uma BetterListView ou uma lista avulsa de itens (quando criada sem lista).
    /// </summary>
    public class BetterListViewItemCollection : IEnumerable<BetterListViewItem>
    {
        private readonly BetterListView dona;
        private readonly List<BetterListViewItem> avulsos = new List<BetterListViewItem>();

        public BetterListViewItemCollection()
        {
        }

        internal BetterListViewItemCollection(BetterListView dona)
        {
            this.dona = dona;
        }

        private IList Lista
        {
            get { return dona != null ? (IList)dona.ItensBase : avulsos; }
        }

        public int Count
        {
            get { return Lista.Count; }
        }

        public BetterListViewItem this[int index]
        {
            get { return (BetterListViewItem)Lista[index]; }
        }

        public BetterListViewItem Add(BetterListViewItem item)
        {
            if (dona != null)
            {
                dona.ItensBase.Add(item);
            }
            else
            {
                avulsos.Add(item);
            }
            return item;
        }

        public BetterListViewItem Add(string text, int imageIndex)
        {
            return Add(new BetterListViewItem(text, imageIndex));
        }

        public void RemoveAt(int index)
        {
            Lista.RemoveAt(index);
        }

        public void Clear()
        {
            Lista.Clear();
        }

        public int IndexOf(BetterListViewItem item)
        {
            return Lista.IndexOf(item);
        }

        public IEnumerator<BetterListViewItem> GetEnumerator()
        {
            return Lista.Cast<BetterListViewItem>().ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Os itens selecionados de uma BetterListView, no momento da leitura.
    /// </summary>
    public class BetterListViewSelectedItemCollection : IEnumerable<BetterListViewItem>
    {
        private readonly List<BetterListViewItem> itens;

        internal BetterListViewSelectedItemCollection(ListView.SelectedListViewItemCollection selecionados)
        {
            itens = selecionados.Cast<ListViewItem>().OfType<BetterListViewItem>().ToList();
        }

        public int Count
        {
            get { return itens.Count; }
        }

        public BetterListViewItem this[int index]
        {
            get { return itens[index]; }
        }

        public IEnumerator<BetterListViewItem> GetEnumerator()
        {
            return itens.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return itens.GetEnumerator();
        }
    }

    #endregion

    #region Evento de seleção

    public enum BetterListViewSelectionChangeMode
    {
        Selection
    }

    public class BetterListViewSelectedItemsChangedEventArgs : EventArgs
    {
        public BetterListViewSelectedItemsChangedEventArgs(BetterListViewSelectionChangeMode changeMode,
            BetterListViewItemCollection selectedItemsNew, BetterListViewItemCollection selectedItemsOld)
        {
            // Only selectedItemsNew is kept here; changeMode and selectedItemsOld are ignored, and
            // OnSelectedIndexChanged passes null for the old items. The ComponentOwl arguments
            // also expose the change mode and the previous selection.
            SelectedItemsNew = selectedItemsNew;
        }

        public BetterListViewItemCollection SelectedItemsNew { get; }
    }

    public delegate void BetterListViewSelectedItemsChangedEventHandler(object sender, BetterListViewSelectedItemsChangedEventArgs eventArgs);

    #endregion
}
