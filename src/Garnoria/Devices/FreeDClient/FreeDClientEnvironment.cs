/*
 * Receives FreeD camera tracking data over UDP and turns it into one position tracker, one
 * rotation tracker and two numeric trackers (zoom and focus), all exposed together through
 * DataProviderList. The UDP client's DataReceived callback buffers incoming bytes, cuts out a
 * 29-byte message starting at 0xD1, deserializes it, scales its raw integers and writes the
 * results into the trackers. A low-priority background thread wakes every second and marks
 * everything inactive if no message was parsed since its last check. The constructor builds the
 * client, trackers and thread, then Clear resets identity. Start and Stop drive the client, and
 * Dispose stops it and ends the thread loop.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using Garnoria.Net;
using Garnoria.Net.FreeD;
using Garnoria.Data;
using Garnoria.Utilities;
using System.Numerics;
using System.Net;

namespace Garnoria.Devices.FreeDClient
{
    public class FreeDClientEnvironment : IDataReceiver, IDisposable
    {
        // Fixed Variables
        #region FixedVariables
        private const int trackerCount = 1;
        /// <summary>
        /// Length of one message as sliced from the buffer, counted from and including the 0xD1
        /// start byte.
        /// </summary>
        private const int messageByteCount = 29;
        /// <summary>
        /// Buffer cap of 116 bytes, four messages' worth; a buffer already larger than this is
        /// discarded before the next packet is appended.
        /// </summary>
        private const int maxByteCount = 116;
        /// <summary>
        /// Sleep, in milliseconds, between checks of the environment thread.
        /// </summary>
        private const int threadTimeout = 1000;
        /// <summary>
        /// Packets arriving within 10 ms of the end of the previous processing are dropped without
        /// being buffered.
        /// </summary>
        private const int dataReceivedTimeout = 10;
        #endregion

        // Variables
        #region Variables
        private UDPClient client;
        /// <summary>
        /// Carries leftover bytes between packets so a message split across datagrams can still be
        /// assembled.
        /// </summary>
        private List<byte> byteList;

        private Thread environmentThread;

        /// <summary>
        /// Incremented once per parsed message; the environment thread compares it with
        /// dataReceivedEnvironmentThreadCount to detect silence.
        /// </summary>
        private uint dataReceivedCount;
        private uint dataReceivedEnvironmentThreadCount;
        /// <summary>
        /// Set while a packet is being processed, so a callback that arrives meanwhile is skipped.
        /// </summary>
        private bool isDataReceivedActive;

        private bool isActive;
        private bool isDisposed;
        #endregion

        // Properties
        #region Properties
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Verison { get; internal set; }

        public bool IsActive
        {
            get { return isActive; }
            internal set
            {
                // StateChanged is raised only on an actual change, not on every assignment.
                if (isActive != value)
                {
                    isActive = value;
                    OnStateChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Holds the same tracker objects as the three typed lists, in the order position,
        /// rotation, numerics.
        /// </summary>
        public List<IDataProvider> DataProviderList { get; internal set; }

        /// <summary>
        /// Measures time since the end of the last processed packet; restarted in the finally block
        /// of Client_DataReceived.
        /// </summary>
        public Stopwatch DataSyncStopwatch { get; internal set; }
        /// <summary>
        /// Milliseconds between the last two processed packets; trackers receive it converted to
        /// seconds.
        /// </summary>
        public long DataSyncInterval { get; internal set; }
        public bool IsReceiveSyncActive { get; set; }
        #endregion

        // Positions
        #region Positions
        public List<FreeDClientPositionTracker> PositionTrackerList { get; internal set; }
        #endregion

        // Rotations
        #region Rotations
        public List<FreeDClientRotationTracker> RotationTrackerList { get; internal set; }
        #endregion

        // Numerics
        #region Numerics
        public List<FreeDClientNumericTracker> NumericTrackerList { get; internal set; }
        #endregion

        // Connect
        #region Connect
        public bool IsStarted { get; internal set; }
        #endregion

        // Constructor
        #region Constructor
        public FreeDClientEnvironment(IPEndPoint ipEndPoint, bool isReceiveSyncActive)
        {
            try
            {
                isDisposed = false;

                client = new UDPClient(ipEndPoint);
                client.DataReceived += Client_DataReceived;

                IsReceiveSyncActive = isReceiveSyncActive;

                byteList = new List<byte>();

                IsStarted = false;

                PositionTrackerList = new List<FreeDClientPositionTracker>();
                RotationTrackerList = new List<FreeDClientRotationTracker>();
                NumericTrackerList = new List<FreeDClientNumericTracker>();

                // With trackerCount of 1 this yields one position, one rotation and two numeric
                // trackers; numeric tracker i*2 is later named Zoom and i*2+1 Focus.
                for (var i = 0; i < trackerCount; i++)
                {
                    PositionTrackerList.Add(new FreeDClientPositionTracker());
                    RotationTrackerList.Add(new FreeDClientRotationTracker());
                    NumericTrackerList.Add(new FreeDClientNumericTracker());
                    NumericTrackerList.Add(new FreeDClientNumericTracker());

                    PositionTrackerList[i].StateChanged += FreeDClientEnvironment_StateChanged;
                    RotationTrackerList[i].StateChanged += FreeDClientEnvironment_StateChanged;
                    NumericTrackerList[i * 2].StateChanged += FreeDClientEnvironment_StateChanged;
                    NumericTrackerList[i * 2 + 1].StateChanged += FreeDClientEnvironment_StateChanged;
                }

                DataProviderList = new List<IDataProvider>();
                DataProviderList.AddRange(PositionTrackerList.Select(t => (IDataProvider)t).ToList());
                DataProviderList.AddRange(RotationTrackerList.Select(t => (IDataProvider)t).ToList());
                DataProviderList.AddRange(NumericTrackerList.Select(t => (IDataProvider)t).ToList());

                DataSyncStopwatch = Stopwatch.StartNew();
                DataSyncInterval = 0;

                dataReceivedCount = 0;
                dataReceivedEnvironmentThreadCount = 0;

                // Background so it does not keep the process alive; it loops until isDisposed is
                // set.
                environmentThread = new Thread(EnvironmentThreadDelegate);
                environmentThread.IsBackground = true;
                environmentThread.Priority = ThreadPriority.Lowest;
                environmentThread.Start();

                // Leaves Id as Guid.Empty, which the receive handler uses as the signal to assign
                // names and ids on the first parsed message.
                Clear();
            }
            catch
            {
                // Releases whatever was built before the failure, then rethrows so the caller
                // still sees the exception.
                Dispose();
                throw;
            }
        }
        #endregion

        // Clear Method
        #region Clear
        private void Clear()
        {
            // Resetting to Guid.Empty makes the next parsed message regenerate the environment's
            // and trackers' ids and names.
            Id = Guid.Empty;
            Name = "FreeDClient Environment";
            Verison = "0.0.0";

            for (var i = 0; i < PositionTrackerList.Count; i++)
            {
                PositionTrackerList[i].Clear();
            }

            for (var i = 0; i < RotationTrackerList.Count; i++)
            {
                RotationTrackerList[i].Clear();
            }

            for (var i = 0; i < NumericTrackerList.Count; i++)
            {
                NumericTrackerList[i].Clear();
            }

            isDataReceivedActive = false;
            IsActive = false;
        }
        #endregion

        // Tracker StateChanged Event Delegate Method
        #region TrackerStateChangedDelegate
        private void FreeDClientEnvironment_StateChanged(object sender, EventArgs e)
        {
            OnStateChanged(e);
        }
        #endregion

        // DataReceived Event Delegate Method
        #region DataReceivedDelegate+
        private void Client_DataReceived(object sender, Garnoria.Net.DataReceivedEventArgs args)
        {
            // For example, if the last packet finished processing 5 ms ago, this packet is ignored
            // entirely and its bytes never reach byteList.
            if (isDataReceivedActive == false && DataSyncStopwatch.ElapsedMilliseconds > dataReceivedTimeout)
            {
                isDataReceivedActive = true;

                try
                {
                    // Stale bytes that never formed a message are thrown away here, so the buffer
                    // stays bounded.
                    if (byteList.Count > maxByteCount)
                    {
                        byteList.Clear();
                    }

                    byteList.AddRange(args.Data);

                    var findFreeDMessageStartIndex = -1;

                    // Locates the first 0xD1 byte; earlier bytes are treated as garbage.
                    for (var i = 0; i < byteList.Count; i++)
                    {
                        if (byteList[i] == 0xD1)
                        {
                            findFreeDMessageStartIndex = i;
                            break;
                        }
                    }

                    FreeDD1Message freeDMessage;
                    // Requires all 29 bytes from the start byte to be present; otherwise the bytes
                    // stay buffered for the next packet.
                    if (findFreeDMessageStartIndex >= 0 && byteList.Count >= findFreeDMessageStartIndex + messageByteCount)
                    {
                        var data = byteList.Skip(findFreeDMessageStartIndex).Take(messageByteCount).ToArray();
                        // Removes the message together with any bytes before its start byte.
                        byteList.RemoveRange(0, findFreeDMessageStartIndex + messageByteCount);

                        freeDMessage = FreeDD1Message.Deserialize(data);
                    }
                    else
                    {
                        freeDMessage = null;
                    }

                    // The else branch runs whenever freeDMessage is null, including when no
                    // complete message is buffered, and deactivates every tracker.
                    if (freeDMessage != null)
                    {
                        // First message after construction or Stop: ids are built from strings of
                        // the client's address and port, so the same endpoint gives the same
                        // strings.
                        if (Id == Guid.Empty)
                        {
                            Id = StringUtilities.NewGuid(string.Format("FreeD Client {0}.{1}", client.IPEndPoint.Address, client.IPEndPoint.Port));
                            Name = string.Format("FreeD Client ({0})", client.IPEndPoint.Port);
                            Verison = "1.0.0";

                            PositionTrackerList[0].Id = StringUtilities.NewGuid(string.Format("{0}.position.{1}", Id, 0));
                            PositionTrackerList[0].Name = string.Format("{0} Position", Name);
                            PositionTrackerList[0].Verison = "1.0.0";

                            RotationTrackerList[0].Id = StringUtilities.NewGuid(string.Format("{0}.rotation.{1}", Id, 0));
                            RotationTrackerList[0].Name = string.Format("{0} Rotation", Name);
                            RotationTrackerList[0].Verison = "1.0.0";

                            NumericTrackerList[0].Id = StringUtilities.NewGuid(string.Format("{0}.numeric.{1}", Id, 0));
                            NumericTrackerList[0].Name = string.Format("{0} Zoom", Name);
                            NumericTrackerList[0].Verison = "1.0.0";

                            NumericTrackerList[1].Id = StringUtilities.NewGuid(string.Format("{0}.numeric.{1}", Id, 1));
                            NumericTrackerList[1].Name = string.Format("{0} Focus", Name);
                            NumericTrackerList[1].Verison = "1.0.0";

                            IsActive = true;
                        }

                        // Raw angles are divided by 32768, with Y and Z negated; for example a
                        // RotationX of 2949120 gives 90 before normalization.
                        var rotationY = QuaternionUtilities.NormalizeEulerAngle((((double)-freeDMessage.RotationY) / 32768), 0);
                        var rotationX = QuaternionUtilities.NormalizeEulerAngle((((double)freeDMessage.RotationX) / 32768), 0);
                        var rotationZ = QuaternionUtilities.NormalizeEulerAngle((((double)-freeDMessage.RotationZ) / 32768), 0);

                        // Raw positions are divided by 64000, so 64000 becomes 1.0; the message's
                        // Z and Y are swapped into the vector's Y and Z.
                        var positionX = (((float)freeDMessage.PositionX) / 64000);
                        var positionY = (((float)freeDMessage.PositionZ) / 64000);
                        var positionZ = (((float)freeDMessage.PositionY) / 64000);

                        // Zoom and focus are divided by 524288, so a raw 262144 becomes 0.5.
                        var zoom = (((float)freeDMessage.Zoom) / 524288);
                        var focus = (((float)freeDMessage.Focus) / 524288);

                        var position = new Vector3(positionX, positionY, positionZ);
                        // Arguments are passed in the order Y, X, Z.
                        var rotation = QuaternionUtilities.Euler(rotationY, rotationX, rotationZ);

                        PositionTrackerList[0].Position = position;
                        PositionTrackerList[0].PositionDataObject.Value = PositionTrackerList[0].Position;
                        PositionTrackerList[0].PositionDataObject.IsActive = true;
                        // Converts the millisecond interval to seconds, for example 17 ms becomes
                        // 0.017.
                        PositionTrackerList[0].SyncInterval = (DataSyncInterval / 1000f);
                        PositionTrackerList[0].IsActive = true;

                        RotationTrackerList[0].Rotation = rotation;
                        RotationTrackerList[0].RotationDataObject.Value = RotationTrackerList[0].Rotation;
                        RotationTrackerList[0].RotationDataObject.IsActive = true;
                        RotationTrackerList[0].SyncInterval = (DataSyncInterval / 1000f);
                        RotationTrackerList[0].IsActive = true;

                        NumericTrackerList[0].Numeric = zoom;
                        NumericTrackerList[0].NumericDataObject.Value = NumericTrackerList[0].Numeric;
                        NumericTrackerList[0].NumericDataObject.IsActive = true;
                        NumericTrackerList[0].SyncInterval = (DataSyncInterval / 1000f);
                        NumericTrackerList[0].IsActive = true;

                        NumericTrackerList[1].Numeric = focus;
                        NumericTrackerList[1].NumericDataObject.Value = NumericTrackerList[1].Numeric;
                        NumericTrackerList[1].NumericDataObject.IsActive = true;
                        NumericTrackerList[1].SyncInterval = (DataSyncInterval / 1000f);
                        NumericTrackerList[1].IsActive = true;

                        dataReceivedCount++;
                    }
                    else
                    {
                        for (var i = 0; i < PositionTrackerList.Count; i++)
                        {
                            PositionTrackerList[i].PositionDataObject.IsActive = false;
                            PositionTrackerList[i].SyncInterval = 0;
                            PositionTrackerList[i].IsActive = false;
                        }

                        for (var i = 0; i < RotationTrackerList.Count; i++)
                        {
                            RotationTrackerList[i].RotationDataObject.IsActive = false;
                            RotationTrackerList[i].SyncInterval = 0;
                            RotationTrackerList[i].IsActive = false;
                        }

                        for (var i = 0; i < NumericTrackerList.Count; i++)
                        {
                            NumericTrackerList[i].NumericDataObject.IsActive = false;
                            NumericTrackerList[i].SyncInterval = 0;
                            NumericTrackerList[i].IsActive = false;
                        }

                        IsActive = false;
                    }
                }
                catch
                {
                }
                finally
                {
                    // Ticks are 100 ns, so dividing by 10000 gives milliseconds; adding 3000 ticks
                    // shifts the rounding point: 167000 ticks (16.7 ms) gives 17, 169000 ticks
                    // (16.9 ms) gives 17, 166000 ticks (16.6 ms) gives 16.
                    DataSyncInterval = ((DataSyncStopwatch.Elapsed.Ticks + 3000) / 10000);
                    // Restarting here means the 10 ms drop window at the top is measured from the
                    // end of this processing, not from packet arrival.
                    DataSyncStopwatch.Restart();
                    isDataReceivedActive = false;

                    // Runs even when parsing failed or no message was found, so subscribers are
                    // notified once per processed packet.
                    if (IsReceiveSyncActive)
                    {
                        Thread.CurrentThread.Priority = ThreadPriority.Highest;
                        OnReferenceSync(EventArgs.Empty);
                    }
                }
            }
        }
        #endregion

        // Environment Thread Delegate method
        #region EnvironmentThreadDelegate
        private void EnvironmentThreadDelegate()
        {
            // The isDisposed check comes after a full sleep, so the loop can outlive Dispose by up
            // to one second.
            do
            {
                try
                {
                    Thread.Sleep(threadTimeout);

                    // True only if at least one message was parsed during the last second; a
                    // stream of packets that never forms a complete message still reads as
                    // inactive.
                    IsActive = dataReceivedCount > dataReceivedEnvironmentThreadCount;
                    // Remembers the count so the next check looks only at messages parsed after
                    // this point.
                    dataReceivedEnvironmentThreadCount = dataReceivedCount;

                    if (IsActive == false)
                    {
                        for (var i = 0; i < PositionTrackerList.Count; i++)
                        {
                            PositionTrackerList[i].PositionDataObject.IsActive = false;
                            PositionTrackerList[i].SyncInterval = 0;
                            PositionTrackerList[i].IsActive = false;
                        }

                        for (var i = 0; i < RotationTrackerList.Count; i++)
                        {
                            RotationTrackerList[i].RotationDataObject.IsActive = false;
                            RotationTrackerList[i].SyncInterval = 0;
                            RotationTrackerList[i].IsActive = false;
                        }

                        for (var i = 0; i < NumericTrackerList.Count; i++)
                        {
                            NumericTrackerList[i].NumericDataObject.IsActive = false;
                            NumericTrackerList[i].SyncInterval = 0;
                            NumericTrackerList[i].IsActive = false;
                        }
                    }
                }
                catch
                {
                }
            }
            while (isDisposed == false);
        }
        #endregion

        // Start Method
        #region Start
        public void Start()
        {
            try
            {
                // Clears the processing flag in case a previous run left it set.
                IsStarted = true;
                isDataReceivedActive = false;
                client.Start();
            }
            catch
            {
                // A failed client start falls back to Stop, which clears state; the exception is
                // not passed on.
                Stop();
            }
        }
        #endregion

        // Stop Method
        #region Stop
        public void Stop()
        {
            try
            {
                // Failures while stopping are swallowed so Clear and IsStarted always run.
                client.Stop();
            }
            catch
            {
            }
            finally
            {
                // Resets identity and trackers, so after a restart the first message assigns ids
                // and names again.
                Clear();
                IsStarted = false;
            }
        }
        #endregion

        // OnStateChanged Event Call Method
        #region StateChangedEvent
        public event EventHandler StateChanged;

        public void OnStateChanged(EventArgs e)
        {
            if (StateChanged != null)
            {
                // Each handler is invoked asynchronously through BeginInvoke, so raising the event
                // does not wait for subscribers.
                foreach (var handler in StateChanged.GetInvocationList())
                {
                    ((EventHandler)handler)?.BeginInvoke(this, e, null, null);
                }
            }
        }
        #endregion

        // OnReferenceSync Event Call Method
        #region ReferenceSyncEvent
        public delegate void ReceiveSyncEventHandler(object sender, EventArgs args);
        public event ReceiveSyncEventHandler ReceivedSync;

        public void OnReferenceSync(EventArgs e)
        {
            if (ReceivedSync != null)
            {
                foreach (ReceiveSyncEventHandler handler in ReceivedSync.GetInvocationList())
                {
                    // Same asynchronous pattern as OnStateChanged, so the receive callback is not
                    // blocked by subscribers.
                    handler.BeginInvoke(this, e, null, null);
                }
            }
        }
        #endregion

        // ToString Method
        #region ToString
        public override string ToString()
        {
            return Name;
        }
        #endregion

        // Dispose Method
        #region Dispose
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// isDisposed makes repeated calls do nothing, and setting it lets the environment thread's
        /// loop exit.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            try
            {
                if (isDisposed == false)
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
        /// The finalizer passes true as well, so Stop and the client's Stop also run during
        /// finalization.
        /// </summary>
        ~FreeDClientEnvironment()
        {
            Dispose(true);
        }
        #endregion
    }
}
