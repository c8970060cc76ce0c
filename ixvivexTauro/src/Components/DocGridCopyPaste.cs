/*
 * Holds one shared clipboard for grid items. Copy and Cut record the chosen items together with
 * the source form name, title and key, and the properties let a later step read them back. The
 * collection overloads of Copy and Cut clear both lists first, so after either call only one of
 * ItemsCopied and ItemsCuted holds items.
 */
using System;
using ComponentOwl.BetterListView;
using System.Collections.Generic;

namespace _ixvivex.Tauro.Components
{
    public class DocGridCopyPaste
    {
        #region Fields

        private List<BetterListViewItem> itemsCopied = new List<BetterListViewItem>();
        private List<BetterListViewItem> itemsCuted = new List<BetterListViewItem>();        

        private string formNameSource;
        /// <summary>
        /// Created on the first read of Instance, and every later read returns that same object.
        /// </summary>
        private static DocGridCopyPaste instance;
       
        #endregion

        #region Singleton

        public static DocGridCopyPaste Instance
        {
            get
            {
                if (instance == null)
                    instance = new DocGridCopyPaste();

                return instance;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Setting this replaces the list that the Copy methods and Cut then clear and fill.
        /// </summary>
        public List<BetterListViewItem> ItemsCopied
        {
            get { return itemsCopied; }
            set { itemsCopied = value; }
        }


        public List<BetterListViewItem> ItemsCuted
        {
            get { return itemsCuted; }
            set { itemsCuted = value; }
        }       

        public String FormNameSource { get; set; }

        public string FormTitleSource { get; set; }

        public string Nukey { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Replaces the copied items with this single item. ItemsCuted and FormTitleSource keep
        /// whatever an earlier call left in them.
        /// </summary>
        public void Copy(BetterListViewItem item, string formNameSource,string nuKey)
        {
            this.ItemsCopied.Clear();            
            this.ItemsCopied.Add(item);            
            this.FormNameSource = formNameSource;
            this.Nukey = nuKey;
        }

        /// <summary>
        /// Clearing both lists means a copy cancels a pending cut, and Cut does the same for a
        /// copy. An empty selection leaves both lists empty, but the source fields are still
        /// overwritten.
        /// </summary>
        public void Copy(BetterListViewSelectedItemCollection itemCollection, string formNameSource, string formTitleSource, string nuKey)
        {
            this.ItemsCopied.Clear();
            this.ItemsCuted.Clear();
            

            for (int i = 0; i < itemCollection.Count; i++)
            {
                this.ItemsCopied.Add(itemCollection[i]);
            }
           
            this.FormNameSource = formNameSource;
            this.FormTitleSource = formTitleSource;
            this.Nukey = nuKey;
        }

        /// <summary>
        /// Same steps as the collection Copy, except the items go to ItemsCuted, so which list
        /// holds items tells a cut from a copy.
        /// </summary>
        public void Cut(BetterListViewSelectedItemCollection itemCollection, string formNameSource, string formTitleSource, string nuKey)
        {
            this.ItemsCopied.Clear();
            this.ItemsCuted.Clear();
            

            for (int i = 0; i < itemCollection.Count; i++)
            {
                this.ItemsCuted.Add(itemCollection[i]);
            }
            this.FormNameSource = formNameSource;
            this.FormTitleSource = formTitleSource;
            this.Nukey = nuKey;
        }
    
        #endregion
    }
}
