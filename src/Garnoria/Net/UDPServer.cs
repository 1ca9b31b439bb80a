/*
 * Wraps a UdpClient that sends datagrams to one fixed endpoint and can wait for a single reply,
 * raising events for state changes and received data. Start first calls Stop to close any existing
 * client, waits, then builds a new client with timeouts and marks the server active. Send and
 * SendReceive do nothing unless IsActive is true. On any send or receive failure, the client is
 * closed and replaced with a newly configured one, and IsActive stays unchanged. Stop resets Id,
 * Name and IsActive through Clear, and StateChanged fires there only when the active flag actually
 * flips.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Garnoria.Net
{
    public class UDPServer : IDisposable
    {
        #region CONSTANTS
        /// <summary>
        /// Milliseconds Start sleeps after stopping the previous client and before creating the new
        /// one.
        /// </summary>
        private const int threadTimeout = 1000;
        /// <summary>
        /// Socket receive timeout in milliseconds; if SendReceive gets no reply within 5000 ms,
        /// Receive throws and the client is rebuilt.
        /// </summary>
        private const int receiveTimeout = 5000;
        private const int sendTimeout = 5000;
        #endregion
        /// <summary>
        /// Null until Start first runs, then created in Start and replaced after every failed send
        /// or receive.
        /// </summary>
        private UdpClient udpClient;

        #region PUBLIC PROPERTIES
        public Guid Id { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// Destination of every datagram sent by Send and SendReceive; assigned in the constructor.
        /// </summary>
        public IPEndPoint IPEndPoint { get; set; }
        #endregion

        #region EVENT
        public event EventHandler StateChanged;
        public delegate void DataReceivedEventHandler(object sender, DataReceivedEventArgs args);
        public event DataReceivedEventHandler DataReceived;
        #endregion

        /// <summary>
        /// Erstellt einen UDPServer
        /// </summary>
        /// <param name="ipEndPoint">IPAdresse und Port auf dem der Client verfügbar ist</param>
        public UDPServer(IPEndPoint ipEndPoint)
        {
            // If any step fails, the object disposes itself at once, which runs Stop and Clear.
            try
            {
                isDisposed = false;
                IPEndPoint = ipEndPoint;
                // IsActive is still false at this point, so Clear raises no StateChanged during
                // construction.
                Clear();
            }
            catch { Dispose(); }
        }

        /// <summary>
        /// Löscht alle Daten
        /// </summary>
        private void Clear()
        {
            bool wasActive = IsActive;
            Id = Guid.Empty;
            Name = string.Empty;
            IsActive = false;
            // Example: Stop on a running server changes the flag from true to false and raises the
            // event; Stop on a server that is already stopped raises nothing.
            if(wasActive != IsActive) OnStateChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Startet den UDP Server
        /// </summary>
        public void Start()
        {
            try
            {
                // Because Stop runs Clear, calling Start on a running server raises StateChanged
                // twice: once for the stop and once more below for the new start.
                Stop();
                Thread.Sleep(threadTimeout);
                udpClient = new UdpClient();
                udpClient.Client.ReceiveTimeout = receiveTimeout;
                udpClient.Client.SendTimeout = sendTimeout;
                udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                IsActive = true;
                OnStateChanged(EventArgs.Empty);
            }
            catch { Stop(); }
        }

        /// <summary>
        /// Stoppt den UDP Server
        /// </summary>
        public void Stop()
        {
            try
            {
                // Exceptions from Close are swallowed so that Clear in the finally block still
                // runs.
                if (udpClient != null) udpClient.Close();
            }
            catch { }
            finally { Clear(); }
        }

        /// <summary>
        /// Sendet Daten an einen Client
        /// </summary>
        /// <param name="data">Datenelemente</param>
        public void Send(byte[] data)
        {
            try
            {
                // Calls made before Start or after Stop are silently ignored.
                if (IsActive)
                {
                    try { udpClient.Send(data, data.Length, IPEndPoint); }
                    catch
                    {
                        // The data is not resent, and IsActive stays true; the replacement client
                        // gets the same timeouts and options as in Start.
                        if (udpClient != null) udpClient.Close();
                        udpClient = new UdpClient();
                        udpClient.Client.ReceiveTimeout = receiveTimeout;
                        udpClient.Client.SendTimeout = sendTimeout;
                        udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Sendet Daten an einen Client und empfängt Daten.
        /// </summary>
        /// <param name="data">Datenelemente</param>
        public void SendReceive(byte[] data)
        {
            try
            {
                if (IsActive)
                {
                    try
                    {
                        udpClient.Send(data, data.Length, IPEndPoint);
                        // Receive fills this with the sender's address, which is never compared
                        // with IPEndPoint, so the first datagram from any source is accepted.
                        IPEndPoint remoteEP = null;
                        byte[] receivedData = udpClient.Receive(ref remoteEP);
                        // A zero-length datagram raises no DataReceived event.
                        if (receivedData.Length > 0)
                            OnDataReceived(new DataReceivedEventArgs(receivedData));
                    }
                    catch
                    {
                        if (udpClient != null) udpClient.Close();
                        udpClient = new UdpClient();
                        udpClient.Client.ReceiveTimeout = receiveTimeout;
                        udpClient.Client.SendTimeout = sendTimeout;
                        udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// StateChanged Event wird ausgelöst
        /// </summary>
        /// <param name="e">Argumen</param>
        public void OnStateChanged(EventArgs e)
        {
            // BeginInvoke starts each subscriber separately, so the caller does not wait for
            // handlers, and several handlers may run at the same time.
            if (StateChanged != null)
                if (StateChanged != null)
                    foreach (EventHandler eh in StateChanged.GetInvocationList())
                        eh?.BeginInvoke(this, e, null, null);
        }

        /// <summary>
        /// DataReceived Event wird ausgelöst
        /// </summary>
        /// <param name="e">Argumen</param>
        public void OnDataReceived(DataReceivedEventArgs e)
        {
            // The local copy keeps a concurrent unsubscribe from nulling the event between the
            // check and the loop.
            DataReceivedEventHandler handler = DataReceived;
            if (handler != null)
                foreach (DataReceivedEventHandler dh in handler.GetInvocationList())
                    dh?.BeginInvoke(this, e, null, null);
        }

        #region INTERFACE IDISPOSABLE ++++++++++
        /// <summary>
        /// Set by the first Dispose call so that later calls skip Stop.
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// Führt Anwendungsdefinierte Aufgaben durch,
        /// die mit der Freigabe,
        /// Zurückgabe,
        /// oder dem Zurücksetzen,
        /// von nicht verwalteten Ressourcen zusammenhängen.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Beseitigt diesen UDPServer mit der Möglichkeit zur Unterscheidung, 
        /// ob der UDPServer von der expliziten oder impliziten Dispose wird.
        /// </summary>
        /// <param name="disposing">o.B.d.A.</param>
        protected void Dispose(bool disposing)
        {
            try
            {
                if (!isDisposed)
                {
                    if (disposing)
                    {
                        Stop();
                    }

                    isDisposed = true;
                }
            }
            catch { }
        }

        /// <summary>
        /// Finalizer
        /// </summary>
        ~UDPServer()
        {
            // The finalizer passes true, so Stop and Clear run on the finalizer thread when the
            // object was never disposed explicitly.
            Dispose(true);
        }
        #endregion
    }
}
