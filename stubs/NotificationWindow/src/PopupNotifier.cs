// Substituto do NotificationWindow (PopupNotifier): janela pequena sem bordas no canto inferior
// direito da tela, com cabeçalho, imagem, título, texto e botão de fechar; some sozinha depois de
// Delay milissegundos. Clicar no corpo dispara Click; fechar (botão ou tempo) dispara Close.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace NotificationWindow
{
    #region PopupNotifier

    public class PopupNotifier : Component
    {
        private JanelaPopup janela;

        public event EventHandler Click;
        public event EventHandler Close;

        #region Propriedades

        public string TitleText { get; set; } = "";
        public string ContentText { get; set; } = "";
        public Image Image { get; set; }
        public Size Size { get; set; } = new Size(400, 100);
        public int Delay { get; set; } = 3000;
        public bool ShowCloseButton { get; set; } = true;
        /// <summary>
        /// ShowOptionsButton, ShowGrip and Scroll are only stored, and nothing in this stub reads
        /// them. The library draws an options button and a grip, and uses Scroll to choose how the
        /// window appears.
        /// </summary>
        public bool ShowOptionsButton { get; set; }
        public bool ShowGrip { get; set; } = true;
        public bool Scroll { get; set; }
        public Padding TitlePadding { get; set; } = Padding.Empty;
        public Padding ContentPadding { get; set; } = Padding.Empty;
        public Padding ImagePadding { get; set; } = Padding.Empty;
        public Color BodyColor { get; set; } = SystemColors.Control;
        public Color BorderColor { get; set; } = SystemColors.WindowFrame;
        public Color ButtonBorderColor { get; set; } = SystemColors.WindowFrame;
        public Color ContentColor { get; set; } = SystemColors.ControlText;
        public Color HeaderColor { get; set; } = SystemColors.ControlDark;
        public Color TitleColor { get; set; } = SystemColors.ControlText;
        public Font ContentFont { get; set; } = SystemFonts.DefaultFont;
        public Font TitleFont { get; set; } = SystemFonts.DefaultFont;
        public int GradientPower { get; set; } = 50;
        public int HeaderHeight { get; set; } = 9;

        #endregion

        #region Mostrar e esconder

        /// <summary>
        /// Mostra a janela no canto inferior direito da área de trabalho.
        /// </summary>
        public void Popup()
        {
            Hide();
            janela = new JanelaPopup(this);
            var area = Screen.PrimaryScreen.WorkingArea;
            janela.Location = new Point(area.Right - Size.Width - 8, area.Bottom - Size.Height - 8);
            // The window appears at once, with no animation in or out, whereas the library
            // animates it over AnimationDuration, a property this stub does not have.
            janela.Show();
        }

        /// <summary>
        /// Fecha a janela, se aberta (sem disparar Close).
        /// </summary>
        public void Hide()
        {
            if (janela != null)
            {
                var j = janela;
                janela = null;
                j.Fechar();
            }
        }

        internal void Clicado()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }

        internal void Fechado(JanelaPopup j)
        {
            if (janela == j)
            {
                janela = null;
                j.Fechar();
                Close?.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion
    }

    #endregion

    #region JanelaPopup

    /// <summary>
    /// A janela desenhada do PopupNotifier.
    /// </summary>
    internal class JanelaPopup : Form
    {
        private readonly PopupNotifier dono;
        private readonly Timer tempo = new Timer();

        public JanelaPopup(PopupNotifier dono)
        {
            this.dono = dono;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            TopMost = true;
            Size = dono.Size;
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            if (dono.Delay > 0)
            {
                tempo.Interval = dono.Delay;
                tempo.Tick += (s, e) => dono.Fechado(this);
                tempo.Start();
            }
        }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        private Rectangle RetanguloFechar
        {
            get { return dono.ShowCloseButton ? new Rectangle(Width - 20, dono.HeaderHeight + 4, 14, 14) : Rectangle.Empty; }
        }

        internal void Fechar()
        {
            tempo.Stop();
            tempo.Dispose();
            Close();
            Dispose();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            var r = ClientRectangle;
            using (var fundo = new LinearGradientBrush(r, dono.BodyColor, ControlPaint.Light(dono.BodyColor, Math.Min(1f, dono.GradientPower / 300f)), 90f))
            {
                g.FillRectangle(fundo, r);
            }
            using (var cabecalho = new SolidBrush(dono.HeaderColor))
            {
                g.FillRectangle(cabecalho, 0, 0, Width, dono.HeaderHeight);
            }
            using (var borda = new Pen(dono.BorderColor))
            {
                g.DrawRectangle(borda, 0, 0, Width - 1, Height - 1);
            }
            int x = 8 + dono.ImagePadding.Left, y = dono.HeaderHeight + 6;
            if (dono.Image != null)
            {
                g.DrawImage(dono.Image, x, y + dono.ImagePadding.Top, dono.Image.Width, dono.Image.Height);
                x += dono.Image.Width + dono.ImagePadding.Right + 8;
            }
            int larguraTexto = Width - x - 24;
            var tamanhoTitulo = TextRenderer.MeasureText(dono.TitleText, dono.TitleFont);
            TextRenderer.DrawText(g, dono.TitleText, dono.TitleFont, new Rectangle(x + dono.TitlePadding.Left, y + dono.TitlePadding.Top, larguraTexto, tamanhoTitulo.Height),
                dono.TitleColor, TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
            int yConteudo = y + tamanhoTitulo.Height + dono.ContentPadding.Top;
            TextRenderer.DrawText(g, dono.ContentText, dono.ContentFont, new Rectangle(x + dono.ContentPadding.Left, yConteudo, larguraTexto, Height - yConteudo - 4),
                dono.ContentColor, TextFormatFlags.Left | TextFormatFlags.WordBreak | TextFormatFlags.EndEllipsis);
            if (dono.ShowCloseButton)
            {
                var rf = RetanguloFechar;
                using (var caneta = new Pen(dono.ButtonBorderColor, 2))
                {
                    g.DrawLine(caneta, rf.Left + 3, rf.Top + 3, rf.Right - 3, rf.Bottom - 3);
                    g.DrawLine(caneta, rf.Right - 3, rf.Top + 3, rf.Left + 3, rf.Bottom - 3);
                }
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (RetanguloFechar.Contains(e.Location))
            {
                dono.Fechado(this);
            }
            else
            {
                dono.Clicado();
            }
        }
    }

    #endregion
}
