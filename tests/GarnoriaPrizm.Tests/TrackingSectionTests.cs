/*
 * Runs the main window's per-sync pipeline from start to finish: the tests set the calibration
 * data and tracking inputs, configure the network clients through their text boxes and Update
 * handlers, and then each sync handler call sends packets to a local UDP socket, where the test
 * decodes them. WithForm builds a fresh project and MainForm on its own STA thread and stores the
 * window in the form field used by every helper. StartStreaming is the shared setup that starts
 * client 0. Until pumps the message loop so that work the handlers hand back to the window can
 * finish. The tests cover each protocol's contents, the demo frame limit, recording, per-client
 * transforms, presets, camera settings and the port fallback, and they also check what is saved to
 * the project's settings file.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Garnoria.Data;
using Garnoria.Forms.PrizmApplication;
using Garnoria.Net;
using Garnoria.Net.FreeD;
using Garnoria.Net.JSON;
using Garnoria.Net.MoSys;
using Garnoria.Net.OSC;
using Garnoria.Net.Stype;
using Garnoria.Net.XML;
using Garnoria.Utilities;
using Xunit;

namespace GarnoriaPrizm.Tests
{
    /// <summary>
    /// Tracking section jobs (issue 11): the per-sync pipeline streams and records what the
    /// calibration gives for the tracked input.
    /// </summary>
    public class TrackingSectionTests
    {
        /// <summary>
        /// Set by WithForm and used by every helper; it is valid only while a test action runs.
        /// </summary>
        private MainForm form;

        private void WithForm(Action test)
        {
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                try
                {
                    // The project folder, as the project window creates it.
                    string project = "TrackingTest" + Guid.NewGuid().ToString("N");
                    Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Garnoria", "ProjectData", project));
                    using (form = new MainForm(project))
                    {
                        // Reading Handle creates the window handle, which Invoke calls from other
                        // threads need, even though the form is never shown.
                        IntPtr handle = form.Handle;
                        test();
                    }
                }
                catch (Exception ex)
                {
                    // An exception left unhandled on this worker thread would end the test
                    // process, so it is kept and rethrown on the test thread.
                    error = ex;
                }
            }, 256 * 1024 * 1024);
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
            {
                // The original exception is kept as the inner exception, so its stack trace is not
                // lost.
                throw new Exception(error.Message, error);
            }
        }

        private T Field<T>(string name)
        {
            return (T)typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private object Call(string method, params object[] args)
        {
            // GetMethod finds the method by name only, so an overloaded handler name would throw
            // AmbiguousMatchException.
            return typeof(MainForm).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);
        }

        private void Click(string handler)
        {
            Call(handler, null, EventArgs.Empty);
        }

        private void Sync()
        {
            // Each call stands for one reference sync pulse, and the pipeline runs once, so every
            // active streaming client sends one packet.
            Call("videoInput_ReferenceSync");
        }

        /// <summary>
        /// Types the values into the text boxes, then clicks the Update button.
        /// </summary>
        private void Type(string button, params string[] boxAndText)
        {
            // The arguments come as box name and text pairs; an odd count throws on the missing
            // text.
            for (int i = 0; i < boxAndText.Length; i += 2)
            {
                Field<TextBox>(boxAndText[i]).Text = boxAndText[i + 1];
            }
            Click(button);
        }

        /// <summary>
        /// A JSON packet, read as UTF-8 like the JSON client device of another instance reads it.
        /// </summary>
        private static JSONMessage ReceiveJson(UdpClient receiver)
        {
            IPEndPoint sender = null;
            return JSONMessage.Deserialize(receiver.Receive(ref sender), Encoding.UTF8);
        }

        /// <summary>
        /// Start/Stop and Record turn grey while they switch over and take no click then.
        /// </summary>
        private ApplicationConfiguration Saved()
        {
            // The settings file is read again from the project folder, so assertions see what was
            // written to disk rather than in-memory state.
            return new ApplicationConfiguration(Field<string>("projectPath") + "\\Garnoria Prizm.app.config");
        }

        private bool Idle(string button)
        {
            // Idle treats a button as busy while its back colour equals the form's grey600Color.
            return Field<Button>(button).BackColor != Field<System.Drawing.Color>("grey600Color");
        }

        /// <summary>
        /// Lets the handlers' delayed Invoke calls run until the condition holds.
        /// </summary>
        private void Until(Func<bool> condition)
        {
            // Until fails through its final assertion if the condition is still false after 20
            // seconds.
            DateTime timeout = DateTime.Now.AddSeconds(20);
            while (!condition() && DateTime.Now < timeout)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(condition());
        }

        /// <summary>
        /// Tracker at (1, 2, 3) turned 30 degrees about Y, zoom and focus 0.25 (the empty device
        /// gives both); the calibration there moves the camera 0.1 along its X axis and gives an
        /// HFOV of 60. Client 0 streams to a local receiver as camera 7; streaming is started.
        /// </summary>
        private UdpClient StartStreaming()
        {
            CalibrationData data = Field<CameraCalibration>("cameraCalibration").CalibrationData;
            // The samples sit at zoom 0.25 and focus 0.25, where the tracked input below puts the
            // lens.
            data.CameraPosition.DataList.Add(new BiaxialData<Vector3>(0.25, 0.25, new Vector3(0.1f, 0, 0)));
            data.CameraRotation.DataList.Add(new BiaxialData<Quaternion>(0.25, 0.25, Quaternion.Identity));
            data.CameraHFOV.DataList.Add(new BiaxialData<float>(0.25, 0.25, 60f));
            // Update is called after each Add so that lookups include the new sample.
            data.CameraPosition.Update();
            data.CameraRotation.Update();
            data.CameraHFOV.Update();
            Field<IDataProvider<PositionObject>>("cameraTrackingPositionProvider").DataObject.Value = new Vector3(1, 2, 3);
            Field<IDataProvider<RotationObject>>("cameraTrackingRotationProvider").DataObject.Value = QuaternionUtilities.Euler(0, 30, 0);
            Field<IDataProvider<NumericObject>>("zoomEncoderNumericProvider").DataObject.Value = 0.25f;

            // Port 0 picks a free loopback port, and the 2-second timeout turns a missing packet
            // into a SocketException instead of a hang.
            UdpClient receiver = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            receiver.Client.ReceiveTimeout = 2000;
            Field<TextBox>("txtNetwork0UDPIPAddress").Text = "127.0.0.1";
            Field<TextBox>("txtNetwork0UDPPort").Text = ((IPEndPoint)receiver.Client.LocalEndPoint).Port.ToString();
            Click("btnNetwork0UDPUpdate_Click");
            Field<TextBox>("txtNetwork0DataCameraId").Text = "7";
            Click("btnNetwork0DataUpdate_Click");

            // Start is grey until the view thread has seen the devices.
            Until(() => Idle("btnDataTransferUpdate"));
            Click("btnDataTransferUpdate_Click");
            // Start counts as complete only when client 0's UDP server is active and the button is
            // idle again.
            Until(() => Field<UDPServer>("client0UDPserver").IsActive && Idle("btnDataTransferUpdate"));
            return receiver;
        }

        [Fact]
        public void Streaming_EachProtocolCarriesTheCalibratedCamera_StopStops()
        {
            WithForm(() =>
            {
                using (UdpClient receiver = StartStreaming())
                {
                    // The 0.1 offset along the camera's X axis is turned 30° about Y, so X = 1 +
                    // 0.1 · cos 30° ≈ 1.0866, which rounds to 1.087 below.
                    Vector3 position = new Vector3(1, 2, 3) + QuaternionUtilities.Rotate(new Vector3(0.1f, 0, 0), QuaternionUtilities.Euler(0, 30, 0));
                    IPEndPoint sender = null;

                    // Protocol combo order: OSC, JSON, XML, FreeD, MoSys F4, Stype HF. Each gives camera
                    // id, position X and zoom in its own units.
                    Func<byte[], float[]>[] decode =
                    {
                        p => { var m = OSCBundle.Deserialize(p).Messages; return new[] { (int)m["/garnoria/cameraid"].Arguments[0], (float)m["/garnoria/cameraposition/x"].Arguments[0], (float)m["/garnoria/zoom"].Arguments[0] }; },
                        p => { var m = JSONMessage.Deserialize(p, Encoding.UTF8); return new[] { m.GetValue(0, "Garnoria", "CameraId"), m.GetValue(0f, "Garnoria", "CameraPosition", "X"), m.GetValue(0f, "Garnoria", "Zoom") }; },
                        p => { var m = XMLMessage.Deserialize(p); return new[] { m.GetValue(0, "Garnoria", "CameraId"), m.GetValue(0f, "Garnoria", "CameraPosition", "X"), m.GetValue(0f, "Garnoria", "Zoom") }; },
                        p => { var m = FreeDD1Message.Deserialize(p); return new[] { m.CameraId, m.PositionX / 64000f, m.Zoom / 524288f }; },
                        p => { var m = MoSysF4Message.Deserialize(p); return new[] { m.CameraId, m.PositionX / 100000f, m.Zoom / 65535f }; },
                        p => { var m = StypeHFMessage.Deserialize(p); return new[] { 7f, m.PositionX, m.Zoom }; },
                    };
                    // Each protocol is selected and applied, then one sync must produce one
                    // packet; the last decoder supplies camera ID 7 itself. Rounding to three
                    // places lets 1.0866 and its scaled integer form compare equal.
                    for (int protocol = 0; protocol < decode.Length; protocol++)
                    {
                        Field<ComboBox>("cbNetwork0DataProtocol").SelectedIndex = protocol;
                        Click("btnNetwork0DataUpdate_Click");
                        Sync();
                        float[] values = decode[protocol](receiver.Receive(ref sender));
                        Assert.Equal(new[] { 7f, (float)Math.Round(position.X, 3), 0.25f }, values.Select(v => (float)Math.Round(v, 3)).ToArray());
                    }

                    // JSON also carries the rest of the pose, the HFOV and the focus.
                    Field<ComboBox>("cbNetwork0DataProtocol").SelectedIndex = 1;
                    Click("btnNetwork0DataUpdate_Click");
                    Sync();
                    JSONMessage message = ReceiveJson(receiver);
                    // Only JSON is checked for Z, the 30° turn about Y, the 60° HFOV and focus
                    // 0.25.
                    Assert.Equal(position.Z, message.GetValue(0f, "Garnoria", "CameraPosition", "Z"), 3);
                    Assert.Equal(30f, message.GetValue(0f, "Garnoria", "CameraRotation", "Y"), 2);
                    Assert.Equal(60f, message.GetValue(0f, "Garnoria", "CameraHFOV"), 2);
                    Assert.Equal(0.25f, message.GetValue(0f, "Garnoria", "Focus"), 3);

                    // The unlicensed (demo) product: after 3000 streamed frames the next 250 are not sent.
                    typeof(MainForm).GetField("appDemoVersionDataStreamCount", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, 3000);
                    Sync();
                    receiver.Client.ReceiveTimeout = 500;
                    Assert.Throws<SocketException>(() => receiver.Receive(ref sender));

                    Click("btnDataTransferUpdate_Click");
                    Until(() => Idle("btnDataTransferUpdate"));
                    // With streaming stopped, a sync must send nothing even when the demo stream
                    // flag is set.
                    typeof(MainForm).GetField("isAppDemoVersionDataStreamActive", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, true);
                    Sync();
                    Assert.Throws<SocketException>(() => receiver.Receive(ref sender));
                }
            });
        }

        [Fact]
        public void Recording_WritesTheStreamedFramesToAVcrNamedFromTheirTimecodes()
        {
            WithForm(() =>
            {
                using (UdpClient receiver = StartStreaming())
                {
                    // Recordings found before the test are listed, so the new file can be picked
                    // out by difference.
                    string[] before = Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "*.vcr", SearchOption.AllDirectories);
                    Click("btnDataRecordUpdate_Click");
                    Sync();
                    Sync();
                    Sync();
                    // Recording is stopped only after its button is idle, since clicks are ignored
                    // while it switches over.
                    Until(() => Idle("btnDataRecordUpdate"));
                    Click("btnDataRecordUpdate_Click");

                    string file = null;
                    // The file may appear only after stopping, so Until keeps searching until a
                    // new .vcr shows up.
                    Until(() => (file = Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "*.vcr", SearchOption.AllDirectories).Except(before).FirstOrDefault()) != null);
                    string text = File.ReadAllText(file);
                    // The first two " - " parts of the file name are timecodes with '_' in place
                    // of ':', and each must appear in the file with its colons restored.
                    string[] timecodes = Path.GetFileName(file).Split(new[] { " - " }, StringSplitOptions.None);
                    Assert.Contains(timecodes[0].Replace('_', ':'), text);
                    Assert.Contains(timecodes[1].Replace('_', ':'), text);
                    // Each of the three syncs writes one CameraHFOV key, so the text must hold
                    // exactly three.
                    Assert.Equal(3, text.Split(new[] { "\"CameraHFOV\"" }, StringSplitOptions.None).Length - 1);
                }
            });
        }

        [Fact]
        public void NetworkClient1_AxesScaleImageAndCameraId_ShapeItsPacket_AndAreSaved()
        {
            WithForm(() =>
            {
                using (UdpClient receiver0 = StartStreaming())
                using (UdpClient receiver = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                {
                    receiver.Client.ReceiveTimeout = 2000;
                    CalibrationData data = Field<CameraCalibration>("cameraCalibration").CalibrationData;
                    // The fifth distortion value, 0.1, is the K1 checked below.
                    data.LensDistortion.DataList.Add(new BiaxialData<Distortion>(0.25, 0.25, new Distortion(1, 1, 0.5f, 0.5f, 0.1f, 0, 0, 0, 0)));
                    data.LensDistortion.Update();

                    Type("btnNetwork1UDPUpdate_Click", "txtNetwork1UDPIPAddress", "127.0.0.1", "txtNetwork1UDPPort", ((IPEndPoint)receiver.Client.LocalEndPoint).Port.ToString());
                    // Position X from Z and Z from -X, scaled 2; rotations halved.
                    Field<ComboBox>("cbNetwork1AxesTransformPositionX").SelectedIndex = 2;
                    Field<ComboBox>("cbNetwork1AxesTransformPositionZ").SelectedIndex = 3;
                    Click("btnNetwork1AxesTransformUpdate_Click");
                    // Position is scaled by 2 and rotation by 0.5, so the 30° turn about Y arrives
                    // as 15°.
                    Type("btnNetwork1ScaleUpdate_Click", "txtNetwork1ScalePosition", "2", "txtNetwork1ScaleRotation", "0.5");
                    Field<ComboBox>("cbNetwork1ImageTransformLens").SelectedIndex = 2;
                    Type("btnNetwork1ImageTransformUpdate_Click", "txtNetwork1ImageTransformExpand", "0.25");
                    Field<ComboBox>("cbNetwork1DataProtocol").SelectedIndex = 1;
                    Type("btnNetwork1DataUpdate_Click", "txtNetwork1DataCameraId", "9");
                    Sync();

                    Vector3 position = new Vector3(1, 2, 3) + QuaternionUtilities.Rotate(new Vector3(0.1f, 0, 0), QuaternionUtilities.Euler(0, 30, 0));
                    JSONMessage message = ReceiveJson(receiver);
                    Assert.Equal(9, message.GetValue(0, "Garnoria", "CameraId"));
                    // The axis settings send X from Z and Z from −X, each doubled, while Y is only
                    // doubled.
                    Assert.Equal(2 * position.Z, message.GetValue(0f, "Garnoria", "CameraPosition", "X"), 3);
                    Assert.Equal(2 * position.Y, message.GetValue(0f, "Garnoria", "CameraPosition", "Y"), 3);
                    Assert.Equal(-2 * position.X, message.GetValue(0f, "Garnoria", "CameraPosition", "Z"), 3);
                    Assert.Equal(15f, message.GetValue(0f, "Garnoria", "CameraRotation", "Y"), 2);
                    // The image grows by a quarter (crop 0.8); undistortion negates K1.
                    Assert.Equal(0.25f, message.GetValue(0f, "Garnoria", "ImageExpandFactor"), 4);
                    // K1 = −0.1 / 0.8² = −0.15625, the 0.1 negated and divided by the square of
                    // the 0.8 crop.
                    Assert.Equal(-0.1f / 0.64f, message.GetValue(0f, "Garnoria", "LensDistortion", "K1"), 4);
                    // tan 30° ≈ 0.5774, divided by 0.8 gives ≈ 0.7217; atan of that is ≈ 35.82°,
                    // and doubled the HFOV is ≈ 71.64°.
                    Assert.Equal(2 * Math.Atan(Math.Tan(Math.PI / 6) / 0.8) * 180 / Math.PI, message.GetValue(0f, "Garnoria", "CameraHFOV"), 2);

                    ApplicationConfiguration saved = Saved();
                    // Every Update on client 1 is also saved under Streaming/Client1, with the
                    // rotation scale stored per axis.
                    Assert.Equal(2, saved.GetValue(0, "Streaming", "Client1", "Axes", "PositionX"));
                    Assert.Equal(0.5f, saved.GetValue(0f, "Streaming", "Client1", "Scale", "RotationY"));
                    Assert.Equal(2, saved.GetValue(0, "Streaming", "Client1", "Image", "LensDistortion"));
                    Assert.Equal(9, saved.GetValue(0, "Streaming", "Client1", "Data", "CameraId"));
                    Assert.Equal(((IPEndPoint)receiver.Client.LocalEndPoint).Port, saved.GetValue(0, "Streaming", "Client1", "UDPClient", "Port"));
                }
            });
        }

        [Fact]
        public void TransformPreset_SavedInTheProject_IsListedAndApplied()
        {
            WithForm(() =>
            {
                string folder = Field<string>("projectDataTransformPath");
                // A new project may not have the transform folder yet.
                Directory.CreateDirectory(folder);
                ApplicationConfiguration preset = new ApplicationConfiguration(folder + "\\Crane.config");
                preset.SetValue(1, "Axes", "PositionX");
                preset.SetValue(0, "Axes", "PositionY");
                preset.SetValue(100f, "Position", "ScaleFactor");
                preset.Save();

                // Refresh reads the folder again so that the Crane preset appears in the list.
                Call("cbNetworkDataTransformPreset_Refresh");
                ComboBox presets = Field<ComboBox>("cbNetwork2DataTransformPreset");
                presets.SelectedIndex = presets.Items.IndexOf("Crane");
                Click("btnNetwork2DataTransform_Click");

                // Applying a preset sets the selection back to index 0, and Z keeps its default
                // index 2 because the preset leaves it unset.
                Assert.Equal(0, presets.SelectedIndex);
                Assert.Equal(new[] { 1, 0, 2 }, new[] { "X", "Y", "Z" }.Select(a => Field<ComboBox>("cbNetwork2AxesTransformPosition" + a).SelectedIndex));
                Assert.Equal("100", Field<TextBox>("txtNetwork2ScalePosition").Text);
                // The per-client arrays are indexed by client number, so index 2 is client 2; the
                // one ScaleFactor also fills the Z scale.
                Assert.Equal(1, Field<int[]>("clientAxesPositionXModeArray")[2]);
                Assert.Equal(100f, Field<float[]>("clientScalePositionZArray")[2]);
                Assert.Equal(100f, Saved().GetValue(0f, "Streaming", "Client2", "Scale", "PositionX"));
            });
        }

        [Fact]
        public void CameraZoomAndFocusSettings_AreSaved_Streamed_AndInTheUlensExport()
        {
            WithForm(() =>
            {
                using (UdpClient receiver = StartStreaming())
                {
                    CalibrationData data = Field<CameraCalibration>("cameraCalibration").CalibrationData;
                    data.FocusDistance.DataList.Add(new BiaxialData<float>(0.25, 0.25, 4f));
                    data.FocusDistance.Update();
                    data.LensDistortion.DataList.Add(new BiaxialData<Distortion>(0.25, 0.25, new Distortion(1, 1, 0.6f, 0.5f, 0, 0, 0, 0, 0)));
                    data.LensDistortion.Update();

                    Type("btnCameraSettingsSensorUpdate_Click", "txtCameraSettingsPixelWidth", "1280", "txtCameraSettingsPixelHeight", "720", "txtCameraSettingsMatrixWidth", "0.024", "txtCameraSettingsMatrixHeight", "0.0135");
                    Type("btnCameraSettingsImageUpdate_Click", "txtCameraSettingsIso", "800", "txtCameraSettingsAperture", "4", "txtCameraSettingsShutter", "0.02", "txtCameraSettingsBladeCount", "9");
                    Type("btnCameraSettingsOffsetUpdate_Click", "txtCameraSettingsOffsetPositionX", "0", "txtCameraSettingsOffsetPositionY", "0.5", "txtCameraSettingsOffsetPositionZ", "0", "txtCameraSettingsOffsetRotationX", "0", "txtCameraSettingsOffsetRotationY", "0", "txtCameraSettingsOffsetRotationZ", "0");
                    Type("btnDataTransformCropFactor_Click", "txtDataTransformCropFactor", "2");
                    // Camera, zoom and focus each get an average of 3 and a lerp of 0.5.
                    foreach (string settings in new[] { "Camera", "Zoom", "Focus" })
                    {
                        Type("btn" + settings + "SettingsAverageFilterUpdate_Click", "txt" + settings + "SettingsAverageFilter", "3");
                        Type("btn" + settings + "SettingsLerpFilterUpdate_Click", "txt" + settings + "SettingsLerpFilter", "0.5");
                    }
                    Field<ComboBox>("cbNetwork0DataProtocol").SelectedIndex = 1;
                    Click("btnNetwork0DataUpdate_Click");
                    Sync();

                    // The first frame through a lerp of 0.5 is half the value: position, HFOV
                    // (then cropped by 2) and focus distance.
                    JSONMessage message = ReceiveJson(receiver);
                    Assert.Equal(1280, message.GetValue(0, "Garnoria", "CameraPixelSize", "Width"));
                    Assert.Equal(0.0135f, message.GetValue(0f, "Garnoria", "CameraMatrixSize", "Height"), 5);
                    Assert.Equal(800, message.GetValue(0, "Garnoria", "CameraISO"));
                    Assert.Equal(4f, message.GetValue(0f, "Garnoria", "CameraAperture"), 4);
                    Assert.Equal(0.02f, message.GetValue(0f, "Garnoria", "CameraShutterSpeed"), 4);
                    Assert.Equal(9, message.GetValue(0, "Garnoria", "CameraDiaphragmBladeCount"));
                    Assert.Equal(2f, message.GetValue(0f, "Garnoria", "ImageCropFactor"), 4);
                    // Tracker Y 2 plus the 0.5 offset gives 2.5, and the first lerped frame is
                    // half of it, 1.25.
                    Assert.Equal(0.5f * 2.5f, message.GetValue(0f, "Garnoria", "CameraPosition", "Y"), 3);
                    // HFOV 60 lerped to 30 has a 15° half-angle; tan 15° ≈ 0.2679, halved for crop
                    // 2 gives ≈ 0.1340, atan ≈ 7.63°, so the HFOV is ≈ 15.26°.
                    Assert.Equal(2 * Math.Atan(Math.Tan(Math.PI / 12) / 2) * 180 / Math.PI, message.GetValue(0f, "Garnoria", "CameraHFOV"), 2);
                    // The focus distance of 4 at this zoom and focus arrives halved by the first
                    // lerp frame.
                    Assert.Equal(2f, message.GetValue(0f, "Garnoria", "CameraFocusPlaneDistance"), 3);

                    ApplicationConfiguration saved = Saved();
                    Assert.Equal(720, saved.GetValue(0, "Streaming", "CameraSettings", "Sensor", "PixelHeight"));
                    Assert.Equal(800, saved.GetValue(0, "Streaming", "CameraSettings", "Properties", "ISO"));
                    Assert.Equal(2f, saved.GetValue(0f, "Streaming", "ZoomSettings", "Image", "CropFactor"));
                    Assert.Equal(new[] { 3, 3, 3 }, new[] { "Camera", "Zoom", "Focus" }.Select(t => saved.GetValue(0, "Streaming", t + "Settings", "AverageFilter", "Amount")));
                    Assert.Equal(new[] { 0.5f, 0.5f, 0.5f }, new[] { "Camera", "Zoom", "Focus" }.Select(t => saved.GetValue(0f, "Streaming", t + "Settings", "LerpFilter", "Amount")));

                    // The export: sensor in mm, image in pixels, the offset in cm with Y mirrored,
                    // the image centre moved by the crop.
                    string ulens = (string)Call("cameraCalibrationSerializeUlens");
                    JSONMessage lensFile = JSONMessage.Deserialize(ulens);
                    // The 0.024 m sensor width is exported as 24 mm.
                    Assert.Equal(24f, lensFile.GetValue(0f, "sensorDimensions", "width"), 3);
                    Assert.Equal(1280, lensFile.GetValue(0, "imageDimensions", "width"));
                    // The 0.5 m Y offset is exported as −50 cm.
                    Assert.Contains(", 10, -50, 0;", ulens);
                    Assert.Contains("0, 0, 0.7, 0.5;", ulens);
                }
            });
        }

        [Fact]
        public void NetworkClient_PortThatIsNotANumber_FallsBackToTheDefaultPort()
        {
            WithForm(() =>
            {
                Field<TextBox>("txtNetwork0UDPIPAddress").Text = "127.0.0.1";
                Field<TextBox>("txtNetwork0UDPPort").Text = "9";
                // Port 9 is applied first, so the fallback below goes to the default port 7001,
                // not back to the previous value.
                Click("btnNetwork0UDPUpdate_Click");
                Field<TextBox>("txtNetwork0UDPPort").Text = "port";
                Click("btnNetwork0UDPUpdate_Click");
                Assert.Equal(new IPEndPoint(IPAddress.Loopback, 7001), Field<UDPServer>("client0UDPserver").IPEndPoint);
                // The text box is rewritten with the port actually used.
                Assert.Equal("7001", Field<TextBox>("txtNetwork0UDPPort").Text);
            });
        }
    }
}
