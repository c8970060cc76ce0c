using System;
using System.Drawing;
using System.Windows.Forms;
using _ixvivex.Tauro.Components.WebcamView;

namespace _ixvivex.Tauro.Components
{
    /// <summary>
    /// Janela da webcam (WebCamView) para tirar uma foto: o quadro capturado, recortado na área
    /// central, chega em OnCaptureFrame com esta janela como sender.
    /// </summary>
    public class frmVideoDevice : Form
    {
        private WebCamView webCamView;

        public delegate void OnCaptureFrameEventHandler(object sender, WebCamEventArgs e);

        public event OnCaptureFrameEventHandler OnCaptureFrame;

        /// <param name="resizedImage">Tamanho final da foto; a área de corte tem as suas proporções.</param>
        public frmVideoDevice(Size resizedImage)
        {
            webCamView = new WebCamView { Name = "webCamView", Dock = DockStyle.Fill };
            ClientSize = webCamView.Size;
            Controls.Add(webCamView);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Tirar Foto";

            // A área de corte cabe na imagem exibida, reduzida se preciso.
            float escala = Math.Min(1f, Math.Min((float)webCamView.ImageSize.Width / resizedImage.Width, (float)webCamView.ImageSize.Height / resizedImage.Height));
            webCamView.CropSize = new Size((int)(resizedImage.Width * escala), (int)(resizedImage.Height * escala));

            webCamView.OnCaptureFrame += (sender, e) => OnCaptureFrame?.Invoke(this, e);
            FormClosing += (sender, e) => webCamView.Stop();
        }

        /// <summary>
        /// Abre a janela e liga a webcam; sem dispositivo, avisa e fecha.
        /// </summary>
        public void Start()
        {
            Show();

            try
            {
                if (!webCamView.Start())
                {
                    Close();
                }
            }
            catch (Exception ex)
            {
                Close();
                Funcoes.TratarExcecao(ex);
            }
        }
    }
}
