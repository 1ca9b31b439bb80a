/*
 * Keeps a TCP connection to a fixed server endpoint on a background thread, reconnecting after any
 * failure, and passes each block of received bytes to DataReceived listeners. Start replaces any
 * running thread with one that loops: reset state, wait one second, connect, mark the client
 * active and raise StateChanged, then read until an exception ends the pass. Stop aborts that
 * thread and resets state. Dispose stops the thread and sets the flag that ends the retry loop.
 * Clear is the one place that lowers IsActive, and it raises StateChanged only on a change from
 * true to false.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using Garnoria.Utilities;

namespace Garnoria.Net
{
    /// <summary>
    /// TCP nesnesi
    /// </summary>
    public class TCPClient : IDisposable
    {
        #region Construction

        /// <summary>
        /// Varsayılan Kurucu
        /// </summary>
        /// <param name="ipEndPoint"></param>
        public TCPClient(IPEndPoint ipEndPoint)
        {
            try
            {
                isDisposed = false;

                IPEndPoint = ipEndPoint;

                // IsActive starts false, so this Clear raises no StateChanged; it only sets Id to
                // Guid.Empty and Name to an empty string.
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
        /// StateChanged fires only if IsActive was true. A connected client gets one event here,
        /// while a second call, starting from false, raises none.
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
        /// Values are in milliseconds: a 1 ms pause before each read, a 1000 ms wait before each
        /// connect attempt, and 1000 ms limits on stream reads and writes.
        /// </summary>
        private const int receiveWinMNTimeout = 1;
        private const int receiveDataTimeout = 1;
        private const int threadTimeout = 1000;
        private const int readTimeout = 1000;
        private const int writeTimeout = 1000;

        /// <summary>
        /// Used both as the socket receive buffer size and as the read array size, so one
        /// DataReceived event carries at most 65536 bytes.
        /// </summary>
        private const int receiveBufferSize = 65536;

        private Thread receiveThread;

        /// <summary>
        /// Replaced on each connect attempt of the receive thread and closed in its finally block.
        /// </summary>
        TcpClient tcpClient;
        NetworkStream networkStream;


        /// <summary>
        /// TCP Alma Delegesi
        /// </summary>
        private void ReceiveThreadDelegate()
        {
            // Each pass is one connection attempt. Any exception ends the pass, the finally block
            // closes the socket, and the loop tries again until isDisposed is set.
            do
            {
                try
                {
                    Clear();

                    // Spaces out attempts, so against a server that refuses connections the loop
                    // retries about once per second.
                    Thread.Sleep(threadTimeout);

                    tcpClient = new TcpClient();

                    tcpClient.ReceiveBufferSize = receiveBufferSize;

                    tcpClient.Connect(IPEndPoint);

                    networkStream = tcpClient.GetStream();

                    // With a 1000 ms read timeout, a connection that carries no data for a second
                    // makes Read throw, which ends the pass and leads to a fresh connection.
                    networkStream.ReadTimeout = readTimeout;
                    networkStream.WriteTimeout = writeTimeout;

                    // Set only after Connect and GetStream succeed, so StateChanged reports an
                    // active client only once a stream exists.
                    IsActive = true;

                    OnStateChanged(EventArgs.Empty);

                    while (true)
                    {
                        // Called on every pass before the 1 ms pause; TcpReceive then blocks until
                        // data arrives or the read times out.
                        WinApiUtilities.SetTimeBeginPeriod(receiveWinMNTimeout);

                        Thread.Sleep(receiveDataTimeout);

                        TcpReceive();
                    }
                }
                catch
                {
                    // In a do-while, continue jumps to the isDisposed check, so a failed pass
                    // either retries or, once disposed, leaves the loop; finally runs either way.
                    continue;
                }
                finally
                {
                    try
                    {
                        // Closes whatever this pass opened; errors while closing are swallowed so
                        // they cannot escape the retry loop.
                        networkStream?.Close();
                        tcpClient?.Close();
                    }
                    catch
                    {
                    }
                }
            } while (!isDisposed);
        }
        
        /// <summary>
        /// TCP Al
        /// </summary>
        private void TcpReceive()
        {
            // A Clear from Stop makes this return at once without reading.
            if (IsActive)
            {
                // Buffer oluştur
                byte[] buffer = new byte[receiveBufferSize];

                // Veriyi al
                int length = networkStream.Read(buffer, 0, buffer.Length);

                // Geçerli Veri
                if (length > 0)
                {
                    // Geçerli veriyi bellekte ayır
                    byte[] data = new byte[length];
                    // Copies only the bytes read, e.g. a Read returning 300 gives a 300-byte
                    // array, so listeners never see the unused tail of the buffer. TCP keeps no
                    // message boundaries, so one block may hold part of a message or several
                    // messages.
                    Array.Copy(buffer, data, length);

                    // Karışık veri tipinin olaya göndertir
                    OnDataReceived(new DataReceivedEventArgs(data));
                }
                else
                {
                    // Sunucu bağlantıyı kapattı; yeniden bağlanılır
                    throw new SocketException((int)SocketError.ConnectionReset);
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
                // As a background thread it does not keep the process alive on exit.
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
                // the client was connected.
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
                // separately. Each one runs on a thread-pool thread, and this method does not wait
                // for it.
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
            // Listeners run on the receive thread, so the blocks of the stream reach them one at
            // a time and in the order they were read.
            if (DataReceived != null)
            {
                // A handler that throws skips the remaining handlers for that block, and the
                // exception ends the receive pass, which leads to a reconnect.
                foreach (DataReceivedEventHandler temsilci in DataReceived.GetInvocationList())
                {
                    temsilci?.Invoke(this, e);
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
        ~TCPClient()
        {
            // Takes the same path as Dispose(), stopping the receive thread if Dispose was never
            // called.
            Dispose(true);
        }

        #endregion
    }
}
