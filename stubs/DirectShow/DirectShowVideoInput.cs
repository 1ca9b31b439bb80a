// Stand-in for the DirectShow camera input, which is not here: it lists no camera, starts and stops,
// and is active only once a test or a try hands it a frame (SendFrame) while it is started.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

namespace Garnoria.Devices.DirectShow
{
    public class DirectShowVideoInputEventArgs : EventArgs
    {
        public Bitmap Bitmap { get; internal set; }

        public DirectShowVideoInputEventArgs(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }
    }

    public class DirectShowVideoInput
    {
        private readonly Stopwatch frameStopwatch = new Stopwatch();

        /// <summary>Names of the cameras found; none here.</summary>
        public List<string> DeviceNameList { get; } = new List<string>();
        public string DeviceName { get; private set; }
        public int FrameBrightness { get; set; }
        public int FrameContrast { get; set; }
        public bool IsFrameCaptureActive { get; set; }
        public bool IsStarted { get; private set; }
        public bool IsActive { get; private set; }
        /// <summary>Milliseconds between the last two frames.</summary>
        public long FrameCaptureInterval { get; private set; }

        public event EventHandler StateChanged;
        public event EventHandler<DirectShowVideoInputEventArgs> FrameCapture;

        public DirectShowVideoInput(string deviceName)
        {
            DeviceName = deviceName;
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
            FrameCaptureInterval = 0;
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
            FrameCaptureInterval = frameStopwatch.IsRunning ? frameStopwatch.ElapsedMilliseconds : 0;
            frameStopwatch.Restart();
            if (!IsActive)
            {
                IsActive = true;
                OnStateChanged(EventArgs.Empty);
            }
            if (IsFrameCaptureActive)
            {
                EventHandler<DirectShowVideoInputEventArgs> handler = FrameCapture;
                if (handler != null)
                    foreach (EventHandler<DirectShowVideoInputEventArgs> d in handler.GetInvocationList())
                        d.BeginInvoke(this, new DirectShowVideoInputEventArgs(bitmap), null, null);
            }
        }

        public void OnStateChanged(EventArgs e)
        {
            if (StateChanged != null)
                foreach (EventHandler d in StateChanged.GetInvocationList())
                    d.BeginInvoke(this, e, null, null);
        }
    }
}
