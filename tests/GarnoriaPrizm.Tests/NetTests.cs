/*
 * Tests for the Garnoria.Net transports and message formats. The UDP and TCP tests run a real
 * client and server over loopback and check that the bytes one side writes are raised by the other
 * in order. The format tests serialize each message type, check its length, leading bytes or
 * checksum, and check that reading it back gives every field unchanged. The last test changes a
 * packet by one bit or shortens it, and expects reading it to give null rather than throw.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Threading;
using Garnoria.Net;
using Garnoria.Net.FreeD;
using Garnoria.Net.JSON;
using Garnoria.Net.MoSys;
using Garnoria.Net.OSC;
using Garnoria.Net.Stype;
using Garnoria.Net.XML;
using Xunit;

namespace GarnoriaPrizm.Tests
{
    public class NetTests
    {
        /// <summary>
        /// Shared by the UDP and TCP tests. In the TCP test, its first byte tells the slowly
        /// handled block apart from the second one.
        /// </summary>
        static readonly byte[] payload = { 0xD1, 1, 2, 3, 250 };

        [Fact]
        public void UdpServerDatagramReachesUdpClient()
        {
            // Binding to port 0 makes the system pick a free port. The probe is then closed so the
            // client can bind that same port.
            var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            int port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            probe.Close();
            byte[] received = null;
            var got = new ManualResetEventSlim();
            using (var client = new UDPClient(new IPEndPoint(IPAddress.Loopback, port)))
            using (var server = new UDPServer(new IPEndPoint(IPAddress.Loopback, port)))
            {
                client.DataReceived += (s, e) => { received = e.Data; got.Set(); };
                client.Start();
                server.Start();
                // The client binds only after its 1 s start delay, so send until it hears one.
                for (int i = 0; i < 50 && !got.IsSet; i++)
                {
                    server.Send(payload);
                    // Waits up to 100 ms per try, so 50 tries allow about five seconds before the
                    // assertion reports the failure.
                    got.Wait(100);
                }
                Assert.Equal(payload, received);
            }
        }

        [Fact]
        public void TcpClientRaisesTheBytesTheServerWrites()
        {
            // Port 0 gives a free loopback port, and the client is pointed at whatever the
            // listener got.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            byte[] next = { 7, 8 };
            var received = new System.Collections.Concurrent.ConcurrentQueue<byte[]>();
            using (var client = new TCPClient((IPEndPoint)listener.LocalEndpoint))
            {
                // The first block is handled slowly; the next one, read later, waits for it.
                client.DataReceived += (s, e) => { if (e.Data[0] == payload[0]) Thread.Sleep(300); received.Enqueue(e.Data); };
                client.Start();
                // Pending turns true once the client's connection is queued, so AcceptTcpClient
                // below does not block forever.
                Assert.True(SpinWait.SpinUntil(listener.Pending, 5000));
                using (var accepted = listener.AcceptTcpClient())
                {
                    accepted.GetStream().Write(payload, 0, payload.Length);
                    // Pausing between the writes makes the two blocks arrive as separate reads, so
                    // exactly two events with these exact contents are expected.
                    Thread.Sleep(100);
                    accepted.GetStream().Write(next, 0, next.Length);
                    Assert.True(SpinWait.SpinUntil(() => received.Count == 2, 5000));
                }
                // ConcurrentQueue.ToArray keeps insertion order, so this also checks that the 300
                // ms handler did not let the second block overtake the first.
                Assert.Equal(new[] { payload, next }, received.ToArray());
                // The server closed the connection: the client connects again.
                Assert.True(SpinWait.SpinUntil(listener.Pending, 5000));
            }
            listener.Stop();
        }

        [Fact]
        public void JsonAndXmlMessagesRoundTrip()
        {
            var json = new JSONMessage();
            // SetValue takes the value, then the path of keys under which it is stored. GetValue
            // takes a default value first, then the same path.
            Assert.True(json.SetValue(new Vector3(1.5f, -2f, 3f), "Garnoria", "CameraPosition"));
            Assert.True(json.SetValue(0.25f, "Garnoria", "Zoom"));
            var jsonBack = JSONMessage.Deserialize(json.Serialize());
            Assert.Equal(new Vector3(1.5f, -2f, 3f), jsonBack.GetValue(Vector3.Zero, "Garnoria", "CameraPosition"));
            Assert.Equal(0.25f, jsonBack.GetValue(0f, "Garnoria", "Zoom"));

            // Written where a comma is the decimal separator, read anywhere.
            var culture = Thread.CurrentThread.CurrentCulture;
            // A German culture formats 1.5 as "1,5", so the StartsWith check below shows the
            // serializer writes a culture-independent decimal point.
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            var xml = new XMLMessage();
            Assert.True(xml.SetValue(new Vector3(1.5f, -2f, 3f), "Garnoria", "CameraPosition"));
            // Passing the float typed as object must still come back as 0.25f through GetValue
            // with a float default.
            Assert.True(xml.SetValue<object>(0.25f, "Garnoria", "Zoom"));
            byte[] xmlBytes = xml.Serialize();
            // Restored before any assertion can throw, so a failure here does not leave de-DE on
            // the test thread.
            Thread.CurrentThread.CurrentCulture = culture;
            Assert.StartsWith("<Garnoria><CameraPosition><X>1.5</X>", Encoding.Unicode.GetString(xmlBytes));
            var xmlBack = XMLMessage.Deserialize(xmlBytes);
            Assert.Equal(new Vector3(1.5f, -2f, 3f), xmlBack.GetValue(Vector3.Zero, "Garnoria", "CameraPosition"));
            Assert.Equal(0.25f, xmlBack.GetValue(0f, "Garnoria", "Zoom"));
        }

        [Fact]
        public void StypeMessageRoundTrips()
        {
            byte[] data = new StypeHFMessage(7, 1f, 2f, -3f, 45f, -10f, 5f, 60f, 1.7778f, 0.3f, 0.6f, -0.1f, 0.01f, 2f, -1f, 36f).Serialize();
            // 67 bytes: six leading bytes ending in camera id 7, fifteen 4-byte floats (60 bytes),
            // then one checksum byte.
            Assert.Equal(67, data.Length);
            Assert.Equal(new byte[] { 0x0F, 0x00, 0x69, 0x69, 0x69, 7 }, data.Take(6));
            // The last byte equals the sum of the first 66 bytes truncated to its low 8 bits by
            // the byte cast.
            Assert.Equal((byte)data.Take(66).Sum(b => b), data[66]);
            var m = StypeHFMessage.Deserialize(data);
            Assert.Equal(new[] { 1f, 2f, -3f, 45f, -10f, 5f, 60f, 1.7778f, 0.3f, 0.6f, -0.1f, 0.01f, 2f, -1f, 36f },
                new[] { m.PositionX, m.PositionY, m.PositionZ, m.RotationX, m.RotationY, m.RotationZ, m.CameraHFOV, m.Aspect, m.Focus, m.Zoom, m.LensDistortionK1, m.LensDistortionK2, m.LensDistortionCx, m.LensDistortionCy, m.CameraMatrixSizeWidth });
        }

        [Fact]
        public void FreeDMessageRoundTrips()
        {
            byte[] data = new FreeDD1Message(3, 90 * 32768, -45 * 32768, -32768, 64000, -128000, 1000, 524288, 262144).Serialize();
            Assert.Equal(29, data.Length);
            // 90 * 32768 is 0x2D0000 and -45 * 32768 is 0xE98000 in 24-bit two's complement, so
            // each rotation takes three big-endian bytes after the type byte and camera id.
            Assert.Equal(new byte[] { 0xD1, 3, 0x2D, 0x00, 0x00, 0xE9, 0x80, 0x00 }, data.Take(8));
            // The sum of all 29 bytes, including the checksum byte, must come to 0x40 modulo 256.
            Assert.Equal(0x40, data.Sum(b => b) % 256);
            var m = FreeDD1Message.Deserialize(data);
            Assert.Equal(new[] { 3, 90 * 32768, -45 * 32768, -32768, 64000, -128000, 1000, 524288, 262144 },
                new[] { m.CameraId, m.RotationX, m.RotationY, m.RotationZ, m.PositionX, m.PositionY, m.PositionZ, m.Zoom, m.Focus });
        }

        [Fact]
        public void MoSysMessageRoundTrips()
        {
            // Only the leading type byte is checked, and every integer and float field is compared
            // exactly after the round trip.
            byte[] data = new MoSysF4Message(2, 44, -90000, 45000, 1000, 100000, -250000, 5, 65535, 0, 0f, -0.2f, 0.05f, 12f, -7f, 1866.7f, 1800f, 0.5f).Serialize();
            Assert.Equal(0xF4, data[0]);
            var m = MoSysF4Message.Deserialize(data);
            Assert.Equal(new[] { 2, 44, -90000, 45000, 1000, 100000, -250000, 5, 65535, 0 },
                new[] { m.CameraId, m.Counter, m.RotationX, m.RotationY, m.RotationZ, m.PositionX, m.PositionY, m.PositionZ, m.Zoom, m.Focus });
            Assert.Equal(new[] { 0f, -0.2f, 0.05f, 12f, -7f, 1866.7f, 1800f, 0.5f },
                new[] { m.Reserved, m.LensDistortionK1, m.LensDistortionK2, m.LensDistortionCx, m.LensDistortionCy, m.FocalLength, m.CorrectedFocalLength, m.InverseFocusDistance });
        }

        [Fact]
        public void OscBundleRoundTrips()
        {
            // The extra 1234567 ticks give a fraction of a second, and the exact equality below
            // requires the time tag to keep it to tick resolution.
            var time = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc).AddTicks(1234567);
            byte[] data = new OSCBundle(time, new[] { new OSCMessage("/garnoria/zoom", 0.5f), new OSCMessage("/garnoria/cameraid", 3), new OSCMessage("/garnoria/frametimecode", "01:02") }).Serialize();
            // The address has 14 characters and is padded with two nulls to 16, ",f" is padded to
            // 4, and 0.5f is 0x3F000000 big-endian. That makes 24 bytes.
            byte[] zoom = Encoding.ASCII.GetBytes("/garnoria/zoom\0\0,f\0\0").Concat(new byte[] { 0x3F, 0, 0, 0 }).ToArray();
            Assert.Equal(Encoding.ASCII.GetBytes("#bundle\0"), data.Take(8));
            // Skips "#bundle\0" and the 8-byte time tag. The first element is then prefixed by its
            // size, 24, as a 4-byte big-endian integer.
            Assert.Equal(new byte[] { 0, 0, 0, (byte)zoom.Length }.Concat(zoom), data.Skip(16).Take(4 + zoom.Length));
            var bundle = OSCBundle.Deserialize(data);
            Assert.Equal(time, bundle.TimeTag);
            Assert.Equal(0.5f, (float)bundle.Messages["/garnoria/zoom"].Arguments[0]);
            Assert.Equal(3, (int)bundle.Messages["/garnoria/cameraid"].Arguments[0]);
            Assert.Equal("01:02", (string)bundle.Messages["/garnoria/frametimecode"].Arguments[0]);
        }

        [Fact]
        public void DamagedPacketsAreRefused()
        {
            byte[] freeD = new FreeDD1Message(1, 1, 2, 3, 4, 5, 6, 7, 8).Serialize();
            // Flipping one bit of a body byte leaves the length intact, so only the checksum can
            // reveal the damage.
            freeD[5] ^= 1;
            Assert.Null(FreeDD1Message.Deserialize(freeD));
            byte[] stype = new StypeHFMessage(1, 1f, 2f, 3f, 4f, 5f, 6f, 7f, 8f, 9f, 10f, 11f, 12f, 13f, 14f, 15f).Serialize();
            stype[10] ^= 1;
            Assert.Null(StypeHFMessage.Deserialize(stype));
            byte[] moSys = new MoSysF4Message(1, 1, 1, 2, 3, 4, 5, 6, 7, 8, 0f, 1f, 2f, 3f, 4f, 5f, 6f, 7f).Serialize();
            // A packet one byte short must also be refused.
            Assert.Null(MoSysF4Message.Deserialize(moSys.Take(moSys.Length - 1).ToArray()));
            byte[] osc = new OSCBundle(DateTime.UtcNow, new[] { new OSCMessage("/garnoria/zoom", 0.5f) }).Serialize();
            Assert.Null(OSCBundle.Deserialize(osc.Take(osc.Length - 2).ToArray()));
        }
    }
}
