// Substituto do DevComponents.DotNetBar (PanelEx, LabelX, ButtonX, Office2007Form): painel com
// fundo em degradê e borda, rótulo com alinhamento e marcação simples, botão com cor de texto e
// formulário comum. Cada um deriva do controle do Windows Forms que lembra e se desenha.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    #region Marcação

    /// <summary>
    /// A marcação de texto do DotNetBar (&lt;b&gt;, &lt;i&gt;, &lt;br/&gt;...): aqui vira texto simples.
    /// </summary>
    internal static class Marcacao
    {
        public static string Texto(string texto)
        {
            if (string.IsNullOrEmpty(texto))
            {
                return "";
            }
            string t = Regex.Replace(texto, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
            return Regex.Replace(t, "<[^>]+>", "");
        }

        /// <summary>
        /// Desenha o fundo e a borda de um ItemStyle no retângulo.
        /// </summary>
        public static void DesenharEstilo(Graphics g, Rectangle r, ItemStyle estilo, Color fundo)
        {
            if (r.Width <= 0 || r.Height <= 0)
            {
                return;
            }
            Color c1 = estilo.BackColor1.Resolver(fundo);
            Color c2 = estilo.BackColor2.Resolver(c1);
            using (var pincel = new LinearGradientBrush(r, c1, c2, estilo.GradientAngle))
            {
                g.FillRectangle(pincel, r);
            }
            if (estilo.Border != eBorderType.None)
            {
                using (var caneta = new Pen(estilo.BorderColor.Resolver(SystemColors.ControlDark)))
                {
                    caneta.DashStyle = estilo.BorderDashStyle;
                    int dir = r.Right - 1, baixo = r.Bottom - 1;
                    if ((estilo.BorderSide & eBorderSide.Top) != 0) g.DrawLine(caneta, r.Left, r.Top, dir, r.Top);
                    if ((estilo.BorderSide & eBorderSide.Bottom) != 0) g.DrawLine(caneta, r.Left, baixo, dir, baixo);
                    if ((estilo.BorderSide & eBorderSide.Left) != 0) g.DrawLine(caneta, r.Left, r.Top, r.Left, baixo);
                    if ((estilo.BorderSide & eBorderSide.Right) != 0) g.DrawLine(caneta, dir, r.Top, dir, baixo);
                }
            }
        }
    }

    #endregion

    #region PanelEx

    /// <summary>
    /// Painel com estilo (fundo em degradê, borda, texto alinhado).
    /// </summary>
    public class PanelEx : Panel
    {
        public PanelEx()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ItemStyle Style { get; } = new ItemStyle();

        public Color CanvasColor { get; set; } = SystemColors.Control;

        /// <summary>
        /// ColorSchemeStyle and CanvasColor are only stored, and painting uses just Style and
        /// BackColor, while DotNetBar's PanelEx takes its colour scheme from them.
        /// </summary>
        public eDotNetBarStyle ColorSchemeStyle { get; set; } = eDotNetBarStyle.Office2007;

        [Browsable(true)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; Invalidate(); }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            Marcacao.DesenharEstilo(e.Graphics, ClientRectangle, Style, BackColor);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            string texto = Marcacao.Texto(Text);
            if (texto.Length > 0)
            {
                var r = ClientRectangle;
                r.X += Style.MarginLeft;
                r.Width -= Style.MarginLeft;
                using (var formato = new StringFormat { Alignment = Style.Alignment, LineAlignment = StringAlignment.Center })
                using (var pincel = new SolidBrush(Style.ForeColor.Resolver(ForeColor)))
                {
                    e.Graphics.DrawString(texto, Font, pincel, r, formato);
                }
            }
        }
    }

    #endregion

    #region LabelX

    /// <summary>
    /// Rótulo com alinhamento horizontal (TextAlignment) e marcação simples no texto.
    /// </summary>
    public class LabelX : Label
    {
        public LabelX()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        }

        /// <summary>
        /// Only the TextColor of BackgroundStyle is read when painting. Its background and border
        /// settings are ignored, while DotNetBar's LabelX paints them behind the text.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();

        private StringAlignment textAlignment = StringAlignment.Near;
        public StringAlignment TextAlignment
        {
            get { return textAlignment; }
            set { textAlignment = value; Invalidate(); }
        }

        private StringAlignment textLineAlignment = StringAlignment.Center;
        public StringAlignment TextLineAlignment
        {
            get { return textLineAlignment; }
            set { textLineAlignment = value; Invalidate(); }
        }

        public bool WordWrap { get; set; }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var cor = BackgroundStyle.TextColor.IsEmpty ? ForeColor : BackgroundStyle.TextColor;
            using (var formato = new StringFormat { Alignment = textAlignment, LineAlignment = textLineAlignment })
            using (var pincel = new SolidBrush(Enabled ? cor : SystemColors.GrayText))
            {
                if (!WordWrap)
                {
                    formato.FormatFlags |= StringFormatFlags.NoWrap;
                }
                formato.Trimming = StringTrimming.EllipsisCharacter;
                var r = new Rectangle(Padding.Left, Padding.Top, Width - Padding.Horizontal, Height - Padding.Vertical);
                int x = r.X;
                if (Image != null)
                {
                    e.Graphics.DrawImage(Image, x, r.Y + (r.Height - Image.Height) / 2, Image.Width, Image.Height);
                    r.X += Image.Width + 2;
                    r.Width -= Image.Width + 2;
                }
                e.Graphics.DrawString(Marcacao.Texto(Text), Font, pincel, r, formato);
            }
        }
    }

    #endregion

    #region ButtonX

    public enum eButtonTextAlignment
    {
        Left, Center, Right
    }

    /// <summary>
    /// Botão com tabela de cores (guardada), cor do texto, alinhamento, símbolo e estado marcado:
    /// marcado, ganha fundo realçado; com símbolo, um sinal de visto à esquerda do texto.
    /// </summary>
    public class ButtonX : Button
    {
        /// <summary>
        /// ColorTable and Style are only stored, and the button keeps the standard Windows Forms
        /// look with only the checked frame and symbol drawn on top, while DotNetBar picks the
        /// button's colours from them.
        /// </summary>
        public eButtonColor ColorTable { get; set; } = eButtonColor.Office2007WithBackground;

        public eDotNetBarStyle Style { get; set; } = eDotNetBarStyle.Office2007;

        public Color TextColor
        {
            get { return ForeColor; }
            set { ForeColor = value; }
        }

        public eButtonTextAlignment TextAlignment
        {
            get { return TextAlign == ContentAlignment.MiddleLeft ? eButtonTextAlignment.Left : TextAlign == ContentAlignment.MiddleRight ? eButtonTextAlignment.Right : eButtonTextAlignment.Center; }
            set { TextAlign = value == eButtonTextAlignment.Left ? ContentAlignment.MiddleLeft : value == eButtonTextAlignment.Right ? ContentAlignment.MiddleRight : ContentAlignment.MiddleCenter; }
        }

        private bool isChecked;
        public bool Checked
        {
            get { return isChecked; }
            set { isChecked = value; Invalidate(); }
        }

        /// <summary>
        /// SymbolSize is ignored because the check mark and box are drawn at a fixed size near 10
        /// pixels, while DotNetBar sizes the symbol glyph from this value.
        /// </summary>
        public float SymbolSize { get; set; }

        /// <summary>
        /// Clicar alterna o estado marcado.
        /// </summary>
        public bool AutoCheckOnClick { get; set; }

        public bool FocusCuesEnabled
        {
            get { return ShowFocusCues; }
            set { focusCues = value; }
        }

        private bool focusCues = true;
        protected override bool ShowFocusCues
        {
            get { return focusCues && base.ShowFocusCues; }
        }

        private string symbol = "";
        public string Symbol
        {
            get { return symbol; }
            set
            {
                symbol = value ?? "";
                Padding = new Padding(symbol.Length > 0 ? 18 : 0, 0, 0, 0);
                Invalidate();
            }
        }

        public ButtonX()
        {
            TextImageRelation = TextImageRelation.ImageBeforeText;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (isChecked)
            {
                using (var caneta = new Pen(Color.FromArgb(255, 189, 105), 2))
                {
                    e.Graphics.DrawRectangle(caneta, 2, 2, Width - 5, Height - 5);
                }
            }
            if (symbol.Length > 0)
            {
                // Os símbolos do DotNetBar vêm de uma fonte de ícones: aqui o visto (\uF00C) é
                // desenhado como visto e qualquer outro como uma caixa vazia.
                int y = Height / 2;
                if (symbol == "\uF00C")
                {
                    using (var caneta = new Pen(Color.ForestGreen, 2))
                    {
                        e.Graphics.DrawLines(caneta, new[] { new Point(6, y), new Point(9, y + 4), new Point(15, y - 4) });
                    }
                }
                else
                {
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, 6, y - 5, 10, 10);
                }
            }
        }

        protected override void OnClick(EventArgs e)
        {
            if (AutoCheckOnClick)
            {
                Checked = !Checked;
            }
            base.OnClick(e);
        }
    }

    #endregion

    #region Office2007Form

    /// <summary>
    /// Formulário no estilo Office 2007: aqui um formulário comum.
    /// </summary>
    public class Office2007Form : Form
    {
    }

    #endregion
}
