/*
 * Tests the image field: cropping a larger picture down to a fixed size, and taking a photo from
 * the webcam. The webcam tests run against the virtual camera and check how frames replace one
 * another, how a capture with no frame yet behaves, how a camera that fails to start is reported,
 * and that the camera is shut off when its window closes. The tests drive the real forms by
 * clicking their buttons, raising mouse events through reflection and pumping the message loop
 * until frames arrive.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using _ixvivex.Tauro.Components;
using _ixvivex.Tauro.Components.WebcamView;
using AForge.Video.DirectShow;
using GED.Tests.Principal;
using Xunit;

namespace GED.Tests.Componentes
{
    /// <summary>
    /// O campo de imagem (CutImage): o recorte de uma imagem maior que a área e a foto da webcam
    /// (a câmera virtual de stubs/AForge).
    /// </summary>
    public class CutImageTests
    {
        /// <summary>
        /// Calls the control's protected mouse handler (OnMouseDown, OnMouseMove or OnMouseUp)
        /// through reflection, with the left button and one click at (x, y), so no real mouse is
        /// needed.
        /// </summary>
        private static void Mouse(Control controle, string evento, int x, int y)
        {
            typeof(Control).GetMethod(evento, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(controle, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        [Fact]
        public void RecortaAParteArrastadaSemPassarDaBorda()
        {
            // Red 300x200 picture whose top-left 60x40 block is blue, exactly the size of the
            // crop, so the crop is all blue only if it lands on that corner.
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
                // Dragging far past the top-left edge must clamp the rectangle at (0, 0) rather
                // than leave the picture; checking pixels (0, 0) and (59, 39) proves it covers
                // exactly the blue block.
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
                // TakePhoto is set before the field goes on the form, and ResizedImage is set to
                // 320x240, which is the size the captured photo is expected to come back as.
                CutImage campo = new CutImage { TakePhoto = true };
                janela.Controls.Add(campo);
                janela.Show();
                campo.ResizedImage = new Size(320, 240);

                ((ToolStrip)campo.Controls.Find("tsBotoes", true)[0]).Items["btnTirarFoto"].PerformClick();
                // Single also asserts that the photo button opened exactly one camera window.
                frmVideoDevice camera = Application.OpenForms.OfType<frmVideoDevice>().Single();
                WebCamView webCam = (WebCamView)camera.Controls.Find("webCamView", true)[0];

                // Pumps messages for up to 10 seconds until the virtual camera has delivered a
                // frame; capturing earlier would find nothing to capture.
                DateTime limite = DateTime.Now.AddSeconds(10);
                while (webCam.CapturedFrame == null && DateTime.Now < limite)
                {
                    Application.DoEvents();
                }

                ((Button)webCam.Controls.Find("buttonCapturar", true)[0]).PerformClick();

                // A successful capture closes the camera window and hands the photo to the field,
                // already resized to ResizedImage.
                Assert.True(camera.IsDisposed);
                Assert.True(campo.ImageChanged);
                Assert.Equal(new Size(320, 240), campo.ImageCrop.Size);
            }
        }

        /// <summary>
        /// Tells whether an image has been disposed: reading Width on a disposed GDI+ image throws
        /// ArgumentException, and a live image never has a negative width, so the result is false.
        /// </summary>
        private static bool Descartada(Image imagem)
        {
            try
            {
                return imagem.Width < 0;
            }
            catch (ArgumentException)
            {
                return true;
            }
        }

        /// <summary>
        /// Cada quadro novo da webcam substitui o anterior: a cópia do dispositivo, o quadro
        /// capturado e a imagem exibida anteriores são descartados.
        /// </summary>
        [Fact]
        public void QuadrosSubstituidosSaoDescartados()
        {
            using (Form janela = new Form())
            {
                WebCamView webCam = new WebCamView();
                janela.Controls.Add(webCam);
                janela.Show();
                WebCamDevice dispositivo = Tela.Campo<WebCamDevice>(webCam, "webCamDevice");
                PictureBox exibida = (PictureBox)webCam.Controls.Find("pictureBoxMain", true)[0];

                Assert.True(webCam.Start());
                // Waits for the first frame to reach all three holders: the captured frame, the
                // picture box and the device's copy.
                Assert.True(Tela.Esperar(() => webCam.CapturedFrame != null && exibida.Image != null && dispositivo.Image != null, 10));
                Bitmap quadro = webCam.CapturedFrame, copia = dispositivo.Image;
                Image imagem = exibida.Image;
                // The references are kept and the test waits until all three have changed, meaning
                // a newer frame has replaced each one.
                Assert.True(Tela.Esperar(() => webCam.CapturedFrame != quadro && exibida.Image != imagem && dispositivo.Image != copia, 10));
                webCam.Stop();

                // The three replaced images are expected to end up disposed, while the current
                // captured frame stays usable.
                Assert.True(Tela.Esperar(() => Descartada(quadro) && Descartada(copia) && Descartada(imagem), 5));
                Assert.False(Descartada(webCam.CapturedFrame));
            }
        }

        /// <summary>
        /// Capturar antes do primeiro quadro não faz nada; escolher uma câmera que não liga avisa o
        /// usuário, como Start.
        /// </summary>
        [Fact]
        public void CapturarSemQuadroECameraQueNaoLigaNaoDerrubamATela()
        {
            using (Form janela = new Form())
            {
                WebCamView webCam = new WebCamView();
                janela.Controls.Add(webCam);
                janela.Show();
                bool capturou = false;
                webCam.OnCaptureFrame += (s, e) => capturou = true;

                ((Button)webCam.Controls.Find("buttonCapturar", true)[0]).PerformClick();
                // Pressing capture before any frame exists must not raise OnCaptureFrame.
                Assert.False(capturou);

                ComboBox dispositivos = (ComboBox)webCam.Controls.Find("comboBoxConnectedDevices", true)[0];
                // The second entry names a device that does not exist, so selecting it makes the
                // camera fail to start.
                dispositivos.DataSource = new List<FilterInfo> { new FilterInfo(VideoCaptureDevice.CameraVirtual), new FilterInfo("camera-desconectada") };
                // The automatic answer is registered before the selection, so the warning box is
                // closed and its function can report afterwards that it appeared.
                Func<bool> avisou = Tela.Responder(DialogResult.OK);
                dispositivos.SelectedIndex = 1;
                Assert.True(avisou());
            }
        }

        [Fact]
        public void FecharAJanelaDesligaAWebcam()
        {
            Form janela = new Form();
            WebCamView webCam = new WebCamView();
            janela.Controls.Add(webCam);
            janela.Show();
            WebCamDevice dispositivo = Tela.Campo<WebCamDevice>(webCam, "webCamDevice");
            try
            {
                Assert.True(webCam.Start());
                Assert.True(Tela.Esperar(() => webCam.CapturedFrame != null, 10));

                janela.Dispose();
                // Disposing the window must stop the device's video source.
                Assert.False(dispositivo.SourceVideo.IsRunning);
            }
            finally
            {
                // Stops the source even when an assertion fails, so a running camera cannot
                // outlive this test.
                dispositivo.SourceVideo.Stop();
            }
        }
    }
}
