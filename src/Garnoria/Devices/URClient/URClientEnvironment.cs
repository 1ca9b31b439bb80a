/*
 * Reads a TCP data stream and turns each message into the position and rotation of one tracker.
 * The constructor connects the TCP client's DataReceived event to Client_DataReceived, builds the
 * tracker list and starts a background thread that runs until disposal. Client_DataReceived
 * processes at most about one message per 10 ms. It fills in identity on the first message long
 * enough to parse, then decodes pose values. The background thread checks once a second whether
 * new messages arrived and marks everything inactive if none did. Start and Stop control the
 * client, and Stop resets all state through Clear.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;

using Garnoria.Data;
using Garnoria.Net;
using Garnoria.Utilities;

namespace Garnoria.Devices.URClient
{
    public class URClientEnvironment : IDataReceiver, IDisposable
    {
        #region Private Member Variables

        /// <summary>
        /// Only TrackerList[0] is filled from messages, so the decoding in Client_DataReceived
        /// needs this count to be at least 1.
        /// </summary>
        private const int trackerCount = 1;

        /// <summary>
        /// Messages shorter than this are treated as unparseable, and longer ones are parsed from
        /// their last 1220 bytes only.
        /// </summary>
        private const int messageByteCount = 1220;

        /// <summary>
        /// Milliseconds between liveness checks on the background thread, so a silent connection is
        /// marked inactive within about one to two seconds.
        /// </summary>
        private const int threadTimeout = 1000;

        /// <summary>
        /// Minimum milliseconds since the previous processed message before another is processed.
        /// Messages arriving sooner are dropped, not queued.
        /// </summary>
        private const int dataReceivedTimeout = 10;

        private TCPClient client;

        private Thread environmentThread;

        /// <summary>
        /// Counts processed messages. The background thread compares it with the snapshot in
        /// dataReceivedEnvironmentThreadCount to tell whether any arrived since its last check.
        /// </summary>
        private uint dataReceivedCount;

        private uint dataReceivedEnvironmentThreadCount;

        /// <summary>
        /// Makes Client_DataReceived skip a message while a previous one is still being parsed. The
        /// finally block there clears it.
        /// </summary>
        private bool isDataReceivedActive;

        private bool isActive;

        private bool isDisposed;

        #endregion

        #region Public Properties

        /// <summary>
        /// 시스템의 고유 식별자를 나타냅니다.
        /// </summary>
        public Guid Id
        {
            get; set;
        }

        /// <summary>
        /// 시스템의 이름을 나타냅니다.
        /// </summary>
        public string Name
        {
            get; set;
        }

        /// <summary>
        /// 시스템의 버전을 나타냅니다.
        /// </summary>
        public string Verison
        {
            get; internal set;
        }

        /// <summary>
        /// 시스템이 연결되어 있는지 여부를 나타냅니다.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return isActive;
            }

            // Raises StateChanged only on an actual change, so the once-per-second liveness check
            // stays quiet when nothing changed.
            internal set
            {
                if (isActive != value)
                {
                    isActive = value;

                    OnStateChanged(EventArgs.Empty);
                }
            }
        }

        public List<IDataProvider> DataProviderList
        {
            get; internal set;
        }

        public Stopwatch DataSyncStopwatch
        {
            get; internal set;
        }
        
        /// <summary>
        /// Milliseconds between the two most recently processed messages, rounded as computed in
        /// Client_DataReceived.
        /// </summary>
        public long DataSyncInterval
        {
            get; internal set;
        }

        public event EventHandler StateChanged;

        #endregion

        #region Device-Specific Properties

        public List<URClientTracker> TrackerList
        {
            get; internal set;
        }

        #endregion

        #region Constructors

        public URClientEnvironment(IPEndPoint ipEndPoint)
        {
            try
            {
                isDisposed = false;

                client = new TCPClient(ipEndPoint);

                client.DataReceived += Client_DataReceived;
                
                TrackerList = new List<URClientTracker>();

                for (int i = 0; i < trackerCount; i++)
                {
                    TrackerList.Add(new URClientTracker());

                    TrackerList[i].StateChanged += URClientEnvironment_StateChanged;
                }

                // Exposes the same tracker objects as data providers. The list is built once, so
                // it holds only the trackers created here.
                DataProviderList = TrackerList.Select(t => t as IDataProvider).ToList();
                
                DataSyncStopwatch = Stopwatch.StartNew();

                DataSyncInterval = 0;

                dataReceivedCount = 0;

                dataReceivedEnvironmentThreadCount = 0;

                // The liveness thread starts before Start is called, so IsActive stays false until
                // messages flow. As a background thread it does not keep the process alive.
                environmentThread = new Thread(EnvironmentThreadDelegate);

                environmentThread.IsBackground = true;

                environmentThread.Priority = ThreadPriority.Lowest;

                environmentThread.Start();

                // Sets the default name and version and an empty Id, so the first parseable
                // message fills in the endpoint-based identity.
                Clear();
            }
            catch
            {
                // If construction fails, the instance is disposed rather than left half-built, and
                // the exception is passed on to the caller.
                Dispose();
                throw;
            }
        }

        #endregion

        #region Private Methods

        private void Clear()
        {
            Id = Guid.Empty;

            Name = "URClient Environment";

            Verison = "0.0.0";

            for (int i = 0; i < TrackerList.Count; i++)
            {
                TrackerList[i].Clear();
            }

            // Resetting the guard here keeps a flag left set by an interrupted parse from blocking
            // later messages.
            isDataReceivedActive = false;
            
            IsActive = false;
        }

        /// <summary>
        /// Forwards tracker state changes as this environment's StateChanged, passing on the
        /// tracker's event arguments.
        /// </summary>
        private void URClientEnvironment_StateChanged(object sender, EventArgs e)
        {
            OnStateChanged(e);
        }

        private void Client_DataReceived(object sender, Garnoria.Net.DataReceivedEventArgs args)
        {
            // Example: if the previous processed message finished 7 ms ago, the stopwatch reads 7
            // and this message is dropped. At 11 ms it is processed.
            if (!isDataReceivedActive && DataSyncStopwatch.ElapsedMilliseconds > dataReceivedTimeout)
            {
                isDataReceivedActive = true;

                try
                {
                    if (args.Data.Length >= messageByteCount)
                    {
                        // Runs once per connection, since Clear resets Id on Stop. The environment
                        // Id is built from a string with the endpoint address and port, and the
                        // tracker Id from the environment Id plus index 0.
                        if (Id == Guid.Empty)
                        {
                            Id = StringUtilities.NewGuid($"Universal Robots Client {client.IPEndPoint.Address}.{client.IPEndPoint.Port}");

                            Name = $"Universal Robots Client ({client.IPEndPoint.Address})";

                            Verison = "1.0.0";

                            TrackerList[0].Id = StringUtilities.NewGuid($"{Id}.{0}");

                            TrackerList[0].Name = $"{Name}";

                            TrackerList[0].Verison = "1.0.0";

                            IsActive = true;
                        }

                        // Takes the trailing 1220 bytes, so extra leading bytes in a longer buffer
                        // are ignored.
                        byte[] receivedData = ArrayUtilities.Slice(args.Data, args.Data.Length - messageByteCount, messageByteCount);

                        // Reversing the whole slice flips each 8-byte value's byte order before
                        // BitConverter reads it, and makes offsets count from the end. Length -
                        // 452 covers original bytes 444 to 451, and Length - 460 covers 452 to
                        // 459, so the six doubles sit back to back from byte 444 through 491.
                        Array.Reverse(receivedData);

                        Single x = (float)BitConverter.ToDouble(receivedData, receivedData.Length - 452);
                        Single y = (float)BitConverter.ToDouble(receivedData, receivedData.Length - 460);
                        Single z = (float)BitConverter.ToDouble(receivedData, receivedData.Length - 468);
                        // 57.295776 is 180/π and converts each rotation component from radians to
                        // degrees.
                        Single rx = (float)BitConverter.ToDouble(receivedData, receivedData.Length - 476) * 57.295776f;
                        Single ry = (float)BitConverter.ToDouble(receivedData, receivedData.Length - 484) * 57.295776f;
                        Single rz = (float)BitConverter.ToDouble(receivedData, receivedData.Length - 492) * 57.295776f;
                        
                        // Y and Z are swapped in both the rotation vector and the position.
                        var rotationVector = new System.Numerics.Vector3(rx, rz, ry);

                        var angle = rotationVector.Length();

                        var position = new System.Numerics.Vector3(x, z, y);
                        
                        // The vector's length is the rotation angle, in degrees here because the
                        // components were scaled. Multiplying by 0.017453292 (π/180) turns it back
                        // into radians, and the angle is negated before building the quaternion.
                        var rotation = System.Numerics.Quaternion.CreateFromAxisAngle(QuaternionUtilities.Normalize(rotationVector), -angle * 0.017453292f);

                        TrackerList[0].Position = position;

                        ((PositionObject)TrackerList[0].PositionDataObject).Value = TrackerList[0].Position;

                        ((PositionObject)TrackerList[0].PositionDataObject).IsActive = true;

                        // Converts to seconds, so a DataSyncInterval of 16 gives 0.016.
                        TrackerList[0].SyncInterval = DataSyncInterval / 1000f;

                        TrackerList[0].IsActive = true;

                        TrackerList[0].Rotation = rotation;

                        ((RotationObject)TrackerList[0].RotationDataObject).Value = TrackerList[0].Rotation;

                        ((RotationObject)TrackerList[0].RotationDataObject).IsActive = true;

                        TrackerList[0].SyncInterval = DataSyncInterval / 1000f;

                        TrackerList[0].IsActive = true;

                        dataReceivedCount++;
                    }
                    else
                    {
                        // A message too short to parse marks every tracker and the environment
                        // inactive at once instead of waiting for the liveness check.
                        for (int i = 0; i < TrackerList.Count; i++)
                        {
                            ((PositionObject)TrackerList[i].PositionDataObject).IsActive = false;

                            ((RotationObject)TrackerList[i].RotationDataObject).IsActive = false;

                            TrackerList[i].SyncInterval = 0;

                            TrackerList[i].IsActive = false;
                        }

                        IsActive = false;
                    }
                }
                catch
                {
                    // Do nothing.
                }
                finally
                {
                    // Converts elapsed ticks (10,000 per millisecond) to whole milliseconds,
                    // adding 3,000 so a remainder of 0.7 ms or more rounds up. For example, 15,800
                    // ticks gives 1 and 17,000 gives 2. The restart then times the gap to the next
                    // processed message, which the 10 ms throttle also reads.
                    this.DataSyncInterval = (DataSyncStopwatch.Elapsed.Ticks + 3000) / 10000;

                    DataSyncStopwatch.Restart();

                    isDataReceivedActive = false;
                }
            }
        }

        private void EnvironmentThreadDelegate()
        {
            // Loops until Dispose sets isDisposed, so the thread ends within one sleep period
            // after disposal.
            do
            {
                try
                {
                    Thread.Sleep(threadTimeout);

                    // True only if at least one message was processed since the last check. The
                    // snapshot below sets the baseline for the next check.
                    IsActive = dataReceivedCount > dataReceivedEnvironmentThreadCount;

                    dataReceivedEnvironmentThreadCount = dataReceivedCount;
                    
                    if (!IsActive)
                    {
                        for (int i = 0; i < TrackerList.Count; i++)
                        {
                            ((PositionObject)TrackerList[i].PositionDataObject).IsActive = false;

                            ((RotationObject)TrackerList[i].RotationDataObject).IsActive = false;

                            TrackerList[i].SyncInterval = 0;

                            TrackerList[i].IsActive = false;
                        }
                    }
                }
                catch
                {
                    // Do nothing.
                }
            }
            while (!isDisposed);
        }

        #endregion

        #region Public Methods

        public void Start()
        {
            try
            {
                // Clears any guard left set, so the first message after starting is not skipped.
                isDataReceivedActive = false;

                client.Start();
            }
            catch
            {
                // A failed start falls back to Stop, which resets identity and state. The
                // exception is not passed on.
                Stop();
            }
        }

        public void Stop()
        {
            try
            {
                client.Stop();
            }
            catch
            {
                // Do nothing.
            }
            finally
            {
                // Clear runs whether or not the client stops cleanly, leaving an empty Id for the
                // next connection to fill.
                Clear();
            }
        }

        public void OnStateChanged(EventArgs e)
        {
            if (StateChanged != null)
            {
                // Each handler is started asynchronously with no callback. Subscribers therefore
                // run off the raising thread, possibly out of order, and the raiser does not wait
                // for them.
                foreach (EventHandler item in StateChanged.GetInvocationList())
                {
                    item?.BeginInvoke(this, e, null, null);
                }
            }
        }

        public override string ToString()
        {
            return Name;
        }

        #endregion

        #region IDisposable Interface

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The isDisposed check makes repeated calls do nothing, and setting it also ends the
        /// liveness thread's loop.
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
                // Do nothing.
            }
        }

        ~URClientEnvironment()
        {
            Dispose(true);
        }

        #endregion
    }
}
