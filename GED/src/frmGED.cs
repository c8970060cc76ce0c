/*
 * Defines the colors used to draw menus. MyColors overrides ProfessionalColorTable entries so
 * menus get white backgrounds and image margins, an orange gradient on selected and pressed items,
 * and gray borders and separators. The nested MyRenderer in frmPrincipal passes a MyColors
 * instance to the ToolStripProfessionalRenderer base constructor, which reads these properties
 * when painting.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using System.Data.SqlClient;
using DevComponents.DotNetBar;
using _ixvivex.GEDBusinessRules;

namespace GED
{
    public partial class frmPrincipal : Office2007Form
    {
        // https://stackoverflow.com/questions/7536367/how-to-set-background-color-for-toolstripmenuitem
        #region "MyRenderer..."
        private class MyRenderer : ToolStripProfessionalRenderer
        { public MyRenderer() : base(new MyColors()) { } }
        #endregion    
    }

    #region "class MyColors ..."
    public class MyColors : ProfessionalColorTable
    {
        /// <summary>
        /// Selected and pressed gradients share the same begin color (255, 231, 162) and end color
        /// (255, 189, 105), and the item border reuses the end color, so editing one shade means
        /// editing several overrides.
        /// </summary>
        public override Color MenuItemSelected { get { return Color.FromArgb(255, 231, 162); } }
        public override Color MenuItemSelectedGradientBegin { get { return Color.FromArgb(255, 231, 162); } }
        public override Color MenuItemSelectedGradientEnd { get { return Color.FromArgb(255, 189, 105); } }
        public override Color MenuItemPressedGradientBegin { get { return Color.FromArgb(255, 231, 162); } }
        public override Color MenuItemPressedGradientEnd { get { return Color.FromArgb(255, 189, 105); } }
        /// <summary>
        /// Begin and end are both white, so the strip shows no visible gradient.
        /// </summary>
        public override Color MenuStripGradientBegin { get { return Color.White; } }
        public override Color MenuStripGradientEnd { get { return Color.White; } }
        public override Color MenuBorder { get { return Color.FromArgb(165, 172, 181); } }
        public override Color MenuItemBorder { get { return Color.FromArgb(255, 189, 105); } }
        /// <summary>
        /// All three margin stops are white, so the image column blends into the white menu
        /// background.
        /// </summary>
        public override Color ImageMarginGradientBegin { get { return Color.White; } }
        public override Color ImageMarginGradientMiddle { get { return Color.White; } }
        public override Color ImageMarginGradientEnd { get { return Color.White; } }   
        public override Color SeparatorDark { get { return Color.FromArgb(198, 202, 206); } }        
    }
    #endregion
}
