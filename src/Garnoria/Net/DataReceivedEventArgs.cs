using System;

namespace Garnoria.Net
{
    /// <summary>
    /// Veri alma olayı argümanı.
    /// </summary>
    public class DataReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the array passed in. Each received block gets its own array.
        /// </summary>
        public byte[] Data { get; private set; }

        public DataReceivedEventArgs(byte[] data)
        {
            Data = data;
        }
    }
}
