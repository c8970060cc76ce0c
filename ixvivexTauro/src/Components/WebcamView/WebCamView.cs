using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using System.Windows.Forms;
using System.ComponentModel;
using AForge.Video.DirectShow;
using DevComponents.DotNetBar;
using AForge.Video;

using _ixvivex.Tauro.Utils;
using _ixvivex.Tauro.Components.WebcamView.Exceptions;

namespace _ixvivex.Tauro.Components.WebcamView
{
    /// <summary>
    /// Componente que renderiza um objeto do tipo WebCamDevice
    /// </summary>
    public partial class WebCamView : UserControl
    {
        private Size cropSize;

        /// <summary>
        /// Imagem que foi capturada na WebCam.
        /// </summary>
        public Bitmap CapturedFrame { get; private set; }

        /// <summary>
        /// Objeto que representa um dispositivo WebCam conectado na máquina.
        /// </summary>
        private WebCamDevice webCamDevice;

        /// <summary>
        /// Retângulo que representa a projeção da imagem, sobreposta à imagem original, que será recortada.
        /// </summary>
        private Rectangle Rectangle;

        /// <summary>
        /// Tamanho disponível para exibição da imagem no PictureBox.
        /// </summary>
        [Category("alriRia Properties"), Description("Tamanho da área de exibição da imagem.")]
        public Size ImageSize { get { return imageSize; } set { imageSize = value; } }
        /// <summary>
        /// This matches the designer size of the preview panel.
        /// </summary>
        private Size imageSize = new Size(386, 324);

        /// <summary>
        /// Evento disparado quando um frame de imagem é capturado pelo dispositivo de webcam conectado na máquina.
        /// </summary>
        [Category("alriRia Events"), Description("Disparado após um frame ser capturado dispositivo.")]
        public event OnCaptureFrameEventHandler OnCaptureFrame;
        public delegate void OnCaptureFrameEventHandler(object sender, WebCamEventArgs e);

        /// <summary>
        /// Define o tamanho de uma área de corte que será posicionado no meio da imagem.
        /// </summary>
        [Category("alriRia Properties"), Description("Define o tamanho de uma área de corte que será posicionado no meio da imagem.")]
        public Size CropSize { get { return cropSize; } set { cropSize = value; RefreshCropArea(); } }

        public WebCamView()
        {
            InitializeComponent();
            Initialize();
        }

        /// <summary>
        /// Remove os eventos da classe.
        /// </summary>
        private void RemoverEventos()
        {
            comboBoxConnectedDevices.SelectedIndexChanged -= new EventHandler(comboBoxConnectedDevices_SelectedIndexChanged);
        }

        /// <summary>
        /// Adiciona os eventos da classe.
        /// </summary>
        private void AdicionarEventos()
        {
            comboBoxConnectedDevices.SelectedIndexChanged += new EventHandler(comboBoxConnectedDevices_SelectedIndexChanged);
        }

        /// <summary>
        /// Inicializa o dispositivo de Webcam.
        /// </summary>
        public void Initialize()
        {
            webCamDevice = new WebCamDevice();

            // Setting DataSource below raises SelectedIndexChanged, and that handler starts the
            // stream. Detaching it first stops device selection from starting a capture. The
            // designer already attached the handler, so removing and re-adding it here leaves
            // exactly one subscription, however often Initialize runs.
            RemoverEventos();

            //adicionar evento de captura para a classe
            webCamDevice.OnNewFrameCapture += new WebCamDevice.OnNewFrameEventHandler(WebCamDevice_OnCapture);

            //preenche a combobox com a lista de dispositivos disponíveis.
            comboBoxConnectedDevices.DataSource = webCamDevice.GetConnectedDevices();
            // The selected MonikerString is the value passed to the device when starting.
            comboBoxConnectedDevices.ValueMember = "MonikerString";
            comboBoxConnectedDevices.DisplayMember = "Name";

            AdicionarEventos();
        }

        /// <summary>
        /// Determina se um dispositivo de captura de vídeo está conectado na máquina.
        /// </summary>
        /// <returns>TRUE se um dispositivo de captura de vídeo estiver conectado na máquina. Se não, FALSE.</returns>
        public bool HasConnectedDevices()
        {
            return (this.comboBoxConnectedDevices.DataSource as List<FilterInfo>).Count > 0;
        }

        /// <summary>
        /// Recalcula as dimensões do retângulo de corte.
        /// </summary>
        public void RefreshCropArea()
        {
            Rectangle = new Rectangle(0, 0, cropSize.Width, cropSize.Height);
            // This centres the crop frame in the display area using integer division. With
            // ImageSize 386x324 and CropSize 200x150, the frame starts at (193-100, 162-75) = (93,
            // 87).
            Point startPosition = new Point(ImageSize.Width / 2 - Rectangle.Width / 2, ImageSize.Height / 2 - Rectangle.Height / 2);
            Rectangle = new Rectangle(startPosition.X, startPosition.Y, Rectangle.Width, Rectangle.Height);
        }

        /// <summary>
        /// Inicia a transmissão da webcam.
        /// </summary>
        /// <returns>TRUE se a a operação for bem sucedida, se não, FALSE</returns>
        public bool Start()
        {
            try
            {
                // This plain Exception is not caught by the handler below, so Start throws rather
                // than returning false when there are no devices.
                if (!HasConnectedDevices())
                    throw new Exception("Não foi possível encontrar nenhum dispositivo de vídeo conectado na máquina.");

                webCamDevice.Start(this.comboBoxConnectedDevices.SelectedValue.ToString());
                return true;
            }
            catch (DeviceUnsupportedOperationException ex)
            {
                Funcoes.TratarExcecao(ex);
            }

            return false;
        }

        /// <summary>
        /// Cancela a transmissão da webcam.
        /// </summary>
        public void Stop()
        {
            try
            {
                webCamDevice.Stop();
            }
            catch (DeviceUnsupportedOperationException ex)
            {
                Funcoes.TratarExcecao(ex);
            }
        }

        /// <summary>
        /// Evento que dispara quando um frame é capturado pelo dispositivo de Webcam.
        /// </summary>
        /// <param name="source">Objeto que disparou o evento.</param>
        /// <param name="eventArgs">Parâmetro que contém o frame de imagem capturado pelo webcam.</param>
        private void WebCamDevice_OnCapture(object source, global::AForge.Video.NewFrameEventArgs eventArgs)
        {
            // The frame is cloned because the bitmap in the event args belongs to the video source
            // and may be reused after this handler returns.
            Bitmap image = (Bitmap)eventArgs.Frame.Clone();

            Bitmap resizeImage = image.Resize(new Size(this.ImageSize.Width, this.ImageSize.Height));
            image.Dispose();

            // CapturedFrame keeps the scaled image without the drawn frame. Rectangle is in these
            // same scaled coordinates, so cropping it later selects exactly what the user saw
            // inside the frame. The previous frame and the previous displayed image are disposed
            // once replaced; the displayed one on the UI thread, after any paint still using it.
            Bitmap frameAnterior = CapturedFrame;
            Image imagemAnterior = pictureBoxMain.Image;
            CapturedFrame = resizeImage;
            pictureBoxMain.Image = resizeImage.DrawRectangle(Rectangle);
            if (frameAnterior != null)
            {
                frameAnterior.Dispose();
            }
            if (imagemAnterior != null)
            {
                if (pictureBoxMain.IsHandleCreated)
                    pictureBoxMain.BeginInvoke(new Action(imagemAnterior.Dispose));
                else
                    imagemAnterior.Dispose();
            }
        }

        /// <summary>
        /// Dispara um evento toda vez que o botão Capturar for acionado.
        /// </summary>
        /// <param name="sender">Botão que disparou o evento.</param>
        /// <param name="e">Parâmetros do evento.</param>
        private void buttonCapturar_Click(object sender, EventArgs e)
        {
            // Before the first frame arrives there is nothing to capture, and the stream keeps
            // running.
            if (CapturedFrame == null)
            {
                return;
            }

            try
            {
                // The stream is stopped before cropping so that no new frame replaces
                // CapturedFrame in between. If stopping fails, no capture event is raised.
                webCamDevice.Stop();
            }
            catch (DeviceUnsupportedOperationException ex)
            {
                Funcoes.TratarExcecao(ex);
                return;
            }

            if (OnCaptureFrame != null)
            {
                WebCamEventArgs eventArgs = new WebCamEventArgs(CapturedFrame.Crop(Rectangle));
                OnCaptureFrame(null, eventArgs);
            }
        }

        /// <summary>
        /// Ajusta a área de exibição da imagem sempre que o PictureBox for redimensionado.
        /// </summary>
        /// <param name="sender">PictureBox que disparou o evento.</param>
        /// <param name="e">Parâmetros do evento.</param>
        private void pictureBoxMain_Resize(object sender, EventArgs e)
        {
            PictureBox pictureBox = (PictureBox)sender;
            // Frames are scaled to the box's new size. The crop frame is not recentred here; that
            // happens in WebCamView_Resize.
            ImageSize = pictureBox.Size;
        }

        /// <summary>
        /// Dispara um evento quando um novo dispositivo de vídeo é selecionado no combobox.
        /// </summary>
        /// <param name="sender">ComboBox que disparou o evento.</param>
        /// <param name="e">Parâmetros do evento.</param>
        private void comboBoxConnectedDevices_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Picking a device starts streaming from it straight away. As in Start, a device that
            // cannot be started is reported to the user.
            try
            {
                webCamDevice.Start(this.comboBoxConnectedDevices.SelectedValue.ToString());
            }
            catch (DeviceUnsupportedOperationException ex)
            {
                Funcoes.TratarExcecao(ex);
            }
        }

        /// <summary>
        /// Ajusta a captura da webcam sempre que a componente for redimensionada.
        /// </summary>
        /// <param name="sender">Componente que disparou o evento.</param>
        /// <param name="e">Parâmetros do evento.</param>
        private void WebCamView_Resize(object sender, EventArgs e)
        {
            // This recentres the existing frame on the picture box's current size. CropSize keeps
            // the frame's width and height.
            Point startPosition = new Point(pictureBoxMain.Width / 2 - Rectangle.Width / 2, pictureBoxMain.Height / 2 - Rectangle.Height / 2);
            Rectangle = new Rectangle(startPosition.X, startPosition.Y, Rectangle.Width, Rectangle.Height);
        }
    }
}
