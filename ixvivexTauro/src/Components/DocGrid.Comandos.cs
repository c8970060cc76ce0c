/*
 * Handles the commands of a document grid that lists the documents stored under a key (nuKey):
 * loading rows, word search with suggestions, opening and downloading, renaming, copy, cut and
 * paste between keys, the trash, and sending PDFs to the audit court portal. An item with a
 * DocGridItem in Tag is a stored document whose Name holds its id_docgrid. An item without Tag is
 * a disk file not yet saved, and most commands filter those out. Database work goes through
 * docGridBusinessRules and file content through attachFile. Commands return quietly or warn when
 * one of these is null. RefreshDocGrid reloads the list after a cleared search or a paste.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using _ixvivex.Dados.Model;
using _ixvivex.PDF;
using _ixvivex.Store;
using _ixvivex.Tauro.Components.ApplicationSettings;
using _ixvivex.Tauro.Components.TribunalDeContas;
using _ixvivex.Tauro.DataManager;
using _ixvivex.Tauro.Forms;
using ComponentOwl.BetterListView;

namespace _ixvivex.Tauro.Components
{
    /// <summary>
    /// Carga, pesquisa, abertura, download, renomear, copiar e colar, e lixeira do DocGrid.
    /// </summary>
    public partial class DocGrid
    {
        #region Carga

        private void DocGrid_Load(object sender, EventArgs e)
        {
            // The loaded flag lets the hookup run only once, so Activated is never subscribed
            // twice to the same form.
            if (loaded)
            {
                return;
            }

            loaded = true;
            Form form = getParentForm();
            if (form != null)
            {
                form.Activated += Form_Activated;
                handleByToolStrip(form);
            }
        }

        /// <summary>
        /// Na primeira vez que o controle aparece, já com a janela criada para o Invoke, confere a UF
        /// da unidade gestora para o botão do tribunal, mesmo que Keys o tenha carregado antes.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            mostrarTribunal();
        }

        private Form getParentForm()
        {
            // An assigned parentForm is preferred; otherwise the form that contains the control is
            // used, which may be null before the control is placed on one.
            return parentForm ?? FindForm();
        }

        /// <summary>
        /// Shows the clock warning and starts the timer whose ticks keep retrying the storage
        /// connection.
        /// </summary>
        private void invalidGrantMessage()
        {
            warningBox.Text = "<b>Data ou horário do computador inválidos!</b> Para utilizar os anexos corrija o horário do computador.";
            warningBox.Visible = true;
            timerInvalidGrant.Enabled = true;
        }

        /// <summary>
        /// Tenta de novo a conexão com o armazenamento até o horário ser corrigido.
        /// </summary>
        private void timerInvalidGrant_Tick(object sender, EventArgs e)
        {
            // Each tick rebuilds the storage client. Once the constructor stops throwing, the
            // timer and the warning are turned off. A failure is swallowed, so the next tick
            // simply tries again.
            try
            {
                attachFile = new AttachFile(appConfig.NuCnpj);
                attachFile.ShowProgress = true;
                attachFile.MaxSizeImage(maxWidthImage, maxHeightImage);
                timerInvalidGrant.Enabled = false;
                warningBox.Visible = false;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adds one reader row as a stored item. The display text comes from nm_arquivo and the
        /// stored-file data goes into a DocGridItem in Tag. The empty label is hidden and the total
        /// is recounted for every row.
        /// </summary>
        private BetterListViewItem fillListViewByDataReader(SqlDataReader reader)
        {
            DocGridItem docGridItem = new DocGridItem
            {
                GdArquivo = reader["gd_arquivo"].ToString(),
                NuBytes = Convert.ToInt64(reader["nu_bytes"]),
                NuPaginas = Convert.ToInt32(reader["nu_paginas"]),
                DtInclusao = Convert.ToDateTime(reader["dt_inclusao"])
            };

            // O índice seguinte ao do tipo é o ícone do arquivo gravado.
            BetterListViewItem item = listView.Items.Add(reader["nm_arquivo"].ToString(), getIconIndex(Path.GetExtension(docGridItem.GdArquivo)) + 1);
            // Copiar and Restaurar later convert this id back with Convert.ToInt32.
            item.Name = reader["id_docgrid"].ToString();
            item.Tag = docGridItem;
            lblNoFiles.Visible = false;
            getTotalItens();
            return item;
        }

        /// <summary>
        /// Volta a animar os itens (recarregados) que ainda estão em download.
        /// </summary>
        private void itemBusyDownloadToShowProgress()
        {
            foreach (DocGridDownloadNotifierItem download in docGridDownloadNotifier.ItemCollection)
            {
                // An item matches when its stored file name starts with the download's file id.
                // The Exists check keeps a second progress indicator from being added for a file
                // that already shows one.
                BetterListViewItem item = listView.Items.FirstOrDefault(i => i.Tag != null && ((DocGridItem)i.Tag).GdArquivo.StartsWith(download.FileId));
                if (item != null && !listCircularProgress.Exists(p => p.Tag.ToString() == download.FileId))
                {
                    showProgress(download.FileId, item.ImageIndex);
                }
            }
        }

        private DocGridFileView initDocGridFileView()
        {
            // A closed view is disposed, so a new one is created instead of reusing it.
            if (docGridFileView == null || docGridFileView.IsDisposed)
            {
                docGridFileView = new DocGridFileView();
            }
            return docGridFileView;
        }

        private static string getFileId(BetterListViewItem item)
        {
            // The file id is the stored name up to the first dot: abc.pdf gives abc. A name
            // without a dot is returned whole.
            return ((DocGridItem)item.Tag).GdArquivo.Split('.')[0];
        }

        private List<BetterListViewItem> getSelectedStoredItems()
        {
            // Keeps only stored items; disk files without a Tag are left out.
            return listView.SelectedItems.Where(i => i.Tag != null).ToList();
        }

        private void listView_SelectedItemsChanged(object sender, BetterListViewSelectedItemsChangedEventArgs eventArgs)
        {
            SelectedItemsChanged?.Invoke(this, eventArgs);
        }

        private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            foreach (ToolStripItem item in contextMenuStrip.Items)
            {
                // In the trash view only Restaurar and Propriedades stay visible. Outside it,
                // every menu item is shown.
                item.Visible = (item == restaurarToolStripMenuItem || item == propriedadesToolStripMenuItem) || !sourceTrash;
            }
            // The paste entry follows the toolbar paste button, which copy and cut enable.
            colarToolStripMenuItem.Enabled = btnColar.Enabled;
        }

        #endregion

        #region Pesquisa por palavras

        private void RemoverEvento()
        {
            txtPesquisar.TextChanged -= txtPesquisar_TextChanged;
        }

        private void AdicionarEvento()
        {
            txtPesquisar.TextChanged += txtPesquisar_TextChanged;
        }

        private void lblTextoPesquisar_Click(object sender, EventArgs e)
        {
            txtPesquisar.Focus();
        }

        /// <summary>
        /// Depois de uma pausa na digitação, mostra as palavras que começam pelo texto; apagar o
        /// texto volta a mostrar todos os documentos.
        /// </summary>
        private void txtPesquisar_TextChanged(object sender, EventArgs e)
        {
            // The placeholder label shows only while the box is fully empty; spaces hide it.
            lblTextoPesquisar.Visible = txtPesquisar.Text.Length == 0;
            timerAutoComplete.Stop();
            // Clearing the text hides suggestions and, if a search had filtered the list, reloads
            // every document. Any other change restarts the pause timer, so only the last
            // keystroke of a burst leads to a lookup.
            if (txtPesquisar.Text.Trim().Length == 0)
            {
                pnAutoComplete.Visible = false;
                if (filtered)
                {
                    RefreshDocGrid();
                }
            }
            else
            {
                timerAutoComplete.Start();
            }
        }

        private void timerAutoComplete_Tick(object sender, EventArgs e)
        {
            timerAutoComplete.Stop();
            string texto = txtPesquisar.Text.Trim();
            // Fewer than three characters bring no lookup, and the suggestion panel keeps whatever
            // state it had.
            if (texto.Length < 3 || docGridBusinessRules == null)
            {
                return;
            }

            try
            {
                DataTable palavras = docGridBusinessRules.getPalavras(nuKey, texto);
                gvAutoComplete.DataSource = palavras;
                // The panel appears only when at least one word matched.
                pnAutoComplete.Visible = palavras.Rows.Count > 0;
                pnAutoComplete.BringToFront();
            }
            catch (Exception ex)
            {
                Funcoes.TratarExcecao(ex);
            }
        }

        private void txtPesquisar_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Enter)
            {
                e.SuppressKeyPress = true;
                Pesquisar(txtPesquisar.Text);
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Down && pnAutoComplete.Visible)
            {
                // Down moves focus into the suggestions only while they are shown.
                gvAutoComplete.Focus();
            }
        }

        private void gvAutoComplete_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A double-click on the header gives a row index of -1, which is ignored.
            if (e.RowIndex >= 0)
            {
                escolherPalavra(e.RowIndex);
            }
        }

        private void gvAutoComplete_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Enter && gvAutoComplete.CurrentRow != null)
            {
                e.SuppressKeyPress = true;
                escolherPalavra(gvAutoComplete.CurrentRow.Index);
            }
        }

        private void escolherPalavra(int linha)
        {
            // The handler is detached while the chosen word is written, so the change does not
            // restart the timer or reload the grid.
            RemoverEvento();
            txtPesquisar.Text = gvAutoComplete.Rows[linha].Cells["ds_palavra"].Value.ToString();
            AdicionarEvento();
            Pesquisar(txtPesquisar.Text);
        }

        private void lnkFechar_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            pnAutoComplete.Visible = false;
        }

        /// <summary>
        /// Mostra só os documentos da chave que têm as palavras do texto (lidas pelo OCR).
        /// </summary>
        public void Pesquisar(string texto)
        {
            pnAutoComplete.Visible = false;
            if (docGridBusinessRules == null || texto.Trim().Length == 0)
            {
                return;
            }

            SqlDataReader reader = null;
            try
            {
                reader = docGridBusinessRules.Pesquisar(nuKey, texto.Trim());
                // filtered marks that the list no longer shows all documents, so clearing the
                // search text later reloads the grid.
                filtered = true;
                listView.Items.Clear();
                listView.BeginUpdate();
                while (reader.Read())
                {
                    fillListViewByDataReader(reader);
                }
                listView.EndUpdate();
                lblNoFiles.Visible = listView.Items.Count == 0;
                getTotalItens();
            }
            catch (Exception ex)
            {
                Funcoes.TratarExcecao(ex);
            }
            finally
            {
                // The reader is closed in finally, also when filling the list throws.
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }
            }
        }

        #endregion

        #region Abrir, download e propriedades

        private void listView_DoubleClick(object sender, EventArgs e)
        {
            if (listView.SelectedItems.Count != 1)
            {
                return;
            }

            BetterListViewItem item = listView.SelectedItems[0];
            // The extension comes from the stored file name for stored items and from the display
            // text for disk files, lower-cased and without the dot: Report.PDF gives pdf.
            string extension = Path.GetExtension(item.Tag != null ? ((DocGridItem)item.Tag).GdArquivo : item.Text).TrimStart('.').ToLower();
            // Only extensions listed in extensionFilesOpen open inside the program. Every other
            // type gets the download hint.
            if (!extensionFilesOpen.Contains(extension))
            {
                MessageBox.Show("Este tipo de arquivo não pode ser aberto aqui. Use o download.", "Abrir arquivo", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else if (item.Tag != null)
            {
                OpenFile(getFileId(item), item.Text);
            }
            else
            {
                // Arquivo ainda não gravado: abre do disco.
                FileInfo fi = ListFileInfo.Find(f => f.Name == item.Name);
                // For an unsaved item, Name holds the disk file name matched in ListFileInfo, and
                // the file bytes are read straight from disk.
                if (listDocGridCache == null)
                {
                    listDocGridCache = new List<DocGridCache>();
                }
                openFileByStream(File.ReadAllBytes(fi.FullName), null, fi.Name, extension);
            }
        }

        /// <summary>
        /// Baixa os arquivos selecionados para uma pasta, com o progresso no DocGridDownloadNotifier.
        /// </summary>
        private void btnDownload_Click(object sender, EventArgs e)
        {
            // When Permissions is null, no download restriction is applied here.
            if (Permissions != null && !Permissions.DocumentDownload)
            {
                MessageBox.Show("Você não possui permissão para efetuar o download de documentos!", "Permissão", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            List<BetterListViewItem> items = getSelectedStoredItems();
            if (items.Count == 0)
            {
                MessageBox.Show("Selecione pelo menos um arquivo para o download.", "Selecione item", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            if (attachFile == null)
            {
                MessageBox.Show(connectionServerWaiting, "Conexão Incompleta", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The selection and the connection are checked before the folder dialog, so the user
            // is not asked for a folder that would not be used.
            if (folderBrowserDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            foreach (BetterListViewItem item in items)
            {
                string fileId = getFileId(item);
                string destino = Path.Combine(folderBrowserDialog.SelectedPath, item.Text);
                DocGridFileExtensions tipo;
                // An unknown extension leaves tipo at the enum default, because a failed TryParse
                // sets its out value to default.
                Enum.TryParse(Path.GetExtension(item.Text).TrimStart('.').ToLower(), out tipo);
                DocGridDownloadNotifierItem download = new DocGridDownloadNotifierItem
                {
                    FileId = fileId,
                    FileName = item.Text,
                    DocGridFileExtensions = tipo,
                    TotalBytes = Math.Max(1, ((DocGridItem)item.Tag).NuBytes)
                };
                docGridDownloadNotifier.ItemCollection.Add(download);
                showProgress(fileId, item.ImageIndex);

                // Each file downloads asynchronously. The completion callback writes the bytes to
                // the chosen folder under the display name, overwriting a file of that name, and
                // removes the item's progress.
                attachFile.DownloadAsync(fileId, storageFile =>
                {
                    File.WriteAllBytes(destino, storageFile.ByteArray);
                    clearProgress(fileId);
                },
                (totalBytes, bytesDownloaded) => BeginInvoke(new MethodInvoker(() =>
                {
                    download.TotalBytes = Math.Max(1, totalBytes);
                    download.BytesDownloaded = bytesDownloaded;
                })));
            }
        }

        private void docGridDownloadNotifier_NotifierItemChanged(object sender, EventArgs e)
        {
            // The download panel collapses when the notifier holds no downloads and opens again
            // when one is added.
            splitContainerGeral.Panel2Collapsed = docGridDownloadNotifier.ItemCollection.Count == 0;
        }

        private void propriedadesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<BetterListViewItem> items = getSelectedStoredItems();
            // Shows nothing unless exactly one stored item is selected.
            if (items.Count == 1)
            {
                DocGridItem docGridItem = (DocGridItem)items[0].Tag;
                MessageBox.Show("Nome: " + items[0].Text + "\nLocal: " + FullPath + "\nTamanho: " + Funcoes.BytesToString(docGridItem.NuBytes) +
                                "\nPáginas: " + docGridItem.NuPaginas + "\nIncluído em: " + docGridItem.DtInclusao.ToString("dd/MM/yyyy HH:mm"),
                                "Propriedades", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        #endregion

        #region Renomear

        private void renomearToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (listView.SelectedItems.Count == 1)
            {
                listView.SelectedItems[0].BeginEdit();
            }
        }

        private void listView_BeforeLabelEdit(object sender, LabelEditEventArgs e)
        {
            BetterListViewItem item = listView.Items[e.Item];
            if (Permissions != null && !Permissions.DocumentRename)
            {
                e.CancelEdit = true;
                MessageBox.Show("Você não possui permissão para renomear documentos!", "Permissão", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else if (item.Tag == null || sourceTrash || (item.ImageIndex >= 92 && item.ImageIndex <= 97))
            {
                e.CancelEdit = true;
            }
        }

        /// <summary>
        /// O novo nome mantém a extensão do arquivo e não pode repetir o de outro item. No modo
        /// automático é gravado na hora; no manual, quando Keys é informado.
        /// </summary>
        private void listView_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            BetterListViewItem item = listView.Items[e.Item];
            if (string.IsNullOrWhiteSpace(e.Label))
            {
                e.CancelEdit = true;
                return;
            }

            string nome = e.Label.Trim();
            string extensao = Path.GetExtension(item.Text);
            // The current extension is kept: renaming a.pdf to b gives b.pdf, while b.PDF stays as
            // typed because the match ignores case.
            if (!nome.EndsWith(extensao, StringComparison.OrdinalIgnoreCase))
            {
                nome += extensao;
            }
            // The new name is compared, ignoring case, with every other item in the list.
            if (listView.Items.Any(i => i != item && string.Equals(i.Text, nome, StringComparison.OrdinalIgnoreCase)))
            {
                e.CancelEdit = true;
                MessageBox.Show("Já existe um arquivo com o nome '" + nome + "'.", "Renomear", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The edit is cancelled and the text is set directly, so the list shows the adjusted
            // name rather than the label as typed.
            e.CancelEdit = true;
            item.Text = nome;
            // filesRename maps document id to new name, so a second rename of the same item
            // replaces the pending entry.
            filesRename[item.Name] = nome;
            // The map is cleared even when saving throws, so a failed rename is not retried on the
            // next edit.
            if (mode == DocGridMode.Automatic)
            {
                try
                {
                    docGridBusinessRules.Renomear(filesRename, nuKey);
                }
                catch (Exception ex)
                {
                    Funcoes.TratarExcecao(ex);
                }
                filesRename.Clear();
            }
        }

        #endregion

        #region Copiar, recortar e colar

        private bool copyAllowed()
        {
            if (Permissions != null && !Permissions.DocumentCopy)
            {
                MessageBox.Show("Você não possui permissão para copiar documentos!", "Permissão", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            // A permission denial shows a message. An empty selection just returns false.
            return listView.SelectedItems.Count > 0;
        }

        private void btnCopiar_Click(object sender, EventArgs e)
        {
            if (copyAllowed())
            {
                Form form = getParentForm();
                // The selection, the form title and the source key go to the shared
                // DocGridCopyPaste instance, so a grid under another key can paste them.
                DocGridCopyPaste.Instance.Copy(listView.SelectedItems, sgFormulario, form != null ? form.Text : null, nuKey);
                btnColar.Enabled = true;
            }
        }

        private void btnRecortar_Click(object sender, EventArgs e)
        {
            if (copyAllowed())
            {
                Form form = getParentForm();
                DocGridCopyPaste.Instance.Cut(listView.SelectedItems, sgFormulario, form != null ? form.Text : null, nuKey);
                btnColar.Enabled = true;
            }
        }

        /// <summary>
        /// Grava na chave atual os documentos copiados (uma cópia de cada) ou recortados (movidos
        /// para ela); um nome que já existe aqui não é colado.
        /// </summary>
        private void btnColar_Click(object sender, EventArgs e)
        {
            DocGridCopyPaste copyPaste = DocGridCopyPaste.Instance;
            // A pending cut takes precedence over copied items.
            bool recortar = copyPaste.ItemsCuted.Count > 0;
            List<BetterListViewItem> items = (recortar ? copyPaste.ItemsCuted : copyPaste.ItemsCopied).Where(i => i.Tag != null).ToList();
            // Pasting a cut into the key it came from does nothing, and the cut stays pending.
            if (items.Count == 0 || docGridBusinessRules == null || (recortar && copyPaste.Nukey == nuKey))
            {
                return;
            }

            List<string> existentes = new List<string>();
            try
            {
                foreach (BetterListViewItem item in items)
                {
                    // A name already shown here, compared ignoring case, is collected for the
                    // warning instead of being pasted.
                    if (listView.Items.Any(i => string.Equals(i.Text, item.Text, StringComparison.OrdinalIgnoreCase)))
                    {
                        existentes.Add(item.Text);
                    }
                    else
                    {
                        // Name holds the document id, and the cut flag is passed to Copiar
                        // together with the target key.
                        docGridBusinessRules.Copiar(Convert.ToInt32(item.Name), nuKey, recortar);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception stops the remaining items, but the cut list is still cleared and
                // the grid reloaded below.
                Funcoes.TratarExcecao(ex);
            }

            if (recortar)
            {
                // A cut can be pasted only once. Copied items stay available for further pastes.
                copyPaste.ItemsCuted.Clear();
                btnColar.Enabled = false;
            }
            RefreshDocGrid();
            if (existentes.Count > 0)
            {
                MessageBox.Show("Já existe(m) aqui: " + string.Join(", ", existentes) + ".", "Colar", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        #endregion

        #region Lixeira

        private void btnRestaurarItem_Click(object sender, EventArgs e)
        {
            // Each restored item is removed from this list right away, and the total is recounted
            // once at the end.
            foreach (BetterListViewItem item in getSelectedStoredItems())
            {
                docGridBusinessRules.Restaurar(Convert.ToInt32(item.Name));
                item.Remove();
            }
            getTotalItens();
        }

        private void btnRestaurarTodos_Click(object sender, EventArgs e)
        {
            RestoreTrashAll();
        }

        private void btnEsvaziarLixeira_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Deseja apagar definitivamente os itens da lixeira?", "Esvaziar lixeira", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                TrashClearAll();
            }
        }

        /// <summary>
        /// Tira da lixeira todos os documentos.
        /// </summary>
        public void RestoreTrashAll()
        {
            if (docGridBusinessRules != null)
            {
                docGridBusinessRules.RestaurarTodos();
                // The list is emptied only when it shows the trash; any other view is left as it
                // is.
                if (sourceTrash)
                {
                    listView.Items.Clear();
                    getTotalItens();
                }
            }
        }

        /// <summary>
        /// Apaga de vez os documentos da lixeira e, do armazenamento, os arquivos que nenhum
        /// outro documento usa; depois dispara TrashClear.
        /// </summary>
        public void TrashClearAll()
        {
            if (docGridBusinessRules == null)
            {
                return;
            }

            // Each returned stored name is deleted from storage by its id before the first dot.
            // Without a storage client, no stored file is deleted, but the list and the event
            // steps still run.
            foreach (string gdArquivo in docGridBusinessRules.EsvaziarLixeira())
            {
                if (attachFile != null)
                {
                    attachFile.Excluir(gdArquivo.Split('.')[0]);
                }
            }
            if (sourceTrash)
            {
                listView.Items.Clear();
                getTotalItens();
            }
            TrashClear?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Tribunal de Contas

        /// <summary>
        /// O usuário do tribunal desta unidade e do usuário logado: CPF no tribunal e senha.
        /// </summary>
        private void usuárioToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // The tribunal user is read for the session unit and the logged user's CPF. The
                // boxes are filled from it and read again after the dialog is disposed.
                UsuarioTribunal usuario = new UsuarioTribunal(RuntimeInfo.Instance.NuCnpj, RuntimeInfo.Instance.NuCpf);
                TextBox txtCpf = new TextBox { Name = "txtCpf", Text = usuario.NuCpfTribunal };
                TextBox txtSenha = new TextBox { Name = "txtSenha", Text = usuario.DsSenha, UseSystemPasswordChar = true };

                using (frmTribunal frm = new frmTribunal("Usuário do Tribunal de Contas", "CPF no tribunal:", txtCpf, "Senha:", txtSenha))
                {
                    if (frm.ShowDialog(getParentForm()) != DialogResult.OK)
                    {
                        return;
                    }
                }

                // Both fields are required. The CPF is trimmed but the password is kept exactly as
                // typed.
                if (txtCpf.Text.Trim() == "" || txtSenha.Text == "")
                {
                    MessageBox.Show("Informe o CPF e a senha do usuário no tribunal.", "Tribunal de Contas", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                usuario.NuCpfTribunal = txtCpf.Text.Trim();
                usuario.DsSenha = txtSenha.Text;
                usuario.Salvar();
            }
            catch (Exception ex)
            {
                Funcoes.TratarExcecao(ex);
            }
        }

        /// <summary>
        /// Envia os PDFs selecionados ao e-TCM com o usuário gravado, na prestação de contas e na
        /// classificação escolhidas; o resultado de cada arquivo é mostrado no fim.
        /// </summary>
        private void transmitirArquivosToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only stored items whose name ends in .pdf, in any case, are sent.
            List<BetterListViewItem> items = getSelectedStoredItems().Where(i => Path.GetExtension(i.Text).ToLower() == ".pdf").ToList();
            if (items.Count == 0)
            {
                MessageBox.Show("Selecione pelo menos um documento PDF para transmitir.", "Selecione item", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            if (attachFile == null)
            {
                MessageBox.Show(connectionServerWaiting, "Conexão Incompleta", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            try
            {
                UsuarioTribunal usuario = new UsuarioTribunal(RuntimeInfo.Instance.NuCnpj, RuntimeInfo.Instance.NuCpf);
                if (string.IsNullOrEmpty(usuario.NuCpfTribunal))
                {
                    MessageBox.Show("Informe antes o usuário do tribunal em \"Usuário\".", "Tribunal de Contas", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                ETCMBahia portal = new ETCMBahia(usuario.NuCpfTribunal, usuario.DsSenha);
                // Portal status messages appear in lblReadPage, which finally hides again.
                portal.WebRequestChanged += (s, situacao) =>
                {
                    lblReadPage.Text = "Tribunal de Contas: " + situacao;
                    lblReadPage.Visible = true;
                };
                if (!portal.Autenticate())
                {
                    MessageBox.Show("O tribunal não aceitou o usuário e a senha gravados em \"Usuário\".", "Tribunal de Contas", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                List<PrestacaoContas> prestacoes = portal.PrestacaoContasCollection;
                List<ClassificacaoDocumento> classificacoes = null;
                ComboBox cbbPrestacao = new ComboBox { Name = "cbbPrestacao", DropDownStyle = ComboBoxStyle.DropDownList };
                ComboBox cbbClassificacao = new ComboBox { Name = "cbbClassificacao", DropDownStyle = ComboBoxStyle.DropDownList };
                cbbPrestacao.SelectedIndexChanged += (s, a) =>
                {
                    // Choosing a prestação fetches its classifications from the portal and
                    // replaces the second list. classificacoes keeps the last fetched list for the
                    // upload below.
                    classificacoes = portal.getClassificacaoDocumentos(prestacoes[cbbPrestacao.SelectedIndex].Indice);
                    cbbClassificacao.Items.Clear();
                    cbbClassificacao.Items.AddRange(classificacoes.Select(c => (object)c.Classificacao).ToArray());
                };
                cbbPrestacao.Items.AddRange(prestacoes.Select(p => (object)(p.Tipo + " " + p.Competencia)).ToArray());

                using (frmTribunal frm = new frmTribunal("Transmitir arquivos", "Prestação de contas:", cbbPrestacao, "Classificação:", cbbClassificacao))
                {
                    // Nothing is sent unless the dialog is confirmed with a classification chosen.
                    if (frm.ShowDialog(getParentForm()) != DialogResult.OK || cbbClassificacao.SelectedIndex < 0)
                    {
                        return;
                    }
                }

                string resultado = "";
                ProgressBox.Instance.Show("Transmitindo arquivos", 0, items.Count);
                foreach (BetterListViewItem item in items)
                {
                    ProgressBox.Instance.Operation = item.Text;
                    // Each file is downloaded synchronously and uploaded with the chosen
                    // classification's index. Its result line is added to the summary shown at the
                    // end.
                    StorageFile arquivo = attachFile.Download(getFileId(item), null);
                    resultado += item.Text + ": " + (portal.Upload(arquivo.ByteArray, item.Text, classificacoes[cbbClassificacao.SelectedIndex].Indice) ? "transmitido" : "não transmitido") + "\n";
                    // IndexOf gives the item's position, so the bar reaches items.Count on the
                    // last file.
                    ProgressBox.Instance.Value = items.IndexOf(item) + 1;
                }
                ProgressBox.Instance.Close();
                MessageBox.Show(resultado, "Transmitir arquivos", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                // On any error the progress box is closed before the exception is reported, and no
                // summary is shown.
                ProgressBox.Instance.Close();
                Funcoes.TratarExcecao(ex);
            }
            finally
            {
                lblReadPage.Visible = false;
            }
        }

        #endregion
    }
}
