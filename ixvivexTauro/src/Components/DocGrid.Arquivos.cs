/*
 * Manages the attachment list of a parent form: local files are picked, page-read by OCR and
 * listed, stored files are loaded and shown read-only, and files are removed, moved to the trash,
 * or opened as PDF in a viewer. The list shares state across methods: ListFileInfo, filesDeleted
 * and nuKey are emptied together whenever the host toolbar's include or cancel buttons are
 * disabled, or when Start runs. Opened files go into a cache of at most three converted PDFs and
 * into a per-CNPJ recent list saved as JSON. Icon indexes carry meaning: 0–14 are file types,
 * 16–90 are spinner frames, and 92–97 mark read-only items that cannot be removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using _ixvivex.Dominus;
using _ixvivex.PDF;
using ComponentOwl.BetterListView;
using Aspose.Pdf.Generator;
using Aspose.Pdf;
using System.Drawing.Imaging;
using Newtonsoft.Json;
using _ixvivex.Funcoes;

namespace _ixvivex.Tauro.Components
{
    /// <summary>
    /// Representa a tela usada para inserção e visualização de arquivos anexados.
    /// </summary>
    public partial class DocGrid : UserControl
    {
        #region Propriedades

        /// <summary>
        /// Splits the toolbar into two sets by Tag: items tagged "Lixeira" are shown when s is true
        /// and every other item is hidden, and the reverse when s is false. So the toolbar never
        /// shows both sets at once.
        /// </summary>
        private void setVisibleButtonsTrash(Boolean s)
        {
            /* Condição para mostrar ou não componentes relacionados a lixeira */
            for (int c = 0; c < tsDocGrid.Items.Count; c++)
            {
                if (tsDocGrid.Items[c].Tag != null && tsDocGrid.Items[c].Tag.ToString() == "Lixeira")
                {
                    tsDocGrid.Items[c].Visible = s;
                }
                else
                {
                    tsDocGrid.Items[c].Visible = !s;
                }
            }

            // Runs after the loop, so the tribunal button follows sendTribunalVisible whatever the
            // loop set for it.
            btnTribunal.Visible = sendTribunalVisible;
        }

        private void handleByToolStrip(Form form)
        {
            // Searches the whole control tree of the form (the true argument) for a control named
            // "toolStrip", and uses only the first match.
            Control[] c = form.Controls.Find("toolStrip", true);

            if (c.Length > 0)
            {
                ToolStrip ts = c[0] as ToolStrip;
                
                // The grid's enabled state follows the host's include button. Calling the handler
                // once right away copies that button's current state instead of waiting for its
                // first change.
                if (ts.Items.ContainsKey("btnIncluir"))
                {
                    ts.Items["btnIncluir"].EnabledChanged += new EventHandler(DocGrid_EnabledChanged);
                    DocGrid_EnabledChanged(ts.Items["btnIncluir"], new EventArgs());
                }
                if (ts.Items.ContainsKey("btnCancelar"))
                {
                    ts.Items["btnCancelar"].EnabledChanged += new EventHandler(DocGrid_EnabledChanged);
                }
            }
            else
            {
                // When the form has no toolStrip to follow, the grid is enabled at once through
                // Start.
                Start();
            }
        }

        /// <summary>
        /// Keeps the grid in step with the host's buttons. The grid and the search box are usable
        /// only while btnIncluir is disabled. Disabling either btnIncluir or btnCancelar drops the
        /// listed items, the pending local files, the pending deletions and renames, and the
        /// current key.
        /// </summary>
        private void DocGrid_EnabledChanged(object sender, EventArgs e)
        {
            ToolStripButton btn = sender as ToolStripButton;

            // Example: when btnIncluir becomes enabled, the grid and the search box are disabled
            // and the items are kept. When it becomes disabled, both are enabled again and the
            // list is emptied.
            if (btn.Name == "btnIncluir")
            {
                tsDocGrid.Enabled = !btn.Enabled;
                txtPesquisar.Enabled = !btn.Enabled;

                if (!btn.Enabled)
                {
                    listView.Items.Clear();
                    ListFileInfo.Clear();
                    filesDeleted.Clear();
                    filesRename.Clear();
                    nuKey = string.Empty;
                }
            }

            // A disabled cancel button also turns off cut and copy and hides the slim progress
            // bar, on top of the reset that btnIncluir does.
            if (btn.Name == "btnCancelar")
            {
                if (!btn.Enabled)
                {
                    listView.Items.Clear();
                    ListFileInfo.Clear();
                    filesDeleted.Clear();
                    filesRename.Clear();
                    btnRecortar.Enabled = false;
                    btnCopiar.Enabled = false;
                    progressBarSlim.Visible = false;
                    nuKey = string.Empty;
                }
            }

            // Runs for either button, so the item counter always matches the list after the
            // change.
            getTotalItens();
        }
        #endregion

        #region Propriedades Locais

        /// <summary>
        /// Local files chosen through the file dialog and not yet stored.
        /// Ocr_AfterOCRReadPageHandler cancels any running page read once this list becomes empty.
        /// </summary>
        private List<FileInfo> ListFileInfo = new List<FileInfo>();

        /// <summary>
        /// Pending deletions, keyed by the list item's Name (the DocGrid sequence number) with the
        /// item's GdArquivo as the value. btnRemover_Click and Excluir fill it.
        /// </summary>
        private Hashtable filesDeleted = new Hashtable();
        private ArrayList filesIdCopy = new ArrayList();
        private List<OCR> ListOCR = new List<OCR>();
        private Hashtable filesRename = new Hashtable();

        /// <summary>
        /// Manual keeps deletions pending in filesDeleted. Automatic applies them to storage and to
        /// the database as soon as items are removed.
        /// </summary>
        private DocGridMode mode = DocGridMode.Manual;

        private List<RecentDocGridFile> recentDocGridFilesCollection = new List<RecentDocGridFile>();

        /// <summary>
        /// A relative name only. The constructor prefixes it with the assembly's folder.
        /// </summary>
        private string pathRecentFile = @"RecentFiles.rf";

        
        /// <summary>
        /// The most recent-file entries kept for each CNPJ. addRecentDocGridFiles enforces it.
        /// </summary>
        private int topRecentDocGridFiles = 5;

        [Category("alriRia Properties")]
        [Description("Indica se o ToolStrip deve ou não ficar visível. O padrão é True")]
        private Boolean toolStripVisible = true;

        private Boolean requestAsync = true;

        private List<String> requiredFiles = new List<string>();
        #endregion

        public DocGrid()
        {
            InitializeComponent();
            Dock = DockStyle.Fill;
            // Sets the PDF, OCR and Words library licenses from embedded resources before any
            // conversion or OCR in this control can run.
            Aspose.Pdf.License lic = new Aspose.Pdf.License();
            MemoryStream mPdg = new MemoryStream(Properties.Resources.Aspose_Pdf);
            lic.SetLicense(mPdg);

            Aspose.OCR.License lic2 = new Aspose.OCR.License();
            MemoryStream mOcr = new MemoryStream(Properties.Resources.Aspose_OCR);
            lic2.SetLicense(mOcr);

            Aspose.Words.License lic3 = new Aspose.Words.License();
            MemoryStream mWords = new MemoryStream(Properties.Resources.Aspose_Words);
            lic3.SetLicense(mWords);

            // The toolbar and the search box stay disabled until Start runs or the host's include
            // button is disabled.
            tsDocGrid.Enabled = false;
            txtPesquisar.Enabled = false;
            listCircularProgress = new List<ItemCircularProgress>();

            setVisibleButtonsTrash(false);

            pathRecentFile = Funcoes.getPathByAssembly() + pathRecentFile;
            // Extensions listed without a leading dot, unlike the dotted values that getIconIndex
            // matches.
            extensionFilesOpen = new string[] { "doc", "docx", "pdf", "jpg", "jpeg", "gif", "png", "bmp" };

            // The second panel starts collapsed, so only the list is shown at first.
            splitContainerGeral.Panel2Collapsed = true;
        }

        #region Métodos
        /// <summary>
        /// Inicializa a instancia de um objeto na tela pai.
        /// </summary>
        public void Start()
        {
            // Enables the grid and resets it to an empty state. It uses the same reset as
            // DocGrid_EnabledChanged, so no pending files, deletions or key from a previous record
            // carry over.
            tsDocGrid.Enabled = true;
            txtPesquisar.Enabled = true;
            listView.Items.Clear();
            ListFileInfo.Clear();
            filesDeleted.Clear();
            filesRename.Clear();
            nuKey = string.Empty;
        } 

        /// <summary>
        /// Grava o arquivo e suas informações na base de dados.
        /// </summary>
        /// <param name="fileBytes"></param>
        /// <param name="fileName"></param>
        /// <param name="fileExtension"></param>
        /// <param name="keys"></param>
        public void Upload(Byte[] fileBytes, string fileName, string fileExtension, object[] keys, int sqSistema, String sgFormulario, string nuCnpj, string nuCpfUsuario)
        {
            try
            {
                // The keys become one string joined by "¬". For example, keys {12, "A"} give
                // "12¬A". This string is the record link that Inserir receives, and it also
                // replaces the control's current nuKey.
                nuKey = String.Join("¬", keys);

                // The storage client is created once, for the CNPJ given on the first call, and
                // reused by later uploads and deletions.
                if (attachFile == null)
                {
                    attachFile = new Store.AttachFile(nuCnpj);                    
                }

                List<Store.StorageFile> lsFile = new List<Store.StorageFile>();
                // The bytes are stored first. The returned descriptor then gets the name, the
                // extension without its dot (".pdf" gives "pdf") and the length in bytes before
                // the database row is written.
                Store.StorageFile storageFile = attachFile.Upload(fileBytes, fileName, fileExtension);
                storageFile.FileName = fileName;
                storageFile.Extension = fileExtension.Replace(".", "");
                storageFile.FileLength = fileBytes.Length;
                lsFile.Add(storageFile);

                List<OCR> listOcr = new List<OCR>();
                // The OCR text is read from the same bytes in memory, so the database insert gets
                // both the stored file and its text in single-item lists.
                OCR ocr = new OCR(new MemoryStream(fileBytes), fileName, fileExtension); 
                ocr.Read();
                listOcr.Add(ocr);

                DocGridBusinessRules dgbr = new DocGridBusinessRules(sqSistema, sgFormulario, nuCpfUsuario)
                {
                    AcessoDados = acessoDados
                };

                dgbr.Inserir(lsFile, nuKey, listOcr);
            }
            catch (Exception ex)
            {
                // Any failure in storage, OCR or the insert comes back as a new Exception whose
                // message starts with a Portuguese prefix followed by the original message.
                throw new Exception("Não foi possível efetuar o envio do arquivo. Erro: " + ex.Message);
            }
        }

        /// <summary>
        /// Loads the stored files for a record without touching the control's own nuKey, because
        /// the joined key here is a local variable that hides the field.
        /// </summary>
        public void GetReadOnlyFiles(object[] keys, int sqSistema, String sgFormulario)
        {
            if (!loaded)
            {
                DocGrid_Load(this, new EventArgs());
            }

            string nuKey = String.Join("¬", keys);

            DocGridBusinessRules dgbr = new DocGridBusinessRules(sqSistema, sgFormulario);
            dgbr.DataReaderAsyncException += new DocGridBusinessRules.DataReaderAsyncExceptionHandler(DocGridBusinessRules_DataReaderAsyncException);
            // The reader calls back once per row with finishReader false, then once more with it
            // true. Each call is marshalled to the UI thread by Invoke because list items can only
            // be changed there.
            dgbr.getDocGridByKeyAsync(nuKey, (datareaderRow, finishReader) =>
            {
                this.Invoke(new Action(() =>
                    {
                        if (!finishReader)
                        {
                            // The list is frozen on the first row only and released on the final
                            // callback, so every row is drawn in one repaint.
                            if (!listView.IsUpdating)
                            {
                                listView.BeginUpdate();
                            }

                            BetterListViewItem item = fillListViewByDataReader(datareaderRow);
                            // Maps the normal odd icon indexes 1, 3, 5, 7, 9 and 11 to the locked
                            // icons 92–97. For example, 5 becomes 94. An index that is not a key
                            // makes the Hashtable return null, and Convert.ToInt32(null) gives 0.
                            // btnRemover_Click refuses to delete items that have indexes 92–97.
                            Hashtable iconesSomenteLeitura = new Hashtable();
                            iconesSomenteLeitura.Add(1, 92);
                            iconesSomenteLeitura.Add(3, 93);
                            iconesSomenteLeitura.Add(5, 94);
                            iconesSomenteLeitura.Add(7, 95);
                            iconesSomenteLeitura.Add(9, 96);
                            iconesSomenteLeitura.Add(11, 97);
                            item.ImageIndex = Convert.ToInt32(iconesSomenteLeitura[item.ImageIndex]);
                        }
                        else
                        {
                            listView.EndUpdate();

                            // Runs only after every row is listed, so busy-item progress can find
                            // all the items.
                            itemBusyDownloadToShowProgress();
                        }
                    }));
            });
        }

        /// <summary>
        /// Abre uma tela para a selecção dos aquivos a serem adicionados. 
        /// </summary>
        public void AddFiles()
        {
            // Does nothing while the warning box is shown. Otherwise it runs the same path as the
            // add button, including its permission check.
            if (!warningBox.Visible)
            {
                btnAdd_Click(btnAdd, new EventArgs());
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // A null Permissions object allows the import. Only a Permissions object with
            // DocumentImport false blocks it.
            if (Permissions != null && !Permissions.DocumentImport)
            {
                MessageBox.Show("Você não possui permissão para importar documentos!", "Permissão", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // The OCR list from the previous import is dropped, so ListOCR holds only the
                // files added by this dialog.
                ListOCR.Clear();

                listView.BeginUpdate();

                try
                {
                    this.UseWaitCursor = true;

                    // EndUpdate is in finally, so a file that cannot be opened or read does not
                    // leave the list frozen.
                    try
                    {
                        for (int i = 0; i < openFileDialog.FileNames.Length; i++)
                        {
                            FileInfo fi = new FileInfo(openFileDialog.FileNames[i]);

                            if (fi.Exists && !ListFileInfo.Contains(fi))
                            {
                                // Duplicates are found by file name against the items already
                                // listed, whether those are stored files or earlier local picks.
                                if ((from lv in listView.Items.Cast<BetterListViewItem>() where lv.Text == fi.Name select lv).Count() == 0)
                                {
                                    ListFileInfo.Add(fi);

                                    // The item's Name is also the file name. btnRemover_Click uses
                                    // it to find the matching FileInfo in ListFileInfo.
                                    BetterListViewItem newItem = listView.Items.Add(fi.Name, getIconIndex(fi.Extension)); // 0 = PDF
                                    newItem.Name = fi.Name;
                                    lblNoFiles.Visible = false;

                                    OCR ocr = new OCR(fi);
                                    // The page handler is attached before Read, so progress
                                    // reports start with the first page.
                                    ocr.AfterOCRReadPageHandler += new OCR.OCRReadPageHandler(Ocr_AfterOCRReadPageHandler);
                                    ocr.Read();
                                    ListOCR.Add(ocr);
                                }
                                else
                                {
                                    // The first duplicate ends the import. Files before it in the
                                    // selection stay added and are counted and saved below; the ones
                                    // after it are skipped.
                                    MessageBox.Show("O arquivo '" + fi.Name + "' já foi adicionado.", "Arquivo existente", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    break;
                                }
                            }
                        }
                    }
                    finally
                    {
                        listView.EndUpdate();
                    }

                    // The counter is updated after the list is released, and it also counts files
                    // added before an early stop.
                    getTotalItens();

                    if (mode == DocGridMode.Automatic)
                    {
                        // In Automatic mode the Keys property is set again from its stored value
                        // right after the new files are listed.
                        Keys = keys;
                    }
                }
                finally
                {
                    this.UseWaitCursor = false;
                }
            }
        }

        /// <summary>
        /// Shows page-by-page OCR progress on the UI thread. The bar's maximum is the total page
        /// count and its value is the current page. For example, page 3 of 10 shows "3 de 10".
        /// </summary>
        void Ocr_AfterOCRReadPageHandler(object sender, OCRPageEventArgs e)
        {
            this.Invoke(new Action(() => {
                                        progressReadPage.Maximum = e.TotalPages;
                                        progressReadPage.Visible = true;
                                        progressReadPage.Text = e.Page.ToString() + " de " + e.TotalPages.ToString();
                                        progressReadPage.Value = e.Page;

                                        lblReadPage.Text = "Lendo páginas: " + e.FileName;   
                                        lblReadPage.Visible = true;

                                        // The bar and the label are hidden once the last page is
                                        // reported, so they do not stay on screen after a file is
                                        // done.
                                        if (e.Page == e.TotalPages)
                                        {
                                            progressReadPage.Visible = false;
                                            lblReadPage.Visible = false;
                                        }

                                        // If the pending list was emptied while reading (for
                                        // example by Start or by a disabled cancel button), the
                                        // read of this file is cancelled and the indicators are
                                        // hidden.
                                        if (ListFileInfo.Count == 0)
                                        {
                                            (sender as OCR).CancelRead();
                                            progressReadPage.Visible = false;
                                            lblReadPage.Visible = false;
                                        }
                                      }));
        }

        /// <summary>
        /// Maps a dotted extension to the base icon index for its type, ignoring case. For example,
        /// ".JPEG" gives 2. Any unknown extension falls back to 0, the PDF icon.
        /// </summary>
        private int getIconIndex(string extension)
        {
            switch (extension.ToLower())
            {
                case ".pdf": return 0;
                case ".jpg": return 2;
                case ".jpeg": return 2;
                case ".bmp": return 4;
                case ".gif": return 6;
                case ".png": return 8;
                case ".doc": return 10;
                case ".docx": return 10;
                case ".ppt": return 12;
                case ".pptx": return 12;
                case ".xls": return 14;
                case ".xlsx": return 14;
                default: return 0;
            }
        }
 
        /// <summary>
        /// Exclui os arquivos selecionados no listview tanto fisicamente quanto no banco de dados.
        /// </summary>
        public void Excluir()
        { 
            try
            {
                // Runs only after the control is loaded and while no warning is shown. With an
                // empty nuKey, nothing is deleted.
                if (loaded && !warningBox.Visible)
                {
                    txtPesquisar.Text = "";

                    if (!string.IsNullOrEmpty(nuKey))
                    {
                        // Only items with a Tag are gathered, which means stored files. Local
                        // files that were never uploaded have no Tag and no storage entry to
                        // delete.
                        for (int i = 0; i < listView.Items.Count; i++)
                        {
                            if (listView.Items[i].Tag != null)
                            {
                                string gdArquivo = ((DocGridItem)listView.Items[i].Tag).GdArquivo;
                                string nuSequencialDocGrid = listView.Items[i].Name;

                                // An item already pending from an earlier removal is skipped, so
                                // each sequence number is queued once.
                                if (!filesDeleted.ContainsKey(nuSequencialDocGrid))
                                {
                                    filesDeleted.Add(listView.Items[i].Name, gdArquivo);
                                }
                            }
                        }

                        if (!WorkTrash)
                        {
                            foreach (var idDocGrid in filesDeleted.Keys)
                            {
                                // Storage is addressed by the part of GdArquivo before its first
                                // dot. For example, "a1b2.pdf" gives "a1b2".
                                string gdArquivo = filesDeleted[idDocGrid].ToString().Split('.')[0];
                                attachFile.Excluir(gdArquivo);
                            }

                            // Without the trash, each stored file is deleted first, and then every
                            // database row for the record key is removed in one call. With the
                            // trash, the rows are only moved there and the stored files are kept.
                            docGridBusinessRules.Excluir(nuKey);
                        }
                        else
                        {
                            docGridBusinessRules.MoverParaLixeira(nuKey);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The caller gets a new Exception that carries only the original message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Turns any supported file into a PDF, shows it in a new maximized viewer, and caches the
        /// PDF bytes by file id. Word files are converted by the Words library, PDFs are shown as
        /// they are, and any other type is treated as an image.
        /// </summary>
        void openFileByStream(byte[] bytesArray, string fileId, string fileName, string extension)
        {
            // Files without an id (local files not yet stored) are cached and listed as recent
            // under their file name.
            if (String.IsNullOrEmpty(fileId))
                fileId = fileName;

            // The cache holds at most 3 files. When it is full and this file is not cached yet,
            // the oldest entry (index 0) is dropped first. For example, with cache [A, B, C],
            // opening D gives [B, C, D], and reopening B leaves the cache unchanged.
            if (listDocGridCache.Count == 3 && (from c in listDocGridCache where c.FileId == fileId select c).Count() == 0)
            {
                listDocGridCache.RemoveAt(0);
            }

            docGridFileView = initDocGridFileView();
            var ms = new MemoryStream(bytesArray);
            // Lowercased so "PDF" or "DOCX" take the same branch as their lowercase forms.
            extension = extension.ToLower();

            if (extension == "doc" || extension == "docx")
            {
                var ms2 = new MemoryStream();
                Aspose.Words.Document d = new Aspose.Words.Document(ms);
                d.Save(ms2, Aspose.Words.SaveFormat.Pdf);

                // The viewer and the cache both get the converted PDF, not the original Word
                // bytes.
                docGridFileView.AddPdfDocument(ms2, new PdfViewerFile { FileName = fileName, Path = FullPath, FileSize = Funcoes.BytesToString(ms2.Length) });

                if ((from c in listDocGridCache where c.FileId == fileId select c).Count() == 0)
                {
                    listDocGridCache.Add(new DocGridCache
                    {
                        FileId = fileId,
                        Stream = ms2.ToArray(),
                        Titulo = fileName,
                        Extension = extension
                    });
                }

            }
            else if (extension == "pdf")
            {
                docGridFileView.AddPdfDocument(ms, new PdfViewerFile { FileName = fileName, Path = FullPath, FileSize = Funcoes.BytesToString(ms.Length) });

                if ((from c in listDocGridCache where c.FileId == fileId select c).Count() == 0)
                {
                    listDocGridCache.Add(new DocGridCache
                    {
                        FileId = fileId,
                        Stream = ms.ToArray(),
                        Titulo = fileName,
                        Extension = extension
                    });
                }
            }
            else
            {
                // The image is placed on a single-section PDF page with margins of 20 on the top
                // and sides and 5 at the bottom.
                var f = 20.0f;

                Pdf pdfDocument = new Pdf();
                pdfDocument.PageSetup.Margin.Top = f;
                pdfDocument.PageSetup.Margin.Left = f;
                pdfDocument.PageSetup.Margin.Right = f;
                pdfDocument.PageSetup.Margin.Bottom = 5;

                var sec = pdfDocument.Sections.Add();
                Aspose.Pdf.Generator.Image pdfImage = new Aspose.Pdf.Generator.Image(sec);
                sec.Paragraphs.Add(pdfImage);

                var m = new MemoryStream();
                _ixvivex.Store.ImageHandle imgHndl = new _ixvivex.Store.ImageHandle(ms);
                // The image is resized to the page width minus 2 and the page height minus 5, then
                // encoded as JPEG before it is embedded.
                imgHndl.Resize((int)(sec.PageInfo.PageWidth - 2), (int)(sec.PageInfo.PageHeight - 5));
                imgHndl.Save(m, ImageFormat.Jpeg);                

                pdfImage.ImageInfo.ImageStream = m;                
                var ms2 = new MemoryStream();
                pdfDocument.Save(ms2);

                docGridFileView.AddPdfDocument(ms2, new PdfViewerFile { FileName = fileName, Path = FullPath, FileSize = Funcoes.BytesToString(ms2.Length) });

                if ((from c in listDocGridCache where c.FileId == fileId select c).Count() == 0)
                {
                    listDocGridCache.Add(new DocGridCache
                    {
                        FileId = fileId,
                        Stream = ms2.ToArray(),
                        Titulo = fileName,
                        Extension = "pdf"
                    });
                }
            }

            // Every opened file is offered to the recent list. addRecentDocGridFiles decides
            // whether the list changes.
            addRecentDocGridFiles(fileId, fileName, extension);

            docGridFileView.Show();
            docGridFileView.WindowState = FormWindowState.Maximized;
        }

        private void addRecentDocGridFiles(string fileId, string fileName, string extension)
        {
            if (WorkRecentFiles)
            {
                Boolean removeFile = false;
                Boolean addFile = false;
                // Recent entries are scoped by the CNPJ from appConfig, so the same file id opened
                // under two CNPJs gives two entries.
                Boolean fileInList = (from rc in recentDocGridFilesCollection where rc.NuCnpj == appConfig.NuCnpj && rc.FileId == fileId select rc).Count() > 0;

                // The recent list keeps at most topRecentDocGridFiles (5) entries per NuCnpj. When
                // that CNPJ already has 5 and the file being opened is not one of them, its first
                // (oldest) entry is removed.
                if ((from rc in recentDocGridFilesCollection where rc.NuCnpj == appConfig.NuCnpj select rc).Count() == topRecentDocGridFiles && !fileInList)
                {
                    var removeCollection = (from rc in recentDocGridFilesCollection where rc.NuCnpj == appConfig.NuCnpj select rc).First();

                    recentDocGridFilesCollection.Remove(removeCollection);

                    removeFile = true;
                }

                // Reopening a file that is already listed adds nothing, keeps its place in the
                // list, and does not write the file.
                if (!fileInList)
                {
                    recentDocGridFilesCollection.Add(new RecentDocGridFile { NuCnpj = appConfig.NuCnpj, FileId = fileId, Extension = extension, Name = fileName });

                    addFile = true;
                }

                // The JSON file is rewritten only when the list changed. For example, with 5
                // entries for a CNPJ and a new file, one entry is removed and one is added, so it
                // saves once and still holds 5.
                if (removeFile || addFile)
                {
                    saveRecentDocGridFiles();
                }
            }
        }

        private void saveRecentDocGridFiles()
        {
            try
            {
                String fileJson = JsonConvert.SerializeObject(recentDocGridFilesCollection);
                // Writes the whole list (all CNPJs) with the system's default ANSI encoding, which
                // getRecentDocGridFiles reads back with the same encoding.
                System.IO.File.WriteAllText(pathRecentFile, fileJson, Encoding.Default);

                // Subscribers are told only after a successful write. A failure shows a message
                // box and is not raised.
                if (RecentFileChanged != null)
                    RecentFileChanged(this, new EventArgs());

            }
            catch (Exception ex)
            {
                MessageBox.Show("Ocorreu um erro ao salvar os arquivos abertos recentemente. Erro: " + ex.Message, "Arquivos Recentes", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void getRecentDocGridFiles()
        {
            if (WorkRecentFiles && System.IO.File.Exists(pathRecentFile))
            {
                try
                {
                    string fileJson = System.IO.File.ReadAllText(pathRecentFile, Encoding.Default);
                    // Replaces the in-memory list with the file's content. If the file is missing
                    // or recent files are off, the current list is kept.
                    recentDocGridFilesCollection = JsonConvert.DeserializeObject<List<RecentDocGridFile>>(fileJson);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Ocorreu um erro ao tentar obter os arquivos abertos recentemente. Erro: " + ex.Message, "Arquivos Recentes", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        /// <summary>
        /// Starts a spinner for one list item. A WinForms timer fires every 30 ms on the UI thread,
        /// and the item's real icon is kept so clearProgress can restore it.
        /// </summary>
        private void showProgress(string tag, int imageIndexOld)
        {            
            Timer timer = new Timer();
            timer.Interval = 30;
            timer.Tag = tag;
            timer.Tick += new EventHandler(Timer_Tick);
            timer.Enabled = true;

            listCircularProgress.Add(new ItemCircularProgress { Tag = tag, Timer = timer, ImageIndexOld = imageIndexOld });
        }

        /// <summary>
        /// Finds the first item whose GdArquivo contains the timer's tag, or whose text equals it,
        /// and advances its icon one spinner frame.
        /// </summary>
        void Timer_Tick(object sender, EventArgs e)
        {
            Timer timer = sender as Timer;
            string tag = timer.Tag.ToString();

            BetterListViewItem lvi = (
                                        from lv in listView.Items.Cast<BetterListViewItem>()
                                        where lv.Tag != null && ((lv.Tag) as DocGridItem).GdArquivo.IndexOf(tag) >= 0 || lv.Text == tag
                                        select lv
                                    ).FirstOrDefault();

            if (lvi != null)
            {
                // The frames run from 16 through 90. An icon outside that range (the item's
                // file-type icon on the first tick) jumps to 16, and after 90 it wraps back to 16.
                if (lvi.ImageIndex < 16 || lvi.ImageIndex >= 90)
                    lvi.ImageIndex = 16;
                else
                    lvi.ImageIndex++;
            }
        }

        /// <summary>
        /// Stops and removes every spinner, walking backward so RemoveAt does not shift entries
        /// still to be visited. Item icons are left on whatever frame they last showed.
        /// </summary>
        private void clearAllProgress()
        {
            for (int x = listCircularProgress.Count - 1; x >= 0; x--)
            {
                listCircularProgress[x].Timer.Enabled = false;
                listCircularProgress.RemoveAt(x);
            }
        }

        private void clearProgress(string tag)
        {
            // Matches the first spinner whose tag contains the given text, not only an exact tag.
            int index = listCircularProgress.FindIndex(p => p.Tag.ToString().IndexOf(tag) >= 0 );

            if (index >= 0)
            {
                BetterListViewItem lvi = (
                                            from lv in listView.Items.Cast<BetterListViewItem>()
                                            where lv.Tag != null && ((lv.Tag) as DocGridItem).GdArquivo.IndexOf(tag) >= 0 || lv.Text == tag
                                            select lv
                                     ).FirstOrDefault();

                if (lvi != null)
                {
                    // The item gets back the icon saved by showProgress before the timer is
                    // stopped, so it does not stay on a spinner frame.
                    lvi.ImageIndex = listCircularProgress[index].ImageIndexOld;
                }

                listCircularProgress[index].Timer.Enabled = false;
                listCircularProgress.RemoveAt(index);
            }
        }
        #endregion

        private void getTotalItens()
        {
            // Counts every item in the list, whether stored or local.
            lblTotalItem.Text = "Itens: " + listView.Items.Count;
        }

        private void btnRemover_Click(object sender, EventArgs e)
        {
            if (Permissions != null && !Permissions.DocumentDelete)
            {
                MessageBox.Show("Você não possui permissão para excluir documentos!", "Permissão", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // Removal needs a selection and a visible toolbar. In any other case the same "select
            // an item" message is shown.
            if (listView.SelectedItems.Count > 0 && toolStripVisible)
            {
                // If any selected item is read-only (icon 92–97, set by GetReadOnlyFiles), nothing
                // is removed and its name is shown.
                BetterListViewItem item = (
                                            from lvi in listView.SelectedItems
                                            where lvi.ImageIndex >= 92 && lvi.ImageIndex <= 97
                                            select lvi
                                 ).FirstOrDefault();

                if (item != null)
                {
                    MessageBox.Show("Não é possível excluir o arquivo '" + item.Text + "'!", "Arquivo Bloqueado", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }

                if (MessageBox.Show("Deseja realmente o(s) remover arquivo(s) selecionado(s) ?", "Remover arquivos", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    // Counts down because each removed item leaves the selection, and counting up
                    // would skip items.
                    for (int x = listView.SelectedItems.Count - 1; x >= 0; x--)
                    {                        
                        // Stored items (those with a Tag) are queued in filesDeleted by sequence
                        // number. Local items are also dropped from ListFileInfo by name.
                        if (listView.SelectedItems[x].Tag != null)
                        {
                            string gdArquivo = ((DocGridItem)listView.SelectedItems[x].Tag).GdArquivo;
                            filesDeleted.Add(listView.SelectedItems[x].Name, gdArquivo);
                        }
                
                        if (ListFileInfo.Count > 0)
                        {
                            int index = ListFileInfo.FindIndex(fi => fi.Name == listView.SelectedItems[x].Name);

                            if (index >= 0)
                            {
                                ListFileInfo.RemoveAt(index);
                            }
                        }

                        listView.SelectedItems[x].Remove();
                    }

                    // In Automatic mode every queued deletion is applied at once, one row at a
                    // time by its integer sequence number, and the queue is then emptied. In
                    // Manual mode the queue is left for Excluir.
                    if (Mode == DocGridMode.Automatic)
                    {
                        try
                        {
                            Cursor.Current = Cursors.WaitCursor;

                            if (filesDeleted.Count > 0)
                            {
                                foreach (var idDocGrid in filesDeleted.Keys)
                                {
                                    string gdArquivo = filesDeleted[idDocGrid].ToString().Split('.')[0];

                                    int nuSequencialDocGrid = Convert.ToInt32(idDocGrid);

                                    // Without the trash, the stored file and its row are both
                                    // deleted. With the trash, the row is only moved there.
                                    if (!WorkTrash)
                                    {
                                        attachFile.Excluir(gdArquivo);
                                        docGridBusinessRules.Excluir(nuSequencialDocGrid);
                                    }
                                    else
                                    {
                                        docGridBusinessRules.MoverParaLixeira(nuSequencialDocGrid);
                                    }
                                }
                                filesDeleted.Clear();
                            }

                        }
                        finally
                        {
                            // The default cursor comes back even if a deletion throws.
                            Cursor.Current = Cursors.Default;
                        }
                    }

                    getTotalItens();
                }
            }
            else
            {
                MessageBox.Show("Selecione pelo menos um arquivo para remover.", "Selecione item", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void Form_Activated(object sender, EventArgs e)
        {
            // Paste is enabled whenever the shared copy buffer holds at least one item, so a copy
            // made in another grid can be pasted here when this form is activated.
            btnColar.Enabled = DocGridCopyPaste.Instance.ItemsCopied.Count > 0 ? true : false;
        }
    }
}
