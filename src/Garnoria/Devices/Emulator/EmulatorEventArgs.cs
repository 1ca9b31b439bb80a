using System;
using System.Drawing;

namespace Garnoria.Devices.Emulator
{
    /// <summary>
    /// Carries the frame of one emulated capture.
    /// </summary>
    public class EmulatorEventArgs : EventArgs
    {
        public Bitmap Bitmap { get; internal set; }

        public EmulatorEventArgs(Bitmap bitmap)
        {
            this.Bitmap = bitmap;
        }
    }
}
