using System;
using System.Drawing;

namespace Garnoria.Devices.DeckLink
{
    /// <summary>
    /// Contains captured frame <see cref="Bitmap"/>.
    /// </summary>
    public class DeckLinkFrameCaptureEventArgs : EventArgs
    {
        /// <summary>Captured frame</summary>
        public Bitmap Bitmap { get; internal set; }

        /// <summary>
        /// Construct s new <see cref="DeckLinkFrameCaptureEventArgs"/>.
        /// </summary>
        /// <param name="bitmap"><see cref="Bitmap"/></param>
        public DeckLinkFrameCaptureEventArgs(Bitmap bitmap)
        {
            // The bitmap is stored as given, with no copy and no null check, so a handler sees the
            // same instance the caller passed in.
            Bitmap = bitmap;
        }
    }
}
