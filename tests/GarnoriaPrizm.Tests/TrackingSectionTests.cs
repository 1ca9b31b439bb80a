using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Reflection;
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
        private MainForm form;

        private void WithForm(Action test)
        {
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                try
                {
                    using (form = new MainForm("TrackingTest" + Guid.NewGuid().ToString("N")))
                    {
                        IntPtr handle = form.Handle;
                        test();
                    }
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            }, 256 * 1024 * 1024);
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
            {
                throw new Exception(error.Message, error);
            }
        }

        private T Field<T>(string name)
        {
            return (T)typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private void Click(string handler)
        {
            typeof(MainForm).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
        }

        private void Sync()
        {
            typeof(MainForm).GetMethod("videoInput_ReferenceSync", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
        }

        /// <summary>
        /// Start/Stop and Record turn grey while they switch over and take no click then.
        /// </summary>
        private bool Idle(string button)
        {
            return Field<Button>(button).BackColor != Field<System.Drawing.Color>("grey600Color");
        }

        /// <summary>
        /// Lets the handlers' delayed Invoke calls run until the condition holds.
        /// </summary>
        private void Until(Func<bool> condition)
        {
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
            data.CameraPosition.DataList.Add(new BiaxialData<Vector3>(0.25, 0.25, new Vector3(0.1f, 0, 0)));
            data.CameraRotation.DataList.Add(new BiaxialData<Quaternion>(0.25, 0.25, Quaternion.Identity));
            data.CameraHFOV.DataList.Add(new BiaxialData<float>(0.25, 0.25, 60f));
            data.CameraPosition.Update();
            data.CameraRotation.Update();
            data.CameraHFOV.Update();
            Field<IDataProvider<PositionObject>>("cameraTrackingPositionProvider").DataObject.Value = new Vector3(1, 2, 3);
            Field<IDataProvider<RotationObject>>("cameraTrackingRotationProvider").DataObject.Value = QuaternionUtilities.Euler(0, 30, 0);
            Field<IDataProvider<NumericObject>>("zoomEncoderNumericProvider").DataObject.Value = 0.25f;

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
                    Vector3 position = new Vector3(1, 2, 3) + QuaternionUtilities.Rotate(new Vector3(0.1f, 0, 0), QuaternionUtilities.Euler(0, 30, 0));
                    IPEndPoint sender = null;

                    // Protocol combo order: OSC, JSON, XML, FreeD, MoSys F4, Stype HF. Each gives camera
                    // id, position X and zoom in its own units.
                    Func<byte[], float[]>[] decode =
                    {
                        p => { var m = OSCBundle.Deserialize(p).Messages; return new[] { (int)m["/garnoria/cameraid"].Arguments[0], (float)m["/garnoria/cameraposition/x"].Arguments[0], (float)m["/garnoria/zoom"].Arguments[0] }; },
                        p => { var m = JSONMessage.Deserialize(p); return new[] { m.GetValue(0, "Garnoria", "CameraId"), m.GetValue(0f, "Garnoria", "CameraPosition", "X"), m.GetValue(0f, "Garnoria", "Zoom") }; },
                        p => { var m = XMLMessage.Deserialize(p); return new[] { m.GetValue(0, "Garnoria", "CameraId"), m.GetValue(0f, "Garnoria", "CameraPosition", "X"), m.GetValue(0f, "Garnoria", "Zoom") }; },
                        p => { var m = FreeDD1Message.Deserialize(p); return new[] { m.CameraId, m.PositionX / 64000f, m.Zoom / 524288f }; },
                        p => { var m = MoSysF4Message.Deserialize(p); return new[] { m.CameraId, m.PositionX / 100000f, m.Zoom / 65535f }; },
                        p => { var m = StypeHFMessage.Deserialize(p); return new[] { 7f, m.PositionX, m.Zoom }; },
                    };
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
                    JSONMessage message = JSONMessage.Deserialize(receiver.Receive(ref sender));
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
                    string[] before = Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "*.vcr", SearchOption.AllDirectories);
                    Click("btnDataRecordUpdate_Click");
                    Sync();
                    Sync();
                    Sync();
                    Until(() => Idle("btnDataRecordUpdate"));
                    Click("btnDataRecordUpdate_Click");

                    string file = null;
                    Until(() => (file = Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "*.vcr", SearchOption.AllDirectories).Except(before).FirstOrDefault()) != null);
                    string text = File.ReadAllText(file);
                    string[] timecodes = Path.GetFileName(file).Split(new[] { " - " }, StringSplitOptions.None);
                    Assert.Contains(timecodes[0].Replace('_', ':'), text);
                    Assert.Contains(timecodes[1].Replace('_', ':'), text);
                    Assert.Equal(3, text.Split(new[] { "\"CameraHFOV\"" }, StringSplitOptions.None).Length - 1);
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
                Click("btnNetwork0UDPUpdate_Click");
                Field<TextBox>("txtNetwork0UDPPort").Text = "port";
                Click("btnNetwork0UDPUpdate_Click");
                Assert.Equal(new IPEndPoint(IPAddress.Loopback, 7001), Field<UDPServer>("client0UDPserver").IPEndPoint);
                Assert.Equal("7001", Field<TextBox>("txtNetwork0UDPPort").Text);
            });
        }
    }
}
