/*
 * Listens for UDP datagrams on the port of a configured endpoint from a background thread,
 * rebinding after any failure, and passes each non-empty datagram to DataReceived listeners
 * asynchronously. Start replaces any running thread with one that loops: reset state, wait one
 * second, mark the client active and raise StateChanged, bind a fresh socket, then receive until
 * an exception ends the pass. Stop aborts the thread and clears state through Clear, which raises
 * StateChanged only when IsActive drops from true. Dispose stops the thread and sets the flag that
 * ends the loop.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using Garnoria.Utilities;

namespace Garnoria.Net
{
    /// <summary>
    /// UDP nesnesi
    /// </summary>
    public class UDPClient : IDisposable
    {
        #region Construction

        /// <summary>
        /// Varsayılan Kurucu
        /// </summary>
        /// <param name="ipEndPoint"></param>
        public UDPClient(IPEndPoint ipEndPoint)
        {
            try
            {
                isDisposed = false;

                IPEndPoint = ipEndPoint;

                // IsActive starts false, so no StateChanged event is raised here.
                Clear();
            }
            catch
            {
                // A failed setup disposes the object, so a receive loop started later leaves after
                // its first pass.
                Dispose();
            }
        }

        /// <summary>
        /// StateChanged fires only when IsActive changes from true to false; calling Clear on an
        /// inactive client raises nothing.
        /// </summary>
        private void Clear()
        {
            bool isActive = IsActive;

            Id = Guid.Empty;
            Name = string.Empty;
            IsActive = false;

            if (isActive != IsActive)
            {
                OnStateChanged(EventArgs.Empty);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// İstemci durumu değişti
        /// </summary>
        public event EventHandler StateChanged;

        /// <summary>
        /// Veri alma olayı temsilcisi.
        /// </summary>
        /// <param name="args">Argümanlar</param>
        public delegate void DataReceivedEventHandler(object sender, DataReceivedEventArgs args);

        /// <summary>
        /// Veri alındı
        /// </summary>
        public event DataReceivedEventHandler DataReceived;

        #endregion

        #region Properties

        /// <summary>
        /// Kimlik
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Adı
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Aktif mi?
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Sunucu IP bilgileri
        /// </summary>
        public IPEndPoint IPEndPoint { get; set; }

        #endregion

        #region Receive

        /// <summary>
        /// Values are in milliseconds. With the 5000 ms receive timeout, a port that stays quiet
        /// for five seconds makes Receive throw, which ends the pass and rebinds the socket about
        /// one second later.
        /// </summary>
        private const int receiveWinMNTimeout = 1;
        private const int receiveDataTimeout = 1;
        private const int threadTimeout = 1000;
        private const int receiveTimeout = 5000;
        private const int sendTimeout = 5000;

        private Thread receiveThread;

        /// <summary>
        /// Replaced on each pass of the receive thread and closed in its finally block.
        /// </summary>
        UdpClient udpClient;

        /// <summary>
        /// UDP Bekleme Delegesi
        /// </summary>
        private void ReceiveThreadDelegate()
        {
            // Each pass binds one socket. Any exception ends the pass, the finally block closes
            // the socket, and the loop starts over until isDisposed is set.
            do
            {
                try
                {
                    Clear();

                    Thread.Sleep(threadTimeout);

                    // Set before the socket is created, so listeners are told the client is active
                    // even if the bind below then fails; the next pass's Clear reports it inactive
                    // again.
                    IsActive = true;

                    OnStateChanged(EventArgs.Empty);

                    udpClient = new UdpClient();
                    udpClient.Client.ReceiveTimeout = receiveTimeout;
                    udpClient.Client.SendTimeout = sendTimeout;
                    // ReuseAddress lets the bind succeed while another socket holds the same port.
                    udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                    // Only the port of IPEndPoint is used; the socket listens on every local
                    // address.
                    udpClient.Client.Bind(new IPEndPoint(IPAddress.Any, IPEndPoint.Port));

                    while (true)
                    {
                        WinApiUtilities.SetTimeBeginPeriod(receiveWinMNTimeout);

                        Thread.Sleep(receiveDataTimeout);

                        UdpReceive();
                    }
                }
                catch
                {
                    // In a do-while, continue jumps to the isDisposed check, so a failed pass
                    // either rebinds or, once disposed, leaves the loop.
                    continue;
                }
                finally
                {
                    try
                    {
                        // Errors while closing are swallowed so they cannot escape the retry loop.
                        udpClient?.Close();
                    }
                    catch
                    {
                    }
                }
            } while (!isDisposed);
        }

        /// <summary>
        /// UDP Al
        /// </summary>
        private void UdpReceive()
        {
            // A Clear from Stop makes this return at once without receiving.
            if (IsActive)
            {
                // Receive fills this with the sender's address. The address is not checked, so
                // datagrams from any host are delivered.
                IPEndPoint checkEp = null;

                // Veriyi al
                var buffer = udpClient.Receive(ref checkEp);

                // Zero-length datagrams are dropped without an event, and the pass goes on.
                if (buffer.Length > 0)
                {
                    // Karışık veri tipinin olaya göndertir
                    OnDataReceived(new DataReceivedEventArgs(buffer));
                }
            }
        }

        #endregion

        #region Base Function

        /// <summary>
        /// Başlat
        /// </summary>
        public void Start()
        {
            try
            {
                // Stopping first means calling Start again replaces the receive thread instead of
                // adding a second one.
                Stop();

                receiveThread = new Thread(ReceiveThreadDelegate);
                receiveThread.IsBackground = true;
                receiveThread.Priority = ThreadPriority.Highest;
                receiveThread.Start();
            }
            catch
            {
                Stop();
            }
        }

        /// <summary>
        /// Durdur
        /// </summary>
        public void Stop()
        {
            try
            {
                if (receiveThread != null)
                {
                    // Abort raises an exception inside the receive loop, whose finally block then
                    // closes the socket.
                    receiveThread.Abort();
                    receiveThread = null;
                }
            }
            catch
            {
            }
            finally
            {
                // Runs even if aborting fails, so IsActive ends false and StateChanged fires if
                // the client was active.
                Clear();
            }
        }

        #endregion

        #region On Functions

        /// <summary>
        /// İstemci durumu değişti
        /// </summary>
        public void OnStateChanged(EventArgs e)
        {
            if (StateChanged != null)
            {
                // BeginInvoke needs single-target delegates, so each subscriber is started
                // separately on a thread-pool thread.
                foreach (EventHandler temsilci in StateChanged.GetInvocationList())
                {
                    temsilci?.BeginInvoke(this, e, null, null);
                }
            }
        }

        /// <summary>
        /// Veri alındığında
        /// </summary>
        /// <param name="e">Veriler</param>
        public void OnDataReceived(DataReceivedEventArgs e)
        {
            // The local copy keeps the null check and the loop on the same subscriber list. Each
            // handler runs on a thread-pool thread, so datagrams can reach listeners concurrently
            // and out of order, and a throwing handler does not end the receive pass.
            var handler = DataReceived;
            if (handler != null)
            {
                foreach (DataReceivedEventHandler temsilci in handler.GetInvocationList())
                {
                    temsilci.BeginInvoke(this, e, null, null);
                }
            }
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Set once by Dispose(bool); the receive loop reads it after each pass to decide whether
        /// to retry.
        /// </summary>
        bool isDisposed;

        /// <summary>
        /// Nesneyi kapatır.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Nesneyi kapatır.
        /// </summary>
        /// <param name="disposing">Kapanma isteği.</param>
        protected void Dispose(bool disposing)
        {
            try
            {
                // The flag makes every Dispose call after the first, including the finalizer's, do
                // nothing.
                if (!isDisposed)
                {
                    if (disposing)
                    {
                        Stop();
                    }

                    isDisposed = true;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Yıkıcı
        /// </summary>
        ~UDPClient()
        {
            // Takes the same path as Dispose(), stopping the receive thread if Dispose was never
            // called.
            Dispose(true);
        }

        #endregion
    }
}
