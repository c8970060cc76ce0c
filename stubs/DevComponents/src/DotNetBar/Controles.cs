// Substituto do DevComponents.DotNetBar.Controls (TextBoxX, ComboBoxEx, ProgressBarX, Line,
// WarningBox, DataGridViewX, DataGridViewProgressBarXColumn): cada um deriva do controle do
// Windows Forms que lembra; a barra de progresso, a linha e a caixa de aviso se desenham.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DevComponents.DotNetBar.Controls
{
    #region TextBoxX e ComboBoxEx

    /// <summary>
    /// Caixa de texto com estilo de borda (guardado).
    /// </summary>
    public class TextBoxX : TextBox
    {
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle Border { get; } = new ElementStyle();
    }

    /// <summary>
    /// Caixa de combinação; os itens podem ser ComboItem (texto e valor).
    /// </summary>
    public class ComboBoxEx : ComboBox
    {
        /// <summary>
        /// Style is only stored in this stub and the box always paints as a plain Windows Forms
        /// ComboBox, whereas DotNetBar's ComboBoxEx changes its rendering with Style.
        /// </summary>
        public eDotNetBarStyle Style { get; set; } = eDotNetBarStyle.Office2007;
    }

    #endregion

    #region ProgressBarX

    public enum eProgressItemType
    {
        Standard, Marquee
    }

    /// <summary>
    /// Barra de progresso desenhada: trecho preenchido em degradê (ChunkColor → ChunkColor2) e o
    /// texto no meio quando TextVisible.
    /// </summary>
    public class ProgressBarX : ProgressBar
    {
        private readonly Timer animacao = new Timer();
        private int passoMarquee;

        public ProgressBarX()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
            animacao.Tick += (s, e) =>
            {
                passoMarquee = (passoMarquee + 4) % Math.Max(1, Width + Width / 4);
                Invalidate();
            };
        }

        private eProgressItemType progressType = eProgressItemType.Standard;

        /// <summary>
        /// Marquee: um trecho corre de um lado a outro, sem valor.
        /// </summary>
        public eProgressItemType ProgressType
        {
            get { return progressType; }
            set
            {
                progressType = value;
                animacao.Interval = Math.Max(10, MarqueeAnimationSpeed);
                animacao.Enabled = value == eProgressItemType.Marquee;
                Invalidate();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                animacao.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// BackgroundStyle and Style are only stored in this stub and painting never reads them,
        /// whereas DotNetBar's ProgressBarX draws its background and look from them.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();

        public Color ChunkColor { get; set; } = Color.FromArgb(76, 154, 219);
        public Color ChunkColor2 { get; set; } = Color.Empty;
        public int ChunkGradientAngle { get; set; } = 90;
        public eDotNetBarStyle Style { get; set; } = eDotNetBarStyle.Office2007;

        private bool textVisible;
        public bool TextVisible
        {
            get { return textVisible; }
            set { textVisible = value; Invalidate(); }
        }

        [Browsable(true)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; Invalidate(); }
        }

        /// <summary>
        /// O valor redesenha a barra (a base só avisa o tema nativo).
        /// </summary>
        public new int Value
        {
            get { return base.Value; }
            set { base.Value = Math.Max(Minimum, Math.Min(Maximum, value)); Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (progressType == eProgressItemType.Marquee)
            {
                e.Graphics.Clear(Color.White);
                int largura = Math.Max(8, Width / 4);
                using (var pincel = new SolidBrush(ChunkColor))
                {
                    e.Graphics.FillRectangle(pincel, passoMarquee - largura, 0, largura, Height);
                }
                return;
            }
            DesenharBarra(e.Graphics, ClientRectangle, Minimum, Maximum, Value, textVisible ? Text : null, Font,
                ChunkColor, ChunkColor2, ChunkGradientAngle);
        }

        /// <summary>
        /// Desenha uma barra de progresso no retângulo (também usado pelas células da grade).
        /// </summary>
        internal static void DesenharBarra(Graphics g, Rectangle r, int min, int max, int valor, string texto, Font fonte,
            Color cor1, Color cor2, int angulo)
        {
            if (r.Width <= 2 || r.Height <= 2)
            {
                return;
            }
            g.FillRectangle(Brushes.White, r);
            g.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
            double fracao = max > min ? (double)(valor - min) / (max - min) : 0;
            int largura = (int)((r.Width - 2) * Math.Max(0, Math.Min(1, fracao)));
            if (largura > 0)
            {
                var trecho = new Rectangle(r.X + 1, r.Y + 1, largura, r.Height - 2);
                using (var pincel = new LinearGradientBrush(new Rectangle(r.X, r.Y, r.Width, r.Height), cor1, cor2.IsEmpty ? cor1 : cor2, angulo))
                {
                    g.FillRectangle(pincel, trecho);
                }
            }
            if (!string.IsNullOrEmpty(texto))
            {
                TextRenderer.DrawText(g, texto, fonte, r, Color.Black, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
            }
        }
    }

    #endregion

    #region Line

    /// <summary>
    /// Linha divisória, horizontal ou vertical (VerticalLine), na cor ForeColor.
    /// </summary>
    public class Line : Control
    {
        public Line()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
        }

        private bool verticalLine;
        public bool VerticalLine
        {
            get { return verticalLine; }
            set { verticalLine = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (var caneta = new Pen(ForeColor))
            {
                if (verticalLine)
                {
                    e.Graphics.DrawLine(caneta, Width / 2, 0, Width / 2, Height);
                }
                else
                {
                    e.Graphics.DrawLine(caneta, 0, Height / 2, Width, Height / 2);
                }
            }
        }
    }

    #endregion

    #region WarningBox

    public enum eWarningBoxColorScheme
    {
        Red
    }

    /// <summary>
    /// Faixa de aviso: imagem, texto (com marcação simples), link de opções e botão de fechar.
    /// Clicar no link dispara OptionsClick; no X, esconde a faixa.
    /// </summary>
    public class WarningBox : Control
    {
        public event EventHandler OptionsClick;

        public WarningBox()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            BackColor = Color.FromArgb(255, 255, 225);
        }

        #region Propriedades

        public Image Image { get; set; }

        private bool closeButtonVisible = true;
        public bool CloseButtonVisible
        {
            get { return closeButtonVisible; }
            set { closeButtonVisible = value; Invalidate(); }
        }

        private bool optionsButtonVisible = true;
        public bool OptionsButtonVisible
        {
            get { return optionsButtonVisible; }
            set { optionsButtonVisible = value; Invalidate(); }
        }

        private string optionsText = "Opções...";
        public string OptionsText
        {
            get { return optionsText; }
            set { optionsText = value; Invalidate(); }
        }

        /// <summary>
        /// ColorScheme is only stored in this stub, so painting always uses the fixed pale yellow
        /// set in the constructor, whereas DotNetBar's WarningBox takes its colors from the chosen
        /// scheme.
        /// </summary>
        public eWarningBoxColorScheme ColorScheme { get; set; }

        [Browsable(true)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; Invalidate(); }
        }

        #endregion

        #region Desenho e cliques

        private Rectangle retanguloOpcoes = Rectangle.Empty;

        private Rectangle RetanguloFechar
        {
            get { return closeButtonVisible ? new Rectangle(Width - 22, (Height - 16) / 2, 16, 16) : Rectangle.Empty; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(BackColor);
            g.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
            int x = 4;
            if (Image != null)
            {
                int lado = Math.Min(Image.Height, Height - 4);
                g.DrawImage(Image, x, (Height - lado) / 2, lado, lado);
                x += lado + 4;
            }
            string texto = Marcacao.Texto(Text).Replace("\n", " ");
            var fonteTexto = Text != null && Text.StartsWith("<b>") ? new Font(Font, FontStyle.Bold) : Font;
            int larguraTexto = TextRenderer.MeasureText(g, texto, fonteTexto).Width;
            int limite = Width - (closeButtonVisible ? 26 : 4);
            TextRenderer.DrawText(g, texto, fonteTexto, new Rectangle(x, 0, Math.Max(0, limite - x), Height), ForeColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
            x += larguraTexto + 6;
            retanguloOpcoes = Rectangle.Empty;
            if (optionsButtonVisible && x < limite)
            {
                using (var fonteLink = new Font(Font, FontStyle.Underline))
                {
                    var tamanho = TextRenderer.MeasureText(g, optionsText, fonteLink);
                    retanguloOpcoes = new Rectangle(x, (Height - tamanho.Height) / 2, tamanho.Width, tamanho.Height);
                    TextRenderer.DrawText(g, optionsText, fonteLink, retanguloOpcoes, Color.Blue, TextFormatFlags.Left);
                }
            }
            if (closeButtonVisible)
            {
                var r = RetanguloFechar;
                using (var caneta = new Pen(ForeColor, 2))
                {
                    g.DrawLine(caneta, r.Left + 4, r.Top + 4, r.Right - 4, r.Bottom - 4);
                    g.DrawLine(caneta, r.Right - 4, r.Top + 4, r.Left + 4, r.Bottom - 4);
                }
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (retanguloOpcoes.Contains(e.Location))
            {
                OptionsClick?.Invoke(this, EventArgs.Empty);
            }
            else if (RetanguloFechar.Contains(e.Location))
            {
                Visible = false;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Cursor = retanguloOpcoes.Contains(e.Location) || RetanguloFechar.Contains(e.Location) ? Cursors.Hand : Cursors.Default;
        }

        #endregion
    }

    #endregion

    #region DataGridViewX

    /// <summary>
    /// Grade de dados: a DataGridView do Windows Forms.
    /// </summary>
    public class DataGridViewX : DataGridView
    {
    }

    /// <summary>
    /// Coluna de barra de progresso: o valor inteiro de cada célula (0..Maximum) vira uma barra.
    /// </summary>
    public class DataGridViewProgressBarXColumn : DataGridViewColumn
    {
        /// <summary>
        /// Disparado antes de desenhar cada célula, com Value já valendo o valor dela: quem
        /// trata pode trocar Text, o texto mostrado na barra.
        /// </summary>
        public event EventHandler<BeforeCellPaintEventArgs> BeforeCellPaint;

        /// <summary>
        /// O valor da célula sendo desenhada.
        /// </summary>
        public int Value { get; set; }

        internal void AntesDePintar(int linha, int valor)
        {
            Value = valor;
            BeforeCellPaint?.Invoke(this, new BeforeCellPaintEventArgs(linha, Index));
        }

        public DataGridViewProgressBarXColumn() : base(new DataGridViewProgressBarXCell())
        {
        }

        public Color ChunkColor { get; set; } = Color.FromArgb(76, 154, 219);
        public Color ChunkColor2 { get; set; } = Color.Empty;
        public int ChunkGradientAngle { get; set; } = 90;
        public eDotNetBarStyle Style { get; set; } = eDotNetBarStyle.Office2007;
        public string Text { get; set; }
        public bool TextVisible { get; set; }
        public int Minimum { get; set; }
        public int Maximum { get; set; } = 100;

        public override object Clone()
        {
            var c = (DataGridViewProgressBarXColumn)base.Clone();
            c.ChunkColor = ChunkColor;
            c.ChunkColor2 = ChunkColor2;
            c.ChunkGradientAngle = ChunkGradientAngle;
            c.Style = Style;
            c.Text = Text;
            c.TextVisible = TextVisible;
            c.Minimum = Minimum;
            c.Maximum = Maximum;
            return c;
        }
    }

    /// <summary>
    /// Célula da coluna de progresso: desenha a barra com o percentual.
    /// </summary>
    internal class DataGridViewProgressBarXCell : DataGridViewTextBoxCell
    {
        public override Type ValueType
        {
            get { return typeof(int); }
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState,
            object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, "", errorText, cellStyle, advancedBorderStyle,
                paintParts & ~DataGridViewPaintParts.ContentForeground);
            var coluna = OwningColumn as DataGridViewProgressBarXColumn;
            if (coluna == null)
            {
                return;
            }
            int valor = 0;
            if (value != null && value != DBNull.Value)
            {
                int.TryParse(Convert.ToString(value), out valor);
            }
            coluna.AntesDePintar(rowIndex, valor);
            var r = new Rectangle(cellBounds.X + 2, cellBounds.Y + 3, cellBounds.Width - 5, cellBounds.Height - 7);
            double pct = coluna.Maximum > coluna.Minimum ? 100.0 * (valor - coluna.Minimum) / (coluna.Maximum - coluna.Minimum) : 0;
            string texto = coluna.TextVisible ? (string.IsNullOrEmpty(coluna.Text) ? ((int)pct) + "%" : coluna.Text) : null;
            ProgressBarX.DesenharBarra(graphics, r, coluna.Minimum, coluna.Maximum, valor, texto, cellStyle.Font,
                coluna.ChunkColor, coluna.ChunkColor2, coluna.ChunkGradientAngle);
        }
    }

    /// <summary>
    /// Argumentos do desenho de uma célula de progresso.
    /// </summary>
    public class BeforeCellPaintEventArgs : EventArgs
    {
        public BeforeCellPaintEventArgs(int rowIndex, int columnIndex)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
        }

        public int RowIndex { get; }
        public int ColumnIndex { get; }
    }

    #endregion
}
