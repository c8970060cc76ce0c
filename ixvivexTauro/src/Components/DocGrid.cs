/*
 * DocGrid is a user control that lists the documents stored for a record key and holds the user's
 * additions, deletions and renames until the Keys property is set again. The Keys setter loads the
 * control if needed, builds the configuration, the storage client and the business-rules object on
 * first use, and reloads rows when the key changed or nothing is pending. It then uploads staged
 * files, deletes or trashes removed ones, and saves renames. RefreshDocGrid, FilterInGED and the
 * Keys setter all fill the same list view through fillListViewByDataReader, either synchronously
 * or from reader callbacks that are marshalled to the UI thread. OpenFile serves a file from an
 * in-memory cache or downloads it, and Reset clears the state so the next Keys set rebuilds it.
 */
using _ixvivex.Dados;
using _ixvivex.Dominus;
using _ixvivex.Funcoes.Helps;
using _ixvivex.Store;
using _ixvivex.Tauro.Properties;
using Aspose.OCR;
using ComponentOwl.BetterListView;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Windows.Forms;
using System.Threading;
using System.Linq;
using System.Data.SqlClient;
using System.Threading.Tasks;
using _ixvivex.Funcoes;
using System.ComponentModel;
using _ixvivex.Tauro.Forms;

namespace _ixvivex.Tauro.Components
{
    [IgnoreKeyDown]
    public partial class DocGrid : UserControl
    {
        /// <summary>
        /// Warning shown whenever the storage client could not be created, so an upload, a delete
        /// or an open cannot reach the document server.
        /// </summary>
        private const string connectionServerWaiting = "Conexão incompleta com o servidor de documentos. Aguarde um pouco e tente novamente.";        
        private DocGridFileView docGridFileView;
        private AttachFile attachFile = null;
        private AppConfiguracao appConfig = null;
        /// <summary>
        /// Width and height limits handed to AttachFile.MaxSizeImage each time the storage client
        /// is created, in both the Keys setter and OpenFile.
        /// </summary>
        private const int maxWidthImage = 790;
        private const int maxHeightImage = 1122;
        private int sqSistema;
        private string sgFormulario;
        /// <summary>
        /// The current key values joined with "¬". It detects a key change in the Keys setter and
        /// is the key passed to every query, insert and rename. It is null or empty until the first
        /// load and after Reset.
        /// </summary>
        private string nuKey;
        private DocGridBusinessRules docGridBusinessRules;
        private bool filtered;
        /// <summary>
        /// While this is false, forceLoad runs DocGrid_Load before the Keys setter does any work,
        /// and Reset does nothing.
        /// </summary>
        private bool loaded = false;
        private DateTime dateTimeServer;
        private bool sendTribunalVisible;
        /// <summary>
        /// Created lazily by OpenFile and searched by FileId. A hit opens the stored stream without
        /// downloading again.
        /// </summary>
        private List<DocGridCache> listDocGridCache;
        private List<BetterListViewItem> listCopy;
        private List<ItemCircularProgress> listCircularProgress;
        private string[] extensionFilesOpen;
        private bool controlPressed;
        /// <summary>
        /// Copied into DocGridBusinessRules.FlLixeira before every reload, so the rows read come
        /// from the trash or from the normal list according to this flag.
        /// </summary>
        private bool sourceTrash;
        [Browsable(false)]
        private bool authenticated;
        private bool required;
        private object[] keys;
        private IContainer components;
        private ToolStrip tsDocGrid;
        private ToolStripButton btnAdd;
        private ToolStripButton btnRemover;
        private OpenFileDialog openFileDialog;
        private ImageList imageList;
        private BetterListView listView;
        private LabelItem labelItem2;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem adicionarToolStripMenuItem;
        private ToolStripMenuItem removerToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem downloadToolStripMenuItem;
        private FolderBrowserDialog folderBrowserDialog;
        private PanelEx pnPesquisa;
        private PictureBox pictureBox1;
        private TextBoxX txtPesquisar;
        private PanelEx pnAutoComplete;
        private PanelEx panelEx1;
        private LinkLabel lnkFechar;
        private System.Windows.Forms.Label label1;
        private DataGridView gvAutoComplete;
        private DataGridViewTextBoxColumn ds_palavra;
        private DataGridViewTextBoxColumn total_arquivo;
        private PanelEx pnTop;
        private PanelEx pnBottom;
        private PanelEx pnLeft;
        private PanelEx pnRight;
        private ToolStripSeparator tsmLinha;
        private ToolStripMenuItem renomearToolStripMenuItem;
        private WarningBox warningBox;
        private ToolStripMenuItem recortarToolStripMenuItem;
        private ToolStripMenuItem copiarToolStripMenuItem;
        private ToolStripMenuItem colarToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolTip toolTip;
        private ProgressBarX progressBarSlim;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton btnDownload;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton btnRecortar;
        private ToolStripButton btnCopiar;
        private ToolStripButton btnColar;
        private ToolStripMenuItem propriedadesToolStripMenuItem;
        private ToolStripButton btnRestaurarTodos;
        private ToolStripButton btnRestaurarItem;
        private ToolStripButton btnEsvaziarLixeira;
        private ToolStripSeparator btnSeparadorLixeira;
        private System.Windows.Forms.Timer timerInvalidGrant;
        private BackgroundWorker bgwAttachFile;
        private ToolStripMenuItem restaurarToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem3;
        private ToolStripDropDownButton btnTribunal;
        private ToolStripMenuItem usuárioToolStripMenuItem;
        private ToolStripMenuItem transmitirArquivosToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.Label lblTextoPesquisar;
        private System.Windows.Forms.Timer timerAutoComplete;
        private System.Windows.Forms.Label lblNoFiles;
        private PanelEx pnFooter;
        private System.Windows.Forms.Panel pnProgress;
        private PictureBox pictureBox2;
        private System.Windows.Forms.Label label2;
        private ProgressBarX progressReadPage;
        private System.Windows.Forms.Label lblTotalItem;
        private System.Windows.Forms.Label lblReadPage;
        private System.Windows.Forms.SplitContainer splitContainerGeral;
        private DocGridDownloadNotifier docGridDownloadNotifier;
        [Category("alriRia Properties")]
        [Description("Define o DocGrid qual deverá o sqSistema que deverá trabalhar. O padrão é 0 que corresponde ao sqSistema do arquivo de configuração.")]
        public int SqSistema
        {
            // A value of 0 is replaced by the configuration's SqSistema the first time the
            // configuration is built, in the Keys setter or in OpenFile.
            get { return sqSistema; }
            set { sqSistema = value; }
        }
        [Category("alriRia Properties")]
        [Description("Informa se o DocGrid irá trabalhar com os uploads automáticos ou manuais. Por padrão é manual(Depende do botão adicionar)")]
        public DocGridMode Mode
        {
            get { return mode; }
            set { mode = value; }
        }
        [Category("alriRia Properties")]
        [Description("Informa se o DocGrid irá trabalhar com o conceito de lixeira")]
        public bool WorkTrash { get; set; }
        [Category("alriRia Properties")]
        [Description("Informa se o DocGrid irá trabalhar armazenando os arquivos recentementes abertos")]
        public bool WorkRecentFiles { get; set; }
        [Browsable(false)]
        public List<RecentDocGridFile> RecentDocGridFilesCollection
        {
            get
            {
                // The recent-file list is rebuilt on every read of this property, so each access
                // costs a fresh lookup.
                getRecentDocGridFiles();
                return recentDocGridFilesCollection;
            }
        }
        [Category("alriRia Properties")]
        [Description("Informa se a origem dos arquivos é a própria lixeira")]
        [Browsable(false)]
        public bool SourceTrash
        {
            get { return sourceTrash; }
            // Besides storing the flag, the setter shows or hides the trash buttons right away.
            // The next reload uses the new value.
            set { sourceTrash = value; setVisibleButtonsTrash(sourceTrash); }
        }
        [Category("alriRia Properties")]
        [Description("Define um Certficado Digital que irá assinar os arquivos")]
        [Browsable(false)]
        public Certificate Certificate { get; set; }
        [Category("alriRia Properties")]
        [Description("Habilita ou desabilita o ToolStrip do DocGrid. O padrão é True")]
        [DefaultValue(true)]
        public bool ToolStripEnabled
        {
            get { return tsDocGrid.Enabled; }
            set { tsDocGrid.Enabled = value; }
        }
        [Category("alriRia Properties")]
        [DefaultValue(true)]
        public bool ToolStripVisible
        {
            get { return toolStripVisible; }
            set
            {
                // Only the six action buttons and three separators are toggled. The tribunal
                // button and the ToolStrip itself keep their own visibility.
                toolStripVisible = value;
                ToolStripButton[] toolBar = new ToolStripButton[] { btnAdd, btnRemover, btnDownload, btnRecortar, btnCopiar, btnColar };
                foreach (ToolStripButton tsb in toolBar)
                {
                    tsb.Visible = value;
                }
                toolStripSeparator1.Visible = value;
                toolStripSeparator2.Visible = value;
                toolStripSeparator3.Visible = value;
            }
        }
        [Category("alriRia Properties"), Description("Nome do formulário Pai")]
        public string ParentFormName
        {
            // When this is left empty, the Keys setter and OpenFile fill it with the parent form's
            // Name before the business rules are created.
            get { return sgFormulario; }
            set { sgFormulario = value; }
        }
        [Category("alriRia Properties"), Description("Obtém a coleção de items selecionados"), Browsable(false)]
        public BetterListViewSelectedItemCollection SelectedItems
        {
            get { return listView.SelectedItems; }
        }
        [Category("alriRia Properties"), Description("Obtém a coleção de items"), Browsable(false)]
        public BetterListViewItemCollection ItemsCollection
        {
            get { return listView.Items; }
        }
        [Browsable(false)]
        public DocGridPermissions Permissions { get; set; }
        public bool Authenticated
        {
            get { return authenticated; }
        }
        [Category("alriRia Properties")]
        [Description("Informa se o DocGrid irá trabalhar com requisições assíncronas ou não. O padrão é true.")]
        public bool RequestAsync
        {
            // When this is false, or the configured SqSistema is 12, rows are read synchronously
            // through a data reader that is closed afterwards. Otherwise they arrive through a
            // callback.
            get { return requestAsync; }
            set { requestAsync = value; }
        }
        [Category("alriRia Properties")]
        [Description("Informa se o DocGrid irá exigir pelo menos um arquivo.")]
        public bool Required
        {
            get { return required; }
            set { required = value; }
        }
        /// <summary>
        /// Assigned to the business rules inside the upload task just before Inserir, so the insert
        /// uses whatever data-access object the host set here.
        /// </summary>
        private clsAcessoDados acessoDados;
        private Form parentForm;
        [Browsable(false)]
        [Description("Informa ao DocGrid qual será o objeto de dados para salvar no banco de dados com transação coms outros objetos")]
        public clsAcessoDados clsAcessoDados{
            get { return acessoDados; }
            set { acessoDados = value; }
        }
        [Browsable(false)]
        [Description("Obtém a quantidade de arquivos no DocGrid")] 
        public int FilesCount
        {
            // Counts every row in the list view, including files that were added but not yet
            // uploaded, whose Tag is still null.
            get { return listView.Items.Count; }
        }
        [Browsable(false)]
        [Description("Obtém a quantidade de arquivos no DocGrid")]
        public Form ParentForm
        {
            get { return parentForm; }
            set { parentForm = value; }
        }
        [Description("Informa quais arquivos são obrigatórios")]
        [Editor("System.Windows.Forms.Design.ListControlStringCollectionEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        [Category("alriRia Properties")]
        public List<string> RequiredFiles
        {
            // The names listed here are checked by RequiredIsValid against item texts, ignoring
            // case.
            get { return requiredFiles; }
            set { requiredFiles = value; }
        }
        [Browsable(false)]
        public object[] Keys
        {
            get { return keys; }
            set
            {
                // The keys are stored before forceLoad so they are already in place when the Load
                // handler runs.
                keys = value;
                forceLoad();
                // Nothing in this block runs for a null key, before loading, or while the warning
                // box is shown. Only the pending-delete clear and the total refresh at the end
                // still run.
                if (value != null && loaded && !warningBox.Visible)
                {
                    filtered = false;
                    pnProgress.Visible = false;
                    RemoverEvento();
                    txtPesquisar.Text = string.Empty;
                    AdicionarEvento();
                    pnAutoComplete.Visible = false;
                    tsDocGrid.Enabled = true;
                    btnCopiar.Enabled = true;
                    btnRecortar.Enabled = true;
                    txtPesquisar.Enabled = true;
                    clearAllProgress();
                    Form form = getParentForm();
                    // The configuration and storage client are built only when a parent form is
                    // found and no configuration exists yet. Reset sets appConfig back to null, so
                    // they are built again after a reset.
                    if (form != null && appConfig == null)
                    {
                        appConfig = new AppConfiguracao();
                        if (sqSistema == 0)
                        {
                            sqSistema = appConfig.SqSistema;
                        }
                        if (string.IsNullOrEmpty(sgFormulario))
                        {
                            sgFormulario = form.Name;
                        }
                        try
                        {
                            if (attachFile == null)
                            {
                                attachFile = new AttachFile(appConfig.NuCnpj);
                                attachFile.ShowProgress = true;
                                attachFile.MaxSizeImage(maxWidthImage, maxHeightImage);
                            }
                        }
                        catch (Exception ex)
                        {
                            // An "invalid_grant" inner error leads to the clock message; any other
                            // failure is shown, and attachFile stays null.
                            if (ex.InnerException != null && ex.InnerException.Message.IndexOf("invalid_grant") >= 0)
                            {
                                invalidGrantMessage();
                            }
                            else
                            {
                                Funcoes.TratarExcecao(ex);
                            }
                        }
                    }
                    // recarregar is true when no key was loaded before; the block below also sets it when
                    // the key changed, and only then is the list reloaded from the database.
                    bool recarregar = string.IsNullOrEmpty(nuKey);
                    // Example: keys {15, "A"} join to "15¬A". If nuKey held "15¬B", the list and
                    // all staged files, deletions and renames for the old key are dropped without
                    // being saved, and a reload is forced.
                    if (!string.IsNullOrEmpty(nuKey) && nuKey != string.Join("¬", keys))
                    {
                        listView.Items.Clear();
                        ListFileInfo.Clear();
                        filesDeleted.Clear();
                        filesRename.Clear();
                        recarregar = true;
                    }

                    nuKey = string.Join("¬", keys);
                    if (docGridBusinessRules == null)
                    {
                        docGridBusinessRules = new DocGridBusinessRules(sqSistema, sgFormulario);
                        docGridBusinessRules.DataReaderAsyncException += DocGridBusinessRules_DataReaderAsyncException;
                    }
                    // A reload happens only when nothing is staged. Setting the same key again
                    // while changes are pending skips the read and goes straight to saving them.
                    if (filesRename.Count == 0 && ListFileInfo.Count == 0 && filesDeleted.Count == 0 && filesIdCopy.Count == 0 && recarregar)
                    {
                            filtered = false;
                            docGridBusinessRules.FlLixeira = sourceTrash;
                            SqlDataReader sqld = null;
                            try
                            {
                                // In the synchronous branch the reader is consumed here and closed
                                // in finally. In the asynchronous branch sqld stays null and this
                                // method continues without waiting for the rows.
                                if (appConfig.SqSistema == 12 || !requestAsync)
                                {
                                    sqld = docGridBusinessRules.getDocGridByKey(nuKey);
                                    // With no rows, BeginUpdate is never called, so EndUpdate and
                                    // the busy-download progress step are skipped too.
                                    if (sqld.HasRows)
                                    {
                                        listView.BeginUpdate();
                                        while (sqld.Read())
                                        {
                                            fillListViewByDataReader(sqld);
                                        }
                                        listView.EndUpdate();
                                        itemBusyDownloadToShowProgress();
                                    }
                                }
                                else
                                {
                                    // Each callback marshals to the UI thread with Invoke. The
                                    // first row opens a BeginUpdate batch, and the finishReader
                                    // call closes it and starts progress for items that are still
                                    // downloading.
                                    docGridBusinessRules.getDocGridByKeyAsync(nuKey, (SqlDataReader datareaderRow, bool finishReader) =>
                                    {
                                        this.Invoke(new MethodInvoker(() =>
                                        {
                                            if (!finishReader)
                                            {
                                                if (!listView.IsUpdating)
                                                {
                                                    listView.BeginUpdate();
                                                }
                                                fillListViewByDataReader(datareaderRow);
                                            }
                                            else
                                            {
                                                listView.EndUpdate();
                                                itemBusyDownloadToShowProgress();
                                            }
                                        }));
                                    });
                                }
                            }
                            catch (Exception ex)
                            {
                                Funcoes.TratarExcecao(ex);
                            }
                            finally
                            {
                                if (sqld != null)
                                {
                                    if (!sqld.IsClosed)
                                    {
                                        sqld.Close();
                                    }
                                }
                            }
                    }

                    //Grava e envia aqui
                    if (ListFileInfo.Count > 0)
                    {
                        // The staged files' full paths, in list order, become the input for one
                        // batch upload.
                        string[] caminhosArquivos = new string[ListFileInfo.Count];
                        for (int i = 0; i < ListFileInfo.Count; i++)
                        {
                            caminhosArquivos[i] = ListFileInfo[i].FullName;
                        }

                        progressBarSlim.Visible = true;

                        // The upload runs on this thread. Only the database insert and the
                        // UploadFile event run in the background task. Without the storage client
                        // nothing is sent, and the added items are removed below.
                        List<StorageFile> ListStorageFile = null;
                        if (attachFile != null)
                        {
                            attachFile.Certificate = Certificate;
                            // Upload attaches the current Certificate and returns one StorageFile
                            // per uploaded file. A null or empty result sends control to the
                            // removal branch below.
                            ListStorageFile = attachFile.Upload(caminhosArquivos);
                        }
                        else
                        {
                            MessageBox.Show(connectionServerWaiting, "Conexão Incompleta", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        if (ListStorageFile != null && ListStorageFile.Count > 0)
                        {
                            pnProgress.Visible = true;

                            // The task is only constructed here. It is started after the
                            // continuation is attached, so the continuation always sees its result
                            // or its fault.
                            Task<List<StorageFile>> bg = new Task<List<StorageFile>>(() =>
                            {
                                docGridBusinessRules.AcessoDados = acessoDados;
                                // The insert replaces ListStorageFile with what Inserir returns,
                                // together with the OCR data, and the continuation later reads
                                // that returned list.
                                ListStorageFile = docGridBusinessRules.Inserir(ListStorageFile, nuKey, ListOCR);

                                if (UploadFile != null)
                                {
                                    UploadFile(this, new EventArgs());
                                }

                                return ListStorageFile;
                            });
                            bg.ContinueWith((cw) =>
                            {
                                this.BeginInvoke(new MethodInvoker((() =>
                                {
                                    // When the insert or the UploadFile handler failed, the error is
                                    // shown and the list is read again, so it holds only what was
                                    // saved.
                                    if (cw.IsFaulted)
                                    {
                                        progressBarSlim.Visible = false;
                                        pnProgress.Visible = false;
                                        Funcoes.TratarExcecao(cw.Exception);
                                        RefreshDocGrid();
                                        return;
                                    }

                                    //Atualiza o ListView
                                    int contadorList = 0;
                                    // Rows whose Tag is null are the ones added for this upload.
                                    // Each one gets the next image index, a DocGridItem holding
                                    // the stored id plus extension and the byte size, and the
                                    // stored file's Tag as its Name.
                                    while (contadorList < listView.Items.Count)
                                    {
                                        if (listView.Items[contadorList].Tag == null)
                                        {
                                            listView.Items[contadorList].ImageIndex += 1;

                                            // Each new item is matched to its stored file by
                                            // display name. Two new files with the same name would
                                            // both get the first match.
                                            StorageFile sf = ListStorageFile.Find((s) => s.FileInfo.Name == listView.Items[contadorList].Text);
                                            DocGridItem docGridItem = new DocGridItem() { GdArquivo = sf.FullFileId + sf.Extension, NuBytes = sf.FileInfo.Length };
                                            listView.Items[contadorList].Tag = docGridItem;
                                            listView.Items[contadorList].Name = sf.Tag.ToString();
                                        }
                                        contadorList += 1;
                                    }

                                    // ListFileInfo is cleared only after the rows are updated, so
                                    // a Keys set made before this point would still count the
                                    // files as staged.
                                    progressBarSlim.Visible = false;
                                    pnProgress.Visible = false;
                                    ListFileInfo.Clear();
                                })));
                            });
                            bg.Start();
                        }
                        else
                        {
                            // The loop walks backwards so that RemoveAt does not shift rows not
                            // yet visited. It drops every unsaved row when nothing was uploaded.
                            for (int i = listView.Items.Count - 1; i >= 0; i--)
                            {
                                if (listView.Items[i].Tag == null)
                                {
                                    listView.Items.RemoveAt(i);
                                }
                            }
                            ListFileInfo.Clear();
                            progressBarSlim.Visible = false;
                            getTotalItens();
                        }
                    }

                    //Apaga do storaje e do banco de dados
                    if (filesDeleted.Count > 0)
                    {
                        // Each key is the row's sequence number and each value is its stored file
                        // name with extension.
                        foreach (object fd in filesDeleted.Keys)
                        {
                            // Example: "abc123.pdf" becomes "abc123". The split is at the first
                            // dot, so "a.b.pdf" becomes "a".
                            string gdArquivo = filesDeleted[fd].ToString().Split('.')[0];//Remove a extensão do arquivo

                            int nuSequencialDocGrid = Convert.ToInt32(fd);
                            // Without the trash, the file is removed from storage and then from
                            // the database. With the trash, only the database row is moved and the
                            // stored file is kept.
                            if (WorkTrash == false)
                            {
                                // Without the storage client nothing is deleted; the files are
                                // still listed when the key is loaded again.
                                if (attachFile == null)
                                {
                                    MessageBox.Show(connectionServerWaiting, "Conexão Incompleta", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    break;
                                }
                                attachFile.Excluir(gdArquivo);
                                docGridBusinessRules.Excluir(nuSequencialDocGrid);
                            }
                            else
                            {
                                docGridBusinessRules.MoverParaLixeira(nuSequencialDocGrid);
                            }
                        }
                        // The clear runs even after the break above, so any deletions not yet
                        // processed are discarded.
                        filesDeleted.Clear();
                    }

                    //Renomea no banco de dados os nomes
                    if (filesRename.Count > 0)
                    {
                        // All renames are saved in one call for the current key, then the staged
                        // map is emptied.
                        docGridBusinessRules.Renomear(filesRename, nuKey);
                        filesRename.Clear();
                    }

                    if (filesIdCopy.Count > 0)
                    {
                        // Copied ids are only discarded here; nothing else is done with them in
                        // this setter.
                        filesIdCopy.Clear();
                    }
                }
                // This runs on every Keys set, including null keys and unloaded controls, so
                // staged deletions never outlive a set.
                filesDeleted.Clear();
                getTotalItens();
            }
        }

        /// <summary>
        /// UploadFile is raised from the background insert task, not on the UI thread, and an
        /// exception thrown by a handler faults that task.
        /// </summary>
        public event UploadFileEventHandler UploadFile;
        public event TrashClearEventHandler TrashClear;
        public event RecentFileChangedEventHandler RecentFileChanged;
        public event SelectedItemsChangedEventHandler SelectedItemsChanged;

        public string FullPath { get; set; }

        /// <summary>
        /// Carrega o documento caso o usuário tenha tentado adicionar na mão
        /// </summary>
        private void forceLoad()
        {
            if (!loaded)
            {
                DocGrid_Load(this, new EventArgs());
            }
        }

        /// <summary>
        /// Returns false at the first required name that has no row whose text matches it ignoring
        /// case, and shows a message naming that file. Example: "Contrato.pdf" matches a row titled
        /// "contrato.PDF". With no required names it returns true.
        /// </summary>
        public bool RequiredIsValid()
        {
            if (requiredFiles.Count > 0)
            {
                foreach (string file in requiredFiles)
                {
                    if (listView.Items.Where(i => i.Text.ToLower() == file.ToLower()).Count() == 0)
                    {
                        MessageBox.Show("É necessário anexar o arquivo " + file + ".", "Arquivo não encontrado", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Errors raised while the business rules read rows asynchronously are reported through the
        /// common exception handler.
        /// </summary>
        private void DocGridBusinessRules_DataReaderAsyncException(Exception ex)
        {
            Funcoes.TratarExcecao(ex);
        }

        /// <summary>
        /// Discards staged files, deletions and renames and reads the rows again for nuKey. It
        /// needs Keys to have been set once, because the business rules and configuration are
        /// created there. Copied ids are not cleared.
        /// </summary>
        public void RefreshDocGrid()
        {
            listView.Items.Clear();
            ListFileInfo.Clear();
            filesDeleted.Clear();
            filesRename.Clear();
            filtered = false;
            progressBarSlim.Visible = true;
            docGridBusinessRules.FlLixeira = sourceTrash;
            SqlDataReader sqd = null;
            try
            {
                if (appConfig.SqSistema == 12 || !requestAsync)
                {
                    sqd = docGridBusinessRules.getDocGridByKey(nuKey);
                    if (sqd.HasRows)
                    {
                        listView.BeginUpdate();
                        while (sqd.Read())
                        {
                            fillListViewByDataReader(sqd);
                        }
                        listView.EndUpdate();
                        itemBusyDownloadToShowProgress();
                    }
                }
                else
                {
                    docGridBusinessRules.getDocGridByKeyAsync(nuKey, (SqlDataReader datareaderRow, bool finishReader) =>
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            if (!finishReader)
                            {
                                if (!listView.IsUpdating)
                                {
                                    listView.BeginUpdate();
                                }
                                fillListViewByDataReader(datareaderRow);
                            }
                            else
                            {
                                progressBarSlim.Visible = false;
                                listView.EndUpdate();
                                itemBusyDownloadToShowProgress();
                            }
                        }));
                    });
                }
            }
            catch (Exception ex)
            {
                Funcoes.TratarExcecao(ex);
            }
            finally
            {
                // In the asynchronous branch this hides the bar as soon as the request is issued.
                // The finishReader callback hides it again when the rows are done.
                progressBarSlim.Visible = false;
                if (sqd != null)
                {
                    if (!sqd.IsClosed)
                    {
                        sqd.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Always reads asynchronously. The current rows are cleared only when the first matching
        /// row arrives, so a filter with no results keeps the old list and shows a message instead.
        /// Nothing happens while the warning box is visible.
        /// </summary>
        public void FilterInGED(String nuCnpj, int idGrupo, int sqDiretorio, string filterExpression)
        {
            if (!warningBox.Visible)
            {
                bool found = false;
                docGridBusinessRules.FilterInGED(nuCnpj, idGrupo, sqDiretorio, filterExpression, (SqlDataReader datareaderRow, bool finishReader) =>
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        if (!finishReader)
                        {
                            if (!found)
                            {
                                found = true;
                                listView.Items.Clear();
                            }
                            if (!listView.IsUpdating)
                            {
                                listView.BeginUpdate();
                            }
                            fillListViewByDataReader(datareaderRow);
                        }
                        else
                        {
                            progressBarSlim.Visible = false;
                            listView.EndUpdate();
                            itemBusyDownloadToShowProgress();
                            if (!found)
                            {
                                MessageBox.Show("Não foram encontrados documentos com este filtro. Tente informar outro filtro.", "Filtro", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            }
                        }
                    }));
                });
            }
        }

        public void OpenFile(string fileId, string fileName)
        {
            if (listDocGridCache == null)
            {
                listDocGridCache = new List<DocGridCache>();
            }

            // A cached entry opens synchronously with a wait cursor, and its progress indicator is
            // cleared even if opening throws.
            DocGridCache docGridCache = listDocGridCache.Find((c) => c.FileId == fileId);
            if (docGridCache != null)
            {
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    openFileByStream(docGridCache.Stream, fileId, fileName, docGridCache.Extension);
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                    clearProgress(fileId);
                }
            }
            else
            {
                // For a miss, the progress box is shown before the storage client is checked, and
                // the download callback fills it.
                ProgressBox.Instance.Show("Abrindo " + fileName.Trim());
                ProgressBox.Instance.Operation = "Efetuando o donwload. Aguarde...";
                ProgressBox.Instance.Max = 100;

                Form form = getParentForm();
                if (form != null && appConfig == null)
                {
                    appConfig = new AppConfiguracao();
                    if (sqSistema == 0)
                    {
                        sqSistema = appConfig.SqSistema;
                    }
                    if (string.IsNullOrEmpty(sgFormulario))
                    {
                        sgFormulario = form.Name;
                    }
                    try
                    {
                        if (attachFile == null)
                        {
                            attachFile = new AttachFile(appConfig.NuCnpj);
                            attachFile.ShowProgress = true;
                            attachFile.MaxSizeImage(maxWidthImage, maxHeightImage);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Unlike the Keys setter, failures other than "invalid_grant" are not
                        // reported here. attachFile stays null and the connection warning below is
                        // shown.
                        if (ex.InnerException != null && ex.InnerException.Message.IndexOf("invalid_grant") >= 0)
                        {
                            MessageBox.Show("Data ou Horário do computador inválidos! Para utilizar o recurso de Anexos é necessário corrigir o horário do seu computador.", "Horário inválido", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }

                if (attachFile != null)
                {
                    attachFile.DownloadAsync(fileId, ReturnStorageFile => 
                    {
                        openFileByStream(ReturnStorageFile.ByteArray, fileId, fileName, ReturnStorageFile.Extension);
                    },
                    (totalBytes, bytesDownloadedProgress) => 
                    {
                        // Example: 512 of 2048 bytes gives 25. The box closes once the downloaded
                        // count equals the total.
                        ProgressBox.Instance.Value = Convert.ToInt32(((bytesDownloadedProgress * 100) / totalBytes));
                        if (totalBytes == bytesDownloadedProgress)
                        {
                            ProgressBox.Instance.Close();
                        }
                    });
                }
                else
                {
                    MessageBox.Show(connectionServerWaiting, "Conexão Incompleta", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Clears the list, its key and all pending changes and disables the toolbar until Keys is
        /// set again; the list is then read again and the storage client made again, for the unit
        /// now chosen. The tribunal button is shown only when the unit's UF is "BA".
        /// </summary>
        public void Reset()
        {
            // Before the control has loaded there is nothing to clear, so the call does nothing.
            if (loaded)
            {
                appConfig = null;
                attachFile = null;
                // With nuKey null, the next Keys set treats the key as new and reloads the list
                // from the database.
                nuKey = null;
                tsDocGrid.Enabled = false;
                lblNoFiles.Visible = true;
                listView.Items.Clear();
                ListFileInfo.Clear();
                filesDeleted.Clear();
                filesRename.Clear();
                filtered = false;
                getTotalItens();
                if (docGridBusinessRules != null)
                {
                    docGridBusinessRules.FlLixeira = sourceTrash;
                }
                mostrarTribunal();
            }   
        }

        /// <summary>
        /// Mostra o botão do tribunal só quando a UF da unidade gestora é "BA".
        /// </summary>
        private void mostrarTribunal()
        {
            // The failure is checked when the task ends, and the message is shown on the UI
            // thread.
            Task.Factory.StartNew(() =>
            {
                // The UF lookup runs on a worker thread. Invoke then blocks that worker until the
                // button's visibility and sendTribunalVisible are set on the UI thread.
                string sgUF = DocGridBusinessRules.getUFUnidadeGestora();
                this.Invoke(new MethodInvoker(() => 
                {
                    sendTribunalVisible = btnTribunal.Visible = (sgUF == "BA");
                }));
            }).ContinueWith((t) =>
            {
                // A failed lookup leaves the button as it was and reports the error to the user
                // through BeginInvoke.
                if (t.Exception != null)
                {
                    this.BeginInvoke(new MethodInvoker(() =>
                    {
                        MessageBox.Show("Não foi possível obter a UF da Unidade Gestora. Verifique sua conexão com a Internet e tente novamente.", "Falha na UF", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }));
                }
            });
        }
    }
}
