// Substituto do DevComponents.DotNetBar (MicroChart): gráfico pequeno que desenha os seus pontos
// (DataPoints) como barras horizontais, uma por ponto, na escala DataMinValue..DataMaxValue, com as
// cores de HundredPctChartStyle.BarColors.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    #region Estilo

    /// <summary>
    /// Estilo do gráfico de 100%: as cores das barras, na ordem dos pontos.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class HundredPctMicroChartStyle
    {
        public List<Color> BarColors { get; } = new List<Color>
        {
            Color.FromArgb(76, 154, 219), Color.FromArgb(241, 142, 56), Color.FromArgb(120, 190, 80),
            Color.FromArgb(200, 80, 80), Color.FromArgb(150, 110, 190)
        };
    }

    #endregion

    #region MicroChart

    /// <summary>
    /// This stub draws every data point as its own horizontal bar and offers no other chart type,
    /// whereas DotNetBar's MicroChart draws according to its chart type.
    /// </summary>
    public class MicroChart : Control
    {
        public MicroChart()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public HundredPctMicroChartStyle HundredPctChartStyle { get; } = new HundredPctMicroChartStyle();

        private List<double> dataPoints = new List<double>();
        public List<double> DataPoints
        {
            get { return dataPoints; }
            set { dataPoints = value ?? new List<double>(); Invalidate(); }
        }

        private double dataMaxValue = double.NaN;
        public double DataMaxValue
        {
            get { return dataMaxValue; }
            set { dataMaxValue = value; Invalidate(); }
        }

        private double dataMinValue = double.NaN;
        public double DataMinValue
        {
            get { return dataMinValue; }
            set { dataMinValue = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(BackColor);
            int n = dataPoints.Count;
            if (n == 0)
            {
                return;
            }
            double min = double.IsNaN(dataMinValue) ? 0 : dataMinValue;
            double max = double.IsNaN(dataMaxValue) ? Math.Max(min, MaiorPonto()) : dataMaxValue;
            double faixa = max - min;
            float altura = (float)ClientSize.Height / n;
            for (int i = 0; i < n; i++)
            {
                double fracao = faixa > 0 ? Math.Max(0, Math.Min(1, (dataPoints[i] - min) / faixa)) : 0;
                var cores = HundredPctChartStyle.BarColors;
                using (var pincel = new SolidBrush(cores[i % cores.Count]))
                {
                    float largura = (float)(fracao * (ClientSize.Width - 1));
                    e.Graphics.FillRectangle(pincel, 0, i * altura + 1, Math.Max(1, largura), Math.Max(1, altura - 2));
                }
            }
        }

        private double MaiorPonto()
        {
            double m = 0;
            foreach (var p in dataPoints)
            {
                m = Math.Max(m, p);
            }
            return m;
        }
    }

    #endregion
}
