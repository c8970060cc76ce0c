/*
 * Loads the session unit's folders from Diretorio into the tree and turns each toolbar and menu
 * command into a Diretorio call. Afterwards the tree is either patched in place (new folder,
 * rename, move to trash, delete) or rebuilt by Carregar (paste, refresh). Between Copiar/Recortar
 * and Colar the folder to paste is held in nodeCopiado and flRecortar. Each Carregar creates a new
 * nodeLixeira. AtualizarMenus recomputes which commands are enabled after every selection or tree
 * change. Selecting a node resolves that folder's nu_key, creating it on first use, and hands it
 * to MostrarDocumentos.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevComponents.AdvTree;
using _ixvivex.Tauro.Components.ApplicationSettings;

namespace _ixvivex.Tauro.Components
{
    /// <summary>
    /// Árvore de pastas da unidade gestora da sessão (RuntimeInfo.Instance.NuCnpj), sobre Diretorio:
    /// criar, renomear (F2), mover para a lixeira ou excluir de vez, copiar, recortar e colar,
    /// propriedades, atualizar e filtrar. O Name de cada nó é o sq_diretorio e o Tag a linha de
    /// pd_ObterDiretorio; as pastas excluídas ficam sob o nó Lixeira (Name "0"). Selecionar uma
    /// pasta mostra os seus documentos, pela chave nu_key da pasta (GedFolders.DocGrid.cs).
    /// </summary>
    public partial class GedFolders : UserControl
    {
        #region Eventos

        /// <summary>
        /// Raised after the Atualizar button has reloaded the tree; FiltrarClick only forwards the
        /// button click and does nothing else here.
        /// </summary>
        public event EventHandler RefreshClick;
        public event EventHandler FiltrarClick;
        /// <summary>
        /// Raised after a folder is moved to the trash, after a folder is deleted permanently and
        /// after the trash is emptied, only when the database call succeeded.
        /// </summary>
        public event EventHandler AfterDeletedDiretory;

        #endregion

        #region Atributos

        /// <summary>
        /// Each Carregar replaces this node, and NaLixeira and AtualizarMenus compare against it by
        /// reference.
        /// </summary>
        private Node nodeLixeira;
        /// <summary>
        /// The folder to paste; it holds only a node reference, and nothing reaches the database
        /// until Colar. Start clears it, a paste after Recortar clears it, and so does a permanent
        /// delete of it or of one of its ancestors.
        /// </summary>
        private Node nodeCopiado;
        /// <summary>
        /// True when nodeCopiado came from Recortar, so Colar moves the folder instead of copying
        /// it.
        /// </summary>
        private bool flRecortar;

        #endregion

        #region Controles

        private AdvTree tvDiretorio;
        private ToolStrip tsPastas;
        private ToolStripButton btnNovaPasta;
        private ToolStripButton btnAtualizar;
        private ToolStripButton btnFiltrar;
        private ContextMenuStrip menuPasta;
        private ToolStripMenuItem mnuNovaPasta;
        private ToolStripMenuItem mnuRenomear;
        private ToolStripMenuItem mnuRecortar;
        private ToolStripMenuItem mnuCopiar;
        private ToolStripMenuItem mnuColar;
        private ToolStripMenuItem mnuExcluir;
        private ToolStripMenuItem mnuExcluirDefinitivo;
        private ToolStripMenuItem mnuEsvaziarLixeira;
        private ToolStripMenuItem mnuPropriedades;

        #endregion

        #region Construtor

        public GedFolders()
        {
            InitializeComponent();
            // Needs the menu items created by InitializeComponent. With an empty tree, node is
            // null: Nova pasta is enabled, since NaLixeira(null) is false, while Colar and every
            // per-folder command stay disabled.
            AtualizarMenus();
        }

        #endregion

        #region Propriedades

        public AdvTree TreeView
        {
            get { return tvDiretorio; }
        }

        /// <summary>
        /// O usuário root vê também as pastas protegidas dos outros usuários.
        /// </summary>
        public bool IsRoot { get; set; }

        #endregion

        #region Métodos

        /// <summary>
        /// Carrega a árvore da unidade gestora escolhida.
        /// </summary>
        public void Start()
        {
            // A folder copied from the previously loaded tree is not offered for pasting after a
            // new start.
            nodeCopiado = null;
            if (docGrid != null)
            {
                docGrid.Reset();
            }
            Carregar(null);
        }

        /// <summary>
        /// Name holds sq_diretorio, so the node's key is parsed from it. A null node gives 0, which
        /// is used for unit-wide calls such as getDiretorio, EsvaziarLixeira and Inserir.
        /// </summary>
        private Diretorio NovoDiretorio(Node node)
        {
            return new Diretorio
            {
                NuCnpj = RuntimeInfo.Instance.NuCnpj,
                NuCpfusuario = RuntimeInfo.Instance.NuCpf,
                SqDiretorio = node != null ? Convert.ToInt32(node.Name) : 0
            };
        }

        /// <summary>
        /// Refaz a árvore do banco, mantendo as pastas abertas, e seleciona a pasta selecionar.
        /// </summary>
        private void Carregar(string selecionar)
        {
            // Any failure goes to Funcoes.TratarExcecao, and AtualizarMenus still runs afterwards.
            try
            {
                Diretorio diretorio = NovoDiretorio(null);
                // A root user sends no CPF, matching the IsRoot rule that root also sees the other
                // users' protected folders.
                diretorio.NuCpfusuario = IsRoot ? null : RuntimeInfo.Instance.NuCpf;
                DataTable dt = diretorio.getDiretorio();

                // Captured before the nodes are cleared, by sq_diretorio, so folders that were
                // open stay open after the reload even if they were renamed or moved.
                var abertos = new HashSet<string>(Todos(tvDiretorio.Nodes).Where(n => n.Expanded).Select(n => n.Name));
                // Every node is built before any linking, so a child row can find its parent
                // whatever the row order. A duplicate sq_diretorio makes ToDictionary throw, and
                // the catch handles it.
                var nodes = dt.Rows.Cast<DataRow>().ToDictionary(r => r["sq_diretorio"].ToString(),
                    r => new Node(r["nm_diretorio"].ToString()) { Name = r["sq_diretorio"].ToString(), Tag = r });

                // BeginUpdate and EndUpdate bracket the clear and rebuild, so the tree is redrawn
                // once.
                tvDiretorio.BeginUpdate();
                tvDiretorio.SelectedNode = null;
                tvDiretorio.Nodes.Clear();
                // Not editable, so BeginEdit cannot rename the trash node; its Name "0" becomes
                // SqDiretorio 0 in NovoDiretorio.
                nodeLixeira = new Node("Lixeira") { Name = "0", Editable = false };
                foreach (DataRow row in dt.Rows)
                {
                    Node node = nodes[row["sq_diretorio"].ToString()];
                    Node pai;
                    // Uma pasta excluída vai para a Lixeira; a de pai oculto (pasta protegida de
                    // outro usuário) fica fora da árvore.
                    if (Convert.ToBoolean(row["fl_lixeira"]))
                    {
                        // Only rows flagged fl_lixeira hang directly under Lixeira. An unflagged
                        // child of a trashed folder A still attaches to A, so it shows as Lixeira
                        // > A > child.
                        nodeLixeira.Nodes.Add(node);
                    }
                    else if (row["sq_diretoriopai"] == DBNull.Value)
                    {
                        tvDiretorio.Nodes.Add(node);
                    }
                    else if (nodes.TryGetValue(row["sq_diretoriopai"].ToString(), out pai))
                    {
                        // A parent missing from the dictionary drops the row. Its own children
                        // still attach to that detached node, so the whole subtree stays hidden.
                        pai.Nodes.Add(node);
                    }
                }
                // Added last, so Lixeira is the final top-level node; mnuNovaPasta relies on this
                // and inserts new top-level folders before it.
                tvDiretorio.Nodes.Add(nodeLixeira);
                foreach (Node node in Todos(tvDiretorio.Nodes).Where(n => abertos.Contains(n.Name)))
                {
                    node.Expanded = true;
                }
                tvDiretorio.EndUpdate();

                // Searches the whole tree by Name (sq_diretorio). When nothing is found, the
                // selection stays null.
                Node[] achados = tvDiretorio.Nodes.Find(selecionar, true);
                if (achados.Length > 0)
                {
                    tvDiretorio.SelectedNode = achados[0];
                }
            }
            catch (Exception ex)
            {
                Funcoes.TratarExcecao(ex);
            }
            // Outside the try, so the menus match whatever tree exists even after a failed load.
            AtualizarMenus();
        }

        /// <summary>
        /// Pre-order and lazy: for A containing B containing C, plus a top-level D, it yields A, B,
        /// C, D.
        /// </summary>
        private static IEnumerable<Node> Todos(NodeCollection colecao)
        {
            return colecao.SelectMany(n => new[] { n }.Concat(Todos(n.Nodes)));
        }

        /// <summary>
        /// Walks up the parents. True for the trash node itself and for any descendant; false for
        /// null and for folders outside it.
        /// </summary>
        private bool NaLixeira(Node node)
        {
            while (node != null && node != nodeLixeira)
            {
                node = node.Parent;
            }
            return node != null;
        }

        /// <summary>
        /// A chave dos documentos da pasta: a gravada, ou uma nova, gravada na primeira vez.
        /// </summary>
        private string ChaveDocumentos(Node node)
        {
            DataRow row = (DataRow)node.Tag;
            // An empty or DBNull nu_key both read as missing, so the key is created on the first
            // selection only.
            if (string.IsNullOrEmpty(row["nu_key"].ToString()))
            {
                // First asks the database for a key the cached row may lack, and only mints and
                // saves a new GUID when none is returned.
                Diretorio diretorio = NovoDiretorio(node);
                diretorio.NuKey = diretorio.GetNuKey();
                if (diretorio.NuKey == null)
                {
                    diretorio.NuKey = Guid.NewGuid().ToString();
                    diretorio.SalvarNuKey();
                }
                // Cached in the row, so later selections of this folder skip the database.
                row["nu_key"] = diretorio.NuKey;
            }
            return row["nu_key"].ToString();
        }

        /// <summary>
        /// Mostra os documentos da pasta (a Lixeira mostra os documentos excluídos).
        /// </summary>
        partial void MostrarDocumentos(Node node, string nuKey);

        /// <summary>
        /// Example: with Lixeira selected, pasta is false and NaLixeira is true, so only Esvaziar
        /// lixeira can be enabled, and only when Lixeira has subfolders. A folder inside the trash
        /// allows Excluir definitivamente and Propriedades but not Mover para a lixeira, Nova pasta
        /// or Colar.
        /// </summary>
        private void AtualizarMenus()
        {
            Node node = tvDiretorio.SelectedNode;
            bool pasta = node != null && node != nodeLixeira;
            mnuNovaPasta.Enabled = btnNovaPasta.Enabled = !NaLixeira(node);
            mnuRenomear.Enabled = mnuCopiar.Enabled = mnuRecortar.Enabled = mnuExcluirDefinitivo.Enabled = mnuPropriedades.Enabled = btnFiltrar.Enabled = pasta;
            mnuExcluir.Enabled = pasta && !NaLixeira(node);
            mnuColar.Enabled = nodeCopiado != null && !NaLixeira(node);
            // The reference check against nodeLixeira keeps Esvaziar lixeira off for ordinary
            // folders that have children.
            mnuEsvaziarLixeira.Enabled = node != null && node == nodeLixeira && node.HasChildNodes;
        }

        private static bool Confirmar(string mensagem)
        {
            return MessageBox.Show(mensagem, Constante.TITULO_CONFIRMACAO, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        /// <summary>
        /// The database call comes first; if it throws, the nodes stay, AfterDeletedDiretory is not
        /// raised and the exception reaches the caller (the menu handler or DocGrid's TrashClear).
        /// </summary>
        private void EsvaziarLixeira()
        {
            NovoDiretorio(null).EsvaziarLixeira();
            nodeLixeira.Nodes.Clear();
            AtualizarMenus();
            AfterDeletedDiretory?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Eventos dos controles

        /// <summary>
        /// Menus are refreshed before the documents are loaded, so they are right even if loading
        /// the documents fails.
        /// </summary>
        private void tvDiretorio_AfterNodeSelect(object sender, AdvTreeNodeEventArgs e)
        {
            AtualizarMenus();
            if (e.Node != null)
            {
                try
                {
                    // Lixeira has no row or nu_key of its own and gets an empty key. Any other
                    // folder may write a new key to the database here.
                    string nuKey = e.Node == nodeLixeira ? string.Empty : ChaveDocumentos(e.Node);
                    MostrarDocumentos(e.Node, nuKey);
                }
                catch (Exception ex)
                {
                    Funcoes.TratarExcecao(ex);
                }
            }
        }

        /// <summary>
        /// O novo nome vai ao banco antes de ficar no nó; um nome recusado desfaz a edição.
        /// </summary>
        private void tvDiretorio_AfterCellEdit(object sender, CellEditEventArgs e)
        {
            // Renomear may return a different NmDiretorio, and that value replaces both the edited
            // text and the cached row. On failure, Cancel restores the old name.
            try
            {
                Diretorio diretorio = NovoDiretorio(e.Cell.Parent);
                diretorio.NmDiretorio = e.NewText;
                diretorio.Renomear();
                e.NewText = diretorio.NmDiretorio;
                ((DataRow)e.Cell.Parent.Tag)["nm_diretorio"] = diretorio.NmDiretorio;
            }
            catch (Exception ex)
            {
                e.Cancel = true;
                Funcoes.TratarExcecao(ex);
            }
        }

        /// <summary>
        /// Cria "Nova pasta" (ou "Nova pasta (2)", ...) na pasta selecionada, ou no primeiro nível
        /// sem seleção, e abre a edição do nome.
        /// </summary>
        private void mnuNovaPasta_Click(object sender, EventArgs e)
        {
            // With no selection, the folder is created at the top level next to Lixeira.
            Node pai = tvDiretorio.SelectedNode;
            NodeCollection irmas = pai != null ? pai.Nodes : tvDiretorio.Nodes;
            string nome = "Nova pasta";
            // Only direct siblings are checked, case-insensitively. With "Nova pasta" and "nova
            // pasta (2)" present, i=2 collides, so the name becomes "Nova pasta (3)".
            for (int i = 2; irmas.Any(n => string.Equals(n.Text, nome, StringComparison.OrdinalIgnoreCase)); i++)
            {
                nome = "Nova pasta (" + i + ")";
            }
            try
            {
                Diretorio diretorio = NovoDiretorio(null);
                diretorio.SqDiretoriopai = pai != null ? (int?)Convert.ToInt32(pai.Name) : null;
                diretorio.NmDiretorio = nome;
                // After Inserir, SqDiretorio is read as the new folder's key for the node Name.
                diretorio.Inserir();

                // A one-row table with the columns the rest of the control reads from Tag lets the
                // new node act like a loaded one without a reload. A null nu_key becomes DBNull,
                // so ChaveDocumentos creates the key on the first selection.
                DataTable dt = new DataTable();
                foreach (string coluna in new[] { "sq_diretorio", "sq_diretoriopai", "nm_diretorio", "nu_cpfusuario", "fl_protegido", "nu_key", "fl_lixeira" })
                {
                    dt.Columns.Add(coluna);
                }
                DataRow row = dt.Rows.Add(diretorio.SqDiretorio, diretorio.SqDiretoriopai, nome, diretorio.NuCpfusuario, false, null, false);
                Node node = new Node(nome) { Name = diretorio.SqDiretorio.ToString(), Tag = row };
                // Top-level folders go before Lixeira to keep it last; inside a folder, the new
                // node is appended.
                irmas.Insert(pai == null ? irmas.IndexOf(nodeLixeira) : irmas.Count, node);
                tvDiretorio.SelectedNode = node;
                // The user lands in name editing, and the chosen name is saved through
                // tvDiretorio_AfterCellEdit.
                node.BeginEdit();
            }
            catch (Exception ex)
            {
                Funcoes.TratarExcecao(ex);
            }
        }

        private void mnuRenomear_Click(object sender, EventArgs e)
        {
            tvDiretorio.SelectedNode.BeginEdit();
        }

        /// <summary>
        /// Shared by Copiar and Recortar; the sender tells them apart.
        /// </summary>
        private void mnuCopiar_Click(object sender, EventArgs e)
        {
            nodeCopiado = tvDiretorio.SelectedNode;
            flRecortar = sender == mnuRecortar;
            AtualizarMenus();
        }

        /// <summary>
        /// Cola a pasta copiada ou recortada na selecionada (no primeiro nível, sem seleção).
        /// </summary>
        private void mnuColar_Click(object sender, EventArgs e)
        {
            Node destino = tvDiretorio.SelectedNode;
            try
            {
                // The source is the copied node's key and the destination is the selected folder,
                // or the top level when nothing is selected.
                Diretorio diretorio = NovoDiretorio(nodeCopiado);
                diretorio.SqDiretoriopai = destino != null ? (int?)Convert.ToInt32(destino.Name) : null;
                diretorio.CopiarPara(flRecortar);
                if (flRecortar)
                {
                    // A cut folder can be pasted only once, while a copy stays available for
                    // further pastes.
                    nodeCopiado = null;
                }
                if (destino != null)
                {
                    // Expanded before Carregar, so the destination's Name is in the set of open
                    // folders and the reloaded tree shows the pasted folder.
                    destino.Expanded = true;
                }
                Carregar(destino != null ? destino.Name : null);
            }
            catch (Exception ex)
            {
                Funcoes.TratarExcecao(ex);
            }
        }

        private void mnuExcluir_Click(object sender, EventArgs e)
        {
            Node node = tvDiretorio.SelectedNode;
            if (Confirmar("Deseja mover a pasta \"" + node.Text + "\" para a lixeira?"))
            {
                try
                {
                    // The tree is updated only after the database call succeeds. The node and its
                    // subfolders go under Lixeira without a reload, and fl_lixeira in the row
                    // keeps Tag in step.
                    NovoDiretorio(node).Excluir();
                    ((DataRow)node.Tag)["fl_lixeira"] = true;
                    nodeLixeira.Nodes.Add(node);
                    AtualizarMenus();
                    AfterDeletedDiretory?.Invoke(this, EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    Funcoes.TratarExcecao(ex);
                }
            }
        }

        private void mnuExcluirDefinitivo_Click(object sender, EventArgs e)
        {
            Node node = tvDiretorio.SelectedNode;
            if (Confirmar("Deseja excluir definitivamente a pasta \"" + node.Text + "\", as suas subpastas e os seus documentos?"))
            {
                try
                {
                    NovoDiretorio(node).ExcluirCompleto();
                    // Clears the clipboard when the removed subtree holds it, so Colar never
                    // offers a folder that no longer exists.
                    if (nodeCopiado != null && (nodeCopiado == node || Todos(node.Nodes).Contains(nodeCopiado)))
                    {
                        nodeCopiado = null;
                    }
                    node.Remove();
                    AtualizarMenus();
                    AfterDeletedDiretory?.Invoke(this, EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    Funcoes.TratarExcecao(ex);
                }
            }
        }

        /// <summary>
        /// Wraps EsvaziarLixeira in a confirmation and exception handling; the DocGrid path calls
        /// it directly.
        /// </summary>
        private void mnuEsvaziarLixeira_Click(object sender, EventArgs e)
        {
            if (Confirmar("Deseja excluir definitivamente as pastas da lixeira e os seus documentos?"))
            {
                try
                {
                    EsvaziarLixeira();
                }
                catch (Exception ex)
                {
                    Funcoes.TratarExcecao(ex);
                }
            }
        }

        /// <summary>
        /// Mostra as propriedades; quem criou a pasta (ou o root) pode protegê-la.
        /// </summary>
        private void mnuPropriedades_Click(object sender, EventArgs e)
        {
            Node node = tvDiretorio.SelectedNode;
            DataRow row = (DataRow)node.Tag;
            try
            {
                Diretorio diretorio = NovoDiretorio(node);
                DataTable dt = diretorio.getPropriedades();
                // Compares the creator's CPF from the cached row with the session CPF as strings;
                // root can always protect.
                bool podeProteger = IsRoot || row["nu_cpfusuario"].ToString() == RuntimeInfo.Instance.NuCpf;
                using (GedFoldersPropriedades frm = new GedFoldersPropriedades(dt.Rows[0], node.FullPath, podeProteger))
                {
                    // Writes only on OK with a changed flag, so an unchanged dialog costs no
                    // database call.
                    if (frm.ShowDialog(this) == DialogResult.OK && frm.FlProtegido != Convert.ToBoolean(row["fl_protegido"]))
                    {
                        // Atualizar receives the whole record, so parent, name and owner are
                        // refilled from the row and node. A DBNull parent means the top level.
                        diretorio.SqDiretoriopai = row["sq_diretoriopai"] == DBNull.Value ? null : (int?)Convert.ToInt32(row["sq_diretoriopai"]);
                        diretorio.NmDiretorio = node.Text;
                        diretorio.NuCpfusuario = row["nu_cpfusuario"].ToString();
                        diretorio.FlProtegido = frm.FlProtegido;
                        diretorio.Atualizar();
                        row["fl_protegido"] = frm.FlProtegido;
                    }
                }
            }
            catch (Exception ex)
            {
                Funcoes.TratarExcecao(ex);
            }
        }

        /// <summary>
        /// Reloads while keeping the current selection by sq_diretorio, then lets listeners refresh
        /// their own data.
        /// </summary>
        private void btnAtualizar_Click(object sender, EventArgs e)
        {
            Carregar(tvDiretorio.SelectedNode != null ? tvDiretorio.SelectedNode.Name : null);
            RefreshClick?.Invoke(this, EventArgs.Empty);
        }

        private void btnFiltrar_Click(object sender, EventArgs e)
        {
            FiltrarClick?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region InitializeComponent

        /// <summary>
        /// The toolbar button shares mnuNovaPasta_Click. menuPasta.Opening recomputes the enabled
        /// items each time the menu opens. The Fill tree is added before the toolbar, so the
        /// toolbar docks at the top first and the tree fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
            this.tvDiretorio = new AdvTree();
            this.tsPastas = new ToolStrip();
            this.btnNovaPasta = new ToolStripButton("Nova pasta", null, mnuNovaPasta_Click, "btnNovaPasta");
            this.btnAtualizar = new ToolStripButton("Atualizar", Properties.Resources.icoRefresh, btnAtualizar_Click, "btnAtualizar");
            this.btnFiltrar = new ToolStripButton("Filtrar", Properties.Resources.icoFilter, btnFiltrar_Click, "btnFiltrar");
            this.menuPasta = new ContextMenuStrip();
            this.mnuNovaPasta = new ToolStripMenuItem("Nova pasta", null, mnuNovaPasta_Click, "mnuNovaPasta");
            this.mnuRenomear = new ToolStripMenuItem("Renomear", null, mnuRenomear_Click, "mnuRenomear") { ShortcutKeyDisplayString = "F2" };
            this.mnuRecortar = new ToolStripMenuItem("Recortar", null, mnuCopiar_Click, "mnuRecortar");
            this.mnuCopiar = new ToolStripMenuItem("Copiar", null, mnuCopiar_Click, "mnuCopiar");
            this.mnuColar = new ToolStripMenuItem("Colar", null, mnuColar_Click, "mnuColar");
            this.mnuExcluir = new ToolStripMenuItem("Mover para a lixeira", null, mnuExcluir_Click, "mnuExcluir");
            this.mnuExcluirDefinitivo = new ToolStripMenuItem("Excluir definitivamente", null, mnuExcluirDefinitivo_Click, "mnuExcluirDefinitivo");
            this.mnuEsvaziarLixeira = new ToolStripMenuItem("Esvaziar lixeira", null, mnuEsvaziarLixeira_Click, "mnuEsvaziarLixeira");
            this.mnuPropriedades = new ToolStripMenuItem("Propriedades", null, mnuPropriedades_Click, "mnuPropriedades");
            this.SuspendLayout();
            //
            // tsPastas
            //
            this.tsPastas.GripStyle = ToolStripGripStyle.Hidden;
            this.tsPastas.Items.AddRange(new ToolStripItem[] { this.btnNovaPasta, this.btnAtualizar, this.btnFiltrar });
            this.tsPastas.Name = "tsPastas";
            //
            // menuPasta
            //
            this.menuPasta.Items.AddRange(new ToolStripItem[] { this.mnuNovaPasta, this.mnuRenomear, new ToolStripSeparator(), this.mnuRecortar,
                this.mnuCopiar, this.mnuColar, new ToolStripSeparator(), this.mnuExcluir, this.mnuExcluirDefinitivo, this.mnuEsvaziarLixeira,
                new ToolStripSeparator(), this.mnuPropriedades });
            this.menuPasta.Name = "menuPasta";
            this.menuPasta.Opening += (s, e) => AtualizarMenus();
            //
            // tvDiretorio
            //
            this.tvDiretorio.ContextMenuStrip = this.menuPasta;
            this.tvDiretorio.Dock = DockStyle.Fill;
            this.tvDiretorio.Name = "tvDiretorio";
            this.tvDiretorio.AfterNodeSelect += new AdvTreeNodeEventHandler(this.tvDiretorio_AfterNodeSelect);
            this.tvDiretorio.AfterCellEdit += new CellEditEventHandler(this.tvDiretorio_AfterCellEdit);
            //
            // GedFolders
            //
            this.Controls.Add(this.tvDiretorio);
            this.Controls.Add(this.tsPastas);
            this.Name = "GedFolders";
            this.Size = new System.Drawing.Size(250, 400);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
