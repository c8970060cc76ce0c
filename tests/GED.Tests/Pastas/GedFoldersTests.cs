/*
 * Drives the folder tree control through its context menu, toolbar buttons and inline editor,
 * checking both the nodes shown and the diretorio and docgrid rows in the database. xUnit creates
 * a new instance for each test, and each instance takes a new unit and sets it, with a fixed user
 * CPF, into RuntimeInfo. Helpers create folders and documents through Diretorio and SQL, read them
 * back, and reach controls by name. Responder starts a timer before running an action, so the
 * modal dialog that the action opens can be answered while the action blocks.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevComponents.AdvTree;
using _ixvivex.Tauro.Components;
using _ixvivex.Tauro.Components.ApplicationSettings;
using GED.Tests.RegrasDeNegocio;
using Xunit;

namespace GED.Tests.Pastas
{
    /// <summary>
    /// A árvore de pastas (GedFolders sobre Diretorio) pelos seus menus, cada teste numa unidade
    /// nova. As confirmações e as mensagens de erro são respondidas por Responder. Roda sob
    /// xvfb-run.
    /// </summary>
    public class GedFoldersTests
    {
        /// <summary>
        /// This user is recorded as the creator of folders made by Pasta and is expected as
        /// nu_cpfusuario on folders created from the menu.
        /// </summary>
        private const string Cpf = "11111111111";
        /// <summary>
        /// Initialized per instance, so every test gets its own unit; the final row count of 0 in
        /// the deletion test relies on this.
        /// </summary>
        private readonly string cnpj = BancoDeTeste.NovoCnpj();

        public GedFoldersTests()
        {
            // RuntimeInfo is shared state, so it is reset for each test. Tests that switch the
            // unit or CPF do so after this point.
            RuntimeInfo.Instance.NuCnpj = cnpj;
            RuntimeInfo.Instance.NuCpf = Cpf;
        }

        #region Testes

        [Fact]
        public void CarregarMostraAsPastasDaUnidadeEAsExcluidasNaLixeira()
        {
            // Builds Contratos\2026 and Atas at the root, then moves Velha, a child of 2026, to
            // the trash with a direct update. The tree must show Velha under Lixeira, not under
            // 2026.
            int a = Pasta("Contratos", null), b = Pasta("2026", a);
            Pasta("Atas", null);
            BancoDeTeste.Executar("UPDATE diretorio SET fl_lixeira = true WHERE nu_cnpj = @nu_cnpj AND sq_diretorio = @sq", "@nu_cnpj", cnpj, "@sq", Pasta("Velha", b));
            // Pasta takes the unit from RuntimeInfo, so switching it creates a folder in another
            // unit. It is switched back before Iniciar loads the tree.
            RuntimeInfo.Instance.NuCnpj = BancoDeTeste.NovoCnpj();
            Pasta("De outra unidade", null);
            RuntimeInfo.Instance.NuCnpj = cnpj;

            using (GedFolders gf = Iniciar())
            {
                // Node names hold the sq_diretorio, which is why Find searches by b.ToString().
                Assert.Equal(new[] { "Atas", "Contratos", "Lixeira" }, gf.TreeView.Nodes.Select(n => n.Text));
                Node node2026 = gf.TreeView.Nodes.Find(b.ToString(), true).Single();
                Assert.Equal("Contratos\\2026", node2026.FullPath);
                // 2026's only child, Velha, is in the trash, so 2026 shows no children.
                Assert.False(node2026.HasChildNodes);
                Assert.Equal("Lixeira\\Velha", gf.TreeView.Nodes[2].Nodes.Single().FullPath);

                // Atualizar e filtrar avisam a janela; atualizar mantém a seleção.
                int avisos = 0;
                // Refresh adds 1 and filter adds 10, so a total of 11 shows that each event fired
                // exactly once.
                gf.RefreshClick += (s, e) => avisos++;
                gf.FiltrarClick += (s, e) => avisos += 10;
                gf.TreeView.SelectedNode = node2026;
                Botao(gf, "btnAtualizar").PerformClick();
                Botao(gf, "btnFiltrar").PerformClick();
                Assert.Equal(11, avisos);
                // The selection is checked by node name, the sq_diretorio, rather than by node
                // object.
                Assert.Equal(b.ToString(), gf.TreeView.SelectedNode.Name);

                // A Lixeira não se filtra nem se renomeia.
                gf.TreeView.SelectedNode = gf.TreeView.Nodes[2];
                // The trash is the third root node, and its buttons follow the selection just
                // made.
                Assert.False(Botao(gf, "btnFiltrar").Enabled);
                Assert.False(Menu(gf, "mnuRenomear").Enabled);
            }
        }

        [Fact]
        public void NovaPastaERenomearGravamERecusamNomeRepetido()
        {
            Pasta("Contratos", null);
            using (GedFolders gf = Iniciar())
            {
                // Creating a folder must select the new node and open its editor; Editar requires
                // exactly one open editor.
                Menu(gf, "mnuNovaPasta").PerformClick();
                Node nova = gf.TreeView.SelectedNode;
                Assert.Equal("Nova pasta", nova.Text);
                // Leading and trailing spaces are expected to be trimmed before the name is shown
                // and saved.
                Editar(gf, "  Licitações ");
                Assert.Equal("Licitações", nova.Text);

                // The new node's name is its sq_diretorio, which is used to find the saved row.
                DataRow row = Pastas().Select("sq_diretorio = " + nova.Name).Single();
                Assert.Equal("Licitações", row["nm_diretorio"]);
                Assert.Equal(Cpf, row["nu_cpfusuario"]);

                // O nome de uma irmã (sem diferenciar maiúsculas) é recusado e a edição desfeita.
                Assert.Equal("Atenção", Responder(DialogResult.OK, () => { nova.BeginEdit(); Editar(gf, "contratos"); }));
                // Both the tree and the stored name are checked, so a rename that changed only one
                // of them would fail.
                Assert.Equal("Licitações", nova.Text);
                Assert.Equal("Licitações", Pastas().Select("sq_diretorio = " + nova.Name).Single()["nm_diretorio"]);

                // Selecionar a pasta dá a ela uma chave de documentos, que se mantém.
                gf.TreeView.SelectedNode = gf.TreeView.Nodes[0];
                // Selecting another folder and coming back must not generate a second key.
                string chave = Chave(gf.TreeView.Nodes[0]);
                Assert.False(string.IsNullOrEmpty(chave));
                gf.TreeView.SelectedNode = nova;
                gf.TreeView.SelectedNode = gf.TreeView.Nodes[0];
                Assert.Equal(chave, Chave(gf.TreeView.Nodes[0]));
            }
        }

        [Fact]
        public void ExcluirMoveParaALixeiraEEsvaziarApagaDeVez()
        {
            // Builds Contratos with a child 2026, plus Atas. 2026 and Atas each get one document,
            // so trash emptying and permanent deletion can both be checked in docgrid.
            int a = Pasta("Contratos", null), b = Pasta("2026", a), c = Pasta("Atas", null);
            Documento(b, "kb");
            Documento(c, "kc");
            using (GedFolders gf = Iniciar())
            {
                int excluidas = 0;
                gf.AfterDeletedDiretory += (s, e) => excluidas++;
                Node nodeA = gf.TreeView.Nodes.Find(a.ToString(), false).Single();
                // The trash node is named 0, not a sq_diretorio.
                Node lixeira = gf.TreeView.Nodes.Find("0", false).Single();

                // "Não" não muda nada.
                gf.TreeView.SelectedNode = nodeA;
                // Answering No must leave the deletion counter at zero.
                Responder(DialogResult.No, () => Menu(gf, "mnuExcluir").PerformClick());
                Assert.Equal(0, excluidas);

                Responder(DialogResult.Yes, () => Menu(gf, "mnuExcluir").PerformClick());
                // Moving to the trash reparents the node at once and sets fl_lixeira on the row.
                // After a refresh, 2026 stays under Contratos inside Lixeira.
                Assert.Same(lixeira, nodeA.Parent);
                Assert.True(Convert.ToBoolean(Pastas().Select("sq_diretorio = " + a).Single()["fl_lixeira"]));
                Botao(gf, "btnAtualizar").PerformClick();
                Assert.Equal("Lixeira\\Contratos\\2026", gf.TreeView.Nodes.Find(b.ToString(), true).Single().FullPath);

                // Na lixeira a pasta só se exclui de vez; colar e criar ficam fechados.
                gf.TreeView.SelectedNode = gf.TreeView.Nodes.Find(b.ToString(), true).Single();
                Assert.False(Menu(gf, "mnuExcluir").Enabled);
                Assert.False(Menu(gf, "mnuNovaPasta").Enabled);

                gf.TreeView.SelectedNode = gf.TreeView.Nodes.Find("0", false).Single();
                // Emptying the trash removes Contratos, 2026 and the kb document, leaving only
                // Atas.
                Responder(DialogResult.Yes, () => Menu(gf, "mnuEsvaziarLixeira").PerformClick());
                Assert.Equal(new[] { "Atas" }, Pastas().Rows.Cast<DataRow>().Select(r => r["nm_diretorio"]));
                Assert.Equal(0, Documentos("kb"));
                Assert.False(gf.TreeView.Nodes.Find("0", false).Single().HasChildNodes);

                // Excluir definitivamente, fora da lixeira, leva a pasta e os documentos.
                gf.TreeView.SelectedNode = gf.TreeView.Nodes.Find(c.ToString(), false).Single();
                // Atas is outside the trash, so this covers permanent deletion apart from
                // emptying.
                Responder(DialogResult.Yes, () => Menu(gf, "mnuExcluirDefinitivo").PerformClick());
                Assert.Equal(0, Pastas().Rows.Count);
                Assert.Equal(0, Documentos("kc"));
                Assert.Equal(new[] { "Lixeira" }, gf.TreeView.Nodes.Select(n => n.Text));
                // Three deleting actions ran above, and the counter must match them.
                Assert.Equal(3, excluidas);
            }
        }

        [Fact]
        public void CopiarERecortarColamNaPastaSelecionada()
        {
            int a = Pasta("Contratos", null), b = Pasta("Arquivo", null), c = Pasta("2026", a);
            Documento(c, "kc");
            // Gives kc's document one indexacao row. After two copies the unit holds 3, so each
            // copy duplicates the index row.
            BancoDeTeste.Executar("INSERT INTO indexacao (nu_cnpj, sq_atributo, id_grupo, id_docgrid, ds_valor) " +
                                  "SELECT nu_cnpj, 1, 1, id_docgrid, 'x' FROM docgrid WHERE nu_key = 'kc' AND nu_cnpj = @nu_cnpj", "@nu_cnpj", cnpj);
            using (GedFolders gf = Iniciar())
            {
                Node nodeA = gf.TreeView.Nodes.Find(a.ToString(), false).Single();
                Node nodeB = gf.TreeView.Nodes.Find(b.ToString(), false).Single();
                gf.TreeView.SelectedNode = nodeA;
                Menu(gf, "mnuCopiar").PerformClick();
                gf.TreeView.SelectedNode = nodeB;
                Menu(gf, "mnuColar").PerformClick();
                // Pasting the same copy twice exercises the name clash, and the second copy gets
                // the " - Cópia" suffix.
                Menu(gf, "mnuColar").PerformClick();

                // Duas cópias, a segunda com outro nome; cada uma com os documentos em nova chave.
                nodeB = gf.TreeView.SelectedNode;
                Assert.Equal(new[] { "Contratos", "Contratos - Cópia" }, nodeB.Nodes.Select(n => n.Text));
                // The copy of Contratos holds its own copy of 2026. Its key must differ from kc
                // yet point to exactly one document.
                Node copia = nodeB.Nodes[0].Nodes.Single();
                Assert.Equal("Arquivo\\Contratos\\2026", copia.FullPath);
                string chave = Chave(copia);
                Assert.NotEqual("kc", chave);
                Assert.Equal(1, Documentos(chave));
                Assert.Equal(3, Convert.ToInt32(BancoDeTeste.Escalar("SELECT count(*) FROM indexacao WHERE nu_cnpj = @nu_cnpj", "@nu_cnpj", cnpj)));

                // Colar uma pasta dentro dela mesma é recusado.
                gf.TreeView.SelectedNode = gf.TreeView.Nodes.Find(a.ToString(), false).Single();
                // Cutting Contratos and pasting it into its own child 2026 must open a dialog
                // titled Atenção.
                Menu(gf, "mnuRecortar").PerformClick();
                gf.TreeView.SelectedNode = gf.TreeView.Nodes.Find(c.ToString(), true).Single();
                Assert.Equal("Atenção", Responder(DialogResult.OK, () => Menu(gf, "mnuColar").PerformClick()));

                // Recortar move a pasta (sem seleção, ao primeiro nível) e a tira da lixeira.
                BancoDeTeste.Executar("UPDATE diretorio SET fl_lixeira = true, sq_diretoriopai = @pai WHERE nu_cnpj = @nu_cnpj AND sq_diretorio = @sq",
                                      "@pai", b, "@nu_cnpj", cnpj, "@sq", a);
                // The direct update put Contratos inside Arquivo and in the trash, and refreshing
                // loads that state before the paste.
                Botao(gf, "btnAtualizar").PerformClick();
                gf.TreeView.SelectedNode = null;
                Menu(gf, "mnuColar").PerformClick();
                // Contratos\2026 at the root shows that the cut folder landed at the top level
                // with its child.
                Assert.Equal("Contratos\\2026", gf.TreeView.Nodes.Find(c.ToString(), true).Single().FullPath);
                Assert.False(Convert.ToBoolean(Pastas().Select("sq_diretorio = " + a).Single()["fl_lixeira"]));
                // Moving keeps the documents under the same key, unlike copying.
                Assert.Equal(1, Documentos("kc"));
                // Once a cut has been pasted, paste is disabled, while the copy above could be
                // pasted twice.
                Assert.False(Menu(gf, "mnuColar").Enabled);
            }
        }

        [Fact]
        public void PropriedadesMostramOConteudoEProtegemAPasta()
        {
            // One subfolder and one two-page document produce the expected 1 folder, 1 file and 2
            // pages.
            int a = Pasta("Contratos", null);
            Pasta("2026", a);
            Documento(a, "ka");
            using (GedFolders gf = Iniciar())
            {
                gf.TreeView.SelectedNode = gf.TreeView.Nodes[0];
                string texto = null;
                // The DialogResult passed here is not used, because the callback closes the dialog
                // by pressing its OK button.
                Responder(DialogResult.None, () => Menu(gf, "mnuPropriedades").PerformClick(), frm =>
                {
                    texto = frm.Controls.Find("lblPropriedades", false)[0].Text;
                    ((CheckBox)frm.Controls.Find("chkProtegido", false)[0]).Checked = true;
                    ((Button)frm.Controls.Find("btnOk", false)[0]).PerformClick();
                });
                Assert.Contains("Criada por: Administrador", texto);
                Assert.Contains("Contém: 1 pasta(s), 1 arquivo(s)", texto);
                Assert.Contains("Páginas: 2", texto);
                // Checking Protegido and confirming must save fl_protegido on the row.
                Assert.True(Convert.ToBoolean(Pastas().Select("sq_diretorio = " + a).Single()["fl_protegido"]));
            }

            // A pasta protegida some para outro usuário e volta para o root.
            RuntimeInfo.Instance.NuCpf = "22222222222";
            // For another CPF the protected folder is hidden, leaving only the trash.
            using (GedFolders gf = Iniciar())
            {
                Assert.Equal(new[] { "Lixeira" }, gf.TreeView.Nodes.Select(n => n.Text));
                // Setting IsRoot and calling Start again reloads the same control, which must now
                // show the protected folder.
                gf.IsRoot = true;
                gf.Start();
                Assert.Equal(new[] { "Contratos", "Lixeira" }, gf.TreeView.Nodes.Select(n => n.Text));
            }
        }

        #endregion

        #region Auxiliares

        /// <summary>
        /// CreateControl is called before Start so the control has a handle without being placed on
        /// a shown form.
        /// </summary>
        private GedFolders Iniciar()
        {
            GedFolders gf = new GedFolders();
            gf.CreateControl();
            gf.Start();
            return gf;
        }

        /// <summary>
        /// Inserts through Diretorio using RuntimeInfo's unit rather than the cnpj field, so
        /// switching RuntimeInfo puts the folder in another unit. It returns the sq_diretorio that
        /// Inserir leaves on the object.
        /// </summary>
        private int Pasta(string nome, int? pai)
        {
            Diretorio diretorio = new Diretorio { NuCnpj = RuntimeInfo.Instance.NuCnpj, NuCpfusuario = Cpf, NmDiretorio = nome, SqDiretoriopai = pai };
            diretorio.Inserir();
            return diretorio.SqDiretorio;
        }

        /// <summary>
        /// Stores the key on the folder, then inserts one two-page docgrid row under that key. The
        /// docgrid insert has no folder column, so the link goes through nu_key.
        /// </summary>
        private void Documento(int pasta, string chave)
        {
            new Diretorio { NuCnpj = cnpj, SqDiretorio = pasta, NuKey = chave }.SalvarNuKey();
            BancoDeTeste.Executar("INSERT INTO docgrid (nu_cnpj, nm_arquivo, nu_key, nu_paginas, nu_bytes) VALUES (@nu_cnpj, 'a.pdf', @nu_key, 2, 2048)",
                                  "@nu_cnpj", cnpj, "@nu_key", chave);
        }

        /// <summary>
        /// Counts docgrid rows for the key, limited to this test's unit.
        /// </summary>
        private int Documentos(string chave)
        {
            return Convert.ToInt32(BancoDeTeste.Escalar("SELECT count(*) FROM docgrid WHERE nu_cnpj = @nu_cnpj AND nu_key = @nu_key", "@nu_cnpj", cnpj, "@nu_key", chave));
        }

        /// <summary>
        /// Returns the unit's folders, including ones in the trash; tests read fl_lixeira and
        /// fl_protegido from these rows.
        /// </summary>
        private DataTable Pastas()
        {
            return new Diretorio { NuCnpj = cnpj }.getDiretorio();
        }

        /// <summary>
        /// Parses the node name as the sq_diretorio and reads that folder's nu_key from the
        /// database.
        /// </summary>
        private string Chave(Node node)
        {
            return new Diretorio { NuCnpj = cnpj, SqDiretorio = Convert.ToInt32(node.Name) }.GetNuKey();
        }

        private static ToolStripItem Menu(GedFolders gf, string nome)
        {
            // Looks up items by name in the tree's context menu. An unknown name returns null, so
            // the caller fails with NullReferenceException.
            return gf.TreeView.ContextMenuStrip.Items[nome];
        }

        private static ToolStripItem Botao(GedFolders gf, string nome)
        {
            // Toolbar buttons sit in the tsPastas strip, which is searched only among direct
            // children.
            return ((ToolStrip)gf.Controls.Find("tsPastas", false)[0]).Items[nome];
        }

        /// <summary>
        /// Confirma a edição aberta na árvore com o texto dado (como o Enter na caixa).
        /// </summary>
        private static void Editar(GedFolders gf, string texto)
        {
            // Single requires exactly one TextBox inside the tree, the editor that is open.
            TextBox editor = gf.TreeView.Controls.OfType<TextBox>().Single();
            editor.Text = texto;
            // OnKeyDown is protected, so reflection calls it to deliver Enter as if it had been
            // typed, which commits the edit.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(editor, new object[] { new KeyEventArgs(Keys.Enter) });
        }

        /// <summary>
        /// Roda a ação e responde ao diálogo modal que ela abrir (com a resposta, ou com acao no
        /// diálogo); devolve o título do diálogo.
        /// </summary>
        private static string Responder(DialogResult resposta, Action acao, Action<Form> noDialogo = null)
        {
            string titulo = null;
            // A Windows Forms timer ticks through the message loop, which keeps running inside the
            // modal dialog that acao opens. That is how the dialog gets answered while acao
            // blocks.
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    // The first visible modal form is taken as the dialog. The timer stops so that
                    // the dialog is handled only once.
                    Form dialogo = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible);
                    if (dialogo != null)
                    {
                        timer.Stop();
                        titulo = dialogo.Text;
                        // BeginInvoke queues the answer on the dialog's message loop instead of
                        // closing the dialog inside the tick handler.
                        dialogo.BeginInvoke((Action)(() =>
                        {
                            if (noDialogo != null)
                            {
                                noDialogo(dialogo);
                            }
                            else
                            {
                                // Setting DialogResult on a modal form closes it with that result.
                                dialogo.DialogResult = resposta;
                            }
                        }));
                    }
                };
                // The timer starts before acao so that a tick can reach a dialog that acao opens
                // synchronously.
                timer.Start();
                acao();
            }
            // The title stays null when no visible modal form appeared while acao ran.
            return titulo;
        }

        #endregion
    }
}
