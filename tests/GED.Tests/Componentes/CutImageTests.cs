using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using _ixvivex.Tauro.Components;
using _ixvivex.Tauro.Components.WebcamView;
using Xunit;

namespace GED.Tests.Componentes
{
    /// <summary>
    /// O campo de imagem (CutImage): o recorte de uma imagem maior que a área e a foto da webcam
    /// (a câmera virtual de stubs/AForge).
    /// </summary>
    public class CutImageTests
    {
        private static void Mouse(Control controle, string evento, int x, int y)
        {
            typeof(Control).GetMethod(evento, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(controle, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        [Fact]
        public void RecortaAParteArrastadaSemPassarDaBorda()
        {
            Bitmap imagem = new Bitmap(300, 200);
            using (Graphics g = Graphics.FromImage(imagem))
            {
                g.Clear(Color.Red);
                g.FillRectangle(Brushes.Blue, 0, 0, 60, 40);
            }

            using (frmCropImage recorte = new frmCropImage(new Size(60, 40), imagem))
            {
                recorte.Show();
                Control pb = recorte.Controls.Find("pbImagem", true)[0];

                // O retângulo começa no centro; arrastado para além do canto, para na borda.
                Mouse(pb, "OnMouseDown", 150, 100);
                Mouse(pb, "OnMouseMove", -500, -500);
                Mouse(pb, "OnMouseUp", -500, -500);
                ((Button)recorte.Controls.Find("btnRecortar", true)[0]).PerformClick();

                Assert.Equal(DialogResult.OK, recorte.DialogResult);
                Bitmap parte = (Bitmap)recorte.RetImage;
                Assert.Equal(new Size(60, 40), parte.Size);
                Assert.Equal(Color.Blue.ToArgb(), parte.GetPixel(0, 0).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), parte.GetPixel(59, 39).ToArgb());
            }
        }

        [Fact]
        public void FotoDaWebcamVaiParaOCampo()
        {
            using (Form janela = new Form())
            {
                CutImage campo = new CutImage { TakePhoto = true };
                janela.Controls.Add(campo);
                janela.Show();
                campo.ResizedImage = new Size(320, 240);

                ((ToolStrip)campo.Controls.Find("tsBotoes", true)[0]).Items["btnTirarFoto"].PerformClick();
                frmVideoDevice camera = Application.OpenForms.OfType<frmVideoDevice>().Single();
                WebCamView webCam = (WebCamView)camera.Controls.Find("webCamView", true)[0];

                DateTime limite = DateTime.Now.AddSeconds(10);
                while (webCam.CapturedFrame == null && DateTime.Now < limite)
                {
                    Application.DoEvents();
                }

                ((Button)webCam.Controls.Find("buttonCapturar", true)[0]).PerformClick();

                Assert.True(camera.IsDisposed);
                Assert.True(campo.ImageChanged);
                Assert.Equal(new Size(320, 240), campo.ImageCrop.Size);
            }
        }
    }
}
