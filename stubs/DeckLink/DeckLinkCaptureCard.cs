// Stand-in for the Blackmagic DeckLink SDI capture card with its genlock (reference) input, which is
// not here: it starts and stops, and its inputs are active only once a test or a try hands it a frame
// (SendFrame) or a reference pulse (SendReferenceSync) while it is started.
using System;
using System.Diagnostics;
using System.Drawing;

namespace Garnoria.Devices.DeckLink
{
    public class DeckLinkCaptureCard
    {
        private readonly Stopwatch frameStopwatch = new Stopwatch();
        private readonly Stopwatch referenceStopwatch = new Stopwatch();

        /// <summary>Sync mode index the reference input would lock to.</summary>
        public int ReferenceSyncMode { get; set; }
        /// <summary>Sync mode index the video input would lock to.</summary>
        public int FrameSyncMode { get; set; }
        public int FrameTimecodeMode { get; set; }
        public int FrameBrightness { get; set; }
        public int FrameContrast { get; set; }
        public bool IsFrameCaptureActive { get; set; }

        public bool IsStarted { get; private set; }
        public bool IsFrameInputActive { get; private set; }
        public bool IsReferenceInputActive { get; private set; }
        public bool IsReferenceInputLocked { get; private set; }
        public DeckLinkDisplayMode FrameInputDisplayMode { get; private set; }
        public DeckLinkDisplayMode ReferenceInputDisplayMode { get; private set; }
        /// <summary>Milliseconds between the last two frames.</summary>
        public long FrameCaptureInterval { get; private set; }
        public long FrameSyncInterval { get; private set; }
        /// <summary>Milliseconds between the last two reference pulses.</summary>
        public long ReferenceSyncInterval { get; private set; }

        public event EventHandler StateChanged;
        public event EventHandler<DeckLinkFrameCaptureEventArgs> FrameCapture;
        public event EventHandler FrameSync;
        public event EventHandler ReferenceSync;

        public DeckLinkCaptureCard(int referenceSyncMode, int frameSyncMode)
        {
            ReferenceSyncMode = referenceSyncMode;
            FrameSyncMode = frameSyncMode;
            Clear();
        }

        private void Clear()
        {
            IsFrameInputActive = false;
            IsReferenceInputActive = false;
            IsReferenceInputLocked = false;
            FrameInputDisplayMode = new DeckLinkDisplayMode(DeckLinkDisplayModeType.Unknown, "Unknown");
            ReferenceInputDisplayMode = new DeckLinkDisplayMode(DeckLinkDisplayModeType.Unknown, "Unknown");
            FrameCaptureInterval = 0;
            FrameSyncInterval = 0;
            ReferenceSyncInterval = 0;
            frameStopwatch.Reset();
            referenceStopwatch.Reset();
        }

        public void Start()
        {
            IsStarted = true;
        }

        public void Stop()
        {
            bool wasActive = IsFrameInputActive || IsReferenceInputActive;
            IsStarted = false;
            Clear();
            if (wasActive)
                OnStateChanged(EventArgs.Empty);
        }

        /// <summary>
        /// A frame arriving on the video input in the given mode; ignored while stopped.
        /// </summary>
        public void SendFrame(Bitmap bitmap, DeckLinkDisplayMode displayMode)
        {
            if (!IsStarted)
                return;
            FrameCaptureInterval = FrameSyncInterval = frameStopwatch.IsRunning ? frameStopwatch.ElapsedMilliseconds : 0;
            frameStopwatch.Restart();
            bool isChanged = !IsFrameInputActive || FrameInputDisplayMode.Type != displayMode.Type;
            FrameInputDisplayMode = displayMode;
            IsFrameInputActive = true;
            if (isChanged)
                OnStateChanged(EventArgs.Empty);
            Raise(FrameSync, EventArgs.Empty);
            if (IsFrameCaptureActive)
                Raise(FrameCapture, new DeckLinkFrameCaptureEventArgs(bitmap));
        }

        /// <summary>
        /// A pulse on the reference input in the given mode; ignored while stopped.
        /// </summary>
        public void SendReferenceSync(DeckLinkDisplayMode displayMode)
        {
            if (!IsStarted)
                return;
            ReferenceSyncInterval = referenceStopwatch.IsRunning ? referenceStopwatch.ElapsedMilliseconds : 0;
            referenceStopwatch.Restart();
            bool isChanged = !IsReferenceInputActive || ReferenceInputDisplayMode.Type != displayMode.Type;
            ReferenceInputDisplayMode = displayMode;
            IsReferenceInputActive = true;
            IsReferenceInputLocked = true;
            if (isChanged)
                OnStateChanged(EventArgs.Empty);
            Raise(ReferenceSync, EventArgs.Empty);
        }

        public void OnStateChanged(EventArgs e)
        {
            Raise(StateChanged, e);
        }

        private void Raise(EventHandler handler, EventArgs e)
        {
            if (handler != null)
                foreach (EventHandler d in handler.GetInvocationList())
                    d.BeginInvoke(this, e, null, null);
        }

        private void Raise<T>(EventHandler<T> handler, T e)
        {
            if (handler != null)
                foreach (EventHandler<T> d in handler.GetInvocationList())
                    d.BeginInvoke(this, e, null, null);
        }
    }
}
