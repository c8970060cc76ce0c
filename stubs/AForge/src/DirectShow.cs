// Substituto do AForge.Video.DirectShow: sem DirectShow nesta máquina, a categoria de entrada de
// vídeo tem uma câmera virtual, que gera quadros (degradê, faixa que corre e a hora) numa thread
// própria enquanto estiver ligada.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;

namespace AForge.Video.DirectShow
{
    #region Categorias e dispositivos

    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11D0-BD3B-00A0C911CE86");
    }

    public class FilterInfo
    {
        public string Name { get; private set; }

        public string MonikerString { get; private set; }

        public FilterInfo(string monikerString)
        {
            MonikerString = monikerString;
            // A fixed label for the virtual camera and otherwise the moniker itself, whereas
            // AForge reads the device's friendly name from the system.
            Name = monikerString == VideoCaptureDevice.CameraVirtual ? "Câmera virtual" : monikerString;
        }
    }

    /// <summary>
    /// Dispositivos de uma categoria; a de entrada de vídeo tem só a câmera virtual.
    /// </summary>
    public class FilterInfoCollection : IEnumerable
    {
        private readonly List<FilterInfo> dispositivos = new List<FilterInfo>();

        public FilterInfoCollection(Guid category)
        {
            // Only the video input category gets an entry, and that entry is always the virtual
            // camera alone, whereas AForge enumerates the installed DirectShow devices of any
            // category.
            if (category == FilterCategory.VideoInputDevice)
            {
                dispositivos.Add(new FilterInfo(VideoCaptureDevice.CameraVirtual));
            }
        }

        public int Count
        {
            get { return dispositivos.Count; }
        }

        public FilterInfo this[int index]
        {
            get { return dispositivos[index]; }
        }

        public IEnumerator GetEnumerator()
        {
            return dispositivos.GetEnumerator();
        }
    }

    #endregion

    #region Câmera

    public class VideoCaptureDevice
    {
        public const string CameraVirtual = @"@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}\camera-virtual";

        private readonly string moniker;
        private Thread thread;
        private ManualResetEvent parar;

        public event NewFrameEventHandler NewFrame;

        public VideoCaptureDevice(string deviceMoniker)
        {
            moniker = deviceMoniker;
        }

        public bool IsRunning
        {
            get { return thread != null && thread.IsAlive; }
        }

        public void Start()
        {
            if (moniker != CameraVirtual)
            {
                throw new ArgumentException("Dispositivo de vídeo não encontrado: " + moniker);
            }

            if (IsRunning)
            {
                return;
            }

            parar = new ManualResetEvent(false);
            thread = new Thread(Gerar) { IsBackground = true, Name = "Câmera virtual" };
            thread.Start();
        }

        public void Stop()
        {
            if (IsRunning)
            {
                parar.Set();
                thread.Join();
            }
        }

        /// <summary>
        /// Gera 15 quadros de 640x480 por segundo até Stop.
        /// </summary>
        private void Gerar()
        {
            using (Font fonte = new Font(FontFamily.GenericSansSerif, 28f, FontStyle.Bold))
            {
                // Frames are drawn here at a fixed 640x480, one after each 66 ms wait, instead of
                // being captured from a device as in AForge.
                for (int n = 0; !parar.WaitOne(66); n++)
                {
                    using (Bitmap quadro = new Bitmap(640, 480))
                    {
                        using (Graphics g = Graphics.FromImage(quadro))
                        using (var fundo = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(0, 0, 640, 480), Color.SteelBlue, Color.Orange, 45f))
                        {
                            g.FillRectangle(fundo, 0, 0, 640, 480);
                            g.FillRectangle(Brushes.White, (n * 8) % 640, 0, 40, 480);
                            g.DrawString(DateTime.Now.ToString("HH:mm:ss.fff"), fonte, Brushes.Black, 180, 210);
                        }

                        NewFrameEventHandler evento = NewFrame;
                        if (evento != null)
                        {
                            evento(this, new NewFrameEventArgs(quadro));
                        }
                    }
                }
            }
        }
    }

    #endregion
}
