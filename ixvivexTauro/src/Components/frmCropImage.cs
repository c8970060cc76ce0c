/*
 * Shows a copy of the given image at actual pixel size inside a scrolling panel. The user drags a
 * fixed-size selection rectangle over it. Mouse down inside the rectangle records the pointer's
 * offset from its corner, mouse move shifts the rectangle within the image bounds and repaints,
 * and mouse up ends the drag. The paint handler draws the shade and outline from the same selecao
 * field. Recortar stores imagem.Crop(selecao) in RetImage and closes with OK.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using _ixvivex.Tauro.Utils;

namespace _ixvivex.Tauro.Components
{
    /// <summary>
    /// Mostra a imagem com um retângulo de corte do tamanho pedido, que o usuário arrasta até a
    /// parte desejada; Recortar devolve essa parte em RetImage.
    /// </summary>
    public class frmCropImage : Form
    {
        #region Atributos

        private readonly Bitmap imagem;
        private Rectangle selecao;
        private Size? deslocamento;

        private Panel pnImagem;
        private PictureBox pbImagem;
        private Button btnRecortar;
        private Button btnCancelar;

        #endregion

        /// <summary>
        /// A parte recortada, depois de Recortar.
        /// </summary>
        public Image RetImage { get; private set; }

        public frmCropImage(Size areaCropImage, Image image)
        {
            InitializeComponent();

            // The form displays and crops its own Bitmap built from the argument, not the caller's
            // Image object.
            imagem = new Bitmap(image);
            pbImagem.Image = imagem;
            // SizeMode is Normal and the box is sized to the bitmap, so mouse coordinates on
            // pbImagem are bitmap pixel coordinates. The drag, paint and crop code all rely on
            // this.
            pbImagem.Size = imagem.Size;

            // O retângulo começa no centro da imagem e não passa das suas bordas.
            Size tamanho = new Size(Math.Min(areaCropImage.Width, imagem.Width), Math.Min(areaCropImage.Height, imagem.Height));
            // For example, a 300x200 image with a 400x100 area gives a 300x100 rectangle at (0,
            // 50).
            selecao = new Rectangle(new Point((imagem.Width - tamanho.Width) / 2, (imagem.Height - tamanho.Height) / 2), tamanho);
        }

        #region Eventos

        private void pbImagem_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && selecao.Contains(e.Location))
            {
                // Distância do ponteiro ao canto do retângulo, mantida durante o arraste.
                deslocamento = new Size(e.X - selecao.X, e.Y - selecao.Y);
            }
        }

        private void pbImagem_MouseMove(object sender, MouseEventArgs e)
        {
            pbImagem.Cursor = selecao.Contains(e.Location) ? Cursors.SizeAll : Cursors.Default;

            if (deslocamento.HasValue)
            {
                // Clamps the top-left corner so the rectangle stays inside the image. For example,
                // with image width 300, selection width 100 and offset 20, a pointer at X 290
                // gives min(200, 270) = 200.
                int x = Math.Max(0, Math.Min(imagem.Width - selecao.Width, e.X - deslocamento.Value.Width));
                int y = Math.Max(0, Math.Min(imagem.Height - selecao.Height, e.Y - deslocamento.Value.Height));
                selecao.Location = new Point(x, y);
                pbImagem.Invalidate();
            }
        }

        private void pbImagem_MouseUp(object sender, MouseEventArgs e)
        {
            // Clearing the offset ends the drag, so later moves only update the cursor.
            deslocamento = null;
        }

        /// <summary>
        /// Escurece o que fica fora do retângulo de corte e desenha o seu contorno.
        /// </summary>
        private void pbImagem_Paint(object sender, PaintEventArgs e)
        {
            using (Region fora = new Region(new Rectangle(Point.Empty, imagem.Size)))
            using (Brush sombra = new SolidBrush(Color.FromArgb(120, Color.Black)))
            using (Pen contorno = new Pen(Color.White) { DashStyle = DashStyle.Dash })
            {
                fora.Exclude(selecao);
                // Black at alpha 120 over the region outside the selection darkens it while the
                // image stays visible.
                e.Graphics.FillRegion(sombra, fora);
                // Subtracting one from width and height keeps the outline's right and bottom edges
                // inside the selection.
                e.Graphics.DrawRectangle(contorno, selecao.X, selecao.Y, selecao.Width - 1, selecao.Height - 1);
            }
        }

        private void btnRecortar_Click(object sender, EventArgs e)
        {
            RetImage = imagem.Crop(selecao);
            DialogResult = DialogResult.OK;
        }

        #endregion

        private void InitializeComponent()
        {
            pnImagem = new Panel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = Color.DimGray };
            pbImagem = new PictureBox { Name = "pbImagem", Location = Point.Empty, SizeMode = PictureBoxSizeMode.Normal };
            btnRecortar = new Button { Name = "btnRecortar", Text = "Recortar", Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Size = new Size(85, 25) };
            btnCancelar = new Button { Text = "Cancelar", Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Size = new Size(85, 25), DialogResult = DialogResult.Cancel };
            Panel pnBotoes = new Panel { Dock = DockStyle.Bottom, Height = 35 };

            pbImagem.MouseDown += pbImagem_MouseDown;
            pbImagem.MouseMove += pbImagem_MouseMove;
            pbImagem.MouseUp += pbImagem_MouseUp;
            pbImagem.Paint += pbImagem_Paint;
            btnRecortar.Click += btnRecortar_Click;

            pnImagem.Controls.Add(pbImagem);
            btnRecortar.Location = new Point(pnBotoes.Width - 180, 5);
            btnCancelar.Location = new Point(pnBotoes.Width - 90, 5);
            pnBotoes.Controls.AddRange(new Control[] { btnRecortar, btnCancelar });

            Controls.Add(pnImagem);
            Controls.Add(pnBotoes);
            AcceptButton = btnRecortar;
            CancelButton = btnCancelar;
            ClientSize = new Size(640, 480);
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Recortar Imagem";
        }
    }
}
