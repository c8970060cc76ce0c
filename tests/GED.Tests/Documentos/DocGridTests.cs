/*
 * Exercises DocGrid against the database without storage. Each test first calls NovaUnidade to put
 * a fresh unit in RuntimeInfo, writes rows through DocGridBusinessRules with Gravar, then builds a
 * grid on a key with NovoDocGrid, whose items can be asserted right after construction. Adicionar,
 * Aviso and Mostrar drive the dialogs and the host window, while Nomes and Gravado read the grid's
 * items for the assertions. Any modal dialog has to be arranged through Tela.Quando before the
 * call that opens it, because that call returns only after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using _ixvivex.Dados;
using _ixvivex.PDF;
using _ixvivex.Store;
using _ixvivex.Tauro.Components;
using _ixvivex.Tauro.Components.ApplicationSettings;
using _ixvivex.Tauro.DataManager;
using ComponentOwl.BetterListView;
using GED.Tests.Principal;
using Xunit;

namespace GED.Tests.Documentos
{
    /// <summary>
    /// Os documentos do DocGrid gravados e lidos pelo banco (sem o armazenamento): cada teste usa
    /// a sua própria unidade gestora. Roda sob xvfb-run.
    /// </summary>
    public class DocGridTests
    {
        /// <summary>
        /// The same name goes to the business rules, to ParentFormName and to the host Form's Name,
        /// so the rows written by Gravar and the items the grid loads share it.
        /// </summary>
        private const string formulario = "frmTeste";

        private static string NovaUnidade()
        {
            // "T" plus the first 13 hex digits of a new GUID gives a 14-character CNPJ unique to
            // the test, so rows left by other tests never show up; the trash test later counts
            // rows by this value.
            string cnpj = "T" + Guid.NewGuid().ToString("N").Substring(0, 13);
            RuntimeInfo.Instance.NuCnpj = cnpj;
            RuntimeInfo.Instance.NuCpf = "11111111111";
            return cnpj;
        }

        /// <summary>
        /// Grava os arquivos (já "enviados") na chave, como o DocGrid faz depois do upload.
        /// </summary>
        private static List<StorageFile> Gravar(string nuKey, List<OCR> ocr, params string[] nomes)
        {
            // Each name becomes a StorageFile with a random FullFileId, the extension taken from
            // the name ("Nota.jpg" gives ".jpg") and a nominal length of 100, as if the upload had
            // already happened.
            var arquivos = nomes.Select(n => new StorageFile { FullFileId = Guid.NewGuid().ToString("N"), FileName = n, Extension = Path.GetExtension(n), FileLength = 100 }).ToList();
            // The returned files carry the new record id in Tag, which the tests compare with the
            // item Name and pass to Copiar; ocr may be null when no words are stored.
            return new DocGridBusinessRules(12, formulario).Inserir(arquivos, nuKey, ocr);
        }

        private static DocGrid NovoDocGrid(string nuKey, bool lixeira = false)
        {
            // The grid starts in Automatic mode with the trash enabled; tests that need Manual
            // switch Mode after construction.
            var docGrid = new DocGrid { SqSistema = 12, ParentFormName = formulario, ParentForm = new Form { Name = formulario }, RequestAsync = false, WorkTrash = true, Mode = DocGridMode.Automatic };
            docGrid.SourceTrash = lixeira;
            // Keys is set last, after SourceTrash, because the tests read the loaded items
            // straight after this returns and the trash tests need the trash source already
            // chosen.
            docGrid.Keys = new object[] { nuKey };
            return docGrid;
        }

        private static string[] Nomes(DocGrid docGrid)
        {
            // The names are sorted, so the assertions do not depend on the grid's display order.
            return docGrid.ItemsCollection.Select(i => i.Text).OrderBy(n => n).ToArray();
        }

        /// <summary>
        /// Escolhe os arquivos (criados numa pasta temporária) no diálogo de adicionar.
        /// </summary>
        private static void Adicionar(DocGrid docGrid, params string[] nomes)
        {
            // A new folder per call keeps a file of the same name from a previous call from being
            // reused.
            string pasta = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pasta);
            foreach (string nome in nomes)
            {
                // Each file gets its own name as content, so it is never empty.
                File.WriteAllText(Path.Combine(pasta, nome), nome);
            }
            // All paths go into the private dialog's FileName, each in quotes and separated by
            // spaces, the multi-select form; e.g. "C:\t\a.xls" "C:\t\b.xls".
            Tela.Campo<OpenFileDialog>(docGrid, "openFileDialog").FileName = string.Join(" ", nomes.Select(n => "\"" + Path.Combine(pasta, n) + "\""));
            // Arranged before AddFiles, which shows the dialog and blocks; the dialog's window is
            // found by its type name and accepted through its AcceptButton.
            Tela.Quando<Form>(f => ((IButtonControl)f.AcceptButton).PerformClick(), () => Application.OpenForms.OfType<Form>().FirstOrDefault(f => f.GetType().FullName == "System.Windows.Forms.CommonDialog+DialogForm"));
            // From here the grid handles the chosen files as if the user had picked them.
            docGrid.AddFiles();
        }

        /// <summary>
        /// Fecha a caixa de mensagem com este título quando ela abrir; o retorno diz se ela abriu.
        /// </summary>
        private static Func<bool> Aviso(string titulo)
        {
            // The flag is captured by both lambdas, so the returned function reports whether the
            // box appeared at any time before it is called.
            bool abriu = false;
            // Setting DialogResult on the modal box closes it and lets the blocked call continue.
            Tela.Quando<Form>(f => { abriu = true; f.DialogResult = DialogResult.OK; }, () => Application.OpenForms.OfType<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Text == titulo));
            return () => abriu;
        }

        /// <summary>
        /// Põe o DocGrid numa janela aberta, como na tela: o envio mostra o progresso sobre ela.
        /// </summary>
        private static Form Mostrar(DocGrid docGrid)
        {
            // The host form gets the same name as the grid's ParentFormName.
            var form = new Form { Name = formulario };
            form.Controls.Add(docGrid);
            form.Show();
            return form;
        }

        private static bool Gravado(DocGrid docGrid)
        {
            // An item counts as written once its Tag is set; All is true on an empty list, so
            // callers also check FilesCount.
            return docGrid.ItemsCollection.All(i => i.Tag != null);
        }

        [Fact]
        public void KeysMostraOsDocumentosDaChaveGravadosPorInserir()
        {
            // The rows in pasta-b check that only the key's own documents are loaded.
            NovaUnidade();
            List<StorageFile> gravados = Gravar("pasta-a", null, "Contrato.pdf", "Nota.jpg");
            Gravar("pasta-b", null, "Outro.pdf");

            using (DocGrid docGrid = NovoDocGrid("pasta-a"))
            {
                Assert.Equal(new[] { "Contrato.pdf", "Nota.jpg" }, Nomes(docGrid));
                BetterListViewItem contrato = docGrid.ItemsCollection.First(i => i.Text == "Contrato.pdf");
                // The item Name holds the record id from Tag, and GdArquivo is the storage id plus
                // the extension, e.g. "<FullFileId>.pdf".
                Assert.Equal(gravados[0].Tag.ToString(), contrato.Name);
                Assert.Equal(gravados[0].FullFileId + ".pdf", ((DocGridItem)contrato.Tag).GdArquivo);
            }

            // Um nome repetido na mesma chave é recusado pelo banco.
            Assert.ThrowsAny<Exception>(() => Gravar("pasta-a", null, "CONTRATO.pdf"));
        }

        [Fact]
        public void RenomearPelaEdicaoDoItemMantemAExtensaoERecusaNomeRepetido()
        {
            NovaUnidade();
            Gravar("pasta", null, "Contrato.pdf", "Parecer.pdf");

            using (DocGrid docGrid = NovoDocGrid("pasta"))
            {
                BetterListView listView = (BetterListView)docGrid.Controls.Find("listView", true)[0];
                // OnAfterLabelEdit is protected, so it is invoked through reflection on the
                // ListView base to act as the end of a user's label edit.
                MethodInfo editar = typeof(ListView).GetMethod("OnAfterLabelEdit", BindingFlags.Instance | BindingFlags.NonPublic);
                int contrato = listView.Items.IndexOf(listView.Items.First(i => i.Text == "Contrato.pdf"));

                // The new label has no extension; the grid appends ".pdf" from the original name.
                editar.Invoke(listView, new object[] { new LabelEditEventArgs(contrato, "Contrato 2026") });
                Assert.Equal("Contrato 2026.pdf", listView.Items[contrato].Text);
            }

            // A new grid reloads from the database, so this checks that the rename was written and
            // not only shown.
            using (DocGrid docGrid = NovoDocGrid("pasta"))
            {
                Assert.Equal(new[] { "Contrato 2026.pdf", "Parecer.pdf" }, Nomes(docGrid));
            }
        }

        [Fact]
        public void LixeiraRecebeRestauraEEsvaziaOsDocumentos()
        {
            // The CNPJ is kept for the final count of this unit's rows.
            string cnpj = NovaUnidade();
            List<StorageFile> gravados = Gravar("pasta", null, "Contrato.pdf", "Nota.jpg");
            // A cópia colada em outra pasta usa o mesmo arquivo do armazenamento.
            new DocGridBusinessRules(12, formulario).Copiar(Convert.ToInt32(gravados[0].Tag), "outra", false);

            using (DocGrid docGrid = NovoDocGrid("pasta"))
            {
                // Excluir moves both documents of the key to the trash.
                docGrid.Excluir();
            }

            // With SourceTrash set the key does not filter: both documents appear although they
            // were written under "pasta", and the copy in "outra" does not.
            using (DocGrid lixeira = NovoDocGrid("qualquer", true))
            {
                Assert.Equal(new[] { "Contrato.pdf", "Nota.jpg" }, Nomes(lixeira));
                // Restoring everything empties the trash list and puts the documents back under
                // their key.
                lixeira.RestoreTrashAll();
                Assert.Empty(lixeira.ItemsCollection);
            }

            using (DocGrid docGrid = NovoDocGrid("pasta"))
            {
                // Both restored documents are back under the original key.
                Assert.Equal(2, docGrid.FilesCount);
                docGrid.Excluir();
            }

            bool esvaziou = false;
            using (DocGrid lixeira = NovoDocGrid("qualquer", true))
            {
                // The flag proves that TrashClearAll raises TrashClear.
                lixeira.TrashClear += (s, e) => esvaziou = true;
                lixeira.TrashClearAll();
                Assert.True(esvaziou);
                Assert.Empty(lixeira.ItemsCollection);
            }

            // Só a cópia (na outra pasta) continua, com o arquivo que ela ainda usa.
            var ad = new clsAcessoDados { ComandoSql = true };
            ad._ixvivexAddParametro("@nu_cnpj", cnpj);
            // One row left for the unit, the copy made before the deletes.
            Assert.Equal(1, Convert.ToInt32(ad._ixvivexGetUnicoRegistro("SELECT count(*) FROM docgrid WHERE nu_cnpj = @nu_cnpj")));
        }

        [Fact]
        public void PesquisaPelasPalavrasLidasPeloOcrEAutocompletar()
        {
            NovaUnidade();
            byte[] imagem;
            // White 900x200 bitmap with large black text, so the OCR has legible words to read.
            using (var bitmap = new Bitmap(900, 200))
            using (Graphics g = Graphics.FromImage(bitmap))
            using (var fonte = new Font(FontFamily.GenericSansSerif, 40))
            using (var ms = new MemoryStream())
            {
                g.Clear(Color.White);
                g.DrawString("LICITACAO PREGAO", fonte, Brushes.Black, 20, 60);
                bitmap.Save(ms, ImageFormat.Png);
                imagem = ms.ToArray();
            }
            var ocr = new OCR(new MemoryStream(imagem), "Edital.png", ".png");
            // Read runs before Gravar so its words are written with the file; Nota.pdf gets no
            // words.
            ocr.Read();
            Gravar("pasta", new List<OCR> { ocr }, "Edital.png", "Nota.pdf");

            var regras = new DocGridBusinessRules(12, formulario);
            // The prefix "lic" returns the stored word in lower case without accent, counted in
            // the one file that has it.
            var palavras = regras.getPalavras("pasta", "lic");
            Assert.Equal("licitacao", palavras.Rows[0]["ds_palavra"]);
            Assert.Equal(1, Convert.ToInt32(palavras.Rows[0]["total_arquivo"]));

            using (DocGrid docGrid = NovoDocGrid("pasta"))
            {
                // Each term matches as a prefix, and every term must match: "licit preg" finds the
                // image, while adding "inexistente" leaves nothing.
                docGrid.Pesquisar("licit preg");
                Assert.Equal(new[] { "Edital.png" }, Nomes(docGrid));
                // The single image counts as one page.
                Assert.Equal(1, ((DocGridItem)docGrid.ItemsCollection[0].Tag).NuPaginas);
                docGrid.Pesquisar("licitacao inexistente");
                Assert.Empty(docGrid.ItemsCollection);
            }
        }

        [Fact]
        public void ArquivosObrigatoriosEPermissaoDeImportar()
        {
            NovaUnidade();
            Gravar("pasta", null, "Contrato.pdf");

            using (DocGrid docGrid = NovoDocGrid("pasta"))
            {
                // The required name differs from the stored one only in case and still counts as
                // present.
                docGrid.RequiredFiles = new List<string> { "contrato.PDF" };
                Assert.True(docGrid.RequiredIsValid());

                // Sem a permissão, adicionar não abre o diálogo de arquivos.
                docGrid.Permissions = new DocGridPermissions { DocumentImport = false };
                bool avisou = false;
                // AddFiles blocks in a modal warning, so the timer, run by that modal loop after
                // 300 ms, finds the box titled "Permissão", closes it, and sends Enter in case it
                // is still open.
                using (var vigia = new Timer { Interval = 300 })
                {
                    vigia.Tick += (s, e) =>
                    {
                        // Stopped first so the handler runs only once.
                        vigia.Stop();
                        Form aviso = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Text == "Permissão");
                        avisou = aviso != null;
                        aviso?.Close();
                        SendKeys.SendWait("{ENTER}");
                    };
                    vigia.Start();
                    docGrid.AddFiles();
                }
                Assert.True(avisou);
            }
        }

        [Fact]
        public void ArquivosGravadosNoModoManualContinuamNaListaEFalhaAoGravarEAvisada()
        {
            NovaUnidade();
            using (DocGrid docGrid = NovoDocGrid("pasta"))
            using (Mostrar(docGrid))
            {
                // In Manual mode added files stay in the list until the grid writes them, which
                // these steps trigger by setting Keys again.
                docGrid.Mode = DocGridMode.Manual;

                Adicionar(docGrid, "Novo.xls");
                docGrid.Keys = new object[] { "pasta" };
                // Esperar is given a condition and a limit of 15 and its result is asserted; the
                // write counts as done once the single item has a Tag.
                Assert.True(Tela.Esperar(() => docGrid.FilesCount == 1 && Gravado(docGrid), 15));

                // Outro usuário grava o mesmo nome antes: o banco recusa e a lista volta a ser a do banco.
                Adicionar(docGrid, "Outro.xls");
                // Writing the same name directly makes the grid's later insert fail in the
                // database.
                Gravar("pasta", null, "Outro.xls");
                // Arranged before setting Keys, which writes the pending file and shows the
                // failure warning.
                Func<bool> avisou = Aviso("Atenção");
                docGrid.Keys = new object[] { "pasta" };
                Assert.True(Tela.Esperar(avisou, 15));
                // After the warning the list is the database's again: two items, both with a Tag.
                Assert.True(Tela.Esperar(() => docGrid.FilesCount == 2 && Gravado(docGrid), 15));
                Assert.Equal(new[] { "Novo.xls", "Outro.xls" }, Nomes(docGrid));
            }
        }

        [Fact]
        public void SelecaoComArquivoRepetidoGravaOsAnterioresNoModoAutomatico()
        {
            NovaUnidade();
            Gravar("pasta", null, "Nota.xls");
            using (DocGrid docGrid = NovoDocGrid("pasta"))
            using (Mostrar(docGrid))
            {
                // The box for a name that already exists opens during AddFiles, so it is arranged
                // first and checked right after.
                Func<bool> repetido = Aviso("Arquivo existente");
                Adicionar(docGrid, "Novo.xls", "Nota.xls");
                Assert.True(repetido());
                // Novo.xls, picked before the repeated name, is still written next to the existing
                // Nota.xls.
                Assert.True(Tela.Esperar(() => docGrid.FilesCount == 2 && Gravado(docGrid), 15));
            }
            using (DocGrid docGrid = NovoDocGrid("pasta"))
            {
                Assert.Equal(new[] { "Nota.xls", "Novo.xls" }, Nomes(docGrid));
            }
        }

        [Fact]
        public void ServidorDeDocumentosForaDoArAvisaAoAbrirEAoGravar()
        {
            NovaUnidade();
            // The variable belongs to the whole process, so its value is saved here and restored
            // in finally for the other tests.
            string endereco = Environment.GetEnvironmentVariable("GED_GOOGLEDRIVE_URL");
            // The document server address points at a local endpoint where the connection fails.
            Environment.SetEnvironmentVariable("GED_GOOGLEDRIVE_URL", "http://127.0.0.1:9/");
            try
            {
                // Arranged before construction, because loading the key already tries the server
                // and warns.
                Func<bool> falhou = Aviso("Atenção");
                using (DocGrid docGrid = NovoDocGrid("pasta"))
                {
                    Assert.True(falhou());
                    docGrid.Mode = DocGridMode.Manual;
                    Adicionar(docGrid, "Novo.xls");
                    // Setting Keys in Manual mode tries to write the pending file, which gives the
                    // incomplete-connection warning and an empty list.
                    Func<bool> incompleta = Aviso("Conexão Incompleta");
                    docGrid.Keys = new object[] { "pasta" };
                    Assert.True(incompleta());
                    Assert.Empty(docGrid.ItemsCollection);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("GED_GOOGLEDRIVE_URL", endereco);
            }
        }

        [Fact]
        public void ProgressoDoDownloadAvisadoDeOutraThreadAtualizaAGradeNaThreadDaTela()
        {
            using (var notifier = new DocGridDownloadNotifier())
            {
                // Reading Handle creates the window on the test thread, which the test then
                // expects to run the table updates.
                IntPtr tela = notifier.Handle;
                var download = new DocGridDownloadNotifierItem { FileId = "arquivo", FileName = "Contrato.pdf", TotalBytes = 2048 };
                notifier.ItemCollection.Add(download);
                // The private table that backs the grid of downloads.
                var tabela = Tela.Campo<System.Data.DataTable>(notifier, "dtDownload");
                var threads = new List<int>();
                // Records the thread of each column change, to compare with the test thread
                // afterwards.
                tabela.ColumnChanged += (s, e) => threads.Add(System.Threading.Thread.CurrentThread.ManagedThreadId);

                // The progress is set from a pool thread, as a download would report it.
                Task progresso = Task.Run(() => download.BytesDownloaded = 512);
                // Waits through Tela.Esperar instead of blocking on the task, because the update
                // is expected to run on this thread.
                Assert.True(Tela.Esperar(() => progresso.IsCompleted, 15));
                // Rethrows any exception the task raised.
                progresso.GetAwaiter().GetResult();

                // 512 of 2048 bytes gives 25 percent.
                Assert.Equal(25, tabela.Rows[0]["progressBar"]);
                Assert.NotEmpty(threads);
                Assert.All(threads, t => Assert.Equal(System.Threading.Thread.CurrentThread.ManagedThreadId, t));
            }
        }
    }
}
