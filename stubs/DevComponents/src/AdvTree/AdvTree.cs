// Substituto do DevComponents.AdvTree (AdvTree): árvore que desenha os seus nós (sinal de
// expandir, imagem da ImageList, texto, linhas de ligação), rola, seleciona com mouse e teclado,
// edita o texto com F2 e dispara os eventos de seleção, clique e edição.
// A licença (LicenseKey) fica sem chave: o valor é guardado e a árvore segue sem licença.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace DevComponents.AdvTree
{
    public class AdvTree : ScrollableControl, ISupportInitialize
    {
        private const int Recuo = 18;
        private readonly List<Node> linhas = new List<Node>();
        private bool linhasVelhas = true;
        private int atualizando;
        private TextBox editor;
        private Node noEditado;

        #region Eventos

        public event AdvTreeNodeEventHandler AfterNodeSelect;
        public event TreeNodeMouseEventHandler NodeClick;
        public event TreeNodeMouseEventHandler NodeDoubleClick;
        public event CellEditEventHandler AfterCellEdit;

        #endregion

        public AdvTree()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.Selectable, true);
            Nodes = new NodeCollection(null, this);
            BackColor = SystemColors.Window;
            AutoScroll = true;
        }

        #region Propriedades

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public NodeCollection Nodes { get; }

        public ImageList ImageList { get; set; }

        /// <summary>
        /// Chave de licença: guardada, nunca conferida (a árvore fica "sem licença" e funciona).
        /// </summary>
        public string LicenseKey { get; set; } = "";

        public string PathSeparator { get; set; } = "\\";

        public NodeConnector NodesConnector { get; set; }

        /// <summary>
        /// When painting, this stub reads only NodeStyle.TextColor, and it never reads Styles or
        /// BackgroundStyle. Their other settings therefore change nothing here, whereas AdvTree
        /// draws the nodes and the background with these styles.
        /// </summary>
        public ElementStyle NodeStyle { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyleCollection Styles { get; } = new ElementStyleCollection();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();

        /// <summary>
        /// DragDropEnabled and DragDropNodeCopyEnabled are only stored, because this stub has no
        /// dragging of nodes. AdvTree lets the user drag nodes when DragDropEnabled is true.
        /// </summary>
        public bool DragDropEnabled { get; set; } = true;

        public bool DragDropNodeCopyEnabled { get; set; } = true;

        /// <summary>
        /// This setting is only stored, because this stub draws no columns.
        /// </summary>
        public bool AllowUserToResizeColumns { get; set; } = true;

        private Node selectedNode;
        public Node SelectedNode
        {
            get { return selectedNode; }
            set { Selecionar(value); }
        }

        private int AlturaLinha
        {
            get { return Math.Max(Font.Height + 4, ImageList != null ? ImageList.ImageSize.Height + 2 : 0); }
        }

        #endregion

        #region Métodos públicos

        public void BeginUpdate()
        {
            atualizando++;
        }

        public void EndUpdate()
        {
            atualizando = Math.Max(0, atualizando - 1);
            Alterada();
        }

        public void ExpandAll()
        {
            foreach (var n in Nodes)
            {
                n.ExpandAll();
            }
        }

        public void BeginInit()
        {
            BeginUpdate();
        }

        public void EndInit()
        {
            EndUpdate();
        }

        #endregion

        #region Ligação com os nós

        /// <summary>
        /// Um nó mudou: a lista de linhas será refeita no próximo desenho.
        /// </summary>
        internal void Alterada()
        {
            linhasVelhas = true;
            if (atualizando == 0 && IsHandleCreated)
            {
                Invalidate();
            }
        }

        internal void NoRemovido(Node no)
        {
            if (selectedNode != null && (selectedNode == no || EhAncestral(no, selectedNode)))
            {
                selectedNode = null;
            }
            Alterada();
        }

        private static bool EhAncestral(Node ancestral, Node no)
        {
            for (var p = no.Parent; p != null; p = p.Parent)
            {
                if (p == ancestral)
                {
                    return true;
                }
            }
            return false;
        }

        private void Selecionar(Node no)
        {
            if (no == selectedNode)
            {
                return;
            }
            selectedNode = no;
            if (no != null)
            {
                for (var p = no.Parent; p != null; p = p.Parent)
                {
                    if (!p.Expanded)
                    {
                        p.Expanded = true;
                    }
                }
                MostrarNo(no);
            }
            Invalidate();
            AfterNodeSelect?.Invoke(this, new AdvTreeNodeEventArgs(no));
        }

        #endregion

        #region Linhas e desenho

        private void RefazerLinhas()
        {
            if (!linhasVelhas)
            {
                return;
            }
            linhas.Clear();
            Acrescentar(Nodes);
            linhasVelhas = false;
            int largura = 0;
            using (var g = CreateGraphics())
            {
                foreach (var n in linhas)
                {
                    largura = Math.Max(largura, XTexto(n) + TextRenderer.MeasureText(g, n.Text, Font).Width + 4);
                }
            }
            AutoScrollMinSize = new Size(largura, linhas.Count * AlturaLinha);
        }

        private void Acrescentar(NodeCollection colecao)
        {
            foreach (var n in colecao)
            {
                linhas.Add(n);
                if (n.Expanded)
                {
                    Acrescentar(n.Nodes);
                }
            }
        }

        private int XSinal(Node n)
        {
            return 2 + n.Level * Recuo;
        }

        private int XTexto(Node n)
        {
            int x = XSinal(n) + Recuo;
            if (ImagemDo(n) != null)
            {
                x += (ImageList != null ? ImageList.ImageSize.Width : 16) + 3;
            }
            return x;
        }

        private Image ImagemDo(Node n)
        {
            if (n.Image != null)
            {
                return n.Image;
            }
            if (ImageList != null && n.ImageIndex >= 0 && n.ImageIndex < ImageList.Images.Count)
            {
                return ImageList.Images[n.ImageIndex];
            }
            return null;
        }

        internal void MostrarNo(Node no)
        {
            RefazerLinhas();
            int i = linhas.IndexOf(no);
            if (i < 0)
            {
                return;
            }
            int h = AlturaLinha, topo = i * h, visivelTopo = -AutoScrollPosition.Y;
            if (topo < visivelTopo)
            {
                AutoScrollPosition = new Point(-AutoScrollPosition.X, topo);
            }
            else if (topo + h > visivelTopo + ClientSize.Height)
            {
                AutoScrollPosition = new Point(-AutoScrollPosition.X, topo + h - ClientSize.Height);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            RefazerLinhas();
            var g = e.Graphics;
            g.Clear(BackColor);
            int h = AlturaLinha, dx = AutoScrollPosition.X, dy = AutoScrollPosition.Y;
            var corTexto = NodeStyle != null && !NodeStyle.TextColor.IsEmpty ? NodeStyle.TextColor : ForeColor;
            using (var caneta = new Pen(NodesConnector != null ? NodesConnector.LineColor : SystemColors.ControlDark) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot })
            {
                for (int i = 0; i < linhas.Count; i++)
                {
                    int y = i * h + dy;
                    if (y + h < 0 || y > ClientSize.Height)
                    {
                        continue;
                    }
                    var n = linhas[i];
                    int xs = XSinal(n) + dx, meio = y + h / 2;
                    // Linhas de ligação até o pai.
                    if (n.Parent != null)
                    {
                        int xPai = XSinal(n.Parent) + dx + 5;
                        g.DrawLine(caneta, xPai, meio, xs + 5, meio);
                        g.DrawLine(caneta, xPai, y, xPai, meio);
                    }
                    if (n.HasChildNodes)
                    {
                        var caixa = new Rectangle(xs, meio - 5, 10, 10);
                        g.FillRectangle(SystemBrushes.Window, caixa);
                        g.DrawRectangle(SystemPens.ControlDark, caixa);
                        g.DrawLine(SystemPens.ControlText, caixa.X + 2, meio, caixa.Right - 2, meio);
                        if (!n.Expanded)
                        {
                            g.DrawLine(SystemPens.ControlText, caixa.X + 5, caixa.Y + 2, caixa.X + 5, caixa.Bottom - 2);
                        }
                    }
                    var img = ImagemDo(n);
                    int xt = XTexto(n) + dx;
                    if (img != null)
                    {
                        int lado = ImageList != null ? ImageList.ImageSize.Width : 16;
                        g.DrawImage(img, xs + Recuo, meio - lado / 2, lado, lado);
                    }
                    var tamanho = TextRenderer.MeasureText(g, n.Text, Font);
                    var rTexto = new Rectangle(xt, y + 1, tamanho.Width + 2, h - 2);
                    bool sel = n == selectedNode;
                    if (sel)
                    {
                        g.FillRectangle(Focused ? SystemBrushes.Highlight : SystemBrushes.ControlLight, rTexto);
                    }
                    TextRenderer.DrawText(g, n.Text, Font, rTexto, sel && Focused ? SystemColors.HighlightText : corTexto,
                        TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.NoPrefix);
                }
            }
            g.DrawRectangle(SystemPens.ControlDark, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
        }

        #endregion

        #region Mouse e teclado

        private Node NoEm(Point p, out bool noSinal)
        {
            RefazerLinhas();
            noSinal = false;
            int i = (p.Y - AutoScrollPosition.Y) / AlturaLinha;
            if (p.Y < 0 || i < 0 || i >= linhas.Count)
            {
                return null;
            }
            var n = linhas[i];
            int xs = XSinal(n) + AutoScrollPosition.X;
            noSinal = n.HasChildNodes && p.X >= xs - 2 && p.X <= xs + 12;
            return n;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            var n = NoEm(e.Location, out bool noSinal);
            if (n == null)
            {
                return;
            }
            if (noSinal && e.Button == MouseButtons.Left)
            {
                n.Toggle();
                return;
            }
            Selecionar(n);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            var n = NoEm(e.Location, out bool noSinal);
            if (n != null && !noSinal)
            {
                NodeClick?.Invoke(this, new TreeNodeMouseEventArgs(n, e.Button, e.Clicks, e.X, e.Y));
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            var n = NoEm(e.Location, out bool noSinal);
            if (n != null && !noSinal)
            {
                NodeDoubleClick?.Invoke(this, new TreeNodeMouseEventArgs(n, e.Button, e.Clicks, e.X, e.Y));
                if (n.HasChildNodes)
                {
                    n.Toggle();
                }
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled)
            {
                return;
            }
            RefazerLinhas();
            int i = selectedNode != null ? linhas.IndexOf(selectedNode) : -1;
            switch (e.KeyCode)
            {
                case Keys.Down:
                    if (i + 1 < linhas.Count) Selecionar(linhas[i + 1]);
                    break;
                case Keys.Up:
                    if (i > 0) Selecionar(linhas[i - 1]);
                    break;
                case Keys.Right:
                    if (selectedNode != null && selectedNode.HasChildNodes) selectedNode.Expanded = true;
                    break;
                case Keys.Left:
                    if (selectedNode != null && selectedNode.Expanded) selectedNode.Expanded = false;
                    else if (selectedNode?.Parent != null) Selecionar(selectedNode.Parent);
                    break;
                case Keys.F2:
                    if (selectedNode != null) EditarNo(selectedNode);
                    break;
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        #endregion

        #region Edição do texto

        /// <summary>
        /// Abre uma caixa de texto sobre o nó editável. Enter confirma (AfterCellEdit pode cancelar
        /// ou trocar o texto); Esc desiste.
        /// </summary>
        internal void EditarNo(Node no)
        {
            if (!no.Editable || editor != null)
            {
                return;
            }
            MostrarNo(no);
            int i = linhas.IndexOf(no);
            int x = XTexto(no) + AutoScrollPosition.X;
            noEditado = no;
            editor = new TextBox
            {
                Text = no.Text,
                Font = Font,
                Bounds = new Rectangle(x, i * AlturaLinha + AutoScrollPosition.Y, Math.Max(120, ClientSize.Width - x - 4), AlturaLinha)
            };
            editor.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter) { FecharEdicao(true); e.SuppressKeyPress = true; }
                else if (e.KeyCode == Keys.Escape) { FecharEdicao(false); e.SuppressKeyPress = true; }
            };
            editor.LostFocus += (s, e) => FecharEdicao(true);
            Controls.Add(editor);
            editor.Focus();
            editor.SelectAll();
        }

        private void FecharEdicao(bool confirmar)
        {
            if (editor == null)
            {
                return;
            }
            var caixa = editor;
            var no = noEditado;
            string texto = caixa.Text;
            editor = null;
            noEditado = null;
            Controls.Remove(caixa);
            caixa.Dispose();
            Focus();
            if (confirmar && texto != no.Text)
            {
                var args = new CellEditEventArgs(no.Cell, texto);
                AfterCellEdit?.Invoke(this, args);
                if (!args.Cancel)
                {
                    no.Text = args.NewText;
                }
            }
        }

        #endregion
    }
}
