/*
 * Exception that signals a failure to connect to or stop a video device.
 */
using System;

namespace _ixvivex.Tauro.Components.WebcamView.Exceptions
{
    public class DeviceUnsupportedOperationException : Exception
    {
        public DeviceUnsupportedOperationException(String message) : base(message) { }
    }
}
