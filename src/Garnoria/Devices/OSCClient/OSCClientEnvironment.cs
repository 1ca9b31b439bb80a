/*
 * Turns OSC bundles arriving over UDP into camera position, rotation, zoom and focus values held
 * by tracker objects, which other code reads through DataProviderList. Client_DataReceived appends
 * each accepted packet to a byte buffer, cuts out the bytes between the first two "#bundle"
 * markers, deserializes them and copies eight float addresses into one position, one rotation and
 * two numeric trackers. A background thread wakes once a second and compares a counter of applied
 * bundles with its last snapshot, switching the environment and every tracker inactive when
 * nothing was applied in between. Start and Stop drive the UDP client, and Stop resets identities
 * through Clear, so the next bundle names everything again. Tracker state changes are forwarded
 * through this class's own StateChanged event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Threading;
using Garnoria.Devices;
using Garnoria.Net;
using Garnoria.Net.OSC;
using Garnoria.Utilities;

namespace Garnoria.Devices.OSCClient
{
    /// <summary>Represents a OSC Client Environment.</summary>
    public class OSCClientEnvironment : IDataReceiver, IDisposable
    {
        #region Constant

        /// <summary>
        /// Each loop pass in the constructor adds one position, one rotation and two numeric
        /// trackers, so with 1 there are four trackers in total.
        /// </summary>
        private const int trackerCount = 1;
        /// <summary>
        /// Checked before a packet is appended: a buffer already holding more than 6000 bytes is
        /// emptied, e.g. 6010 buffered bytes are discarded and only the new packet remains.
        /// </summary>
        private const int maxByteCount = 6000;
        /// <summary>
        /// Milliseconds the watchdog thread sleeps between checks; at least one bundle must be
        /// applied within each window to keep IsActive true.
        /// </summary>
        private const int threadTimeout = 1000;
        /// <summary>
        /// Milliseconds that must have passed since the last processed packet; a packet arriving
        /// sooner fails the gate in Client_DataReceived and its bytes are not buffered at all.
        /// </summary>
        private const int dataReceivedTimeout = 10;

        #endregion

        #region Private Member

        private UDPClient client;
        /// <summary>
        /// Bytes carried across packets until two "#bundle" markers are present in it.
        /// </summary>
        private List<byte> byteList;
        private Thread environmentThread;
        /// <summary>
        /// Incremented once per applied bundle; the watchdog compares it with its own snapshot.
        /// </summary>
        private uint dataReceivedCount;
        /// <summary>
        /// The watchdog's copy of dataReceivedCount from its previous check.
        /// </summary>
        private uint dataReceivedEnvironmentThreadCount;
        /// <summary>
        /// Set while a packet is processed so that a call arriving meanwhile skips; cleared in the
        /// finally block.
        /// </summary>
        private bool isDataReceivedActive;

        #endregion

        #region Accessor Member

        private bool isActive;

        #endregion

        #region Public Accessor

        /// <summary>Gets or sets id.</summary>
        public Guid Id { get; set; }

        /// <summary>Gets or sets name.</summary>
        public String Name { get; set; }

        /// <summary>Gets version.</summary>
        public String Verison { get; internal set; }

        /// <summary>Gets or sets if read time is running.</summary>
        public bool IsActive
        {
            get => isActive;
            internal set
            {
                // Raises StateChanged only on an actual change, so repeated writes of the same
                // value stay silent.
                if (isActive != value)
                {
                    isActive = value;
                    OnStateChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>Gets a datasync stopwatch.</summary>
        public Stopwatch DataSyncStopwatch { get; internal set; }

        /// <summary>Gets a datasync interval as ticks.</summary>
        public long DataSyncInterval { get; internal set; }

        #endregion

        #region Event

        /// <summary>
        /// Raised both for this environment's IsActive changes and, through
        /// OSCClientEnvironment_StateChanged, for each tracker's.
        /// </summary>
        public event EventHandler StateChanged;

        #endregion

        /// <summary>Gets positiontracker list.</summary>
        public List<OSCClientPositionTracker> PositionTrackerList { get; internal set; }

        /// <summary>Gets rotationtracker list.</summary>
        public List<OSCClientRotationTracker> RotationTrackerList { get; internal set; }

        /// <summary>Gets numerictracker list.</summary>
        public List<OSCClientNumericTracker> NumericTrackerList { get; internal set; }

        /// <summary>Gets dataprovider list.</summary>
        public List<Data.IDataProvider> DataProviderList { get; internal set; }

        /// <summary>Gets if the client is started.</summary>
        public bool IsStarted { get; internal set; }

        /// <summary>Initializes a new instance of the class.</summary>
        /// <param name="ipEndPoint">Ip end point.</param>
        public OSCClientEnvironment(IPEndPoint ipEndPoint)
        {
            // If any step throws, the partly built instance is disposed and the original exception
            // rethrown.
            try
            {
                // The watchdog loop runs while this is false, so it is set before the thread
                // starts.
                isDisposed = false;
                client = new Net.UDPClient(ipEndPoint);
                client.DataReceived += Client_DataReceived;
                byteList = new List<byte>();
                IsStarted = false;

                PositionTrackerList = new List<OSCClientPositionTracker>();
                RotationTrackerList = new List<OSCClientRotationTracker>();
                NumericTrackerList = new List<OSCClientNumericTracker>();
                // Numeric trackers come in pairs, so pass i owns numeric indexes i * 2 and i * 2 +
                // 1, later named Zoom and Focus in Client_DataReceived.
                for (int i = 0; i < trackerCount; i++)
                {
                    PositionTrackerList.Add(new OSCClientPositionTracker());
                    RotationTrackerList.Add(new OSCClientRotationTracker());
                    NumericTrackerList.Add(new OSCClientNumericTracker());
                    NumericTrackerList.Add(new OSCClientNumericTracker());

                    PositionTrackerList[i].StateChanged += OSCClientEnvironment_StateChanged;
                    RotationTrackerList[i].StateChanged += OSCClientEnvironment_StateChanged;
                    NumericTrackerList[i * 2].StateChanged += OSCClientEnvironment_StateChanged;
                    NumericTrackerList[i * 2 + 1].StateChanged += OSCClientEnvironment_StateChanged;
                }

                // Holds the same tracker objects in the order positions, rotations, numerics; with
                // one pass that is position, rotation, zoom, focus.
                DataProviderList = new List<Data.IDataProvider>();
                DataProviderList.AddRange(PositionTrackerList.Select(t => t as Data.IDataProvider).ToList());
                DataProviderList.AddRange(RotationTrackerList.Select(t => t as Data.IDataProvider).ToList());
                DataProviderList.AddRange(NumericTrackerList.Select(t => t as Data.IDataProvider).ToList());
                // Started here so the 10 ms gate and the first measured interval count from
                // construction.
                DataSyncStopwatch = Stopwatch.StartNew();
                DataSyncInterval = 0;
                dataReceivedCount = 0;
                dataReceivedEnvironmentThreadCount = 0;
                // A background thread does not keep the process alive; its loop ends once
                // isDisposed becomes true.
                environmentThread = new Thread(EnvironmentThreadDelegate);
                environmentThread.IsBackground = true;
                environmentThread.Priority = ThreadPriority.Lowest;
                environmentThread.Start();

                // Sets default name, version and an empty Id; IsActive is already false, so no
                // event is raised.
                Clear();
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// Resetting Id to Guid.Empty makes the next applied bundle derive the environment and
        /// tracker ids and names anew.
        /// </summary>
        private void Clear()
        {
            Id = Guid.Empty;
            Name = "OSCClient Environment";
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

        private void OSCClientEnvironment_StateChanged(object sender, EventArgs e)
        {
            OnStateChanged(e);
        }

        /// <summary>
        /// Handles one received packet: passes the re-entry and elapsed-time gate, appends the
        /// bytes, extracts at most one complete bundle and either applies it to the trackers or
        /// deactivates them all.
        /// </summary>
        private void Client_DataReceived(object sender, Net.DataReceivedEventArgs args)
        {
            if (isDataReceivedActive == false && DataSyncStopwatch.ElapsedMilliseconds > dataReceivedTimeout)
            {
                isDataReceivedActive = true;
                try
                {
                    if (byteList.Count > maxByteCount)
                    {
                        byteList.Clear();
                    }
                    byteList.AddRange(args.Data);
                    OSCBundle oscBundle;
                    int start = -1;
                    int end = -1;
                    // Stops before Count - 6 so i + 6 stays in range while matching the seven
                    // ASCII bytes of "#bundle"; only the first two matches are recorded.
                    for (int i = 0; i < byteList.Count - 6; i++)
                    {
                        if (byteList[i] == '#' && byteList[i + 1] == 'b' && byteList[i + 2] == 'u' && byteList[i + 3] == 'n' && byteList[i + 4] == 'd' && byteList[i + 5] == 'l' && byteList[i + 6] == 'e')
                        {
                            if (start < 0)
                            {
                                start = i;
                            }
                            else
                            {
                                end = i;
                                break;
                            }
                        }
                    }
                    // A bundle counts as complete only once the next marker has arrived: markers
                    // at 0 and 120 give bytes 0 to 119, and the second bundle stays buffered until
                    // a third marker follows.
                    if (start >= 0 && end > 0)
                    {
                        byte[] oscByteArray = byteList.Skip(start).Take(end - start).ToArray();
                        // Removes everything before the second marker, including any bytes that
                        // preceded the first one.
                        byteList.RemoveRange(0, end);
                        oscBundle = OSCBundle.Deserialize(oscByteArray);
                    }
                    else
                    {
                        // With no complete bundle in the buffer, the else branch below deactivates
                        // all trackers even while partial data is waiting.
                        oscBundle = null;
                    }

                    if (oscBundle != null)
                    {
                        Dictionary<string, OSCMessage> oscMessageDictionary = oscBundle.Messages;
                        // Id is empty only after construction or Clear, so this naming runs on the
                        // first bundle after each of them.
                        if (Id == Guid.Empty)
                        {
                            // Ids come from StringUtilities.NewGuid applied to text built from the
                            // client's address and port; tracker ids use the environment Id plus
                            // kind and index.
                            Id = StringUtilities.NewGuid($"OSC Client {client.IPEndPoint.Address}.{client.IPEndPoint.Port}");
                            Name = $"OSC Client ({client.IPEndPoint.Port})";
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
                        // Addresses missing from the bundle leave their value at 0.
                        float cameraPositionX = 0;
                        float cameraPositionY = 0;
                        float cameraPositionZ = 0;
                        float cameraRotationX = 0;
                        float cameraRotationY = 0;
                        float cameraRotationZ = 0;
                        float zoom = 0;
                        float focus = 0;
                        if (oscMessageDictionary.ContainsKey("/garnoria/cameraposition/x"))
                        {
                            // The unboxing cast throws if the first argument is not a float; the
                            // empty catch then skips all tracker updates for this packet, while
                            // the finally block still runs.
                            cameraPositionX = (float)oscMessageDictionary["/garnoria/cameraposition/x"].Arguments[0];
                        }
                        if (oscMessageDictionary.ContainsKey("/garnoria/cameraposition/y"))
                        {
                            cameraPositionY = (float)oscMessageDictionary["/garnoria/cameraposition/y"].Arguments[0];
                        }
                        if (oscMessageDictionary.ContainsKey("/garnoria/cameraposition/z"))
                        {
                            cameraPositionZ = (float)oscMessageDictionary["/garnoria/cameraposition/z"].Arguments[0];
                        }
                        if (oscMessageDictionary.ContainsKey("/garnoria/camerarotation/x"))
                        {
                            cameraRotationX = (float)oscMessageDictionary["/garnoria/camerarotation/x"].Arguments[0];
                        }
                        if (oscMessageDictionary.ContainsKey("/garnoria/camerarotation/y"))
                        {
                            cameraRotationY = (float)oscMessageDictionary["/garnoria/camerarotation/y"].Arguments[0];
                        }
                        if (oscMessageDictionary.ContainsKey("/garnoria/camerarotation/z"))
                        {
                            cameraRotationZ = (float)oscMessageDictionary["/garnoria/camerarotation/z"].Arguments[0];
                        }
                        if (oscMessageDictionary.ContainsKey("/garnoria/zoom"))
                        {
                            zoom = (float)oscMessageDictionary["/garnoria/zoom"].Arguments[0];
                        }
                        if (oscMessageDictionary.ContainsKey("/garnoria/focus"))
                        {
                            focus = (float)oscMessageDictionary["/garnoria/focus"].Arguments[0];
                        }
                        Vector3 position = new Vector3(cameraPositionX, cameraPositionY, cameraPositionZ);
                        // The three rotation values are combined into a quaternion by
                        // QuaternionUtilities.Euler, passed in x, y, z order.
                        Quaternion rotation = QuaternionUtilities.Euler(cameraRotationX, cameraRotationY, cameraRotationZ);

                        // Each tracker gets the raw value, the same value in its buffered data
                        // object, and both active flags set.
                        PositionTrackerList[0].Position = position;
                        PositionTrackerList[0].PositionDataObject.Value = PositionTrackerList[0].Position;
                        PositionTrackerList[0].PositionDataObject.IsActive = true;
                        // DataSyncInterval still holds the milliseconds computed in the previous
                        // call's finally block; dividing by 1000 gives seconds, e.g. 16 becomes
                        // 0.016.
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

                        // Lets the watchdog see that bundles are still being applied.
                        dataReceivedCount++;
                    }
                    else
                    {
                        // Every tracker gets SyncInterval 0 and both flags cleared; their last
                        // values are kept.
                        for (int i = 0; i < PositionTrackerList.Count; i++)
                        {
                            PositionTrackerList[i].PositionDataObject.IsActive = false;
                            PositionTrackerList[i].SyncInterval = 0;
                            PositionTrackerList[i].IsActive = false;
                        }
                        for (int i = 0; i < RotationTrackerList.Count; i++)
                        {
                            RotationTrackerList[i].RotationDataObject.IsActive = false;
                            RotationTrackerList[i].SyncInterval = 0;
                            RotationTrackerList[i].IsActive = false;
                        }
                        for (int i = 0; i < NumericTrackerList.Count; i++)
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
                    // Converts the elapsed 100 ns ticks to milliseconds with rounding, 10000 ticks
                    // per millisecond; e.g. 165000 ticks becomes (165000 + 3000) / 10000 = 16.
                    DataSyncInterval = (DataSyncStopwatch.Elapsed.Ticks + 3000) / 10000;
                    // Restarting here makes both the gate and the next interval count from the end
                    // of this call.
                    DataSyncStopwatch.Restart();
                    // Cleared even after an exception, so later packets are not blocked.
                    isDataReceivedActive = false;
                }
            }
        }

        /// <summary>
        /// Watchdog loop: e.g. counter 57 against snapshot 57 means no bundle in the last second,
        /// so the environment and all trackers go inactive, while 58 against 57 sets IsActive true.
        /// Exceptions are swallowed so the loop keeps running, and isDisposed is checked only after
        /// each sleep.
        /// </summary>
        private void EnvironmentThreadDelegate()
        {
            do
            {
                try
                {
                    Thread.Sleep(threadTimeout);

                    IsActive = this.dataReceivedCount > this.dataReceivedEnvironmentThreadCount;
                    this.dataReceivedEnvironmentThreadCount = this.dataReceivedCount;
                    if(IsActive == false)
                    {
                        for (int i = 0; i < PositionTrackerList.Count; i++)
                        {
                            PositionTrackerList[i].PositionDataObject.IsActive = false;
                            PositionTrackerList[i].SyncInterval = 0;
                            PositionTrackerList[i].IsActive = false;
                        }
                        for (int i = 0; i < RotationTrackerList.Count; i++)
                        {
                            RotationTrackerList[i].RotationDataObject.IsActive = false;
                            RotationTrackerList[i].SyncInterval = 0;
                            RotationTrackerList[i].IsActive = false;
                        }
                        for (int i = 0; i < NumericTrackerList.Count; i++)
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
            } while (isDisposed == false);
        }

        /// <summary>Starts the OSC client.</summary>
        public void Start()
        {
            try
            {
                IsStarted = true;
                // Clears a re-entry flag that may have been left set, so the first packet is not
                // skipped.
                isDataReceivedActive = false;

                // IsStarted is set before the client starts, and Stop resets it.
                client.Start();
            }
            catch
            {
                // A start failure is not rethrown; Stop leaves IsStarted false and the environment
                // cleared.
                Stop();
            }
        }

        /// <summary>Stops the OSC client.</summary>
        public void Stop()
        {
            try
            {
                // Errors from the client are ignored; the finally block always clears state.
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

        /// <summary>Raises the StateChanged event.</summary>
        public void OnStateChanged(EventArgs e)
        {
            // Each handler is started on its own through BeginInvoke, so this returns without
            // waiting and handlers may run concurrently.
            if (StateChanged != null)
            {
                foreach (Delegate handler in StateChanged.GetInvocationList())
                {
                    (handler as EventHandler)?.BeginInvoke(this, e, null, null);
                }
            }
        }

        /// <summary>Returns a System.String that represents the current System.Object.</summary>
        public override string ToString()
        {
            return Name;
        }
        #region IDisposable Support
        /// <summary>
        /// Ends the watchdog loop once true.
        /// </summary>
        private bool isDisposed;

        /// <summary>Releases the unmanaged resources used by this instance and optionally releases the managed resources.</summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>Releases the unmanaged resources used by this instance and optionally releases the managed resources.</summary>
        protected void Dispose(bool disposing)
        {
            try
            {
                // Only the first call stops the client; later calls do nothing.
                if (isDisposed == false)
                {
                    if (disposing)
                    {
                        this.Stop();
                    }
                    isDisposed = true;
                }
            }
            catch
            {

            }
        }

        /// <summary>Releases the unmanaged resources used by this instance.</summary>
        ~OSCClientEnvironment()
        {
            // Passes true, so finalization also runs Stop.
            Dispose(true);
        }
        #endregion
    }
}
