// Substituto do DevComponents.DotNetBar (SuperTabControl, SuperTabControlPanel, SuperTabItem e a
// caixa de controle): abas desenhadas numa faixa no alto; clicar numa aba mostra o seu painel
// (AttachedControl) e dispara o Click da aba.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    #region SuperTabControl

    public class SuperTabControl : Panel, ISupportInitialize
    {
        private const int AlturaFaixa = 25;
        private readonly BaseItem raiz = new BaseItem();

        public SuperTabControl()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            raiz.SubItems.Alterada += (s, e) => Atualizar();
        }

        #region Propriedades

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SubItemsCollection Tabs
        {
            get { return raiz.SubItems; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SuperTabControlBox ControlBox { get; } = new SuperTabControlBox();

        /// <summary>
        /// ReorderTabsEnabled and TabStyle are only stored here. Tabs cannot be dragged and the
        /// strip is always drawn in the same plain style, while in DotNetBar they let the user drag
        /// tabs into a new order and choose the tab look.
        /// </summary>
        public bool ReorderTabsEnabled { get; set; }
        public Font SelectedTabFont { get; set; }
        public Font TabFont { get; set; }
        public eSuperTabStyle TabStyle { get; set; }

        private int selectedTabIndex;
        public int SelectedTabIndex
        {
            get { return selectedTabIndex; }
            set
            {
                selectedTabIndex = value;
                Atualizar();
            }
        }

        private SuperTabItem SelectedTab
        {
            get
            {
                var abas = Tabs.OfType<SuperTabItem>().ToList();
                return selectedTabIndex >= 0 && selectedTabIndex < abas.Count ? abas[selectedTabIndex] : null;
            }
        }

        #endregion

        #region Desenho e disposição

        public override Rectangle DisplayRectangle
        {
            get
            {
                var r = base.DisplayRectangle;
                r.Y += AlturaFaixa;
                r.Height = Math.Max(0, r.Height - AlturaFaixa);
                return r;
            }
        }

        private Rectangle[] RetangulosAbas(Graphics g)
        {
            var abas = Tabs.OfType<SuperTabItem>().ToList();
            var rets = new Rectangle[abas.Count];
            int x = 2;
            for (int i = 0; i < abas.Count; i++)
            {
                if (!abas[i].Visible)
                {
                    continue;
                }
                var fonte = i == selectedTabIndex ? (SelectedTabFont ?? Font) : (TabFont ?? Font);
                int w = TextRenderer.MeasureText(g, abas[i].Text, fonte).Width + 16;
                rets[i] = new Rectangle(x, 3, w, AlturaFaixa - 3);
                x += w + 1;
            }
            return rets;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(Color.FromArgb(227, 239, 255));
            g.DrawLine(SystemPens.ControlDark, 0, AlturaFaixa - 1, Width, AlturaFaixa - 1);
            var abas = Tabs.OfType<SuperTabItem>().ToList();
            var rets = RetangulosAbas(g);
            for (int i = 0; i < abas.Count; i++)
            {
                if (!abas[i].Visible)
                {
                    continue;
                }
                bool sel = i == selectedTabIndex;
                var fonte = sel ? (SelectedTabFont ?? Font) : (TabFont ?? Font);
                g.FillRectangle(sel ? Brushes.White : SystemBrushes.Control, rets[i]);
                g.DrawRectangle(SystemPens.ControlDark, rets[i].X, rets[i].Y, rets[i].Width - 1, rets[i].Height);
                TextRenderer.DrawText(g, abas[i].Text, fonte, rets[i], ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            using (var g = CreateGraphics())
            {
                var rets = RetangulosAbas(g);
                for (int i = 0; i < rets.Length; i++)
                {
                    if (rets[i].Contains(e.Location))
                    {
                        SelectedTabIndex = i;
                        var aba = SelectedTab;
                        aba?.RaiseClick();
                        break;
                    }
                }
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            Atualizar();
        }

        /// <summary>
        /// Mostra só o painel da aba selecionada.
        /// </summary>
        internal void Atualizar()
        {
            var sel = SelectedTab;
            foreach (var aba in Tabs.OfType<SuperTabItem>())
            {
                if (aba.AttachedControl != null)
                {
                    aba.AttachedControl.Visible = aba == sel;
                }
            }
            Invalidate();
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            Atualizar();
        }

        #endregion
    }

    #endregion

    #region Itens e painel

    /// <summary>
    /// Aba: texto e o painel que mostra (AttachedControl).
    /// </summary>
    public class SuperTabItem : BaseItem
    {
        private Control attachedControl;
        public Control AttachedControl
        {
            get { return attachedControl; }
            set
            {
                attachedControl = value;
                (value?.Parent as SuperTabControl)?.Atualizar();
            }
        }
    }

    /// <summary>
    /// Painel de uma aba (TabItem).
    /// </summary>
    public class SuperTabControlPanel : Panel
    {
        public SuperTabItem TabItem { get; set; }
    }

    /// <summary>
    /// Caixa de controle da faixa de abas (menu e fechar): guardada, não desenhada.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class SuperTabControlBox : BaseItem
    {
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BaseItem CloseBox { get; } = new BaseItem();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BaseItem MenuBox { get; } = new BaseItem();
    }

    #endregion
}
