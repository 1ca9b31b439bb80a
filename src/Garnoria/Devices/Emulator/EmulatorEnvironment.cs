/*
 * Simulates a camera tracking device. Once started, a high-priority thread moves a position, a
 * rotation and two numeric values (zoom and focus) back and forth on each frame and writes them
 * into its trackers. At a fixed frame period it raises sync events and capture events, and each
 * capture carries a copy of a background bitmap. A low-priority thread checks once a second
 * whether any frames were produced since its last check and marks the environment and its trackers
 * inactive if none were. Start and Stop only flip flags that the emulation thread polls, and
 * Dispose sets the flag that ends both thread loops.
 */
using Garnoria.Data;
using Garnoria.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Numerics;
using System.Threading;

namespace Garnoria.Devices.Emulator
{
    /// <summary>
    /// Both threads start in the constructor and loop until Dispose sets isDisposed. They are
    /// background threads, so they don't keep the process alive.
    /// </summary>
    public class EmulatorEnvironment : IDataReceiver, IDisposable
    {
        #region Const

        /// <summary>
        /// Passed to WinApiUtilities.SetTimeBeginPeriod before each frame's sleep.
        /// </summary>
        private const int dataThreadWinMNTimeout = 1;

        /// <summary>
        /// Coarse sleep taken on each frame; the busy-wait in the finally block spends the rest of
        /// the frame period. If the sleep plus the frame's work is longer than the period, the wait
        /// ends at once and frames run slower than the sync mode asks.
        /// </summary>
        private const int emulationThreadSleepTimeout = 16;
        /// <summary>
        /// In milliseconds: the idle poll of the emulation thread while it is stopped, and the
        /// check interval of the environment thread.
        /// </summary>
        private const int environmentThreadTimeout = 1000;
        /// <summary>
        /// Number of tracker groups. Each group has one position tracker, one rotation tracker and
        /// two numeric trackers, and the emulation thread writes only group 0.
        /// </summary>
        private const int trackerCount = 1;

        #endregion

        #region Private Fields

        /// <summary>
        /// Frame period in TimeSpan ticks of 100 ns, taken from syncModePeriodArray. For example,
        /// 400000 ticks is 40 ms, which is 25 fps.
        /// </summary>
        private Int32 emulationThreadTimeout;

        /// <summary>
        /// Per-frame steps. The sign of a step flips whenever its value leaves the range 0 to 1.
        /// </summary>
        private Vector3 positionIncrement;
        private Vector3 rotationIncrementEulerAngles;
        private Single zoomIncrement;
        private Single focusIncrement;

        /// <summary>
        /// Current emulated values, written only by the emulation thread.
        /// </summary>
        private Vector3 position;
        private Vector3 rotationEulerAngles;
        private Single zoom;
        private Single focus;

        /// <summary>
        /// Private copy of the constructor's bitmap; each captured frame clones it again.
        /// </summary>
        private Bitmap background1920x1080Bitmap;

        private Thread emulationThread;
        private Thread environmentThread;

        /// <summary>
        /// Frames produced so far. The environment thread compares it with
        /// dataReceivedEnvironmentThreadCount, which is its snapshot from the previous check.
        /// </summary>
        private UInt32 dataReceivedCount;
        private UInt32 dataReceivedEnvironmentThreadCount;

        #endregion

        #region Public Properties

        public Guid Id { get; set; }
        public String Name { get; set; }
        public String Verison { get; internal set; }
        /// <summary>
        /// Raises StateChanged only when the value really changes, so repeated sets from both
        /// threads don't raise repeated events.
        /// </summary>
        public Boolean IsActive 
        {
            get { return this.isActive; }
            internal set
            {
                if (this.isActive != value)
                {
                    this.isActive = value;
                    this.OnStateChanged(EventArgs.Empty);
                }
            }
        }

        public Boolean IsDataCaptureActive { get; set; }
        public Boolean IsDataSyncActive { get; set; }

        public List<IDataProvider> DataProviderList { get; internal set; }

        /// <summary>
        /// Times each frame and is restarted after the busy-wait. DataSyncInterval holds the last
        /// frame's length in whole milliseconds.
        /// </summary>
        public Stopwatch DataSyncStopwatch { get; internal set; }
        public Int64 DataSyncInterval { get; internal set; }

        public event EventHandler StateChanged;
        public event DataCaptureEventHandler DataCapture;
        public event DataSyncEventHandler DataSync;

        #endregion

        #region Emulator Public Properties

        public List<EmulatorPositionTracker> PositionTrackerList { get; internal set; }
        public List<EmulatorRotationTracker> RotationTrackerList { get; internal set; }
        public List<EmulatorNumericTracker> NumericTrackerList { get; internal set; }
        public EmulatorSyncMode SyncMode { get; internal set; }

        /// <summary>
        /// Polled by the emulation thread; true from Start until Stop.
        /// </summary>
        public Boolean IsStarted { get; internal set; }

        #endregion

        #region Public Fields

        /// <summary>
        /// Frame periods in TimeSpan ticks, indexed by the integer value of EmulatorSyncMode.
        /// SyncModeNameArray lists the matching names in the same order, so the enum and both
        /// arrays have to stay aligned.
        /// </summary>
        public readonly Int32[] syncModePeriodArray = new Int32[] { 417014 /* 23.98 fps */, 416667 /* 24.00 fps */, 400000 /* 25.00 fps */, 333667 /* 29.97 fps */, 333333 /* 30.00 fps */, 208551 /* 47.95 fps */, 208333 /* 48.00 fps */, 200000 /* 50.00 fps */, 166834 /* 59.94 fps */, 166667 /* 60.00 fps */ };
        public readonly String[] SyncModeNameArray = new String[] { "1080p23.98", "1080p24", "1080p25", "1080p29.97", "1080p30", "1080p47.95", "1080p48", "1080p50", "1080p59.94", "1080p60" };

        #endregion

        #region Private Fields

        /// <summary>
        /// Set by Start and cleared by Stop. The emulation thread advances values only while it is
        /// true.
        /// </summary>
        private Boolean isEmulation = false;
        private Boolean isActive = false;
        /// <summary>
        /// Ends both thread loops once set, and nothing clears it again.
        /// </summary>
        private Boolean isDisposed = false;

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the trackers and starts both threads, which idle until Start. A sync mode whose
        /// integer value is outside syncModePeriodArray throws IndexOutOfRangeException here, and
        /// the catch then disposes and rethrows.
        /// </summary>
        public EmulatorEnvironment(Vector3 positionIncrementValue, Vector3 rotationIncrementValue, Single zoomIncrementValue, Single focusIncrementValue, Bitmap background1920x1080BitmapValue, EmulatorSyncMode syncModeValue)
        {
            try
            {
                this.isEmulation = false;
                this.isDisposed = false;
                
                this.positionIncrement = positionIncrementValue;
                this.rotationIncrementEulerAngles = rotationIncrementValue;
                this.zoomIncrement = zoomIncrementValue;
                this.focusIncrement = focusIncrementValue;

                // Cloned so that later changes to, or disposal of, the caller's bitmap don't reach
                // the captured frames.
                this.background1920x1080Bitmap = (Bitmap)background1920x1080BitmapValue.Clone();

                this.SyncMode = syncModeValue;
                this.emulationThreadTimeout = syncModePeriodArray[(Int32)syncModeValue];

                this.IsStarted = false;

                this.PositionTrackerList = new List<EmulatorPositionTracker>();
                this.RotationTrackerList = new List<EmulatorRotationTracker>();
                this.NumericTrackerList = new List<EmulatorNumericTracker>();

                // Numeric trackers come in pairs, so group i uses numeric indices 2i and 2i+1. For
                // group 0 these are zoom and focus.
                for (Int32 i = 0; i < EmulatorEnvironment.trackerCount; i++)
                {
                    this.PositionTrackerList.Add(new EmulatorPositionTracker());
                    this.RotationTrackerList.Add(new EmulatorRotationTracker());

                    this.NumericTrackerList.Add(new EmulatorNumericTracker());
                    this.NumericTrackerList.Add(new EmulatorNumericTracker());

                    this.PositionTrackerList[i].StateChanged += EmulatorEnvironment_StateChanged;
                    this.RotationTrackerList[i].StateChanged += EmulatorEnvironment_StateChanged;

                    this.NumericTrackerList[i * 2].StateChanged += EmulatorEnvironment_StateChanged;
                    this.NumericTrackerList[i * 2 + 1].StateChanged += EmulatorEnvironment_StateChanged;
                }

                this.position = Vector3.Zero;
                this.rotationEulerAngles = Vector3.Zero;
                this.zoom = 0.0f;
                this.focus = 0.0f;

                this.DataProviderList = new List<IDataProvider>();
                // Order is all position trackers, then rotation, then numeric; with trackerCount 1
                // that gives four providers.
                this.DataProviderList.AddRange(this.PositionTrackerList.Select(t => t as IDataProvider).ToList());
                this.DataProviderList.AddRange(this.RotationTrackerList.Select(t => t as IDataProvider).ToList());
                this.DataProviderList.AddRange(this.NumericTrackerList.Select(t => t as IDataProvider).ToList());

                // Started here, so the first frame after Start measures from construction or from
                // the last restart.
                this.DataSyncStopwatch = Stopwatch.StartNew();
                this.DataSyncInterval = 0;

                this.dataReceivedCount = 0;
                this.dataReceivedEnvironmentThreadCount = 0;

                // The threads start before Clear runs, but they only idle until Start sets
                // IsStarted.
                this.emulationThread = new Thread(new ThreadStart(this.EmulationThreadDelegate));
                this.emulationThread.IsBackground = true;
                this.emulationThread.Priority = ThreadPriority.Highest;
                this.emulationThread.Start();

                this.environmentThread = new Thread(new ThreadStart(this.EnvironmentThreadDelegate));
                this.environmentThread.IsBackground = true;
                this.environmentThread.Priority = ThreadPriority.Lowest;
                this.environmentThread.Start();

                // IsActive is still false at this point, so Clear raises no StateChanged here.
                this.Clear();
            }
            catch
            {
                // The object is disposed, so any started threads leave their loops, and the
                // exception is passed on to the caller.
                this.Dispose();
                throw;
            }
        }

        #endregion

        /// <summary>
        /// Resets the identity and the trackers. Id becomes Guid.Empty, which makes the emulation
        /// thread rebuild all Ids and names on its first frame after the next Start.
        /// </summary>
        private void Clear()
        {
            this.Id = Guid.Empty;
            this.Name = "Emulator Environment";
            this.Verison = "0.0.0";

            for (Int32 i = 0; i < PositionTrackerList.Count; i++)
            {
                this.PositionTrackerList[i].Clear();
            }
            for (Int32 i = 0; i < RotationTrackerList.Count; i++)
            {
                this.RotationTrackerList[i].Clear();
            }
            for (Int32 i = 0; i < NumericTrackerList.Count; i++)
            {
                this.NumericTrackerList[i].Clear();
            }

            this.IsActive = false;
        }

        #region Event Handlers

        /// <summary>
        /// Forwards each tracker's state change as this environment's StateChanged, with the same
        /// arguments.
        /// </summary>
        private void EmulatorEnvironment_StateChanged(Object sender, EventArgs e)
        {
            this.OnStateChanged(e);
        }

        /// <summary>
        /// Each pass while started sleeps, advances the values and publishes them to the trackers,
        /// and then the finally block waits out the rest of the period and raises events. While
        /// stopped it polls once a second, so Start can take up to that long to take effect.
        /// </summary>
        private void EmulationThreadDelegate()
        {
            do
            {
                try
                {
                    if (this.IsStarted == true)
                    {
                        WinApiUtilities.SetTimeBeginPeriod(dataThreadWinMNTimeout);
                        Thread.Sleep(emulationThreadSleepTimeout);

                        if (this.isEmulation == true)
                        {
                            // An empty Id marks the first frame after construction or Stop, so
                            // identities are built here. Tracker Ids come from the environment Id
                            // plus a kind and an index, e.g. "{Id}.numeric.1" for focus.
                            if (this.Id == Guid.Empty)
                            {
                                this.Id = StringUtilities.NewGuid(String.Format("Emulator", new object[] { }));
                                this.Name = String.Format("Emulator", new object[] { });
                                this.Verison = "1.0.0";

                                this.PositionTrackerList[0].Id = StringUtilities.NewGuid(String.Format("{0}.position.{1}", this.Id, 0));
                                this.PositionTrackerList[0].Name = String.Format("{0} Camera", this.Name);
                                this.PositionTrackerList[0].Verison = "1.0.0";

                                this.RotationTrackerList[0].Id = StringUtilities.NewGuid(String.Format("{0}.rotation.{1}", this.Id, 0));
                                this.RotationTrackerList[0].Name = String.Format("{0} Rotation", this.Name);
                                this.RotationTrackerList[0].Verison = "1.0.0";

                                this.NumericTrackerList[0].Id = StringUtilities.NewGuid(String.Format("{0}.numeric.{1}", this.Id, 0));
                                this.NumericTrackerList[0].Name = String.Format("{0} Zoom", this.Name);
                                this.NumericTrackerList[0].Verison = "1.0.0";

                                this.NumericTrackerList[1].Id = StringUtilities.NewGuid(String.Format("{0}.numeric.{1}", this.Id, 1));
                                this.NumericTrackerList[1].Name = String.Format("{0} Focus", this.Name);
                                this.NumericTrackerList[1].Verison = "1.0.0";

                                // Raises StateChanged once, as the device comes up.
                                this.IsActive = true;
                            }

                            // Keeps the value between 0 and 1. When a step overshoots, the step is
                            // negated and applied twice, which undoes the overshoot and steps
                            // back. E.g. zoom 0.95 with step 0.1 gives 1.05; the step becomes -0.1
                            // and zoom becomes 1.05 - 0.2 = 0.85.
                            this.zoom += this.zoomIncrement;
                            if (this.zoom > 1.0f || this.zoom < 0.0f)
                            {
                                this.zoomIncrement = -this.zoomIncrement;
                                this.zoom += 2 * this.zoomIncrement;
                            }

                            this.focus += this.focusIncrement;
                            if (this.focus > 1.0f || this.focus < 0.0f)
                            {
                                this.focusIncrement = -this.focusIncrement;
                                this.focus += 2 * this.focusIncrement;
                            }

                            // If any one component leaves the range 0 to 1, the whole step vector
                            // is reversed, so all three components turn back together.
                            this.position += this.positionIncrement;
                            if (this.position.X > 1.0f || this.position.Y > 1.0f || this.position.Z > 1.0f || this.position.X < 0.0f || this.position.Y < 0.0f || this.position.Z < 0.0f)
                            {
                                this.positionIncrement = -this.positionIncrement;
                                this.position += 2 * this.positionIncrement;
                            }

                            // The angles are wrapped by NormalizeEulerAngles before being turned
                            // into the quaternion that the rotation tracker receives.
                            this.rotationEulerAngles += this.rotationIncrementEulerAngles;
                            this.rotationEulerAngles = QuaternionUtilities.NormalizeEulerAngles(this.rotationEulerAngles, 0.0f);
                            var r = QuaternionUtilities.Euler(this.rotationEulerAngles);

                            // Each tracker and its data object get the same value. SyncInterval is
                            // in seconds, taken from the previous frame's DataSyncInterval, so 40
                            // ms gives 0.04.
                            this.PositionTrackerList[0].Position = this.position;
                            this.PositionTrackerList[0].PositionDataObject.Value = this.PositionTrackerList[0].Position;
                            this.PositionTrackerList[0].PositionDataObject.IsActive = true;
                            this.PositionTrackerList[0].SyncInterval = this.DataSyncInterval / 1000.0f;
                            this.PositionTrackerList[0].IsActive = true;

                            this.RotationTrackerList[0].Rotation = r;
                            this.RotationTrackerList[0].RotationDataObject.Value = this.RotationTrackerList[0].Rotation;
                            this.RotationTrackerList[0].RotationDataObject.IsActive = true;
                            this.RotationTrackerList[0].SyncInterval = this.DataSyncInterval / 1000.0f;
                            this.RotationTrackerList[0].IsActive = true;

                            this.NumericTrackerList[0].Numeric = this.zoom;
                            this.NumericTrackerList[0].NumericDataObject.Value = this.NumericTrackerList[0].Numeric;
                            this.NumericTrackerList[0].NumericDataObject.IsActive = true;
                            this.NumericTrackerList[0].SyncInterval = this.DataSyncInterval / 1000.0f;
                            this.NumericTrackerList[0].IsActive = true;

                            this.NumericTrackerList[1].Numeric = this.focus;
                            this.NumericTrackerList[1].NumericDataObject.Value = this.NumericTrackerList[1].Numeric;
                            this.NumericTrackerList[1].NumericDataObject.IsActive = true;
                            this.NumericTrackerList[1].SyncInterval = this.DataSyncInterval / 1000.0f;
                            this.NumericTrackerList[1].IsActive = true;

                            // Counted only for frames that reach this point. A frame that throws
                            // earlier is not counted, and if no frame is counted within a check
                            // period the environment thread sees inactivity.
                            this.dataReceivedCount++;

                        }
                    }
                    else
                    {
                        // While stopped, the finally block does nothing, so no events are raised.
                        Thread.Sleep(environmentThreadTimeout);
                    }
                }
                catch
                {
                    continue;
                }
                finally
                {
                    // This runs after the catch's continue too, so a frame that throws still keeps
                    // the pacing and raises the events. Stop resets IsStarted, which ends the sync
                    // and capture events too.
                    if (this.IsStarted == true)
                    {
                        //High precision wait implemented to have the correct timing on performance counter
                        do { } while (this.DataSyncStopwatch.Elapsed.Ticks < emulationThreadTimeout);
                        // Ticks divided by 10000 give milliseconds, with the fraction dropped; the
                        // next frame uses this value for tracker SyncInterval.
                        this.DataSyncInterval = this.DataSyncStopwatch.Elapsed.Ticks / 10000;
                        this.DataSyncStopwatch.Restart();

                        //Run OnDataSync as Async
                        if (this.IsDataSyncActive == true)
                        {
                            // Raised only while IsDataSyncActive is true; handlers receive
                            // EventArgs.Empty.
                            this.OnDataSync(EventArgs.Empty);
                        }

                        // A frame is cloned only when a handler takes it. The handler owns the
                        // clone and disposes it once it is done with it.
                        if (this.IsDataCaptureActive == true && this.DataCapture != null)
                        {
                            //Background to use with cloning because this image can directly be changed
                            Bitmap backgroundBitmap = (Bitmap)this.background1920x1080Bitmap.Clone();
                            if (backgroundBitmap != null)
                            {
                                //Run OnDataCapture as Async
                                this.OnDataCapture(new EmulatorEventArgs(backgroundBitmap));
                            }
                        }
                    }
                }
            }
            while (this.isDisposed == false);
        }


        /// <summary>
        /// Once a second, marks the environment active only if at least one frame was counted since
        /// the last check. When it is inactive, every tracker in all three lists is reset.
        /// </summary>
        private void EnvironmentThreadDelegate()
        {
            do
            {
                try
                {
                    Thread.Sleep(environmentThreadTimeout);

                    //Checking that is it receiving data from tracker at a higher rate than environment thread period
                    //Receiving at a higher rate makes this device up and running, otherwise making down
                    this.IsActive = this.dataReceivedCount > this.dataReceivedEnvironmentThreadCount;
                    // Snapshot for the next comparison; at 60 fps about 60 frames pass between
                    // snapshots.
                    this.dataReceivedEnvironmentThreadCount = this.dataReceivedCount;

                    //Resetting trackers since it's not receiving up-to-date data from them
                    if (this.IsActive == false)
                    {
                        for (Int32 i = 0; i < PositionTrackerList.Count; i++)
                        {
                            this.PositionTrackerList[i].PositionDataObject.IsActive = false;
                            this.PositionTrackerList[i].SyncInterval = 0f;
                            this.PositionTrackerList[i].IsActive = false;
                        }
                        for (Int32 i = 0; i < RotationTrackerList.Count; i++)
                        {
                            this.RotationTrackerList[i].RotationDataObject.IsActive = false;
                            this.RotationTrackerList[i].SyncInterval = 0f;
                            this.RotationTrackerList[i].IsActive = false;
                        }
                        for (Int32 i = 0; i < NumericTrackerList.Count; i++)
                        {
                            this.NumericTrackerList[i].NumericDataObject.IsActive = false;
                            this.NumericTrackerList[i].SyncInterval = 0f;
                            this.NumericTrackerList[i].IsActive = false;
                        }
                    }
                }
                catch { }
            }
            while (this.isDisposed == false);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only sets flags, which the emulation thread picks up on its next pass.
        /// </summary>
        public void Start()
        {
            try
            {
                this.IsStarted = true;

                this.isEmulation = true;
            }
            catch
            {
                this.Stop();
            }
        }

        /// <summary>
        /// isEmulation is cleared first, so no new values are computed. Clear then resets the
        /// identity and sets IsActive to false, which raises StateChanged if it was true. Clearing
        /// IsStarted ends the pacing and the events.
        /// </summary>
        public void Stop()
        {
            try
            {
                this.isEmulation = false;
            }
            catch
            {

            }
            finally
            {
                this.Clear();
                this.IsStarted = false;
            }
        }

        public delegate void DataCaptureEventHandler(Object sender, EmulatorEventArgs args);
        public delegate void DataSyncEventHandler(Object sender, EventArgs args);

        /// <summary>
        /// Each subscriber is invoked on its own through BeginInvoke, so the raising thread, often
        /// the emulation thread, doesn't wait for the handlers.
        /// </summary>
        public void OnStateChanged(EventArgs e)
        {
            var handler = this.StateChanged;
            if (handler != null)
            {
                foreach (var @delegate in handler.GetInvocationList())
                {
                    (@delegate as EventHandler)?.BeginInvoke(this, e, null, null);
                }
            }
        }

        /// <summary>
        /// The same EmulatorEventArgs instance, with its one bitmap, goes to every subscriber.
        /// </summary>
        public void OnDataCapture(EmulatorEventArgs e)
        {
            var handler = this.DataCapture;
            if (handler != null)
            {
                foreach (var @delegate in handler.GetInvocationList())
                {
                    (@delegate as DataCaptureEventHandler)?.BeginInvoke(this, e, null, null);
                }
            }
        }

        public void OnDataSync(EventArgs e)
        {
            var handler = this.DataSync;
            if (handler != null)
            {
                foreach (var @delegate in handler.GetInvocationList())
                {
                    (@delegate as DataSyncEventHandler)?.BeginInvoke(this, e, null, null);
                }
            }
        }

        /// <summary>
        /// Returns the default name from Clear, or the name set on the first emulated frame.
        /// </summary>
        public override String ToString()
        {
            return this.Name;
        }

        #endregion

        #region IDisposable Interface Implementation

        /// <summary>
        /// Finalization is suppressed because cleanup has already run.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The isDisposed check lets the body run once. Setting the flag lets both thread loops end
        /// after their current pass, and any exceptions are swallowed.
        /// </summary>
        protected void Dispose(Boolean disposing)
        {
            try
            {
                if (this.isDisposed == false)
                {
                    this.isDisposed = true;

                    if (disposing == true)
                    {
                        this.Stop();
                    }
                }
            }
            catch { }
        }

        ~EmulatorEnvironment()
        {
            Dispose(true);
        }

        #endregion
    }
}
