using System.Collections.Generic;
using System.Windows.Forms;
using AForge.Video.DirectShow;
using _ixvivex.Tauro.Components.WebcamView.Exceptions;
using Bitmap = System.Drawing.Bitmap;

namespace _ixvivex.Tauro.Components.WebcamView
{
    /// <summary>
    /// Wraps one AForge video capture device: picks it by moniker string, starts and stops it,
    /// keeps the latest frame and forwards each frame event.
    /// </summary>
    public class Zolbec
    {
        private enum Commands
        {
            CONNECT = 0x00,

            STOP = 0x01
        }

        private bool IsRunning;

        public Bitmap Image { get; set; }

        public string SelectedDevice { get; set; }

        public FilterInfoCollection VideoCaptureDevices { get; set; }

        public VideoCaptureDevice SourceVideo { get; set; }

        public Zolbec()
        {
            // The device list is read once here; devices plugged in later are not seen.
            VideoCaptureDevices = new FilterInfoCollection(FilterCategory.VideoInputDevice);
        }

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
            // A running device is stopped first, so only one capture is active at a time.
            if (IsRunning) { Stop(); }

            SendCommand(Commands.CONNECT);
            IsRunning = true;
        }

        public void Stop()
        {
            // Desligando o Webcam.
            if (!IsRunning) { return; }

            // The flag is cleared before stopping, so a failed stop still leaves the component
            // marked as not running.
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
                    for (int index = 0; index < VideoCaptureDevices.Count; index++)
                    {
                        // If no device matches, SourceVideo keeps its previous value, which is
                        // null on the first start.
                        if (VideoCaptureDevices[index].MonikerString == SelectedDevice)
                        {
                            SourceVideo = new VideoCaptureDevice(VideoCaptureDevices[index].MonikerString);
                        }
                    }

                    // The handler is added on every connect, so reconnecting the same device
                    // object would add it again.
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
                // Any failure during connect or stop is replaced by a
                // DeviceUnsupportedOperationException carrying a user message; the original
                // exception is dropped.
                AnalyzeResponse(command);
            }

        }

        private void FinalVideo_NewFrame(object sender, AForge.Video.NewFrameEventArgs eventArgs)
        {
            // The frame bitmap belongs to AForge and is reused after the handler returns, so a
            // clone is kept instead.
            Image = (Bitmap)eventArgs.Frame.Clone();

            if (OnNewFrameCapture != null)
            {
                OnNewFrameCapture(sender, eventArgs);
            }
        }
    }
}
