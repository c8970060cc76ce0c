/*
 * Shows progress while a background worker deletes the stored data of each table listed by
 * TableModel that has a matching XML file in PathXmlFile, then raises OnCompleted or OnError on
 * the UI thread. Start launches the worker. DoWork posts coded progress messages, which
 * bgw_ProgressChanged turns into bar and label updates. bgw_RunWorkerCompleted routes the outcome
 * to the events. PathXmlFile must be set before Start.
 */
using _ixvivex.Tauro.Components.DataBaseImport.Tables.Models;
using _ixvivex.Funcoes.Controllers;
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;


namespace _ixvivex.Tauro.Components.DataBaseImport.WizardImport
{
    public partial class DeleteAllTablesProgress : UserControl
    {
        #region Events & Delegates

        public delegate void OnErrorEventHandler(object sender, DeleteAllTablesEventArgs e);
        [Category("alriRia Events"), Description("Disparado após o término da exclusão das tabelas")]
        public event EventHandler OnCompleted;
        [Category("alriRia Events"), Description("Disparado após algum erro durante a exclusão das tabelas")]
        public event OnErrorEventHandler OnError;

        #endregion

        #region Properties

        [Category("alriRia Properties"), Description("Informa qual o path que se encontram os arquivos xml")]
        public string PathXmlFile { get; set; }

        #endregion


        public DeleteAllTablesProgress()
        {
            InitializeComponent();

            // Clears the designer placeholder text so the label stays empty until the first
            // message arrives.
            lblProgresso.Text = "";
        }


        public void Start()
        {
            // A Start call made while the worker is running is ignored, not queued.
            if (!bgw.IsBusy)
            {
                bgw.RunWorkerAsync();
            }
        }

        public void Reset()
        {
            lblProgresso.Text = "";
            progressBarX.Value = 0;
        }

        #region Eventos do Background Worker

        /// <summary>
        /// Any exception thrown here, including one from Path.Combine when PathXmlFile is null,
        /// reaches bgw_RunWorkerCompleted as e.Error and is reported through OnError.
        /// </summary>
        private void bgw_DoWork(object sender, DoWorkEventArgs e)
        {
            var model = new TableModel();
            var dtTables = model.GetTablesByOrder("desc");

            // Sent before the loop so the bar's Maximum is set on the UI thread before any
            // increment arrives.
            bgw.ReportProgress(0, dtTables);

            foreach (DataRow row in dtTables.Rows)
            {
                var tableName = row["table_name"].ToString();
                var file = Path.Combine(PathXmlFile, tableName + ".xml");

                // Every table advances the bar whether or not it has a file, but only tables with
                // a file are deleted.
                bgw.ReportProgress(2, tableName);

                if (File.Exists(file))
                {
                    bgw.ReportProgress(1, tableName);
                    // The deletion is scoped by the CNPJ and year held in RuntimeInfo.Instance.
                    model.DeleteTable(tableName, Tauro.Components.ApplicationSettings.RuntimeInfo.Instance.NuCnpj, Tauro.Components.ApplicationSettings.RuntimeInfo.Instance.DtAno);
                }
            }
        }

        private void bgw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ProgressPercentage is used as a message code, not a percentage: 0 carries the table
            // list, 1 names a table being deleted and 2 names a table being read.
            var state = e.ProgressPercentage;

            switch (state)
            {
                case 0:
                    progressBarX.Maximum = (e.UserState as DataTable).Rows.Count;
                    break;

                case 1:
                    lblProgresso.Text = "Excluíndo " + e.UserState.ToString();
                    break;

                case 2:
                    progressBarX.Value++;
                    // Multiplying by a long keeps the product from overflowing int. With 4 tables,
                    // the first code 2 gives 1*100/4 = 25%. With no tables, no code 2 is ever
                    // sent, so this division is never reached.
                    var progress = Convert.ToInt32(progressBarX.Value * Convert.ToInt64(100) / progressBarX.Maximum);
                    progressBarX.Text = progress + "%";

                    lblProgresso.Text = "Lendo " + e.UserState.ToString();
                    break;

                default:
                    break;
            }
        }

        private void bgw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                if (OnCompleted != null)
                {
                    OnCompleted.Invoke(this, new EventArgs());
                }
            }
            else
            {
                if (OnError != null)
                {
                    // Only the exception message is passed on, not the exception itself.
                    OnError.Invoke(this, new DeleteAllTablesEventArgs() { ErrorMessage = e.Error.Message });
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Carries the error text raised with OnError.
    /// </summary>
    public class DeleteAllTablesEventArgs : EventArgs
    {
        public string ErrorMessage { get; set; }
    }
}
