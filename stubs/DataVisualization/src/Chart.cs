// Substituto do System.Windows.Forms.DataVisualization.Charting (Chart, Series, DataPointCollection):
// o Mono traz essa biblioteca sem implementação. Desenha as séries como colunas lado a lado por
// valor de X, na ordem dos pontos, com a legenda das séries e, se pedido, o valor sobre a coluna.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    #region Chart

    public class Chart : Control
    {
        private static readonly Color[] cores = { Color.SteelBlue, Color.DarkOrange, Color.SeaGreen, Color.IndianRed };

        public Chart()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            BackColor = Color.White;
            Series = new SeriesCollection(this);
        }

        public SeriesCollection Series { get; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            List<string> rotulos = Series.SelectMany(s => s.Points.Select(p => p.Key)).Distinct().ToList();
            double maximo = Math.Max(1, Series.SelectMany(s => s.Points.Select(p => p.Value)).DefaultIfEmpty(0).Max());
            Rectangle area = new Rectangle(30, 24, Math.Max(1, Width - 40), Math.Max(1, Height - 50));
            g.DrawLine(Pens.Gray, area.Left, area.Bottom, area.Right, area.Bottom);

            float largura = rotulos.Count == 0 ? 0 : (float)area.Width / rotulos.Count;
            for (int i = 0; i < rotulos.Count; i++)
            {
                float x = area.Left + i * largura;
                g.DrawString(rotulos[i], Font, Brushes.Black, new RectangleF(x, area.Bottom + 2, largura, Font.Height), new StringFormat { Alignment = StringAlignment.Center });

                for (int s = 0; s < Series.Count; s++)
                {
                    KeyValuePair<string, double> ponto = Series[s].Points.FirstOrDefault(p => p.Key == rotulos[i]);
                    float h = (float)(ponto.Value / maximo * area.Height);
                    RectangleF coluna = new RectangleF(x + largura * (0.15f + 0.7f * s / Series.Count), area.Bottom - h, largura * 0.7f / Series.Count, h);
                    using (Brush pincel = new SolidBrush(cores[s % cores.Length]))
                    {
                        g.FillRectangle(pincel, coluna);
                    }
                    if (Series[s].IsValueShownAsLabel && ponto.Key != null)
                    {
                        g.DrawString(ponto.Value.ToString(CultureInfo.CurrentCulture), Font, Brushes.Black, coluna.X, coluna.Y - Font.Height);
                    }
                }
            }

            int xLegenda = area.Left;
            // This stub gives every series a legend entry, even when IsVisibleInLegend is false.
            // The charting library leaves such a series out of the legend.
            for (int s = 0; s < Series.Count; s++)
            {
                using (Brush pincel = new SolidBrush(cores[s % cores.Length]))
                {
                    g.FillRectangle(pincel, xLegenda, 6, 10, 10);
                }
                string texto = Series[s].LegendText ?? Series[s].Name;
                g.DrawString(texto, Font, Brushes.Black, xLegenda + 12, 4);
                xLegenda += 24 + (int)g.MeasureString(texto, Font).Width;
            }
        }
    }

    #endregion

    #region Séries e pontos

    public class SeriesCollection : Collection<Series>
    {
        private readonly Chart chart;

        internal SeriesCollection(Chart chart)
        {
            this.chart = chart;
        }

        protected override void InsertItem(int index, Series item)
        {
            base.InsertItem(index, item);
            item.Points.Alterada += (s, e) => chart.Invalidate();
        }
    }

    public class Series
    {
        public Series(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        public DataPointCollection Points { get; } = new DataPointCollection();
        /// <summary>
        /// This stub stores IsXValueIndexed but never reads it. Columns are always grouped by the
        /// text of their X value, whereas the library places points by their index when this is
        /// true.
        /// </summary>
        public bool IsXValueIndexed { get; set; }
        public bool IsVisibleInLegend { get; set; } = true;
        public string LegendText { get; set; }
        public bool IsValueShownAsLabel { get; set; }
    }

    /// <summary>
    /// Pontos da série: o texto do X e o valor.
    /// </summary>
    public class DataPointCollection : List<KeyValuePair<string, double>>
    {
        internal event EventHandler Alterada;

        public new void Clear()
        {
            base.Clear();
            Alterada?.Invoke(this, EventArgs.Empty);
        }

        public int AddXY(object xValue, params object[] yValue)
        {
            // This stub keeps only the first Y value and drops the rest of yValue. The library's
            // AddXY sets all the Y values it is given.
            Add(new KeyValuePair<string, double>(Convert.ToString(xValue), Convert.ToDouble(yValue[0])));
            Alterada?.Invoke(this, EventArgs.Empty);
            return Count - 1;
        }
    }

    #endregion
}
