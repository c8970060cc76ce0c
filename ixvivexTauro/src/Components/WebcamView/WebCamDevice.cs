/*
 * Wraps a DirectShow camera. The constructor lists the video input devices, Start picks one by
 * moniker string and connects to it, and Stop halts it. Both calls go through SendCommand, which
 * turns any failure into a DeviceUnsupportedOperationException by way of AnalyzeResponse.
 * IsRunning links the calls, so Start restarts a running camera and Stop does nothing when idle.
 * Each incoming frame is cloned into Image before OnNewFrameCapture is raised.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using AForge.Video.DirectShow;
using _ixvivex.Tauro.Components.WebcamView.Exceptions;
using Bitmap = System.Drawing.Bitmap;

namespace _ixvivex.Tauro.Components.WebcamView
{
    public class WebCamDevice
    {
        /// <summary>
        /// SendCommand and AnalyzeResponse only compare these members for equality to choose a
        /// branch.
        /// </summary>
        private enum Commands
        {
            CONNECT = 0x00,

            STOP = 0x01
        }

        /// <summary>
        /// Start sets this only after a connect succeeds, and Stop clears it before sending the
        /// stop, so the flag ends up false after either call fails.
        /// </summary>
        private bool IsRunning;

        public Bitmap Image { get; set; }

        public string SelectedDevice { get; set; }

        public FilterInfoCollection VideoCaptureDevices { get; set; }

        public VideoCaptureDevice SourceVideo { get; set; }

        public WebCamDevice()
        {
            VideoCaptureDevices = new FilterInfoCollection(FilterCategory.VideoInputDevice);
        }

        /// <summary>
        /// Copies the collection into a new list, so callers can change the list without touching
        /// VideoCaptureDevices. Each entry's MonikerString is the value Start expects.
        /// </summary>
        public List<FilterInfo> GetConnectedDevices()
        {
            List<FilterInfo> devices = new List<FilterInfo>();
            foreach (FilterInfo device in VideoCaptureDevices)
            {
                devices.Add(device);
            }
            return devices;
        }

        public void Start(string selectedDevice)
        {
            SelectedDevice = selectedDevice;
            // For example, Start(a) followed by Start(b) stops camera a before it connects camera
            // b.
            if (IsRunning) { Stop(); }

            SendCommand(Commands.CONNECT);
            IsRunning = true;
        }

        public void Stop()
        {
            // Desligando o Webcam.
            if (!IsRunning) { return; }

            IsRunning = false;

            SendCommand(Commands.STOP);
        }

        public delegate void OnNewFrameEventHandler(object source, AForge.Video.NewFrameEventArgs e);

        public event OnNewFrameEventHandler OnNewFrameCapture;

        private void AnalyzeResponse(Commands command)
        {
            if (command == Commands.CONNECT)
            {
                throw new DeviceUnsupportedOperationException("Não foi possível connectar ao dispositivo de vídeo. Certifique-se de que seu aparelho está conectado.");
            }
            else if (command == Commands.STOP)
            {
                throw new DeviceUnsupportedOperationException("Ocorreu um erro ao tentar desligar o dispositivo de vídeo.Certifique-se de que seu aparelho está conectado.");
            }
        }

        private void SendCommand(Commands command)
        {
            try
            {
                if (command == Commands.CONNECT)
                {
                    // Capturando Captura de Vídeo.
                    // The previous device is dropped first: if no device matches, SourceVideo
                    // stays null and the connect fails instead of restarting the previous camera.
                    SourceVideo = null;
                    // If more than one entry matches, the last match wins.
                    for (int index = 0; index < VideoCaptureDevices.Count; index++)
                    {
                        if (VideoCaptureDevices[index].MonikerString == SelectedDevice)
                        {
                            SourceVideo = new VideoCaptureDevice(VideoCaptureDevices[index].MonikerString);
                        }
                    }

                    // Each connect creates a new device object, so the handler is added once per
                    // object.
                    SourceVideo.NewFrame += new AForge.Video.NewFrameEventHandler(FinalVideo_NewFrame);
                    SourceVideo.Start();
                }
                else if (command == Commands.STOP)
                {
                    SourceVideo.Stop();
                }

            }
            catch
            {
                // Any exception is replaced by the exception AnalyzeResponse throws for this
                // command, including the null dereference that happens when no device matched.
                AnalyzeResponse(command);
            }

        }

        private void FinalVideo_NewFrame(object sender, AForge.Video.NewFrameEventArgs eventArgs)
        {
            // The frame bitmap belongs to AForge and is reused after the handler returns, so a
            // clone is kept instead. The previous clone is disposed once it is replaced.
            Bitmap anterior = Image;
            Image = (Bitmap)eventArgs.Frame.Clone();
            if (anterior != null)
            {
                anterior.Dispose();
            }

            // Subscribers receive the original event arguments, not the clone stored in Image.
            if (OnNewFrameCapture != null)
            {
                OnNewFrameCapture(sender, eventArgs);
            }
        }
    }
}
