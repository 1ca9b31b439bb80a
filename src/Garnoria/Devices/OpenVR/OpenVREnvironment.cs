/*
 * Maintains sixteen OpenVRTracker slots and keeps them fed from OpenVR pose data on a background
 * thread. Start launches the thread. The thread initializes OpenVR as an overlay application and
 * assigns each device that reports a serial number to the next free slot. Then, every pass, it
 * polls one event, reads all device poses and converts each valid pose into position and rotation
 * on the matching slot. Slots that got no valid pose in a pass are switched off. Environment and
 * tracker state changes are raised asynchronously through StateChanged, and Stop or Dispose shuts
 * OpenVR down and resets every slot.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Garnoria.Utilities;
using System.Numerics;
using Garnoria.Data;
using System.Runtime.InteropServices;
using Valve.VR;

namespace Garnoria.Devices.OpenVR
{
    /// <summary>
    /// Tracking environment
    /// </summary>
    public class OpenVREnvironment : IDataReceiver, IDisposable
    {
        /// <summary>
        /// Pause in milliseconds, taken after each outer attempt and again when initialization
        /// found no tracker.
        /// </summary>
        private const int threadTimeout = 1000;
        /// <summary>
        /// Value passed to WinApiUtilities.SetTimeBeginPeriod before the sleep at the start of each
        /// receive pass.
        /// </summary>
        private const int receiveWinMNTimeout = 1;
        /// <summary>
        /// Sleep in milliseconds at the start of each receive pass, so one pass lasts this long
        /// plus the time spent reading poses.
        /// </summary>
        private const int receiveDataTimeout = 10;
        /// <summary>
        /// Slot count: TrackerList and trackerIsActiveArray both have this length, and discovery
        /// stops after this many serial numbers.
        /// </summary>
        private const int trackerCount = 16;

        private Thread environmentThread;
        private CVRSystem cvrSystem;

        /// <summary>
        /// Reused buffer that PollNextEvent fills with the next pending event.
        /// </summary>
        private VREvent_t vrEvent;
        /// <summary>
        /// Filled by GetDeviceToAbsoluteTrackingPose and indexed by OpenVR device index, not by
        /// slot index.
        /// </summary>
        private TrackedDevicePose_t[] trackedDevicePoseArray;
        /// <summary>
        /// Per-slot flags, cleared at the start of each pass and set for slots that received a
        /// valid pose, so the rest can be deactivated afterwards.
        /// </summary>
        private bool[] trackerIsActiveArray;
        private bool isActive;
        private bool isDisposed;

        #region Properties
        public Guid Id { get; set; }
        public String Name { get; set; }
        public String Verison { get; internal set; }
        /// <summary>
        /// The internal setter raises StateChanged only when the value actually changes, so
        /// repeated assignments of the same value stay silent.
        /// </summary>
        public Boolean IsActive
        {
            get
            {
                return isActive;
            }

            internal set
            {
                if (isActive != value)
                {
                    isActive = value;

                    OnStateChanged(EventArgs.Empty);
                }
            }
        }
        public List<IDataProvider> DataProviderList { get; internal set; }
        /// <summary>
        /// Restarted at the end of each receive pass; DataSyncInterval holds the length of the last
        /// pass in whole milliseconds.
        /// </summary>
        public Stopwatch DataSyncStopwatch { get; internal set; }
        public Int64 DataSyncInterval { get; internal set; }
        #endregion

        #region Events
        public event EventHandler StateChanged;
        #endregion

        #region Trackers
        public List<OpenVRTracker> TrackerList { get; internal set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Builds all slots up front, so indexes 0 to 15 stay valid for the object's lifetime. Any
        /// failure disposes the partial object and rethrows.
        /// </summary>
        public OpenVREnvironment()
        {
            try
            {
                isDisposed = false;
                vrEvent = new VREvent_t();
                trackedDevicePoseArray = new TrackedDevicePose_t[Valve.VR.OpenVR.k_unMaxTrackedDeviceCount];
                trackerIsActiveArray = new Boolean[trackerCount];

                TrackerList = new List<OpenVRTracker>();

                for (Int32 i = 0; i < trackerCount; i++)
                {
                    TrackerList.Add(new OpenVRTracker());
                    // Tracker changes are forwarded through OpenVRTracker_StateChanged, so
                    // subscribers of this object hear about every slot.
                    TrackerList[i].StateChanged += OpenVRTracker_StateChanged;
                }

                // Holds the same instances as TrackerList, so data providers and trackers share
                // all state.
                DataProviderList = TrackerList.Select(t => { return (IDataProvider)t; }).ToList();
                DataSyncStopwatch = Stopwatch.StartNew();
                DataSyncInterval = 0;

                // Clear also sets IsActive to false, which equals the field's initial value, so
                // the environment raises no StateChanged here.
                Clear();
            }
            catch
            {
                Dispose();
                throw;
            }
        }
        #endregion

        #region Functions
        /// <summary>
        /// Uses the two-call OpenVR pattern for the serial number. The first call passes a null
        /// buffer with size 0 and gets back the needed length. The second call fills a buffer of
        /// that length. Returns an empty string when the length is 0 or when any call throws, for
        /// example while cvrSystem is null.
        /// </summary>
        private String UId(UInt32 index)
        {
            try
            {
                ETrackedPropertyError propertyError = ETrackedPropertyError.TrackedProp_Success;
                UInt32 size = cvrSystem.GetStringTrackedDeviceProperty(index,
                    ETrackedDeviceProperty.Prop_SerialNumber_String, null, 0, ref propertyError);

                if (size == 0)
                {
                    return String.Empty;
                }
                else
                {

                    StringBuilder builder = new StringBuilder();
                    // Setting Length allocates room for size characters before the native call
                    // writes into the builder.
                    builder.Length = (Int32)size;
                    size = cvrSystem.GetStringTrackedDeviceProperty(index,
                        ETrackedDeviceProperty.Prop_SerialNumber_String, builder, size, ref propertyError);

                    return Convert.ToString(builder);
                }
            }
            catch
            {
                return String.Empty;
            }
        }
        #endregion

        #region Events
        #region Tracker
        /// <summary>
        /// Re-raises a tracker's change with the tracker's arguments but with this environment as
        /// sender.
        /// </summary>
        private void OpenVRTracker_StateChanged(Object sender, EventArgs args)
        {
            OnStateChanged(args);
        }
        #endregion
        #endregion

        #region Methods
        /// <summary>
        /// Restores the default identity, clears every slot and marks the environment inactive,
        /// which raises StateChanged if it was active.
        /// </summary>
        private void Clear()
        {
            Id = Guid.Empty;
            Name = "OpenVR Environment";
            Verison = "0.0.0";
            for (int i = 0; i < TrackerList.Count; i++)
            {
                TrackerList[i].Clear();
            }

            IsActive = false;
        }

        /// <summary>
        /// The outer loop retries the whole initialize, discover, receive sequence until the object
        /// is disposed. An exception aborts the current attempt, and the outer finally still sleeps
        /// threadTimeout before the next attempt.
        /// </summary>
        private void EnvironmentThreadDelegate()
        {
            do
            {
                try
                {
                    Clear();
                    #region OpenVR

                    EVRInitError initError = EVRInitError.None;
                    // Returns null when initialization fails. In that case nothing else happens in
                    // this attempt and the outer finally's sleep paces the retry.
                    cvrSystem = Valve.VR.OpenVR.Init(ref initError, EVRApplicationType.VRApplication_Overlay);

                    if (cvrSystem != null)
                    {
                        // Name still holds its default after Clear, so the environment Id comes
                        // out the same on every start.
                        Id = StringUtilities.NewGuid(Name);
                        Name = "OpenVR Environment";
                        Verison = "1.18.0";
                        #region tracker
                        // ti is the next free slot; slots are filled in device-index order, and
                        // only devices with a non-empty serial get one.
                        Int32 ti = 0;
                        for (UInt32 ai = 0; ai < Valve.VR.OpenVR.k_unMaxTrackedDeviceCount; ai++)
                        {
                            String Id = UId(ai);
                            OpenVRTrackerType ty = (OpenVRTrackerType)cvrSystem.GetTrackedDeviceClass(ai);
                            if (Id != String.Empty)
                            {
                                TrackerList[ti].Id = StringUtilities.NewGuid(Id);
                                TrackerList[ti].Type = ty;
                                TrackerList[ti].Name = String.Format("OpenVR Tracker {0}", Id);
                                TrackerList[ti].Verison = "1.18.0";
                                ti++;
                                // Setting ai to the maximum ends the loop, because the loop's
                                // increment pushes it past the bound. For example, the sixteenth
                                // device with a serial fills slot 15 and discovery stops there.
                                if (ti == trackerCount)
                                {
                                    ai = Valve.VR.OpenVR.k_unMaxTrackedDeviceCount;
                                }
                            }
                        }
                        #endregion

                        // With no tracker found, this sleep and the outer finally's sleep together
                        // delay the next attempt by about two threadTimeout periods.
                        if (ti > 0)
                        {
                            IsActive = true;
                            do
                            {
                                try
                                {
                                    #region Receive
                                    try
                                    {
                                        WinApiUtilities.SetTimeBeginPeriod(receiveWinMNTimeout);
                                        Thread.Sleep(receiveDataTimeout);

                                        // At most one event is taken per pass. A quit request
                                        // calls Stop, which shuts OpenVR down and resets the
                                        // slots.
                                        if (cvrSystem.PollNextEvent(ref vrEvent, (UInt32)Marshal.SizeOf(typeof(VREvent_t))))
                                        {
                                            if (vrEvent.eventType == (UInt32)EVREventType.VREvent_Quit)
                                            {
                                                //try to shutdown all properly
                                                Stop();
                                            }
                                        }

                                        for (Int32 trackerCount = 0; trackerCount < trackerIsActiveArray.Length; trackerCount++)
                                        {
                                            trackerIsActiveArray[trackerCount] = false;
                                        }

                                        // Reads poses relative to the standing origin, with zero
                                        // seconds of prediction.
                                        cvrSystem.GetDeviceToAbsoluteTrackingPose(ETrackingUniverseOrigin.TrackingUniverseStanding, 0f, trackedDevicePoseArray);

                                        for (UInt32 deviceCount = 0; deviceCount < Valve.VR.OpenVR.k_unMaxTrackedDeviceCount; deviceCount++)
                                        {
                                            if (cvrSystem.IsTrackedDeviceConnected(deviceCount))
                                            {
                                                String sId = UId(deviceCount);
                                                if (sId != String.Empty)
                                                {
                                                    // Recomputes the Guid from the serial the same way
                                                    // discovery did. Devices that were not present
                                                    // during discovery match no slot and are skipped.
                                                    Int32 i = TrackerList.FindIndex(t => { return t.Id == StringUtilities.NewGuid(sId); });
                                                    if (i >= 0)
                                                    {
                                                        if (trackedDevicePoseArray[deviceCount].bDeviceIsConnected)
                                                        {
                                                            if (trackedDevicePoseArray[deviceCount].bPoseIsValid)
                                                            {
                                                                // The OpenVR matrix is a 3x4 row-major layout with
                                                                // translation in m3, m7 and m11. System.Numerics
                                                                // uses row vectors, so the transpose is built with
                                                                // translation in the fourth row before decomposing.
                                                                Matrix4x4.Decompose(new Matrix4x4(
                                                                           trackedDevicePoseArray[deviceCount].mDeviceToAbsoluteTracking.m0, trackedDevicePoseArray[deviceCount].mDeviceToAbsoluteTracking.m4, trackedDevicePoseArray[deviceCount].mDeviceToAbsoluteTracking.m8, 0,
                                                                           trackedDevicePoseArray[deviceCount].mDeviceToAbsoluteTracking.m1, trackedDevicePoseArray[deviceCount].mDeviceToAbsoluteTracking.m5, trackedDevicePoseArray[deviceCount].mDeviceToAbsoluteTracking.m9, 0,
                                                                           trackedDevicePoseArray[deviceCount].mDeviceToAbsoluteTracking.m2, trackedDevicePoseArray[deviceCount].mDeviceToAbsoluteTracking.m6, trackedDevicePoseArray[deviceCount].mDeviceToAbsoluteTracking.m10, 0,
                                                                           trackedDevicePoseArray[deviceCount].mDeviceToAbsoluteTracking.m3, trackedDevicePoseArray[deviceCount].mDeviceToAbsoluteTracking.m7, trackedDevicePoseArray[deviceCount].mDeviceToAbsoluteTracking.m11, 1),
                                                                           out Vector3 scale, out Quaternion q, out Vector3 translation);

                                                                // Swaps the X and Z components of the position.
                                                                translation = new Vector3(translation.Z, translation.Y, translation.X);

                                                                // Negates the X and W components of the rotation,
                                                                // then multiplies on the left by a rotation of 0,
                                                                // 90, 0 from QuaternionUtilities.Euler.
                                                                q = QuaternionUtilities.Euler(0, 90, 0) * new Quaternion(-q.X, q.Y, q.Z, -q.W);
                                                                QuaternionUtilities.Normalize(q);

                                                                TrackerList[i].Position = translation;
                                                                TrackerList[i].Rotation = q;

                                                                ((PositionObject)TrackerList[i].PositionDataObject).IsActive = true;
                                                                ((PositionObject)TrackerList[i].PositionDataObject).Value = TrackerList[i].Position;
                                                                ((RotationObject)TrackerList[i].RotationDataObject).IsActive = true;
                                                                ((RotationObject)TrackerList[i].RotationDataObject).Value = TrackerList[i].Rotation;
                                                                // Marks the slot at index i as refreshed in this
                                                                // pass.
                                                                trackerIsActiveArray[i] = true;

                                                                // Converts the last pass length from milliseconds to
                                                                // seconds; for example, 11 becomes 0.011.
                                                                TrackerList[i].SyncInterval = DataSyncInterval / 1000f;
                                                                TrackerList[i].IsActive = true;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // Slots still marked active but not refreshed in this pass
                                        // get their data objects deactivated and SyncInterval set
                                        // to 0. Setting IsActive to false raises that tracker's
                                        // change.
                                        for (Int32 trackerCount = 0; trackerCount < trackerIsActiveArray.Length; trackerCount++)
                                        {
                                            if ((trackerIsActiveArray[trackerCount] == false) && TrackerList[trackerCount].IsActive)
                                            {
                                                ((PositionObject)TrackerList[trackerCount].PositionDataObject).IsActive = false;
                                                ((RotationObject)TrackerList[trackerCount].RotationDataObject).IsActive = false;
                                                TrackerList[trackerCount].SyncInterval = 0;
                                                TrackerList[trackerCount].IsActive = false;
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    #endregion
                                }
                                finally
                                {
                                    // Elapsed ticks are divided by 10000 after adding 3000, so a
                                    // remainder of 7000 or more rounds up; for example, 112000
                                    // ticks gives 11 and 117000 ticks gives 12. The stopwatch
                                    // restarts right after, so each value covers exactly one pass.
                                    DataSyncInterval = (DataSyncStopwatch.Elapsed.Ticks + 3000L) / 10000L;
                                    // Restarting immediately after reading means the next value
                                    // measures exactly one pass.
                                    DataSyncStopwatch.Restart();
                                }
                            } while (!isDisposed);
                        }
                        else
                        {
                            Thread.Sleep(threadTimeout);
                        }
                    }
                    #endregion
                }
                catch
                {
                    continue;
                }
                finally
                {
                    Thread.Sleep(threadTimeout);
                }
            } while (!isDisposed);
        }

        /// <summary>
        /// As a background thread it does not keep the process alive. If creating or starting it
        /// throws, Stop resets the state.
        /// </summary>
        public void Start()
        {
            try
            {
                environmentThread = new Thread(EnvironmentThreadDelegate);
                environmentThread.IsBackground = true;
                environmentThread.Priority = ThreadPriority.Normal;
                environmentThread.Start();
            }
            catch
            {
                Stop();
            }
        }

        /// <summary>
        /// Drops the CVRSystem reference, shuts OpenVR down and aborts the worker thread. Clear
        /// runs in the finally even if one of these steps throws, so the slots always end up reset.
        /// </summary>
        public void Stop()
        {
            try
            {
                if (cvrSystem != null)
                {
                    cvrSystem = null;
                }
                Valve.VR.OpenVR.Shutdown();

                if (environmentThread != null)
                {
                    environmentThread.Abort();
                    environmentThread = null;
                }
            }
            catch
            {
            }
            finally
            {
                Clear();
            }
        }

        /// <summary>
        /// Returns the slot at index i, 0 to 15; an index outside that range throws from the list.
        /// </summary>
        public OpenVRTracker this[Int32 i]
        {
            get
            {
                return TrackerList[i];
            }
        }
        #endregion

        #region Events
        #region OnStateChanged
        /// <summary>
        /// Each handler is started separately with BeginInvoke, so the raising thread, often the
        /// worker, does not wait for subscribers. Handlers may run concurrently with each other.
        /// </summary>
        public void OnStateChanged(EventArgs e)
        {
            if (this.StateChanged != null)
            {
                foreach (EventHandler d in this.StateChanged.GetInvocationList())
                {
                    d?.BeginInvoke(this, e, null, null);
                }
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Returns Name, which is the default text except while a session is running.
        /// </summary>
        public override String ToString()
        {
            return Name;
        }
        #region Dispose
        /// <summary>
        /// Suppresses finalization because Dispose(true) has already run Stop.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the first call acts. Setting isDisposed ends both loops of the worker thread once
        /// its current pass finishes, and any exception is swallowed.
        /// </summary>
        protected void Dispose(Boolean disposing)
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
        /// Calls Dispose(true), so Stop also runs when the object is collected without being
        /// disposed.
        /// </summary>
        ~OpenVREnvironment()
        {
            Dispose(true);
        }
        #endregion
    }
}
