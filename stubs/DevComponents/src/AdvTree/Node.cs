// Substituto do DevComponents.AdvTree (Node, NodeCollection, NodeConnector, Cell e os argumentos
// de eventos): o nó guarda texto, nome, chave, imagem e filhos; mudar um deles redesenha a árvore.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevComponents.AdvTree
{
    #region Node

    [ToolboxItem(false), DesignTimeVisible(false)]
    public class Node : Component
    {
        public Node()
        {
            Nodes = new NodeCollection(this, null);
            Cell = new Cell(this);
        }

        public Node(string text) : this()
        {
            this.text = text ?? "";
        }

        #region Propriedades

        private string text = "";
        public string Text
        {
            get { return text; }
            set { text = value ?? ""; Avisar(); }
        }

        public string Name { get; set; } = "";

        public object Tag { get; set; }

        public object DataKey { get; set; }

        public string DataKeyString { get; set; } = "";

        public string AccessibleDescription { get; set; }

        public bool Editable { get; set; } = true;

        private int imageIndex = -1;
        public int ImageIndex
        {
            get { return imageIndex; }
            set { imageIndex = value; Avisar(); }
        }

        private Image image;
        public Image Image
        {
            get { return image; }
            set { image = value; Avisar(); }
        }

        private bool expanded;
        public bool Expanded
        {
            get { return expanded; }
            set
            {
                // Changing Expanded here only flips the flag and repaints; no expand or collapse
                // events are raised. AdvTree raises BeforeExpand, AfterExpand, BeforeCollapse and
                // AfterCollapse around such a change.
                if (expanded != value)
                {
                    expanded = value;
                    Avisar();
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public NodeCollection Nodes { get; }

        /// <summary>
        /// A célula do texto do nó (a que se edita).
        /// </summary>
        public Cell Cell { get; }

        public Node Parent { get; internal set; }

        internal AdvTree Arvore { get; set; }

        /// <summary>
        /// A árvore que contém o nó (subindo pelos pais).
        /// </summary>
        public AdvTree TreeControl
        {
            get { return Parent != null ? Parent.TreeControl : Arvore; }
        }

        public int Level
        {
            get { return Parent == null ? 0 : Parent.Level + 1; }
        }

        public int Index
        {
            get
            {
                if (Parent != null)
                {
                    return Parent.Nodes.IndexOf(this);
                }
                return Arvore != null ? Arvore.Nodes.IndexOf(this) : -1;
            }
        }

        public bool HasChildNodes
        {
            get { return Nodes.Count > 0; }
        }

        /// <summary>
        /// O caminho do nó: os textos desde a raiz, separados por PathSeparator da árvore.
        /// </summary>
        public string FullPath
        {
            get
            {
                string separador = TreeControl != null ? TreeControl.PathSeparator : "\\";
                return Parent == null ? text : Parent.FullPath + separador + text;
            }
        }

        #endregion

        #region Métodos

        public void Toggle()
        {
            Expanded = !expanded;
        }

        public void ExpandAll()
        {
            Expanded = true;
            foreach (var n in Nodes)
            {
                n.ExpandAll();
            }
        }

        /// <summary>
        /// Tira o nó da coleção em que está.
        /// </summary>
        public void Remove()
        {
            if (Parent != null)
            {
                Parent.Nodes.Remove(this);
            }
            else
            {
                Arvore?.Nodes.Remove(this);
            }
        }

        public void EnsureVisible()
        {
            for (var p = Parent; p != null; p = p.Parent)
            {
                p.Expanded = true;
            }
            TreeControl?.MostrarNo(this);
        }

        /// <summary>
        /// Abre a edição do texto do nó, como o F2.
        /// </summary>
        public void BeginEdit()
        {
            TreeControl?.EditarNo(this);
        }

        internal void Avisar()
        {
            TreeControl?.Alterada();
        }

        public override string ToString()
        {
            return text;
        }

        #endregion
    }

    #endregion

    #region NodeCollection

    /// <summary>
    /// Filhos de um nó, ou os nós de primeiro nível da árvore.
    /// </summary>
    public class NodeCollection : IEnumerable<Node>
    {
        private readonly List<Node> nos = new List<Node>();
        private readonly Node dono;
        private readonly AdvTree arvore;

        internal NodeCollection(Node dono, AdvTree arvore)
        {
            this.dono = dono;
            this.arvore = arvore;
        }

        public int Count
        {
            get { return nos.Count; }
        }

        public Node this[int index]
        {
            get { return nos[index]; }
        }

        public int Add(Node node)
        {
            Insert(nos.Count, node);
            return nos.Count - 1;
        }

        public void AddRange(Node[] nodes)
        {
            foreach (var n in nodes)
            {
                Add(n);
            }
        }

        public void Insert(int index, Node node)
        {
            node.Remove();
            node.Parent = dono;
            node.Arvore = arvore;
            nos.Insert(index, node);
            Alterada();
        }

        public void Remove(Node node)
        {
            if (nos.Remove(node))
            {
                Desligar(node);
                Alterada();
            }
        }

        public void RemoveAt(int index)
        {
            Remove(nos[index]);
        }

        public void Clear()
        {
            var antigos = nos.ToList();
            nos.Clear();
            foreach (var n in antigos)
            {
                Desligar(n);
            }
            Alterada();
        }

        public bool Contains(Node node)
        {
            return nos.Contains(node);
        }

        public int IndexOf(Node node)
        {
            return nos.IndexOf(node);
        }

        /// <summary>
        /// Os nós cujo Name é a chave (sem diferenciar maiúsculas), nesta coleção e, se
        /// searchAllChildren, em todos os descendentes.
        /// </summary>
        public Node[] Find(string key, bool searchAllChildren)
        {
            var achados = new List<Node>();
            Procurar(this, key ?? "", searchAllChildren, achados);
            return achados.ToArray();
        }

        private static void Procurar(NodeCollection colecao, string chave, bool todos, List<Node> achados)
        {
            foreach (var n in colecao.nos)
            {
                if (string.Equals(n.Name, chave, StringComparison.OrdinalIgnoreCase))
                {
                    achados.Add(n);
                }
                if (todos)
                {
                    Procurar(n.Nodes, chave, true, achados);
                }
            }
        }

        private void Desligar(Node n)
        {
            var arvoreAntiga = n.TreeControl;
            n.Parent = null;
            n.Arvore = null;
            arvoreAntiga?.NoRemovido(n);
        }

        private void Alterada()
        {
            (arvore ?? dono?.TreeControl)?.Alterada();
        }

        public IEnumerator<Node> GetEnumerator()
        {
            return nos.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return nos.GetEnumerator();
        }
    }

    #endregion

    #region Conector, célula e eventos

    /// <summary>
    /// As linhas que ligam os nós: a cor delas.
    /// </summary>
    [ToolboxItem(false), DesignTimeVisible(false)]
    public class NodeConnector : Component
    {
        public Color LineColor { get; set; } = SystemColors.ControlDark;
    }

    /// <summary>
    /// A célula de texto de um nó.
    /// </summary>
    public class Cell
    {
        internal Cell(Node parent)
        {
            Parent = parent;
        }

        public Node Parent { get; }

        public string Text
        {
            get { return Parent.Text; }
            set { Parent.Text = value; }
        }
    }

    public class AdvTreeNodeEventArgs : EventArgs
    {
        public AdvTreeNodeEventArgs(Node node)
        {
            Node = node;
        }

        public Node Node { get; }
    }

    public class TreeNodeMouseEventArgs : MouseEventArgs
    {
        public TreeNodeMouseEventArgs(Node node, MouseButtons button, int clicks, int x, int y) : base(button, clicks, x, y, 0)
        {
            Node = node;
        }

        public Node Node { get; }
    }

    public class CellEditEventArgs : EventArgs
    {
        public CellEditEventArgs(Cell cell, string newText)
        {
            Cell = cell;
            NewText = newText;
        }

        public Cell Cell { get; }
        public string NewText { get; set; }
        public bool Cancel { get; set; }
    }

    public delegate void AdvTreeNodeEventHandler(object sender, AdvTreeNodeEventArgs e);
    public delegate void TreeNodeMouseEventHandler(object sender, TreeNodeMouseEventArgs e);
    public delegate void CellEditEventHandler(object sender, CellEditEventArgs e);

    #endregion
}
