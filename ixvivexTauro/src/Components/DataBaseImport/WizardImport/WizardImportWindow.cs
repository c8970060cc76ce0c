/*
 * Imports a folder of XML files, one named after each table, into the session unit and year. The
 * import starts only after the year is confirmed as enabled for migration. It runs in two phases:
 * deleteProgress first clears data using the folder path, and its completion starts the
 * BackgroundWorker. The worker walks the tables in database order and sends each row as XML to a
 * stored procedure. Per-record progress and errors come back on the UI thread and reach
 * AfterImported. finalizar ends every path, raising ImportCompleted or ImportCancelled, and the
 * importando flag keeps the window from closing until then.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using _ixvivex.Dados;
using _ixvivex.Funcoes.Controllers;
using _ixvivex.Tauro.Components.ApplicationSettings;
using _ixvivex.Tauro.Components.DataBaseImport.Tables.Models;
using _ixvivex.Tauro.Components.DataBaseImport.WizardImport.Models;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;

namespace _ixvivex.Tauro.Components.DataBaseImport.WizardImport
{
    /// <summary>
    /// Importação dos arquivos XML de uma pasta (um por tabela, "tabela.xml") para a unidade
    /// gestora e o exercício da sessão: confere se o exercício está habilitado para migração,
    /// exclui os dados atuais das tabelas que têm arquivo (DeleteAllTablesProgress) e importa os
    /// registros na ordem das tabelas, avisando cada um em AfterImported.
    /// </summary>
    public class WizardImportWindow : Office2007Form
    {
        #region Eventos

        public event RecordEventHandler AfterImported;
        public event EventHandler ImportStarted;
        public event EventHandler ImportCompleted;
        public event EventHandler ImportCancelled;

        #endregion

        #region Controles

        private TextBoxX txtPasta;
        private ButtonX btnPasta;
        private DeleteAllTablesProgress deleteProgress;
        private ProgressBarX pbImportacao;
        private LabelX lblImportacao;
        private ButtonX btnImportar;
        private ButtonX btnCancelar;
        private BackgroundWorker bgw;

        #endregion

        /// <summary>
        /// True from the start of the deletion until finalizar. While it is true, OnFormClosing
        /// refuses to close and Cancelar requests cancellation instead of closing.
        /// </summary>
        private bool importando;
        /// <summary>
        /// Read when the deletion finishes, so a cancel during deletion skips the whole record
        /// import. During the import, cancellation goes through bgw.CancelAsync instead.
        /// </summary>
        private bool cancelado;

        public WizardImportWindow()
        {
            this.InitializeComponent();
        }

        #region Importação

        private void btnImportar_Click(object sender, EventArgs e)
        {
            if (!Directory.Exists(txtPasta.Text))
            {
                MessageBox.Show("Informe a pasta dos arquivos XML.", "Importar", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            try
            {
                // A failure reading the migration definition is reported and nothing is disabled
                // or deleted.
                if (!new DataBaseImportDefinitions(RuntimeInfo.Instance.NuCnpj, RuntimeInfo.Instance.DtAno).OnMigration)
                {
                    MessageBox.Show("O exercício " + RuntimeInfo.Instance.DtAno + " não está habilitado para migração.", "Importar", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            catch (Exception ex)
            {
                Funcoes.TratarExcecao(ex);
                return;
            }

            importando = true;
            cancelado = false;
            btnImportar.Enabled = txtPasta.Enabled = btnPasta.Enabled = false;
            ImportStarted?.Invoke(this, EventArgs.Empty);

            // The deletion step gets the same folder. Its OnCompleted or OnError handler decides
            // whether the run continues.
            deleteProgress.PathXmlFile = txtPasta.Text;
            deleteProgress.Reset();
            deleteProgress.Start();
        }

        private void deleteProgress_OnCompleted(object sender, EventArgs e)
        {
            if (cancelado)
                finalizar(false, null);
            else
                bgw.RunWorkerAsync(txtPasta.Text);
        }

        private void deleteProgress_OnError(object sender, DeleteAllTablesEventArgs e)
        {
            // A deletion error ends the run as cancelled and leaves the message in the window,
            // which stays open.
            finalizar(false, "Erro ao excluir os dados: " + e.ErrorMessage);
        }

        private void bgw_DoWork(object sender, DoWorkEventArgs e)
        {
            // Tables are visited in the order GetTablesByOrder returns. A table with no file, or
            // whose XML holds no table of that name, is skipped silently.
            foreach (DataRow row in new TableModel().GetTablesByOrder().Rows)
            {
                string tableName = row["table_name"].ToString();
                string file = Path.Combine((string)e.Argument, tableName + ".xml");
                if (!File.Exists(file))
                    continue;

                DataSet ds = new DataSet();
                ds.ReadXml(file);
                if (!ds.Tables.Contains(tableName))
                    continue;

                DataTable dt = ds.Tables[tableName];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Cancellation is checked before each record, so a row already sent finishes
                    // and the remaining rows and tables are left out.
                    if (bgw.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }

                    RecordEventArgs record = new RecordEventArgs { TableName = tableName, Record = i + 1, Count = dt.Rows.Count };
                    string xml = XmlController.DataRowToXml(dt.Rows[i]);
                    // A failing record does not stop the import. Its message and XML travel with
                    // the progress report and the loop goes on to the next row.
                    try
                    {
                        clsAcessoDados ad = new clsAcessoDados();
                        ad._ixvivexAddParametro("@table_name", SqlDbType.VarChar, tableName);
                        ad._ixvivexAddParametro("@ds_xml", SqlDbType.VarChar, xml);
                        ad._ixvivexExecProcedure("[alriRia_Componentes].dbo.pd_DataBaseImportWindow_ImportarRegistro");
                    }
                    catch (Exception ex)
                    {
                        record.ErrorMessage = tableName + ", registro " + record.Record + ": " + ex.Message;
                        record.XmlRecordError = xml;
                    }
                    // The percentage is within the current table: record 3 of 12 gives 3*100/12 =
                    // 25, and the last record gives 100, so the bar restarts for each table.
                    bgw.ReportProgress(record.Record * 100 / record.Count, record);
                }
            }
        }

        private void bgw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the UI thread, so the bar, the label and AfterImported subscribers can
            // update controls directly.
            RecordEventArgs record = (RecordEventArgs)e.UserState;
            pbImportacao.Value = e.ProgressPercentage;
            lblImportacao.Text = "Importando " + record.TableName + ": " + record.Record + " de " + record.Count;
            AfterImported?.Invoke(this, record);
        }

        private void bgw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // An exception thrown in DoWork ends the run as cancelled with its message kept on
            // screen. Otherwise the run counts as completed unless cancellation was reported.
            if (e.Error != null)
                finalizar(false, e.Error.Message);
            else
                finalizar(!e.Cancelled, null);
        }

        /// <summary>
        /// Fim da importação: concluída fecha a janela; cancelada fecha também, a não ser por um
        /// erro, que fica na janela.
        /// </summary>
        private void finalizar(bool concluida, string erro)
        {
            // Cleared before Close below, so OnFormClosing does not refuse it.
            importando = false;
            btnImportar.Enabled = txtPasta.Enabled = btnPasta.Enabled = true;

            if (concluida)
                ImportCompleted?.Invoke(this, EventArgs.Empty);
            else
                ImportCancelled?.Invoke(this, EventArgs.Empty);

            if (erro != null)
                lblImportacao.Text = erro;
            else
                this.Close();
        }

        private void btnCancelar_Click(object sender, EventArgs e)
        {
            if (!importando)
            {
                this.Close();
                return;
            }
            // During the deletion phase the worker is not busy, so only the flag is set, and
            // deleteProgress_OnCompleted then ends the run as cancelled.
            cancelado = true;
            if (bgw.IsBusy)
                bgw.CancelAsync();
        }

        private void btnPasta_Click(object sender, EventArgs e)
        {
            // The current text starts the browser in that folder, and it is replaced only when the
            // user confirms.
            using (FolderBrowserDialog dialogo = new FolderBrowserDialog { SelectedPath = txtPasta.Text })
            {
                if (dialogo.ShowDialog(this) == DialogResult.OK)
                    txtPasta.Text = dialogo.SelectedPath;
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Durante a importação a janela só fecha pelo cancelamento.
            e.Cancel = importando;
            base.OnFormClosing(e);
        }

        #endregion

        private void InitializeComponent()
        {
            this.txtPasta = new TextBoxX { Location = new Point(12, 32), Size = new Size(400, 20), Name = "txtPasta" };
            this.btnPasta = new ButtonX { Location = new Point(418, 31), Size = new Size(30, 22), Name = "btnPasta", Text = "..." };
            this.deleteProgress = new DeleteAllTablesProgress { Location = new Point(0, 62), Name = "deleteProgress" };
            this.pbImportacao = new ProgressBarX { Location = new Point(17, 140), Size = new Size(428, 23), Name = "pbImportacao" };
            this.lblImportacao = new LabelX { Location = new Point(17, 166), Size = new Size(428, 20), Name = "lblImportacao" };
            this.btnImportar = new ButtonX { Location = new Point(292, 196), Size = new Size(75, 23), Name = "btnImportar", Text = "Importar" };
            this.btnCancelar = new ButtonX { Location = new Point(373, 196), Size = new Size(75, 23), Name = "btnCancelar", Text = "Cancelar" };
            this.bgw = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            this.btnPasta.Click += new EventHandler(this.btnPasta_Click);
            this.btnImportar.Click += new EventHandler(this.btnImportar_Click);
            this.btnCancelar.Click += new EventHandler(this.btnCancelar_Click);
            this.deleteProgress.OnCompleted += new EventHandler(this.deleteProgress_OnCompleted);
            this.deleteProgress.OnError += new DeleteAllTablesProgress.OnErrorEventHandler(this.deleteProgress_OnError);
            this.bgw.DoWork += new DoWorkEventHandler(this.bgw_DoWork);
            this.bgw.ProgressChanged += new ProgressChangedEventHandler(this.bgw_ProgressChanged);
            this.bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.bgw_RunWorkerCompleted);
            this.Controls.Add(new LabelX { Location = new Point(12, 12), Size = new Size(300, 20), Text = "Pasta dos arquivos XML:" });
            this.Controls.AddRange(new Control[] { this.txtPasta, this.btnPasta, this.deleteProgress, this.pbImportacao, this.lblImportacao, this.btnImportar, this.btnCancelar });
            this.BackColor = Color.White;
            this.ClientSize = new Size(460, 231);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WizardImportWindow";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Importar dados";
        }
    }
}
