/*
 * Event arguments that carry a single bitmap, set once in the constructor and read-only after
 * that.
 */
using System;
using Bitmap = System.Drawing.Bitmap;

namespace _ixvivex.Tauro.Components.WebcamView
{
	public class WebCamEventArgs : EventArgs
	{
		public Bitmap Image { get; }

        public WebCamEventArgs(Bitmap image)
		{
			Image = image;
		}
	}
}
