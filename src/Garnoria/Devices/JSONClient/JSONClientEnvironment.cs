/*
 * Receives JSON camera data over UDP and exposes it as one position tracker, one rotation tracker
 * and two numeric trackers (zoom and focus), which are also listed as data providers. The UDP
 * client's DataReceived handler parses each accepted message. On the first valid message after a
 * clear it gives the environment and its trackers their identity, and on every valid message it
 * writes the new values along with the measured interval between messages. A low-priority
 * background thread wakes once a second and marks the environment and every tracker inactive when
 * no valid message was counted since its last wake. Start and Stop drive the UDP client, Stop and
 * Dispose reset all state through Clear, and state changes of the environment and its trackers
 * reach StateChanged subscribers asynchronously.
 */
using Garnoria.Data;
using Garnoria.Net;
using Garnoria.Net.JSON;
using Garnoria.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Threading;

namespace Garnoria.Devices.JSONClient
{
    public class JSONClientEnvironment : IDataReceiver, IDisposable
    {
        /// <summary>
        /// Number of tracker groups built by the constructor; each group adds one position, one
        /// rotation and two numeric trackers, so with 1 the numeric list holds indices 0 and 1.
        /// </summary>
        const int trackerCount = 1;

        /// <summary>
        /// Sleep period of the background thread in milliseconds, so a silent source is marked
        /// inactive within about one to two seconds.
        /// </summary>
        const int threadTimeout = 1000;

        /// <summary>
        /// Minimum milliseconds since the stopwatch was last restarted before another message is
        /// handled; datagrams arriving sooner are dropped without being parsed.
        /// </summary>
        const int dataReceivedTimeout = 10;

        public event EventHandler StateChanged;

        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Verison { get; internal set; }

        public bool IsActive
        {
            get
            {
                return isActive;
            }
            internal set
            {
                // Only an actual change raises StateChanged, so repeated assignment of the same
                // value from the handler or the background thread does not flood subscribers.
                if (isActive != value)
                {
                    isActive = value;
                    OnStateChanged(EventArgs.Empty);
                }
            }
        }

        public List<JSONClientPositionTracker> PositionTrackerList { get; internal set; }

        public List<JSONClientRotationTracker> RotationTrackerList { get; internal set; }

        public List<JSONClientNumericTracker> NumericTrackerList { get; internal set; }

        public List<IDataProvider> DataProviderList { get; internal set; }

        public Stopwatch DataSyncStopwatch { get; internal set; }

        public long DataSyncInterval { get; internal set; }

        public bool IsStarted { get; internal set; }

        UDPClient client;
        Thread environmentThread;
        /// <summary>
        /// Counts handled valid messages; the background thread compares it with
        /// dataReceivedEnvironmentThreadCount, its copy from the previous wake, to decide whether
        /// data arrived.
        /// </summary>
        uint dataReceivedCount;
        uint dataReceivedEnvironmentThreadCount;
        /// <summary>
        /// Set while a message is being handled so that overlapping DataReceived calls return at
        /// once; reset in the handler's finally block, by Start and by Clear.
        /// </summary>
        bool isDataReceivedActive;

        bool isActive;
        bool isDisposed;

        public JSONClientEnvironment(IPEndPoint ipEndPoint)
        {
            try
            {
                isDisposed = false;

                client = new UDPClient(ipEndPoint);
                // Routes every received datagram to Client_DataReceived; receiving itself is
                // switched on by Start through client.Start.
                client.DataReceived += Client_DataReceived;

                IsStarted = false;

                PositionTrackerList = new List<JSONClientPositionTracker>();
                RotationTrackerList = new List<JSONClientRotationTracker>();
                NumericTrackerList = new List<JSONClientNumericTracker>();

                for (int i = 0; i < trackerCount; i++)
                {
                    PositionTrackerList.Add(new JSONClientPositionTracker());
                    RotationTrackerList.Add(new JSONClientRotationTracker());
                    NumericTrackerList.Add(new JSONClientNumericTracker());
                    NumericTrackerList.Add(new JSONClientNumericTracker());
                    PositionTrackerList[i].StateChanged += JSONClientEnvironment_StateChanged;
                    RotationTrackerList[i].StateChanged += JSONClientEnvironment_StateChanged;
                    // Numeric trackers come two per group, so group i owns indices i*2 and i*2+1;
                    // for i = 0 that is 0 (zoom) and 1 (focus), as named in Client_DataReceived.
                    NumericTrackerList[i * 2].StateChanged += JSONClientEnvironment_StateChanged;
                    NumericTrackerList[i * 2 + 1].StateChanged += JSONClientEnvironment_StateChanged;
                }

                DataProviderList = new List<IDataProvider>();
                // Providers are listed position first, then rotation, then numeric, so with one
                // group the order is position, rotation, zoom, focus.
                DataProviderList.AddRange(PositionTrackerList.Select(t => t as IDataProvider).ToList());
                DataProviderList.AddRange(RotationTrackerList.Select(t => t as IDataProvider).ToList());
                DataProviderList.AddRange(NumericTrackerList.Select(t => t as IDataProvider).ToList());

                // Started here, so the first message's 10 ms gate and its interval are measured
                // from construction.
                DataSyncStopwatch = Stopwatch.StartNew();

                DataSyncInterval = 0;

                dataReceivedCount = 0;

                dataReceivedEnvironmentThreadCount = 0;

                // The watchdog runs for the object's whole life, independent of Start and Stop; as
                // a background thread it does not keep the process alive.
                environmentThread = new Thread(EnvironmentThreadDelegate);
                environmentThread.IsBackground = true;
                environmentThread.Priority = ThreadPriority.Lowest;
                environmentThread.Start();

                // Leaves Id empty, which makes the first valid message assign the real identity.
                Clear();
            }
            catch
            {
                // A construction failure disposes the partial object and is passed on to the
                // caller.
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// Resets the environment to its unconnected state: empty Id, placeholder name and version,
        /// every tracker cleared, gate released and IsActive false. Because Id returns to empty,
        /// the next valid message after Stop derives the identity again and sets IsActive true.
        /// </summary>
        void Clear()
        {
            Id = Guid.Empty;

            Name = "JSONClient Environment";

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

        /// <summary>
        /// Forwards a tracker's state change as the environment's own StateChanged, keeping the
        /// tracker's args but with the environment as sender.
        /// </summary>
        void JSONClientEnvironment_StateChanged(object sender, EventArgs e)
        {
            OnStateChanged(e);
        }

        /// <summary>
        /// A datagram is dropped if another one is being handled or if 10 ms have not passed since
        /// the last handled one. Otherwise it is parsed as UTF-8 JSON and either written to the
        /// trackers or, when parsing yields null, used to turn every tracker off. Exceptions are
        /// discarded, and every handled path ends by updating DataSyncInterval and restarting the
        /// stopwatch.
        /// </summary>
        private void Client_DataReceived(object sender, Garnoria.Net.DataReceivedEventArgs args)
        {
            if (!isDataReceivedActive && DataSyncStopwatch.ElapsedMilliseconds > dataReceivedTimeout)
            {
                isDataReceivedActive = true;

                try
                {
                    var jSONMessage = JSONMessage.Deserialize(args.Data, Encoding.UTF8);

                    if (jSONMessage != null)
                    {
                        // Identity is assigned once per clear: the environment Id comes from a
                        // string built from the client's endpoint address and port, and each
                        // tracker Id from the environment Id plus its kind and index.
                        if (Id == Guid.Empty)
                        {
                            Id = StringUtilities.NewGuid($"JSON Client {client.IPEndPoint.Address}.{client.IPEndPoint.Port}");

                            Name = $"JSON Client ({client.IPEndPoint.Port})";

                            Verison = "1.0.0";

                            PositionTrackerList[0].Id = StringUtilities.NewGuid($"{Id}.position.{0}");

                            PositionTrackerList[0].Name = $"{Name} Position";

                            PositionTrackerList[0].Verison = "1.0.0";

                            RotationTrackerList[0].Id = StringUtilities.NewGuid($"{Id}.rotation.{0}");

                            RotationTrackerList[0].Name = $"{Name} Rotation";

                            RotationTrackerList[0].Verison = "1.0.0";

                            NumericTrackerList[0].Id = StringUtilities.NewGuid($"{Id}.numeric.{0}");

                            NumericTrackerList[0].Name = $"{Name} Zoom";

                            NumericTrackerList[0].Verison = "1.0.0";

                            NumericTrackerList[1].Id = StringUtilities.NewGuid($"{Id}.numeric.{1}");

                            NumericTrackerList[1].Name = $"{Name} Focus";

                            NumericTrackerList[1].Verison = "1.0.0";

                            IsActive = true;
                        }

                        float x = 0;
                        float y = 0;
                        float z = 0;
                        float rotationX = 0;
                        float rotationY = 0;
                        float rotationZ = 0;
                        float zoom = 0;
                        float focus = 0;

                        // Values are read from Garnoria, then CameraPosition or CameraRotation,
                        // then the axis, or from Garnoria then Zoom or Focus; all four trackers
                        // are updated from the same message.
                        x = jSONMessage.GetValue<float>(0, "Garnoria", "CameraPosition", "X");
                        y = jSONMessage.GetValue<float>(0, "Garnoria", "CameraPosition", "Y");
                        z = jSONMessage.GetValue<float>(0, "Garnoria", "CameraPosition", "Z");
                        rotationX = jSONMessage.GetValue<float>(0, "Garnoria", "CameraRotation", "X");
                        rotationY = jSONMessage.GetValue<float>(0, "Garnoria", "CameraRotation", "Y");
                        rotationZ = jSONMessage.GetValue<float>(0, "Garnoria", "CameraRotation", "Z");
                        zoom = jSONMessage.GetValue<float>(0, "Garnoria", "Zoom");
                        focus = jSONMessage.GetValue<float>(0, "Garnoria", "Focus");

                        var position = new Vector3(x, y, z);

                        // Rotation arrives as three Euler angles and is stored as the quaternion
                        // built by QuaternionUtilities.Euler.
                        var rotation = QuaternionUtilities.Euler(rotationX, rotationY, rotationZ);

                        PositionTrackerList[0].Position = position;
                        PositionTrackerList[0].PositionDataObject.Value = PositionTrackerList[0].Position;
                        PositionTrackerList[0].PositionDataObject.IsActive = true;
                        // DataSyncInterval is in milliseconds, so dividing by 1000f gives seconds,
                        // e.g. 16 becomes 0.016. It holds the interval measured before this
                        // message, since the finally block updates it only afterwards.
                        PositionTrackerList[0].SyncInterval = DataSyncInterval / 1000f;
                        PositionTrackerList[0].IsActive = true;

                        RotationTrackerList[0].Rotation = rotation;
                        RotationTrackerList[0].RotationDataObject.Value = RotationTrackerList[0].Rotation;
                        RotationTrackerList[0].RotationDataObject.IsActive = true;
                        RotationTrackerList[0].SyncInterval = DataSyncInterval / 1000f;
                        RotationTrackerList[0].IsActive = true;

                        NumericTrackerList[0].Numeric = zoom;
                        NumericTrackerList[0].NumericDataObject.Value = NumericTrackerList[0].Numeric;
                        NumericTrackerList[0].NumericDataObject.IsActive = true;
                        NumericTrackerList[0].SyncInterval = DataSyncInterval / 1000f;
                        NumericTrackerList[0].IsActive = true;

                        NumericTrackerList[1].Numeric = focus;
                        NumericTrackerList[1].NumericDataObject.Value = NumericTrackerList[1].Numeric;
                        NumericTrackerList[1].NumericDataObject.IsActive = true;
                        NumericTrackerList[1].SyncInterval = DataSyncInterval / 1000f;
                        NumericTrackerList[1].IsActive = true;

                        // Only non-null messages are counted, so the background thread treats a
                        // run of null parses as no data.
                        dataReceivedCount = dataReceivedCount + 1;
                    }
                    else
                    {
                        // A null parse turns off every tracker and its data object at once and
                        // zeroes their intervals. Id stays set, so the environment's IsActive
                        // comes back only through the background thread's next check.
                        for (int i = 0; i < PositionTrackerList.Count; i++)
                        {
                            PositionTrackerList[i].PositionDataObject.IsActive = false;
                            PositionTrackerList[i].SyncInterval = 0f;
                            PositionTrackerList[i].IsActive = false;
                        }

                        for (int i = 0; i < RotationTrackerList.Count; i++)
                        {
                            RotationTrackerList[i].RotationDataObject.IsActive = false;
                            RotationTrackerList[i].SyncInterval = 0f;
                            RotationTrackerList[i].IsActive = false;
                        }

                        for (int i = 0; i < NumericTrackerList.Count; i++)
                        {
                            NumericTrackerList[i].NumericDataObject.IsActive = false;
                            NumericTrackerList[i].SyncInterval = 0f;
                            NumericTrackerList[i].IsActive = false;
                        }

                        IsActive = false;
                    }

                    return;
                }
                catch
                {
                    // Any exception from parsing or updating is discarded; the finally block still
                    // runs, so the gate is released and timing stays current.
                    return;
                }
                finally
                {
                    // Integer division by 10000 turns 100 ns elapsed ticks into whole units, and
                    // adding 3000 first pushes remainders of 7000 or more up to the next unit. For
                    // example, 165,000 ticks gives 16 and 167,500 gives 17. This runs on every
                    // path, including a failed parse, so the interval always covers the time since
                    // the previous handled message.
                    DataSyncInterval = (DataSyncStopwatch.Elapsed.Ticks + 3000) / 10000;
                    // Restarting here measures the next message's 10 ms gate and its interval from
                    // the end of this handling.
                    DataSyncStopwatch.Restart();

                    // Released last so that no other datagram is accepted before the interval and
                    // the stopwatch are updated.
                    isDataReceivedActive = false;
                }
            }
        }

        /// <summary>
        /// Watchdog loop: each second it sets IsActive from whether dataReceivedCount grew since
        /// the last wake, stores the current count, and on no growth turns every tracker off as the
        /// null-message path does. For example, counts of 40 then 52 keep it active, while 52 then
        /// 52 turns it off. Exceptions are swallowed, and the loop runs until isDisposed is set,
        /// which it only sees after its current sleep.
        /// </summary>
        void EnvironmentThreadDelegate()
        {
            do
            {
                try
                {
                    Thread.Sleep(threadTimeout);

                    IsActive = dataReceivedCount > dataReceivedEnvironmentThreadCount;

                    dataReceivedEnvironmentThreadCount = dataReceivedCount;

                    if (!IsActive)
                    {
                        for (int i = 0; i < PositionTrackerList.Count; i++)
                        {
                            PositionTrackerList[i].PositionDataObject.IsActive = false;
                            PositionTrackerList[i].SyncInterval = 0f;
                            PositionTrackerList[i].IsActive = false;
                        }

                        for (int i = 0; i < RotationTrackerList.Count; i++)
                        {
                            RotationTrackerList[i].RotationDataObject.IsActive = false;
                            RotationTrackerList[i].SyncInterval = 0f;
                            RotationTrackerList[i].IsActive = false;
                        }

                        for (int i = 0; i < NumericTrackerList.Count; i++)
                        {
                            NumericTrackerList[i].NumericDataObject.IsActive = false;
                            NumericTrackerList[i].SyncInterval = 0f;
                            NumericTrackerList[i].IsActive = false;
                        }
                    }
                }
                catch
                {
                }
            } while (!isDisposed);

        }

        /// <summary>
        /// Marks the environment started, releases a leftover gate and starts the UDP client. If
        /// starting throws, Stop resets everything and the failure is not passed to the caller.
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

                return;
            }
        }

        /// <summary>
        /// Stops the UDP client and ignores any exception; the finally block always clears all
        /// state and resets IsStarted, whether or not the client stopped cleanly.
        /// </summary>
        public void Stop()
        {
            try
            {
                client.Stop();

                return;
            }
            catch
            {
                return;
            }
            finally
            {
                Clear();

                IsStarted = false;
            }
        }

        /// <summary>
        /// Each subscriber is invoked separately through BeginInvoke, so the raising thread,
        /// whether the UDP handler or the watchdog, does not wait for the handlers to finish.
        /// </summary>
        public void OnStateChanged(EventArgs e)
        {
            if (StateChanged != null)
            {
                foreach (var item in StateChanged.GetInvocationList())
                {
                    (item as EventHandler)?.BeginInvoke(this, e, null, null);
                }
            }
        }

        public override string ToString()
        {
            // Until the first valid message this is the placeholder name set by Clear.
            return Name;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            try
            {
                // The guard makes repeated disposal do nothing; setting isDisposed also ends the
                // watchdog loop after its current sleep.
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
        /// The finalizer takes the same path as Dispose, including Stop.
        /// </summary>
        ~JSONClientEnvironment()
        {
            Dispose(true);
        }
    }
}
