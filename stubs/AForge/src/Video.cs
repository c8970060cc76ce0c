// Substituto do AForge.Video: o argumento e o delegate do evento NewFrame das fontes de vídeo.
using System;
using System.Drawing;

namespace AForge.Video
{
    public delegate void NewFrameEventHandler(object sender, NewFrameEventArgs eventArgs);

    /// <summary>
    /// Um quadro novo; o bitmap pertence à fonte e é descartado quando o evento termina.
    /// </summary>
    public class NewFrameEventArgs : EventArgs
    {
        public Bitmap Frame { get; private set; }

        public NewFrameEventArgs(Bitmap frame)
        {
            Frame = frame;
        }
    }
}
