// Substituto do DevComponents.DotNetBar (NavigationPane, NavigationPanePanel): painel de navegação
// com título no alto, botões (ButtonItem) empilhados embaixo e, no meio, o painel do botão marcado.
// Clicar num botão marca-o, mostra o seu painel, troca o título e dispara o Click do item.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    #region NavigationPane

    public class NavigationPane : Panel
    {
        private const int AlturaBotao = 28;
        private readonly BaseItem raiz = new BaseItem();

        public NavigationPane()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            TitlePanel = new PanelEx { Dock = DockStyle.Top, Height = 24 };
            TitlePanel.Style.Border = eBorderType.SingleLine;
            TitlePanel.Style.BorderSide = eBorderSide.Bottom;
            TitlePanel.Font = new Font(Font, FontStyle.Bold);
            Controls.Add(TitlePanel);
            raiz.SubItems.Alterada += (s, e) => Atualizar();
        }

        #region Propriedades

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PanelEx TitlePanel { get; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SubItemsCollection Items
        {
            get { return raiz.SubItems; }
        }

        /// <summary>
        /// These configure-menu switches and the item paddings are only stored and nothing in this
        /// stub reads them, while in DotNetBar they decide what the pane's configure menu offers
        /// and how the buttons are spaced.
        /// </summary>
        public bool ConfigureAddRemoveVisible { get; set; }
        public bool ConfigureItemVisible { get; set; }
        public bool ConfigureNavOptionsVisible { get; set; }
        public bool ConfigureShowHideVisible { get; set; }
        public int ItemPaddingBottom { get; set; }
        public int ItemPaddingTop { get; set; }
        /// <summary>
        /// Style is only stored, and OnPaint always uses its fixed Office 2007 colours, while
        /// DotNetBar restyles the pane from this value.
        /// </summary>
        public eDotNetBarStyle Style { get; set; } = eDotNetBarStyle.Office2007;

        private int navigationBarHeight = 60;
        public int NavigationBarHeight
        {
            get { return navigationBarHeight; }
            set { navigationBarHeight = value; PerformLayout(); Invalidate(); }
        }

        /// <summary>
        /// O botão marcado, cujo painel aparece.
        /// </summary>
        private ButtonItem CheckedButton
        {
            get { return BotoesVisiveis().FirstOrDefault(b => b.Checked); }
        }

        #endregion

        #region Desenho e disposição

        private ButtonItem[] BotoesVisiveis()
        {
            return Items.OfType<ButtonItem>().Where(b => b.Visible).ToArray();
        }

        private int AlturaBarra
        {
            // The button bar grows to fit every visible button. For example, five buttons take 5 ×
            // 28 = 140 pixels even when NavigationBarHeight is 60. DotNetBar instead keeps the bar
            // at NavigationBarHeight and shows the buttons that do not fit as small icons in a
            // bottom row.
            get { return Math.Max(navigationBarHeight, BotoesVisiveis().Length * AlturaBotao); }
        }

        /// <summary>
        /// A área dos painéis deixa a barra de botões de fora.
        /// </summary>
        public override Rectangle DisplayRectangle
        {
            get
            {
                var r = base.DisplayRectangle;
                r.Height = Math.Max(0, r.Height - AlturaBarra);
                return r;
            }
        }

        private Rectangle RetanguloBotao(int indice, int total)
        {
            int topo = ClientSize.Height - total * AlturaBotao;
            return new Rectangle(0, topo + indice * AlturaBotao, ClientSize.Width, AlturaBotao);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var botoes = BotoesVisiveis();
            for (int i = 0; i < botoes.Length; i++)
            {
                var r = RetanguloBotao(i, botoes.Length);
                var c1 = botoes[i].Checked ? Color.FromArgb(255, 231, 162) : Color.FromArgb(227, 239, 255);
                var c2 = botoes[i].Checked ? Color.FromArgb(255, 189, 105) : Color.FromArgb(175, 210, 255);
                using (var pincel = new System.Drawing.Drawing2D.LinearGradientBrush(r, c1, c2, 90f))
                {
                    e.Graphics.FillRectangle(pincel, r);
                }
                e.Graphics.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
                int x = 6;
                if (botoes[i].Image != null)
                {
                    e.Graphics.DrawImage(botoes[i].Image, x, r.Y + (r.Height - 16) / 2, 16, 16);
                    x += 20;
                }
                TextRenderer.DrawText(e.Graphics, botoes[i].Text, new Font(Font, FontStyle.Bold), new Rectangle(x, r.Y, r.Width - x, r.Height),
                    Color.FromArgb(21, 66, 139), TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            Atualizar();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            var botoes = BotoesVisiveis();
            for (int i = 0; i < botoes.Length; i++)
            {
                if (RetanguloBotao(i, botoes.Length).Contains(e.Location))
                {
                    Selecionar(botoes[i]);
                    botoes[i].RaiseClick();
                    break;
                }
            }
        }

        #endregion

        #region Seleção

        /// <summary>
        /// Marca o botão (desmarcando os do mesmo grupo) e mostra o seu painel.
        /// </summary>
        private void Selecionar(ButtonItem botao)
        {
            foreach (var b in Items.OfType<ButtonItem>())
            {
                if (b != botao && b.OptionGroup == botao.OptionGroup)
                {
                    b.Checked = false;
                }
            }
            botao.Checked = true;
            Atualizar();
        }

        /// <summary>
        /// Mostra só o painel do botão marcado (ou o primeiro, se nenhum está) e ajusta o título.
        /// </summary>
        internal void Atualizar()
        {
            var marcado = CheckedButton ?? BotoesVisiveis().FirstOrDefault();
            foreach (var painel in Controls.OfType<NavigationPanePanel>())
            {
                painel.Visible = painel.ParentItem != null && painel.ParentItem == marcado;
                if (painel.Visible)
                {
                    painel.BringToFront();
                }
            }
            if (marcado != null)
            {
                TitlePanel.Text = marcado.Text;
            }
            PerformLayout();
            Invalidate();
        }

        #endregion
    }

    #endregion

    #region NavigationPanePanel

    /// <summary>
    /// Painel de um botão do NavigationPane (ParentItem).
    /// </summary>
    public class NavigationPanePanel : PanelEx
    {
        private BaseItem parentItem;
        public BaseItem ParentItem
        {
            get { return parentItem; }
            set
            {
                parentItem = value;
                (Parent as NavigationPane)?.Atualizar();
            }
        }
    }

    #endregion
}
