/*
 * Connects to a NatNet motion-capture server and feeds up to 16 trackers from its rigid-body
 * stream. Start connects, reads the server and data descriptions, and maps each rigid body to a
 * tracker slot in order. It then subscribes to frame callbacks. ProcessFrameData runs on those
 * callbacks, throttled to at most one pass per 10 ms, and writes mirrored poses into the trackers.
 * A background watchdog checks every second whether any tracked data arrived and, if none did,
 * marks the environment and all trackers inactive. Stop, Clear and Dispose undo this in reverse.
 */
using Garnoria.Data;
using Garnoria.Utilities;
using NatNetML;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Garnoria.Devices.OptiTrack
{
    public class OptiTrackEnvironment : IDataReceiver, IDisposable
    {
        /// <summary>
        /// Fixed number of tracker slots; rigid bodies beyond this count are ignored.
        /// </summary>
        private const int trackerCount = 16;
        /// <summary>
        /// Watchdog period in milliseconds.
        /// </summary>
        private const int threadTimeout = 1000;
        /// <summary>
        /// Minimum milliseconds between two processed frames; faster frames are dropped.
        /// </summary>
        private const int dataReceivedTimeout = 10;

        /// <summary>
        /// NatNetClientML main class
        /// </summary>
        private NatNetClientML natNetClientML;

        /// <summary>
        /// Data storage that stored from server
        /// </summary>
        private List<DataDescriptor> dataDescriptor;
        /// <summary>
        /// Rigid bodies kept in the same order as their tracker slots, so index i here feeds
        /// TrackerList[i].
        /// </summary>
        private List<RigidBody> rigidBodyList;

        private String localIPAddress;
        private String serverIPAddress;
        private ConnectionType connectionType;

        private Thread environmentThread;

        /// <summary>
        /// Counts tracked rigid-body updates; the watchdog compares it with its last snapshot to
        /// decide whether data is still flowing.
        /// </summary>
        private UInt32 dataReceivedCount;
        private UInt32 dataReceivedEnvironmentThreadCount;
        /// <summary>
        /// True while FetchFrameData is subscribed to OnFrameReady, so repeated Start calls
        /// subscribe only once and Stop unsubscribes only when needed.
        /// </summary>
        private bool isOnFrameReady ;
        /// <summary>
        /// Set while a frame is being processed, so an overlapping callback skips the frame instead
        /// of running alongside it.
        /// </summary>
        private bool isDataReceivedActive;
        private bool isActive;
        private bool isDisposed;

        public Guid Id
        {
            get;
            internal set;
        }

        public String Name
        {
            get;
            internal set;
        }

        public String Verison
        {
            get;
            internal set;
        }

        public bool IsActive
        {
            get
            {
                return isActive;
            }

            internal set
            {
                // The event fires only on a real change, so repeated writes of the same value from
                // the watchdog raise nothing.
                if (isActive != value)
                {
                    isActive = value;
                    OnStateChanged(EventArgs.Empty);
                }          
            }
        }

        public event EventHandler StateChanged;

        /// <summary>
        /// 执行数据捕捉的TrackerManager列表
        /// </summary>
        public List<OptiTrackTracker> TrackerList
        {
            get;
            internal set;
        }

        public List<IDataProvider> DataProviderList
        {
            get;
            internal set;
        }

        public Stopwatch DataSyncStopwatch
        {
            get;
            internal set;
        }

        public Int64 DataSyncInterval
        {
            get;
            internal set;
        }

        public OptiTrackEnvironment(String localIPAddress, String serverIPAddress, int connectionType)
        {
            try
            {
                isDisposed = false;
                dataDescriptor = new List<DataDescriptor>();
                rigidBodyList = new List<RigidBody>();

                this.localIPAddress = localIPAddress;
                this.serverIPAddress = serverIPAddress;
                // A value of 0 selects multicast; any other value selects unicast.
                this.connectionType = connectionType == 0 ? ConnectionType.Multicast : ConnectionType.Unicast;
                //初始化TrackerList数据
                TrackerList = new List<OptiTrackTracker>();
                for (int i = 0; i < trackerCount; ++i)
                {
                    TrackerList.Add(new OptiTrackTracker());
                    // Tracker state changes are forwarded as this environment's StateChanged.
                    TrackerList[i].StateChanged += OptiTrackTracker_StateChanged;
                }

                // Holds the same tracker instances as TrackerList, typed as data providers.
                DataProviderList = TrackerList.Select(t => t as IDataProvider).ToList();

                DataSyncStopwatch = Stopwatch.StartNew();
                DataSyncInterval = 0;
                dataReceivedCount = 0;
                dataReceivedEnvironmentThreadCount = 0;
                // The watchdog starts here, before any connection, and runs until Dispose sets
                // isDisposed.
                environmentThread = new Thread(EnvironmentThreadDelegate);
                environmentThread.IsBackground = true;
                environmentThread.Priority = ThreadPriority.Lowest;
                environmentThread.Start();

                // Resets identity, trackers and flags to their idle values; IsActive is already
                // false, so no event is raised here.
                Clear();
            }
            catch
            {
                // If construction fails partway, the object is disposed and the exception is
                // passed on to the caller.
                Dispose();
                throw;
            }
        }

        private void Clear()
        {
            Id = Guid.Empty;
            Name = "OptiTrack Environment";
            Verison = "0.0.0";
            for (int i = 0; i < TrackerList.Count; ++i)
            {
                TrackerList[i].Clear();
            }

            isOnFrameReady = false;
            isDataReceivedActive = false;
            // Raises StateChanged only if the environment was active.
            IsActive = false;
        }

        private void OptiTrackTracker_StateChanged(object sender, EventArgs e)
        {
            OnStateChanged(e);
        }

        private void ConnectToServer(String serverIPAddress, String localIPAddress, ConnectionType connectionType)
        {
            natNetClientML = new NatNetClientML();
            NatNetClientML.ConnectParams connectParams = new NatNetClientML.ConnectParams();
            connectParams.ConnectionType = connectionType;
            connectParams.ServerAddress = serverIPAddress;
            connectParams.LocalAddress = localIPAddress;

            natNetClientML.Connect(connectParams);
        }

        /// <summary>
        /// Obtain server-side information
        /// </summary>
        private Boolean FetchServerDescriptor()
        {
            //Obtain status information on the coneected NatNet server
            ServerDescription serverDescription = new ServerDescription();
            // A return value of 0 means the description was obtained.
            if (natNetClientML.GetServerDescription(serverDescription) == 0)
            {
                ParseSeverDescriptor(serverDescription);
                return true;
            }
            return false;
        }

        /// <summary>
        ///  Analyzing server-side information
        /// </summary>
        private void ParseSeverDescriptor(ServerDescription server)
        {
            // Id is computed from the current Name, which Clear set beforehand.
            Id = StringUtilities.NewGuid(Name);
            Name = "OptiTrack Environment";
            Verison = "4.0.0";
        }

        private void FetchDataDescriptor()
        {
            //Receive data from serve when the data format changes
            if (natNetClientML.GetDataDescriptions(ref dataDescriptor))
            {
                ParseDataDescriptor(dataDescriptor);
            }
        }

        private void ParseDataDescriptor(List<DataDescriptor> description)
        {
            int descriptionCount = description.Count;
            int trackerIndex = 0;
            for (int i = 0; i < descriptionCount; ++i)
            {
                // Only descriptors of type 1 are cast to RigidBody, and only while a free tracker
                // slot remains. The first such body goes to slot 0, the second to slot 1, and so
                // on.
                if (description[i].type == 1 && trackerIndex < trackerCount)
                {
                    RigidBody rigidBody = (RigidBody)description[i];
                    rigidBodyList.Add(rigidBody);
                    TrackerList[trackerIndex].Id = StringUtilities.NewGuid(rigidBody.Name);
                    TrackerList[trackerIndex].Name = String.Format("OptiTrack {0}", rigidBody.Name);
                    TrackerList[trackerIndex].Verison = "4.0.0";
                    trackerIndex++;
                }
            }
        }

        private void FetchFrameData(FrameOfMocapData data, NatNetClientML client)
        {
            ProcessFrameData(data);
        }

        /// <summary>
        /// The stopwatch check throttles processing. If the last pass ended 4 ms ago, the frame is
        /// dropped. If it ended 12 ms ago, the frame is processed.
        /// </summary>
        private void ProcessFrameData(FrameOfMocapData data)
        {
            //Obtain target object data 
            if (!isDataReceivedActive && DataSyncStopwatch.ElapsedMilliseconds > dataReceivedTimeout)
            {
                isDataReceivedActive = true;
                try
                {
                    // Each stored rigid body is matched by ID against the bodies in the frame. A
                    // body missing from the frame leaves its tracker unchanged.
                    for (int index = 0; index < rigidBodyList.Count; ++index)
                    {
                        int rigidBodyIndex = rigidBodyList[index].ID;
                        for (int i = 0; i < data.nRigidBodies; ++i)
                        {
                            if (rigidBodyIndex == data.RigidBodies[i].ID)
                            {
                                RigidBodyData rigidBody = data.RigidBodies[i];
                                if (rigidBody.Tracked)
                                {
                                    // X is negated, mirroring the position across the YZ plane.
                                    System.Numerics.Vector3 position = new System.Numerics.Vector3(-rigidBody.x, rigidBody.y, rigidBody.z );
                                    // Negating qx and qw gives the same rotation as (qx, -qy, -qz,
                                    // qw), which is the rotation mirrored to match the flipped x
                                    // axis.
                                    System.Numerics.Quaternion rotation = new System.Numerics.Quaternion(-rigidBody.qx, rigidBody.qy, rigidBody.qz, -rigidBody.qw);

                                    //增加做归一化计算
                                    QuaternionUtilities.Normalize(rotation);

                                    TrackerList[index].Position = position;
                                    TrackerList[index].Rotation = rotation;

                                    TrackerList[index].PositionDataObject.IsActive = true;
                                    TrackerList[index].PositionDataObject.Value = TrackerList[index].Position;
                                    TrackerList[index].RotationDataObject.IsActive = true;
                                    TrackerList[index].RotationDataObject.Value = TrackerList[index].Rotation;
                                    // DataSyncInterval still holds the gap measured before this
                                    // pass, because it is updated only in the finally block. It is
                                    // converted from milliseconds to seconds.
                                    TrackerList[index].SyncInterval = DataSyncInterval / 1000f;
                                    TrackerList[index].IsActive = true;

                                    // Only tracked bodies advance the counter, so a stream of
                                    // untracked frames lets the watchdog mark everything inactive.
                                    dataReceivedCount++;
                                }
                                else
                                {
                                    // An untracked body keeps its last pose but is flagged
                                    // inactive with a zero interval.
                                    TrackerList[index].PositionDataObject.IsActive = false;
                                    TrackerList[index].RotationDataObject.IsActive = false;
                                    TrackerList[index].SyncInterval = 0;
                                    TrackerList[index].IsActive = false;
                                }
                            }
                        }
                    }//遍历获取数据
                }
                catch
                {
                }
                finally
                {
                    // Converts elapsed ticks to whole milliseconds, rounding up when the remainder
                    // is at least 0.7 ms. For example, 12.6 ms is 126000 ticks, plus 3000 gives
                    // 129000, which yields 12. For 12.8 ms the same steps give 13.
                    DataSyncInterval = (DataSyncStopwatch.Elapsed.Ticks + 3000) / TimeSpan.TicksPerMillisecond;
                    DataSyncStopwatch.Restart();
                    // The flag is cleared in finally, so an exception during processing cannot
                    // block later frames.
                    isDataReceivedActive = false;
                }
            }
        }

        private void EnvironmentThreadDelegate()
        {
            do
            {
                try
                {
                    Thread.Sleep(threadTimeout);
                    // Active means at least one tracked update arrived since the previous check,
                    // one second earlier.
                    IsActive = dataReceivedCount > dataReceivedEnvironmentThreadCount;
                    dataReceivedEnvironmentThreadCount = dataReceivedCount;
                    if(!IsActive)
                    {
                        // With no new data, every tracker is deactivated, whether or not a rigid
                        // body was mapped to it.
                        for (int index = 0; index < TrackerList.Count; ++index)
                        {
                            TrackerList[index].PositionDataObject.IsActive = false;
                            TrackerList[index].RotationDataObject.IsActive = false;
                            TrackerList[index].SyncInterval = 0;
                            TrackerList[index].IsActive = false;
                        }
                    }
                }
                catch
                {

                }
            } while (!isDisposed);
        }

        /// <summary>
        /// Connent to NatNet Service and accept NatNet data forwarded by the service
        /// </summary>
        public void Start()
        {
            try
            {
                isDataReceivedActive = false;
                // Order matters here. The server description must succeed before the data
                // descriptions fill rigidBodyList, and only then are frame callbacks attached.
                ConnectToServer(serverIPAddress, localIPAddress, connectionType);
               
                if (FetchServerDescriptor())
                {
                    FetchDataDescriptor();
                    if (!isOnFrameReady)
                    {
                        natNetClientML.OnFrameReady += FetchFrameData;
                        isOnFrameReady = true;
                    }
                }
            }
            catch
            {
                // Any failure while connecting or reading descriptions rolls back through Stop,
                // leaving the object idle.
                Stop();
            }
        }

        /// <summary>
        /// Close the NatNetML connection, clear the recorded data
        /// </summary>
        public void Stop()
        {
            try
            {
                try
                {
                    // Unsubscribing first stops frame callbacks before the rigid-body list they
                    // read is cleared.
                    if (natNetClientML != null && isOnFrameReady)
                    {
                        natNetClientML.OnFrameReady -= FetchFrameData;
                        isOnFrameReady = false;
                    }
                }
                catch
                {
                }
                dataDescriptor.Clear();
                rigidBodyList.Clear();
                if (natNetClientML != null)
                {
                    natNetClientML.Disconnect();
                }        
            }
            catch
            {
            }
            finally
            {
                // Runs even if disconnecting throws, so identity, trackers and IsActive always
                // return to their idle values.
                Clear();
            }

        }

        public OptiTrackTracker this[int i]
        {
            get
            {
                // Valid indices are 0 to 15; List indexing throws outside that range.
                return TrackerList[i];
            }
        }

        public void OnStateChanged(EventArgs e)
        {
            if (StateChanged != null)
            {
                // Each handler is started asynchronously with BeginInvoke, so the raising thread
                // does not wait for subscribers. Handlers may run on other threads and in any
                // order.
                foreach (Delegate item in StateChanged.GetInvocationList())
                {
                    if (item is EventHandler)
                    {
                        (item as EventHandler)?.BeginInvoke(this, e, null, null);
                    }
                }
            }
        }

        public override String ToString()
        {
            // Returns the current Name, which Clear resets to the default label.
            return Name;
        }

        public void Dispose()
        {
            // Calls Stop and sets isDisposed, which also ends the watchdog loop.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            try
            {
                // Repeated calls do nothing after the first one completes.
                if (!isDisposed)
                {
                    if(disposing)
                    {
                        Stop();
                    }                  
                    // Setting this flag is what lets EnvironmentThreadDelegate exit its loop.
                    isDisposed = true;
                }
            }
            catch
            {

            }
        }

        ~OptiTrackEnvironment()
        {
            // Passes true, so Stop also runs when the object is finalized.
            Dispose(true);
        }
    }
}
