/*
 * Drives the main window's Devices section end to end through its private controls, the way a user
 * would. Each test runs through WithForm, which on a dedicated STA thread creates a fresh project
 * folder and picks two loopback UDP ports. It optionally applies Configure in one window, then
 * builds a second window for the test body. Controls and fields are reached by name with
 * reflection (F, Type, Choose, Click), and saved settings are read back through Saved. FreeD and
 * Sync feed device input, while Until pumps the window's messages so that device events Invoked
 * onto the window can run during a wait.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Garnoria.Data;
using Garnoria.Data.Filtering;
using Garnoria.Devices.DeckLink;
using Garnoria.Devices.Emulator;
using Garnoria.Devices.UWP;
using Garnoria.Forms.PrizmApplication;
using Garnoria.Net.FreeD;
using Garnoria.Utilities;
using Xunit;

namespace GarnoriaPrizm.Tests
{
    /// <summary>
    /// The main window's Devices section, through its own controls and handlers. The devices are set
    /// on the Configuration tab: zoom/focus and camera tracking from a FreeD client on free loopback
    /// ports, the SDI reference input as sync, the UWP camera as video; then the window is created
    /// again, as after the restart it asks for. My Documents is the tests' own HOME (test.runsettings).
    /// </summary>
    public class DevicesSectionTests
    {
        /// <summary>
        /// Covers both public and private instance fields and methods, since the controls, filters
        /// and devices checked here are private members of MainForm.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        /// <summary>
        /// The window under test; WithForm and the restarting tests replace it, and every helper
        /// reads from whichever instance is current.
        /// </summary>
        MainForm form;
        /// <summary>
        /// A new folder name per test, so saved configuration never carries over from one test to
        /// another.
        /// </summary>
        string project;
        /// <summary>
        /// The two FreeD client ports; FreeD sends only to port0.
        /// </summary>
        int port0, port1;

        /// <summary>
        /// Reads a MainForm field by name, cast to T; a misspelled name makes GetField return null
        /// and the call fail with NullReferenceException.
        /// </summary>
        T F<T>(string name) => (T)typeof(MainForm).GetField(name, Any).GetValue(form);
        /// <summary>
        /// Setting Text does not apply anything by itself; a matching Update button has to be
        /// clicked afterwards.
        /// </summary>
        void Type(string textBox, string text) => F<TextBox>(textBox).Text = text;
        /// <summary>
        /// Setting SelectedIndex raises the combo's own selection events, the same as a user pick.
        /// </summary>
        void Choose(string comboBox, int index) => F<ComboBox>(comboBox).SelectedIndex = index;
        // A click through the button's own Click event, as the window wires it.
        void Click(string button) => typeof(Button).GetMethod("OnClick", Any).Invoke(F<Button>(button), new object[] { EventArgs.Empty });
        /// <summary>
        /// Reads a value back from the window's ApplicationConfiguration along a key path such as
        /// Devices, ZoomEncoder, Device, DeviceId, to check what an Update button stored.
        /// </summary>
        T Saved<T>(params string[] keys) => F<ApplicationConfiguration>("appConfig").GetValue(default(T), keys);
        /// <summary>
        /// Appended to any failure message in WithForm, so a failing test also shows what the
        /// window logged.
        /// </summary>
        string Console => F<RichTextBox>("rtxtCalibrationConsole").Text;
        /// <summary>
        /// Invariant culture, so a shown value such as "0.2" parses the same on any machine locale.
        /// </summary>
        static float Parse(string text) => float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);

        // Waits on the window's thread, letting the device events it Invokes run meanwhile.
        static bool Until(Func<bool> condition, int milliseconds = 15000)
        {
            // UtcNow, so a local clock change cannot shorten or stretch the wait.
            DateTime end = DateTime.UtcNow.AddMilliseconds(milliseconds);
            // The condition is checked before the deadline, so one last true result still counts.
            // DoEvents runs the pending Invoke calls on this thread; without it, a wait on the
            // window's own thread could never see device updates.
            while (!condition()) { if (DateTime.UtcNow > end) return false; Application.DoEvents(); Thread.Sleep(10); }
            return true;
        }

        /// <summary>
        /// Binding to port 0 makes the OS pick an unused loopback port, which is read back before
        /// the socket is disposed.
        /// </summary>
        static int FreeUdpPort()
        {
            using (var u = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0))) return ((IPEndPoint)u.Client.LocalEndPoint).Port;
        }

        /// <summary>
        /// The Configuration tab's device choices and FreeD ports, saved with their Update buttons.
        /// </summary>
        void Configure(int reference)
        {
            // Indices follow the combos' item order. Each choice only takes effect through its own
            // Update button, so each Choose is paired with a Click.
            Choose("cbZoomFocusEncoderDevice", 3);
            Click("btnZoomFocusEncoderDeviceUpdate");
            Choose("cbCameraTargetTrackingDevice", 6);
            Click("btnCameraTargetTrackingDeviceUpdate");
            Choose("cbReferenceInputDevice", reference);
            Click("btnReferenceInputDeviceUpdate");
            Choose("cbVideoInputDevice", 2);
            Click("btnVideoInputDeviceUpdate");
            // Both client ports go in before the single FreeD Update button, which applies the
            // pair together.
            Type("txtFreeDClientTrackingDevicePort", port0.ToString());
            Type("txtFreeDClientTrackingDevicePort1", port1.ToString());
            Click("btnFreeDClientTrackingDeviceUpdate");
        }

        /// <summary>
        /// Runs test on its own STA thread with a large stack (InitializeComponent is one very long
        /// method) in the window created again after Configure (reference 1: SDI reference input).
        /// </summary>
        void WithForm(Action test, int reference = 1, bool configure = true)
        {
            // Captures a failure on the worker thread so it can be rethrown on the xUnit thread
            // after Join.
            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    // Each call gets its own project and its own LaserRangefinder folder, which
                    // the tool-offset preset test saves into.
                    project = "Devices" + Guid.NewGuid().ToString("N");
                    Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Garnoria", "ProjectData", project, "LaserRangefinder"));
                    // Fresh ports per test, so a port still held by an earlier test's window
                    // cannot take the packets.
                    port0 = FreeUdpPort();
                    port1 = FreeUdpPort();
                    if (configure)
                    {
                        // The first window only saves the configuration and is disposed. The
                        // second window then loads it as if the application had restarted, which
                        // is how device choices take effect.
                        using (form = new MainForm(project)) Configure(reference);
                    }
                    using (form = new MainForm(project)) test();
                }
                catch (Exception ex) { error = ex; }
            }, 256 * 1024 * 1024);
            // WinForms controls and the file dialog need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            // The original exception is kept as the inner exception; the console text is added to
            // the message.
            if (error != null) throw new Exception(error.Message + "\n" + Console, error);
        }

        /// <summary>
        /// Calls the device object's public Start method by reflection, whatever its type; the
        /// device fields are reached only by name.
        /// </summary>
        void Start(string device) => F<object>(device).GetType().GetMethod("Start").Invoke(F<object>(device), null);

        /// <summary>
        /// Sends FreeD D1 packets to the first client until its trackers publish the pose, zoom and focus.
        /// </summary>
        void FreeD(Vector3 position, Vector3 angles, float zoom, float focus)
        {
            // The Y angle goes first and the X and Z angles are negated; position is packed in X,
            // Z, Y order. Each value is multiplied by a fixed factor and truncated to int before
            // serializing.
            byte[] packet = new FreeDD1Message(1, (int)(angles.Y * 32768), (int)(-angles.X * 32768), (int)(-angles.Z * 32768),
                (int)(position.X * 64000), (int)(position.Z * 64000), (int)(position.Y * 64000), (int)(zoom * 524288), (int)(focus * 524288)).Serialize();
            var environment = F<Garnoria.Devices.FreeDClient.FreeDClientEnvironment>("freedClientEnvironment0");
            using (var sender = new UdpClient())
            {
                // The packet is resent every pass, because the client may not be listening yet
                // when sending starts. Losing one packet then only costs a retry.
                Assert.True(Until(() =>
                {
                    sender.Send(packet, packet.Length, new IPEndPoint(IPAddress.Loopback, port0));
                    Thread.Sleep(5);
                    // Waits until the client is active and trackers 0 and 1 report the zoom and
                    // focus and position tracker 0 reports the position. A stale earlier packet
                    // therefore cannot satisfy the check.
                    return environment.IsActive && Math.Abs(((IDataProvider<NumericObject>)environment.NumericTrackerList[0]).DataObject.Value - zoom) < 1e-5f
                        && Math.Abs(((IDataProvider<NumericObject>)environment.NumericTrackerList[1]).DataObject.Value - focus) < 1e-5f
                        && Vector3.Distance(((IDataProvider<PositionObject>)environment.PositionTrackerList[0]).DataObject.Value, position) < 1e-4f;
                }));
            }
        }

        /// <summary>
        /// One pulse on the SDI reference input; waits until videoInput_ReferenceSync has run.
        /// </summary>
        void Sync()
        {
            // Taken before the pulse, so only a frame counted after this call satisfies the wait.
            int frameIndex = F<int>("dataStreamFrameIndex");
            // Uses a 1080p25 display mode for the simulated reference pulse.
            F<DeckLinkCaptureCard>("deckLinkCaptureCard").SendReferenceSync(new DeckLinkDisplayMode(DeckLinkDisplayModeType.HD1080p25, "1080p25"));
            // A pulse is dropped while the one before is still handled, so this waits for both.
            Assert.True(Until(() => F<int>("dataStreamFrameIndex") > frameIndex && !F<bool>("isFrameSyncActive")));
        }

        /// <summary>
        /// Picks the device whose name ends with suffix in the combo (it lists it once the FreeD
        /// client is active) and applies it.
        /// </summary>
        IDataProvider ChooseDevice(string comboBox, string suffix, string button)
        {
            // The combo fills only after the FreeD client is active, so the wait below also covers
            // its start-up.
            var combo = F<ComboBox>(comboBox);
            Assert.True(Until(() => combo.Items.Cast<IDataProvider>().Any(p => p.Name.EndsWith(suffix))));
            combo.SelectedItem = combo.Items.Cast<IDataProvider>().First(p => p.Name.EndsWith(suffix));
            Click(button);
            // Returns the applied item so the caller can compare it with the saved id and the
            // window's provider field.
            return (IDataProvider)combo.SelectedItem;
        }

        /// <summary>
        /// Zoom or focus encoder: device, linear sweep (whose ends become the clamp), clamp from the
        /// live value, then median, Kalman, average, lerp and delay; the filtered value follows.
        /// </summary>
        void Encoder(string encoder)
        {
            // "Zoom" gives the control prefix ZoomEncoder and the field prefix zoomEncoder;
            // "Focus" gives FocusEncoder and focusEncoder.
            string tab = encoder + "Encoder", field = encoder.ToLower() + "Encoder";
            WithForm(() =>
            {
                // The capture card must run for Sync pulses to be delivered, and the FreeD client
                // for encoder values to arrive.
                Start("deckLinkCaptureCard");
                Start("freedClientEnvironment0");
                // Sets a first value so the encoder device appears in the combo before it is
                // chosen.
                FreeD(Vector3.Zero, Vector3.Zero, 0.2f, 0.2f);
                IDataProvider device = ChooseDevice("cb" + tab + "Device", encoder, "btn" + tab + "DeviceUpdate");
                Assert.Equal(device.Id, Saved<Guid>("Devices", tab, "Device", "DeviceId"));
                Assert.Same(device, F<object>(field + "NumericProvider"));

                // A sweep from 0.2 to 0.6, one value per sync.
                Click("btn" + tab + "LinearFilterUpdate");
                // The button text, with its leading spaces, is what shows that the sweep is
                // recording.
                Assert.Equal("     Stop", F<Button>("btn" + tab + "LinearFilterUpdate").Text);
                // Twenty-one values from 0.2 to 0.6 in steps of 0.02. The bound 0.61 keeps the
                // last step even when float accumulation lands just above 0.6.
                for (float value = 0.2f; value < 0.61f; value += 0.02f)
                {
                    FreeD(Vector3.Zero, Vector3.Zero, value, value);
                    Sync();
                }
                Click("btn" + tab + "LinearFilterUpdate");
                Assert.Equal("     Start", F<Button>("btn" + tab + "LinearFilterUpdate").Text);
                // Stopping the sweep writes its lowest and highest seen values into the minimum
                // and maximum boxes, and the maximum into the saved clamp setting.
                Assert.Equal(0.2f, Parse(F<TextBox>("txt" + tab + "LinearFilterMinimum").Text), 4);
                Assert.Equal(0.6f, Parse(F<TextBox>("txt" + tab + "LinearFilterMaximum").Text), 4);
                Assert.Equal(0.6f, Saved<float>("Devices", tab, "ClampFilter", "Maximum"), 4);

                // Filter positions as checked below: 1 clamp, 2 median, 3 Kalman, 4 average, 5
                // lerp, 6 delay.
                var filters = F<DataFilterSet<float>>(field + "NumericFilterSet");
                var output = F<NumericObject>(field + "NumericObject");
                // Mapped by the sweep, then 0.2..0.6 rescaled to 0..1.
                FreeD(Vector3.Zero, Vector3.Zero, 0.4f, 0.4f);
                // Input 0.4 in a 0.2..0.6 range maps to (0.4 - 0.2) / (0.6 - 0.2) = 0.5. The range
                // 0.4..0.6 leaves room for the later filters.
                Sync();
                Assert.InRange(output.Value, 0.4f, 0.6f);

                // The clamp minimum from the device's live value.
                FreeD(Vector3.Zero, Vector3.Zero, 0.3f, 0.3f);
                // The minimum comes from the device's current value, 0.3, not from a text box.
                Click("btn" + tab + "ClampFilterMinimumUpdate");
                Assert.Equal(0.3f, ((ClampNumericFilter)filters[1]).Minimum, 5);
                Sync();
                // With 0.3 now the minimum, the same input sits at the bottom of the range, so the
                // output is expected near zero.
                Assert.InRange(output.Value, 0f, 0.15f);

                Type("txt" + tab + "MedianFilter", "3");
                Click("btn" + tab + "MedianFilterUpdate");
                Type("txt" + tab + "KalmanFilterQ", "0.5");
                Type("txt" + tab + "KalmanFilterR", "0.25");
                Click("btn" + tab + "KalmanFilterUpdate");
                Type("txt" + tab + "AverageFilter", "4");
                Click("btn" + tab + "AverageFilterUpdate");
                // 1.5 is outside the accepted range; the window rewrites the box to "1" and uses 1
                // as the amount.
                Type("txt" + tab + "LerpFilter", "1.5");
                Click("btn" + tab + "LerpFilterUpdate");
                Type("txt" + tab + "DelayFilter", "2");
                Click("btn" + tab + "DelayFilterUpdate");
                Assert.Equal(3, ((MedianNumericFilter)filters[2]).Amount);
                Assert.Equal(0.25f, ((KalmanNumericFilter)filters[3]).R);
                Assert.Equal(4, ((AverageNumericFilter)filters[4]).Amount);
                Assert.Equal("1", F<TextBox>("txt" + tab + "LerpFilter").Text);
                Assert.Equal(1f, ((LerpNumericFilter)filters[5]).Amount);
                Assert.Equal(2f, ((DelayNumericFilter)filters[6]).Delay);
                // Checks that the value reached the saved configuration as well as the live
                // filter.
                Assert.Equal(4, Saved<int>("Devices", tab, "AverageFilter", "Amount"));
                // The tab button's Tag is expected true once its settings are changed.
                Assert.Equal(true, F<Button>("btn" + tab + "Tab").Tag);
            });
        }

        /// <summary>
        /// Same body as the focus test, run with the Zoom prefixes.
        /// </summary>
        [Fact]
        public void ZoomEncoder_DeviceAndFilters_FilteredZoomFollowsTheDevice() => Encoder("Zoom");

        [Fact]
        public void FocusEncoder_DeviceAndFilters_FilteredFocusFollowsTheDevice() => Encoder("Focus");

        [Fact]
        public void CameraTracking_PoseComesOutRemappedScaledFilteredAndOffset()
        {
            // Runs in the configured window, where camera tracking uses the FreeD client.
            WithForm(() =>
            {
                Start("freedClientEnvironment0");
                Vector3 positionA = new Vector3(0.5f, 1f, 2f), anglesA = new Vector3(0f, 30f, 0f);
                // Sets the first pose so the Position device is listed before it is chosen.
                FreeD(positionA, anglesA, 0f, 0f);
                ChooseDevice("cbCameraTrackingDevice", "Position", "btnCameraTrackingDeviceUpdate");

                // Position X from Y, Y from X, Z from -Z; rotation X from Y, Y from X.
                foreach (var (combo, mode) in new[] { ("PositionX", 1), ("PositionY", 0), ("PositionZ", 5), ("RotationX", 1), ("RotationY", 0), ("RotationZ", 2) })
                    Choose("cbCameraAxes" + combo, mode);
                Click("btnCameraAxesUpdate");
                foreach (string box in new[] { "PositionX", "PositionY", "PositionZ" }) Type("txtCameraScaleFactor" + box, "2");
                Click("btnCameraScaleFactorUpdate");
                Type("txtCameraTrackingDelayFilter", "1");
                Click("btnCameraTrackingDelayFilterUpdate");
                Type("txtCameraTrackingOffsetPositionX", "0.1");
                Click("btnCameraTrackingOffsetUpdate");
                Type("txtCameraSpaceOffsetPositionZ", "1");
                Click("btnCameraSpaceOffsetUpdate");
                Assert.Equal(5, Saved<int>("Devices", "CameraTracking", "Axes", "PositionZ"));
                Assert.Equal(2f, Saved<float>("Devices", "CameraTracking", "Scale", "PositionX"));

                // Each call runs one data step by hand. With delay 1, the second step outputs the
                // pose from the first one.
                form.DataThreadDelegate_Update();
                // A very different second pose, so the output can only match if it is the delayed
                // first pose.
                FreeD(new Vector3(3f, 3f, 3f), new Vector3(0f, -60f, 0f), 0f, 0f);
                form.DataThreadDelegate_Update();

                // The delay filter gives back the first pose: remapped, scaled, offset in its own
                // frame, then moved into the space.
                Vector3 position = new Vector3(2f * positionA.Y, 2f * positionA.X, -2f * positionA.Z);
                // Euler takes the remapped angles, so the 30 given for Y becomes the X angle.
                Quaternion rotation = QuaternionUtilities.Euler(new Vector3(anglesA.Y, anglesA.X, anglesA.Z));
                position += QuaternionUtilities.Rotate(new Vector3(0.1f, 0f, 0f), rotation) - new Vector3(0f, 0f, 1f);
                Assert.True(Vector3.Distance(position, F<PositionObject>("cameraTrackingPositionObject").Value) < 1e-3f);
                // The absolute dot product is used because q and -q are the same rotation.
                Assert.True(Math.Abs(Quaternion.Dot(rotation, F<RotationObject>("cameraTrackingRotationObject").Value)) > 0.9999f);
            });
        }

        [Fact]
        public void TrackingToolOffset_SavedAsPreset_ListedAndAppliedBack()
        {
            WithForm(() =>
            {
                // The tool offset boxes: a 0.1, 0.2, 0.3 position and a 45 rotation about Y.
                foreach (var (box, text) in new[] { ("PositionX", "0.1"), ("PositionY", "0.2"), ("PositionZ", "0.3"), ("RotationX", "0"), ("RotationY", "45"), ("RotationZ", "0") })
                    Type("txtCameraTrackingToolOffset" + box, text);
                Click("btnCameraTrackingTooOffsetlUpdate");
                // Saved under LaserRangefinderOffset, which is the key the tool offset uses in the
                // configuration.
                Assert.Equal(new Vector3(0.1f, 0.2f, 0.3f), Saved<Vector3>("Devices", "CameraTracking", "LaserRangefinderOffset", "Position"));

                // The save dialog runs on its own thread: the file name is typed into it and saved.
                string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Garnoria", "ProjectData", project, "LaserRangefinder", "Rangefinder.config");
                // Prepares an answer for the save dialog before the click, because the click
                // blocks until the dialog closes.
                var answer = FormTestHelpers.AnswerFileDialog(file);
                Click("btnCameraTrackingTooOffsetSaveAs");
                Assert.True(answer.Result, "The file dialog was not answered");
                Assert.True(File.Exists(file));

                var presets = F<ComboBox>("cbCameraTrackingToolOffsetPreset");
                // The preset is listed by file name without its extension.
                Assert.Contains("Rangefinder", presets.Items.Cast<string>());
                // Zeroes and applies the boxes first, so the values read afterwards can only come
                // from the preset.
                foreach (string box in new[] { "PositionX", "PositionY", "PositionZ", "RotationY" }) Type("txtCameraTrackingToolOffset" + box, "0");
                Click("btnCameraTrackingTooOffsetlUpdate");
                presets.SelectedItem = "Rangefinder";
                Click("btnCameraTrackingToolOffsetPresetApply");
                // Shown with the same text as typed; the rotation is compared as a number because
                // its formatting may differ.
                Assert.Equal("0.2", F<TextBox>("txtCameraTrackingToolOffsetPositionY").Text);
                Assert.Equal(45f, Parse(F<TextBox>("txtCameraTrackingToolOffsetRotationY").Text), 3);
                Assert.Equal(new Vector3(0.1f, 0.2f, 0.3f), F<Vector3>("cameraTrackingToolOffsetPosition"));
            });
        }

        [Fact]
        public void VideoInput_FrameFromTheCameraReachesThePreview_ScaledAndZoomed()
        {
            WithForm(() =>
            {
                // Brightness and horizontal scale are applied together by the image Update button.
                Type("txtVideoInputImageBrightness", "10");
                Type("txtVideoInputImageScaleHorizontal", "0.5");
                Click("btnVideoInputImageUpdate");
                Type("txtVideoInputDelayFilter", "1");
                Click("btnVideoInputDelayFilterUpdate");
                Assert.Equal(10, F<UWPVideoInput>("uwpVideoInput").FrameBrightness);
                Assert.Equal(1, ((DelayDataFilter<Bitmap>)F<DataFilterSet<Bitmap>>("videoInputFrameCaptureFilterSet")[0]).Delay);

                var preview = F<PictureBox>("pbMainForm21");
                // Reading Handle creates the preview's window handle, which the frame handler's
                // invoke onto the window needs.
                IntPtr handle = preview.Handle;
                Start("uwpVideoInput");
                // Streaming is off at start, so the chosen camera captures (as the stream toggle sets it).
                Assert.True(F<UWPVideoInput>("uwpVideoInput").IsFrameCaptureActive, "the window leaves the camera's frame capture off");
                // An all-red 320x180 frame, so any black pixel in the preview comes from the
                // scaling.
                var frame = new Bitmap(320, 180);
                using (var graphics = Graphics.FromImage(frame)) graphics.Clear(Color.Red);
                // Frames are handed in until the preview shows one (the handler runs on the device thread).
                Assert.True(Until(() =>
                {
                    F<UWPVideoInput>("uwpVideoInput").SendFrame(frame);
                    Thread.Sleep(20);
                    // Frames are resent until one arrives, since the camera may drop frames sent
                    // before its capture starts.
                    return preview.Image != null;
                }));
                var image = (Bitmap)preview.Image;
                Assert.Equal(new Size(320, 180), image.Size);
                // Half-width scaling keeps the frame centred in 320 pixels, covering x = 80 to
                // 240: x = 120 is red and x = 40 is black border.
                Assert.Equal(Color.Red.ToArgb(), image.GetPixel(120, 40).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), image.GetPixel(40, 40).ToArgb());

                // Centre zoom is expected to crop the preview to 160 pixels wide.
                Click("btnVideoCaptureZoomCenter");
                Assert.True(Until(() =>
                {
                    F<UWPVideoInput>("uwpVideoInput").SendFrame(frame);
                    Thread.Sleep(20);
                    return preview.Image.Width == 160;
                }));

                // With the emulator as video, the frames it clones are released once passed on.
                Choose("cbVideoInputDevice", 4);
                Click("btnVideoInputDeviceUpdate");
                form.Dispose();
                form = new MainForm(project);
                try
                {
                    // Creates the new window's handle so its own device refresh can run and start
                    // the emulator.
                    handle = form.Handle;
                    var frames = new System.Collections.Concurrent.ConcurrentQueue<Bitmap>();
                    F<EmulatorEnvironment>("emulatorEnvironment").DataCapture += (sender, args) => frames.Enqueue(args.Bitmap);
                    // The window's own device refresh starts the emulator.
                    Assert.True(Until(() => frames.Count >= 10));
                    F<EmulatorEnvironment>("emulatorEnvironment").Stop();
                    // A disposed Bitmap reports Width 0 or throws ArgumentException, so either
                    // counts as released.
                    Func<Bitmap, bool> released = bitmap => { try { return bitmap.Width == 0; } catch (ArgumentException) { return true; } };
                    // Up to two frames may still be in use after Stop. The message reports how
                    // many were released.
                    Assert.True(Until(() => frames.Count(released) >= frames.Count - 2), frames.Count(released) + " of " + frames.Count + " frames released");
                }
                finally { F<EmulatorEnvironment>("emulatorEnvironment").Stop(); form.Dispose(); }
            });
        }

        [Fact]
        public void ReferenceInput_SyncModeTimecodeDelay_AndAPulseRunsTheSync()
        {
            WithForm(() =>
            {
                // The sync mode sets static buffer flags shared by the buffered object types: mode
                // 1 turns buffering on and mode 0 turns it off.
                Choose("cbReferenceInputDataSyncMode", 1);
                Click("btnReferenceInputDataSyncModeUpdate");
                Assert.True(BufferedPositionObject.IsBufferEnabled);
                Choose("cbReferenceInputDataSyncMode", 0);
                Click("btnReferenceInputDataSyncModeUpdate");
                Assert.False(BufferedNumericObject.IsBufferEnabled);
                Choose("cbReferenceInputSDICameraTimecodeMode", 1);
                Click("btnReferenceInputSDICameraTimecodeModeUpdate");
                Assert.Equal(1, Saved<int>("Devices", "ReferenceInput", "SDIVideoInput", "TimecodeMode"));
                // Worked: 0.0054 is shown as "0.005", and trackingFrameSyncTimeout becomes 5, the
                // shown value in thousandths.
                Type("txtDataTransformDelayFilter", "0.0054");
                Click("btnDataTransformDelayFilterUpdate");
                Assert.Equal("0.005", F<TextBox>("txtDataTransformDelayFilter").Text);
                Assert.Equal(5, F<int>("trackingFrameSyncTimeout"));

                Start("deckLinkCaptureCard");
                Sync();
                // The reference device name is set by the sync handler, so it is polled rather
                // than read once.
                Assert.True(Until(() => F<string>("videoCaptureReferenceInputDevice") == "SDI Reference Input"));
            });
        }

        [Fact]
        public void DeviceConfiguration_FreeDAsReferenceAndEncoder_AfterRestartItsPacketsRunTheSync()
        {
            WithForm(() =>
            {
                // Configure runs inside the test with reference choice 4, because WithForm is told
                // not to configure.
                Configure(4);
                Choose("cbEmulatorSyncMode", 7);
                Click("btnEmulatorSyncModeUpdate");
                Assert.Equal(7, Saved<int>("Devices", "ReferenceInput", "Emulator", "SyncMode"));
                // Choosing the FreeD client as zoom encoder and as reference is expected to enable
                // FreeDClient0 under both keys.
                Assert.True(Saved<bool>("Devices", "ZoomEncoder", "FreeDClient0", "Enabled"));
                Assert.True(Saved<bool>("Devices", "ReferenceInput", "FreeDClient0", "Enabled"));

                // Restart: the new window reads the saved choices and refreshes its devices
                // without any Start call from the test.
                form.Dispose();
                form = new MainForm(project);
                try
                {
                    // The window's own device refresh starts the client; its packets sync the stream.
                    FreeD(new Vector3(1f, 2f, 3f), Vector3.Zero, 0.5f, 0.25f);
                    // No Sync call here: only FreeD packets can have advanced the frame index and
                    // set the reference device name.
                    Assert.True(Until(() => F<int>("dataStreamFrameIndex") > 0 && F<string>("videoCaptureReferenceInputDevice") == "FreeD Client"));
                    // The zoom encoder from the FreeD client is listed and can be chosen in the
                    // restarted window.
                    ChooseDevice("cbZoomEncoderDevice", "Zoom", "btnZoomEncoderDeviceUpdate");
                }
                finally { form.Dispose(); }
            }, configure: false);
        }

        [Fact]
        public void FilterValue_NonNumberFallsBackToTheNeutralValue()
        {
            // No configured devices are needed, since only the filter boxes and their saved values
            // are checked.
            WithForm(() =>
            {
                Type("txtCameraTrackingMedianFilter", "5");
                Click("btnCameraTrackingMedianFilterUpdate");
                Assert.Equal(5, ((MedianPositionFilter)F<DataFilterSet<Vector3>>("cameraTrackingPositionFilterSet")[0]).Amount);
                // A non-number makes the box show "0" and the filter amount 0. The check reads the
                // rotation set, so one button updates both sets.
                Type("txtCameraTrackingMedianFilter", "five");
                Click("btnCameraTrackingMedianFilterUpdate");
                Assert.Equal("0", F<TextBox>("txtCameraTrackingMedianFilter").Text);
                Assert.Equal(0, ((MedianRotationFilter)F<DataFilterSet<Quaternion>>("cameraTrackingRotationFilterSet")[0]).Amount);
                // An unreadable scale falls back to 1, the neutral factor, not to 0.
                Type("txtCameraScaleFactorPositionX", "x");
                Click("btnCameraScaleFactorUpdate");
                Assert.Equal(1f, F<float>("cameraTrackingScalePositionX"));
            }, configure: false);
        }
    }
}
