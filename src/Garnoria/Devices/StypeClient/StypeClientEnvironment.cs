/*
 * Turns UDP tracking packets from one endpoint into tracker values. Each accepted datagram is
 * deserialized as a StypeHFMessage and copied into one position tracker, one rotation tracker and
 * two numeric trackers (zoom, then focus), which are also exposed together as data providers. A
 * packet is handled only when no other is in progress and more than 10 ms have passed since the
 * previous handled packet. The time between handled packets becomes each tracker's sync interval.
 * A low-priority background thread checks every second and clears the active flags when no valid
 * message was counted since its last check.
 */
using Garnoria.Data;
using Garnoria.Net;
using Garnoria.Net.Stype;
using Garnoria.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Numerics;
using System.Threading;

namespace Garnoria.Devices.StypeClient
{

    /// <summary>
    /// Owns the UDP client, the tracker lists and the watchdog thread; all of them are created in
    /// the constructor and kept until disposal.
    /// </summary>
    public class StypeClientEnvironment : IDataReceiver, IDisposable
    {
        /// <summary>
        /// Number of tracker sets; each set is one position, one rotation and two numeric trackers,
        /// so the numeric list holds twice this count.
        /// </summary>
        private const int trackerCount = 1;
        /// <summary>
        /// Watchdog sleep in milliseconds; the background loop checks isDisposed only after a
        /// sleep, so it can run up to this long after disposal.
        /// </summary>
        private const int threadTimeout = 1000;

        /// <summary>
        /// Minimum milliseconds since the last handled packet before another is accepted; earlier
        /// packets are dropped, not queued.
        /// </summary>
        private const int dataReceivedTimeout = 10;

        private UDPClient client;

        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Verison { get; internal set; }

        public delegate void ReceiveSyncEventHandler(object sender, EventArgs args);
        public event EventHandler StateChanged;
        public event ReceiveSyncEventHandler ReceivedSync;

        private Thread environmentThread;

        /// <summary>
        /// dataReceivedCount is bumped once per valid message by the receive path; the watchdog
        /// copies it into dataReceivedEnvironmentThreadCount each second and compares the two.
        /// </summary>
        private uint dataReceivedCount;
        private uint dataReceivedEnvironmentThreadCount;
        /// <summary>
        /// Set while a packet is processed, so an overlapping DataReceived call returns without
        /// doing anything.
        /// </summary>
        private bool isDataReceivedActive;

        private bool isActive;

        private bool isDisposed;

        public bool IsActive
        {
            get { return isActive; }
            internal set
            {
                // StateChanged is raised only on a real change, so repeated writes of the same
                // value from the receive path and the watchdog stay silent.
                if(isActive != value)
                {
                    isActive = value;
                    OnStateChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Filled in constructor order: position trackers, then rotation, then numeric (zoom before
        /// focus).
        /// </summary>
        public List<IDataProvider> DataProviderList { get; internal set; }

        /// <summary>
        /// Measures time since the last handled packet; DataSyncInterval holds that time in whole
        /// milliseconds, computed in the receive path.
        /// </summary>
        public Stopwatch DataSyncStopwatch { get; internal set; }
        public long DataSyncInterval { get; internal set; }

        /// <summary>
        /// When true, each handled packet raises ReceivedSync.
        /// </summary>
        public bool IsReceiveSyncActive { get; set; }

        public List<StypeClientPositionTracker> PositionTrackerList { get; internal set; }
        public List<StypeClientRotationTracker> RotationTrackerList { get; internal set; }

        public List<StypeClientNumericTracker> NumericTrackerList { get; internal set; }

        public bool IsStarted { get; internal set; }

        /// <summary>
        /// The watchdog thread is started here, before Start is called, so it runs even while the
        /// socket is closed.
        /// </summary>
        public StypeClientEnvironment(IPEndPoint ipEndPoint, bool isReceiveSyncActive)
        {
            try
            {
                isDisposed = false;

                client = new UDPClient(ipEndPoint);
                client.DataReceived += Client_DataReceived;

                IsReceiveSyncActive = isReceiveSyncActive;

                IsStarted = false;

                PositionTrackerList = new List<StypeClientPositionTracker>();
                RotationTrackerList = new List<StypeClientRotationTracker>();
                NumericTrackerList = new List<StypeClientNumericTracker>();
                // Numeric trackers come in pairs, so set i uses indices i*2 (zoom) and i*2+1
                // (focus); with trackerCount 1 these are 0 and 1.
                for(int i = 0; i < trackerCount; i++)
                {
                    PositionTrackerList.Add(new StypeClientPositionTracker());
                    RotationTrackerList.Add(new StypeClientRotationTracker());
                    NumericTrackerList.Add(new StypeClientNumericTracker()); //zoom
                    NumericTrackerList.Add(new StypeClientNumericTracker()); //focus

                    // Every tracker's state change is forwarded as this environment's
                    // StateChanged.
                    PositionTrackerList[i].StateChanged += StypeClientEnvironment_StateChanged;
                    RotationTrackerList[i].StateChanged += StypeClientEnvironment_StateChanged;
                    NumericTrackerList[i * 2].StateChanged += StypeClientEnvironment_StateChanged;
                    NumericTrackerList[i * 2 + 1].StateChanged += StypeClientEnvironment_StateChanged;
                }

                DataProviderList = new List<IDataProvider>();
                DataProviderList.AddRange(PositionTrackerList.Select(t => { return (IDataProvider)t; }).ToList());
                DataProviderList.AddRange(RotationTrackerList.Select(t => { return (IDataProvider)t; }).ToList());
                DataProviderList.AddRange(NumericTrackerList.Select(t => { return (IDataProvider)t; }).ToList());

                // Started at construction, so the first packet is accepted once more than 10 ms
                // have passed.
                DataSyncStopwatch = Stopwatch.StartNew();
                DataSyncInterval = 0;
                dataReceivedCount = 0;
                dataReceivedEnvironmentThreadCount = 0;

                environmentThread = new Thread(new ThreadStart(EnvironmentThreadDelegate));
                environmentThread.IsBackground = true;
                environmentThread.Priority = ThreadPriority.Lowest;
                environmentThread.Start();

                // Sets the default name and version and an empty Id; the first valid message then
                // assigns real identities.
                Clear();
            }
            catch
            {
                // Any failure during construction leaves the object disposed, which also ends the
                // watchdog loop, and is passed on to the caller.
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// Resets identity to defaults and clears every tracker; because Id becomes Guid.Empty, the
        /// next valid message after a Stop assigns ids and names again.
        /// </summary>
        private void Clear()
        {
            Id = Guid.Empty;
            Name = "StypeClient Environment";
            Verison = "0.0.0";

            for (int i = 0; i < PositionTrackerList.Count; i++)
            {
                PositionTrackerList[i].Clear();
            }

            for (int i = 0; i < RotationTrackerList.Count; i++)
            {
                RotationTrackerList[i].Clear();
            }

            for (int i = 0; i < NumericTrackerList.Count; i++)
            {
                NumericTrackerList[i].Clear();
            }

            isDataReceivedActive = false;

            IsActive = false;
        }

        private void StypeClientEnvironment_StateChanged(object sender, EventArgs e)
        {
            OnStateChanged(e);
        }

        private void Client_DataReceived(object sender, Garnoria.Net.DataReceivedEventArgs args)
        {
            // Two gates: a packet is ignored while another is being processed, and also when no
            // more than dataReceivedTimeout ms have passed since the stopwatch was last restarted.
            if (!isDataReceivedActive)
            {
                if(DataSyncStopwatch.ElapsedMilliseconds > dataReceivedTimeout)
                {
                    isDataReceivedActive = true;

                    try
                    {
                        StypeHFMessage message = StypeHFMessage.Deserialize(args.Data);

                        if (message != null)
                        {
                            // Identity is set on the first valid message after construction or
                            // Stop: the environment Id comes from address and port, tracker Ids
                            // from the environment Id plus kind and index, and names use the port.
                            if(Id == Guid.Empty)
                            {
                                Id = StringUtilities.NewGuid(string.Format("Stype Client {0}.{1}", client.IPEndPoint.Address, client.IPEndPoint.Port));
                                Name = string.Format("Stype Client ({0})", client.IPEndPoint.Port);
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

                            // Axes are remapped from the message: position Z is negated, rotation
                            // X takes the negated message Y, rotation Y takes message X, and
                            // rotation Z is negated.
                            float positionX = message.PositionX;     // mm
                            float positionY = message.PositionY;     // mm
                            float positionZ = -message.PositionZ;    // mm

                            double rotationX = QuaternionUtilities.NormalizeEulerAngle(-message.RotationY, 0);     // degrees 0 
                            double rotationY = QuaternionUtilities.NormalizeEulerAngle(message.RotationX, 0);      // degrees 0
                            double rotationZ = QuaternionUtilities.NormalizeEulerAngle(-message.RotationZ, 0);     // degrees 0 

                            float zoom = message.Zoom;     // mm
                            float focusdistance = message.Focus;    // mm 

                            Vector3 position = new Vector3(positionX, positionY, positionZ);
                            Quaternion rotation = QuaternionUtilities.Euler(rotationX, rotationY, rotationZ);
                            
                            // Each tracker gets its value, its data object's value and active
                            // flag, and the last interval in seconds; for example, a
                            // DataSyncInterval of 17 gives a SyncInterval of 0.017.
                            PositionTrackerList[0].Position = position;
                            ((PositionObject)PositionTrackerList[0].PositionDataObject).Value = PositionTrackerList[0].Position;
                            ((PositionObject)PositionTrackerList[0].PositionDataObject).IsActive = true;
                            PositionTrackerList[0].SyncInterval = DataSyncInterval / 1000.0f;
                            PositionTrackerList[0].IsActive = true;

                            RotationTrackerList[0].Rotation = rotation;
                            ((RotationObject)RotationTrackerList[0].RotationDataObject).Value = RotationTrackerList[0].Rotation;
                            ((RotationObject)RotationTrackerList[0].RotationDataObject).IsActive = true;
                            RotationTrackerList[0].SyncInterval = DataSyncInterval / 1000.0f;
                            RotationTrackerList[0].IsActive = true;

                            NumericTrackerList[0].Numeric = zoom;
                            ((NumericObject)NumericTrackerList[0].NumericDataObject).Value = NumericTrackerList[0].Numeric;
                            ((NumericObject)NumericTrackerList[0].NumericDataObject).IsActive = true;
                            NumericTrackerList[0].SyncInterval = DataSyncInterval / 1000.0f;
                            NumericTrackerList[0].IsActive = true;

                            NumericTrackerList[1].Numeric = focusdistance;
                            ((NumericObject)NumericTrackerList[1].NumericDataObject).Value = NumericTrackerList[1].Numeric;
                            ((NumericObject)NumericTrackerList[1].NumericDataObject).IsActive = true;
                            NumericTrackerList[1].SyncInterval = DataSyncInterval / 1000.0f;
                            NumericTrackerList[1].IsActive = true;

                            // Counted only for valid messages; this count is what keeps the
                            // watchdog from marking everything inactive.
                            dataReceivedCount++;
                        }
                        else
                        {
                            // A message that deserializes to null marks every tracker and its data
                            // object inactive and zeroes their intervals, without counting toward
                            // the watchdog.
                            for (int i = 0; i < PositionTrackerList.Count; i++)
                            {
                                ((PositionObject)PositionTrackerList[i].PositionDataObject).IsActive = false;
                                PositionTrackerList[i].SyncInterval = 0;
                                PositionTrackerList[i].IsActive = false;
                            }

                            for (int i = 0; i < RotationTrackerList.Count; i++)
                            {
                                ((RotationObject)RotationTrackerList[i].RotationDataObject).IsActive = false;
                                RotationTrackerList[i].SyncInterval = 0;
                                RotationTrackerList[i].IsActive = false;
                            }

                            for (int i = 0; i < NumericTrackerList.Count; i++)
                            {
                                ((NumericObject)NumericTrackerList[i].NumericDataObject).IsActive = false;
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
                        // Runs even for null or failed messages. Elapsed ticks are 100 ns each, so
                        // dividing by 10000 gives milliseconds, and adding 3000 rounds up only
                        // fractions of at least 0.7 ms: 16.75 ms is 167500 ticks, and
                        // (167500+3000)/10000 = 17, while 16.6 ms gives 16.
                        DataSyncInterval = (DataSyncStopwatch.Elapsed.Ticks + 3000L) / 10000L;
                        // Restarting here starts the next 10 ms gate from the end of this packet's
                        // handling.
                        DataSyncStopwatch.Restart();

                        isDataReceivedActive = false;

                        if(IsReceiveSyncActive)
                        {
                            // Raises the priority of whichever thread delivered this packet before
                            // ReceivedSync is raised; the priority is not lowered again
                            // afterwards.
                            Thread.CurrentThread.Priority = ThreadPriority.Highest;
                            OnReferenceSync(EventArgs.Empty);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Watchdog loop: every threadTimeout ms, IsActive becomes true only if at least one valid
        /// message arrived since the previous check. On the tick where the uint counter wraps
        /// around to a smaller value, the check reads as inactive.
        /// </summary>
        private void EnvironmentThreadDelegate()
        {
            do
            {
                // Exceptions are swallowed, so the loop keeps running until disposal.
                try
                {
                    Thread.Sleep(threadTimeout);

                    IsActive = dataReceivedCount > dataReceivedEnvironmentThreadCount;
                    dataReceivedEnvironmentThreadCount = dataReceivedCount;

                    // When inactive, trackers are cleared the same way as for a null message,
                    // while identities and last values are kept.
                    if (!IsActive)
                    {
                        for (int i = 0; i < PositionTrackerList.Count; i++)
                        {
                            ((PositionObject)PositionTrackerList[i].PositionDataObject).IsActive = false;
                            PositionTrackerList[i].SyncInterval = 0;
                            PositionTrackerList[i].IsActive = false;
                        }

                        for (int i = 0; i < RotationTrackerList.Count; i++)
                        {
                            ((RotationObject)RotationTrackerList[i].RotationDataObject).IsActive = false;
                            RotationTrackerList[i].SyncInterval = 0;
                            RotationTrackerList[i].IsActive = false;
                        }

                        for (int i = 0; i < NumericTrackerList.Count; i++)
                        {
                            ((NumericObject)NumericTrackerList[i].NumericDataObject).IsActive = false;
                            NumericTrackerList[i].SyncInterval = 0;
                            NumericTrackerList[i].IsActive = false;
                        }
                    }
                }
                catch
                {
                    
                }
            }
            while (!isDisposed);
        }

        /// <summary>
        /// Clears the processing guard before opening the socket; any failure falls back to Stop,
        /// which resets everything and leaves IsStarted false.
        /// </summary>
        public void Start()
        {
            try
            {
                IsStarted = true;

                isDataReceivedActive = false;
                client.Start();
            }
            catch
            {
                Stop();
            }
        }

        /// <summary>
        /// Errors from closing the client are ignored, and the reset still runs in finally.
        /// </summary>
        public void Stop()
        {
            try
            {
                client.Stop();
            }
            catch
            {

            }
            finally
            {
                Clear();
                IsStarted = false;
            }
        }

        /// <summary>
        /// Each subscriber is called through BeginInvoke, so handlers run asynchronously and the
        /// raising thread, often the receive or watchdog thread, does not wait for them.
        /// </summary>
        public void OnStateChanged(EventArgs e)
        {
            if (StateChanged != null)
            {
                 foreach (EventHandler handler in StateChanged.GetInvocationList())
                 {
                    handler?.BeginInvoke(this, e, null, null);
                 }
            }
        }

        /// <summary>
        /// Uses the same asynchronous per-subscriber call for ReceivedSync.
        /// </summary>
        public void OnReferenceSync(EventArgs e)
        {
            if(ReceivedSync != null)
            {
                foreach (ReceiveSyncEventHandler handler in ReceivedSync.GetInvocationList())
                {
                    handler.BeginInvoke(this, e, null, null);
                }
            }
        }
        /// <summary>
        /// Returns the default name until the first valid message, then the port-based name, and
        /// the default again after Stop.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        // dispose void
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Stop runs only when disposing is true; isDisposed is then set, which the watchdog sees
        /// after its current sleep and exits. Errors are swallowed, and a second call does nothing.
        /// </summary>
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
            catch
            {

            }
        }

        /// <summary>
        /// The finalizer also passes true, so Stop runs on this path as well.
        /// </summary>
        ~StypeClientEnvironment()
        {
            Dispose(true);
        }
    }
}
