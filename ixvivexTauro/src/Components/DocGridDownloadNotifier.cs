/*
 * Shows a grid of file downloads, driven by an observable collection of notifier items. Adding an
 * item to ItemCollection subscribes to its progress event and adds one table row keyed by FileId,
 * unless a row with that id is already there. Progress events update that row's percent and byte
 * text on the control's thread. When an item's downloaded bytes reach its total, a one-second
 * timer deletes its rows and removes it from the collection. A second timer runs while the table
 * has rows and shows the network speed in the first row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using _ixvivex.Dados.Model;
using _ixvivex.Tauro.DataManager;
using _ixvivex.Tauro.Properties;
using DevComponents.DotNetBar.Controls;
using System.Net.NetworkInformation;

namespace _ixvivex.Tauro.Components
{
    public partial class DocGridDownloadNotifier : UserControl
    {
        #region Event Handlers

        /// <summary>
        /// Raised with empty arguments after a new download row is added and after a finished
        /// item's rows are removed.
        /// </summary>
        public event EventHandler NotifierItemChanged;

        #endregion //Event Handlers

        #region Fields

        /// <summary>
        /// Data source of the grid, with one row per FileId. The id_arquivo column stays in the
        /// table but has no grid column.
        /// </summary>
        DataTable dtDownload = new DataTable();
        /// <summary>
        /// The constructor subscribes to this collection's CollectionChanged. Items leave it
        /// through TimerRemove_Tick.
        /// </summary>
        ObservableCollection<DocGridDownloadNotifierItem> itemCollection = new ObservableCollection<DocGridDownloadNotifierItem>();
        /// <summary>
        /// The first interface that is up and is Ethernet or Wi-Fi, chosen once at construction. It
        /// is null if none matches, and then no speed is ever shown.
        /// </summary>
        NetworkInterface networkInterface;
        /// <summary>
        /// The interface's IPv4 received-byte total at the last speed tick. A value of 0 means no
        /// reading has been taken yet.
        /// </summary>
        long bytesReceived;

        #endregion //Fields

        #region Properties

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Browsable(false)]
        public ObservableCollection<DocGridDownloadNotifierItem> ItemCollection
        {
            get { return itemCollection; }
            set { itemCollection = value; }
        }

        #endregion //Properties

        #region Constructors

        public DocGridDownloadNotifier()
        {
            this.InitializeComponent();

            this.itemCollection.CollectionChanged += new NotifyCollectionChangedEventHandler(this.DocGridDownloadNotifierItemCollection_CollectionChanged);

            this.dtDownload.RowChanged += new DataRowChangeEventHandler(this.DtDownload_RowChanged);
            this.dtDownload.RowDeleted += new DataRowChangeEventHandler(this.DtDownload_RowDeleted);

            (this.gvDownload.Columns["progressBar"] as DataGridViewProgressBarXColumn).BeforeCellPaint += new EventHandler<BeforeCellPaintEventArgs>(ProgressBar_BeforeCellPaint);

            // These table column names match the DataPropertyName values of the designer's grid
            // columns. That match is how the grid binds to the table with AutoGenerateColumns
            // turned off.
            dtDownload.Columns.Add("im_arquivo", typeof(Bitmap));
            dtDownload.Columns.Add("nm_arquivo");
            dtDownload.Columns.Add("id_arquivo");
            dtDownload.Columns.Add("ds_bytes");
            dtDownload.Columns.Add("ds_velocidade");
            dtDownload.Columns.Add("progressBar", typeof(int));

            this.gvDownload.AutoGenerateColumns = false;
            this.gvDownload.DataSource = dtDownload;

            this.networkInterface = NetworkInterface.GetAllNetworkInterfaces().Where(network => network.OperationalStatus == OperationalStatus.Up && (network.NetworkInterfaceType == NetworkInterfaceType.Ethernet || network.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)).FirstOrDefault();
        }


        /// <summary>
        /// Labels the bar with the column's current Value as a percent, so a value of 25 shows as
        /// "25%".
        /// </summary>
        void ProgressBar_BeforeCellPaint(object sender, BeforeCellPaintEventArgs e)
        {
            DataGridViewProgressBarXColumn progressBar = sender as DataGridViewProgressBarXColumn;            
            
            progressBar.Text = progressBar.Value.ToString() + "%";
        }

        /// <summary>
        /// Stops the speed timer once a deletion leaves the table empty, so the next first row
        /// restarts it from a zeroed byte count.
        /// </summary>
        void DtDownload_RowDeleted(object sender, DataRowChangeEventArgs e)
        {
            if (e.Action == DataRowAction.Delete && dtDownload.Rows.Count == 0)
                timerSpeed.Enabled = false;
        }

        void DtDownload_RowChanged(object sender, DataRowChangeEventArgs e)
        {            
            // The first row added starts the speed timer. The byte count is taken again on its
            // first tick.
            if (e.Action == DataRowAction.Add && dtDownload.Rows.Count == 1)
            {
                bytesReceived = 0;
                timerSpeed.Enabled = true;
            }
        }

        #endregion //Constructors

        #region Methods

        /// <summary>
        /// Only Add actions are handled. Removals and resets leave rows and progress subscriptions
        /// as they are.
        /// </summary>
        void DocGridDownloadNotifierItemCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    DocGridDownloadNotifierItem notifierItem = item as DocGridDownloadNotifierItem;
                    notifierItem.DownloadProgressChanged += new EventHandler(this.NotifierItem_DownloadProgressChanged);

                    // Single quotes in FileId are doubled for the Select filter, and a null id is
                    // matched as an empty string. If a row with that id already exists, the item
                    // still gets a progress subscription, but no row is added and no event is
                    // raised.
                    if (dtDownload.Select("id_arquivo = '" + (notifierItem.FileId ?? string.Empty).Replace("'", "''") + "'").Length == 0)
                    {
                        DataRow dr = dtDownload.NewRow();
                        dr["im_arquivo"] = this.getIconFile(notifierItem.DocGridFileExtensions);
                        dr["nm_arquivo"] = notifierItem.FileName;
                        dr["id_arquivo"] = notifierItem.FileId;
                        // Byte text reads as "downloaded de total", in the same form the progress
                        // handler rewrites later.
                        dr["ds_bytes"] = Funcoes.BytesToString(notifierItem.BytesDownloaded) + " de " + Funcoes.BytesToString(notifierItem.TotalBytes);

                        dtDownload.Rows.Add(dr);

                        if (NotifierItemChanged != null)
                            NotifierItemChanged.Invoke(this, new EventArgs());
                    }
                }
            }
        }

        void NotifierItem_DownloadProgressChanged(object sender, EventArgs e)
        {
            // Progress reported from another thread is handled on the control's thread, where the
            // grid's table and the speed timer are used.
            if (this.InvokeRequired)
            {
                this.Invoke(new EventHandler(this.NotifierItem_DownloadProgressChanged), sender, e);
                return;
            }

            // Rows are matched by comparing the stored id text with FileId, and only the first
            // matching row is updated.
            DocGridDownloadNotifierItem notifierItem = sender as DocGridDownloadNotifierItem;

            for (int i = 0; i < dtDownload.Rows.Count; i++)
            {
                if (dtDownload.Rows[i]["id_arquivo"].ToString() == notifierItem.FileId)
                {

                    // Multiplying by 100 in long before dividing keeps integer precision. For
                    // example, 512 of 2048 bytes gives 51200 / 2048 = 25. A total of zero (unknown
                    // size or empty file) gives 0, or 100 once the bytes equal it.
                    int percent = notifierItem.TotalBytes > 0 ? Convert.ToInt32(notifierItem.BytesDownloaded * 100 / notifierItem.TotalBytes) : (notifierItem.BytesDownloaded == notifierItem.TotalBytes ? 100 : 0);

                    dtDownload.Rows[i]["progressBar"] = percent;
                    dtDownload.Rows[i]["ds_bytes"] = Funcoes.BytesToString(notifierItem.BytesDownloaded) + " de " + Funcoes.BytesToString(notifierItem.TotalBytes);
                    break;
                }
            }

            // The timer is created on the control's thread, so its Tick runs there. The finished
            // row stays for about one second.
            if (notifierItem.BytesDownloaded == notifierItem.TotalBytes)
            {
                this.Invoke(new Action(() =>
                {
                    Timer tmrAux = new Timer();
                    // The Tag carries the item, so TimerRemove_Tick knows which rows and which
                    // collection entry to remove.
                    tmrAux.Tag = notifierItem;
                    tmrAux.Tick += new EventHandler(this.TimerRemove_Tick);
                    tmrAux.Interval = 1000;
                    tmrAux.Enabled = true;
                }));
            }
        }

        private void timerSpeed_Tick(object sender, EventArgs e)
        {
            // The speed is the change in the interface's total IPv4 received bytes between
            // one-second ticks, so it counts all traffic on that interface. It is written only to
            // the first row, from the second tick after the timer starts.
            if (networkInterface != null && dtDownload.Rows.Count > 0)
            {
                IPv4InterfaceStatistics stats = networkInterface.GetIPv4Statistics();

                long bytesNew = stats.BytesReceived - bytesReceived;

                // Skipped when there is no earlier reading, so the whole interface total is never
                // shown as one second's speed.
                if (bytesReceived > 0)
                    dtDownload.Rows[0]["ds_velocidade"] = Funcoes.BytesToString(bytesNew) + "/s";

                bytesReceived = stats.BytesReceived;
            }
        }

        /// <summary>
        /// Deletes every row with the item's FileId, walking backwards so a removal does not shift
        /// rows that are still unchecked. It then removes the item from the collection, raises the
        /// change event and disposes the timer, so the timer fires only once.
        /// </summary>
        private void TimerRemove_Tick(object sender, EventArgs e)
        {
            DocGridDownloadNotifierItem notifierItem = (sender as Timer).Tag as DocGridDownloadNotifierItem;

            for (int i = dtDownload.Rows.Count - 1; i >= 0; i--)
            {
                if (dtDownload.Rows[i]["id_arquivo"].ToString() == notifierItem.FileId)
                {
                    dtDownload.Rows.RemoveAt(i);
                }
            }

            // Commits the removals so that no deleted rows stay pending in the table.
            dtDownload.AcceptChanges();

            itemCollection.Remove(notifierItem);

            if (NotifierItemChanged != null)
                NotifierItemChanged.Invoke(this, new EventArgs());

            (sender as Timer).Dispose();
        }

        private Bitmap getIconFile(DocGridFileExtensions fileExtensions)
        {
            Bitmap icon = new Bitmap(1, 1);

            // Only pdf has an icon. Other extensions get an empty image: a null cell breaks the
            // painting of the grid under Mono.
            if (fileExtensions == DocGridFileExtensions.pdf)
                icon = Resources.icoSmallPdf;

            return icon;
        }

        #endregion //Methods

        /// <summary>
        /// Wired to Load by the designer. It has an empty body.
        /// </summary>
        private void DocGridDownloadNotifier_Load(object sender, EventArgs e)
        {

        }
    }
}
