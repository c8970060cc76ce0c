// Substituto do DevComponents.DotNetBar (estilos): enumerações e objetos de estilo que o código
// atribui (eDotNetBarStyle, eColorSchemePart, eBorderType, ElementStyle, ItemStyle, ColorEx...).
// Só guardam os valores; os controles usam as cores e bordas que fazem sentido para desenhar.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DevComponents.DotNetBar
{
    #region Enumerações

    public enum eDotNetBarStyle
    {
        OfficeXP, Office2000, Office2007, StyleManagerControlled, Metro
    }

    public enum eColorSchemePart
    {
        None, PanelBackground, PanelBackground2, PanelBorder, PanelText, BarDockedBorder
    }

    public enum eBorderType
    {
        None, SingleLine, RaisedInner
    }

    public enum eBorderSide
    {
        Left = 1, Right = 2, Top = 4, Bottom = 8, All = 15
    }

    public enum eCornerType
    {
        Square, Rounded, Rectangular
    }

    public enum eStyleBorderType
    {
        Solid
    }

    public enum eButtonStyle
    {
        ImageAndText
    }

    public enum ePopupAnimation
    {
        SystemDefault
    }

    public enum eButtonColor
    {
        Flat, Office2007WithBackground, OrangeWithBackground
    }

    public enum eSuperTabStyle
    {
        VisualStudio2008Document
    }

    #endregion

    #region ColorEx

    /// <summary>
    /// Cor de estilo: uma cor explícita ou uma parte do esquema de cores.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ColorEx
    {
        public Color Color { get; set; } = Color.Empty;
        public eColorSchemePart ColorSchemePart { get; set; } = eColorSchemePart.None;

        /// <summary>
        /// A cor para desenhar: a explícita ou a do esquema (cores de painel do Office 2007).
        /// </summary>
        public Color Resolver(Color padrao)
        {
            if (!Color.IsEmpty)
            {
                return Color;
            }
            switch (ColorSchemePart)
            {
                case eColorSchemePart.PanelBackground: return Color.FromArgb(227, 239, 255);
                case eColorSchemePart.PanelBackground2: return Color.FromArgb(175, 210, 255);
                case eColorSchemePart.PanelBorder: return Color.FromArgb(101, 147, 207);
                case eColorSchemePart.BarDockedBorder: return Color.FromArgb(101, 147, 207);
                case eColorSchemePart.PanelText: return Color.FromArgb(21, 66, 139);
                default: return padrao;
            }
        }
    }

    #endregion

    #region ItemStyle

    /// <summary>
    /// Estilo de painel (PanelEx.Style): fundo em degradê, borda e texto.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ItemStyle
    {
        public StringAlignment Alignment { get; set; } = StringAlignment.Near;
        public ColorEx BackColor1 { get; } = new ColorEx();
        public ColorEx BackColor2 { get; } = new ColorEx();
        public ColorEx BorderColor { get; } = new ColorEx();
        public ColorEx ForeColor { get; } = new ColorEx();
        public eBorderType Border { get; set; } = eBorderType.None;
        public eBorderSide BorderSide { get; set; } = eBorderSide.All;
        public DashStyle BorderDashStyle { get; set; } = DashStyle.Solid;
        public int GradientAngle { get; set; }
        public int MarginLeft { get; set; }
        public int CornerDiameter { get; set; }
        public eCornerType CornerType { get; set; } = eCornerType.Square;
    }

    #endregion

    #region ElementStyle

    /// <summary>
    /// Estilo de elemento (BackgroundStyle de rótulos e árvores, NodeStyle da AdvTree).
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ElementStyle : Component
    {
        public string Class { get; set; } = "";
        public string Name { get; set; } = "";
        public eCornerType CornerType { get; set; } = eCornerType.Square;
        public Color TextColor { get; set; } = Color.Empty;
        public Color BackColor { get; set; } = Color.Empty;
        public eStyleBorderType BorderTop { get; set; }
        public eStyleBorderType BorderBottom { get; set; }
        public eStyleBorderType BorderLeft { get; set; }
        public eStyleBorderType BorderRight { get; set; }
    }

    /// <summary>
    /// Lista de estilos de um controle (AdvTree.Styles).
    /// </summary>
    public class ElementStyleCollection : List<ElementStyle>
    {
    }

    #endregion
}
