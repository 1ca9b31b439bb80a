// Stand-in for the UWP (Windows.Media.Capture) camera input, which is not here: it lists no camera,
// starts and stops, and is active only once a test or a try hands it a frame (SendFrame) while it is
// started.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

namespace Garnoria.Devices.UWP
{
    public class UWPVideoInputEventArgs : EventArgs
    {
        public Bitmap Bitmap { get; internal set; }

        public UWPVideoInputEventArgs(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }
    }

    /// <summary>
    /// Name of the frame source or of the frame format in use.
    /// </summary>
    public class UWPVideoInputInfo
    {
        public string Name { get; internal set; }

        public UWPVideoInputInfo(string name)
        {
            Name = name;
        }
    }

    public class UWPVideoInput
    {
        private readonly Stopwatch frameStopwatch = new Stopwatch();

        /// <summary>Names of the cameras found; none here.</summary>
        public List<string> DeviceNameList { get; } = new List<string>();
        public string DeviceName { get; private set; }
        public UWPVideoInputInfo SourceInfo { get; private set; }
        public UWPVideoInputInfo FrameFormat { get; private set; }
        public int FrameBrightness { get; set; }
        public int FrameContrast { get; set; }
        public bool IsFrameCaptureActive { get; set; }
        public bool IsStarted { get; private set; }
        public bool IsActive { get; private set; }
        /// <summary>Milliseconds between the last two frames.</summary>
        public long FrameSyncInterval { get; private set; }

        public event EventHandler StateChanged;
        public event EventHandler<UWPVideoInputEventArgs> FrameCapture;
        public event EventHandler FrameSync;

        public UWPVideoInput(string deviceName)
        {
            DeviceName = deviceName;
            SourceInfo = new UWPVideoInputInfo(deviceName);
            FrameFormat = new UWPVideoInputInfo("Unknown");
        }

        public void Start()
        {
            IsStarted = true;
        }

        public void Stop()
        {
            bool wasActive = IsActive;
            IsStarted = false;
            IsActive = false;
            FrameSyncInterval = 0;
            frameStopwatch.Reset();
            if (wasActive)
                OnStateChanged(EventArgs.Empty);
        }

        /// <summary>
        /// A frame arriving from the camera; ignored while stopped.
        /// </summary>
        public void SendFrame(Bitmap bitmap)
        {
            if (!IsStarted)
                return;
            FrameSyncInterval = frameStopwatch.IsRunning ? frameStopwatch.ElapsedMilliseconds : 0;
            frameStopwatch.Restart();
            FrameFormat = new UWPVideoInputInfo(string.Format("{0}x{1}", bitmap.Width, bitmap.Height));
            if (!IsActive)
            {
                IsActive = true;
                OnStateChanged(EventArgs.Empty);
            }
            Raise(FrameSync, EventArgs.Empty);
            if (IsFrameCaptureActive)
                Raise(FrameCapture, new UWPVideoInputEventArgs(bitmap));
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
