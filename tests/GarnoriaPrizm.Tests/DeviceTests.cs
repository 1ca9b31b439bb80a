/*
 * Checks that each tracking-device environment publishes the pose, zoom and focus its wire format
 * carries, and that it goes inactive when input stops. Receives is the shared loop: it starts the
 * environment, resends each step's packet every 20 ms until Publishes sees the expected values,
 * restarts between steps, and then waits for the watchdog. ReceivesPoses feeds that loop over UDP
 * on a free loopback port with poses 0 and 1 from P, R, Z and F, so each UDP test supplies only a
 * constructor and an encoder. The UR test serves frames over TCP instead, and the emulator and
 * refused-packet tests drive their environments directly.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Threading;
using Garnoria.Data;
using Garnoria.Devices;
using Garnoria.Devices.Emulator;
using Garnoria.Devices.FreeDClient;
using Garnoria.Devices.JSONClient;
using Garnoria.Devices.MoSysClient;
using Garnoria.Devices.OSCClient;
using Garnoria.Devices.StypeClient;
using Garnoria.Devices.URClient;
using Garnoria.Devices.XMLClient;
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
    public class DeviceTests
    {
        // Two camera poses (position, Euler degrees, zoom, focus) that every device must carry.
        static readonly Vector3[] P = { new Vector3(0.5f, 1.25f, -2f), new Vector3(-1f, 0.75f, 3.5f) };
        static readonly Vector3[] R = { new Vector3(10f, 30f, 5f), new Vector3(-20f, 100f, -15f) };
        static readonly float[] Z = { 0.25f, 0.6f }, F = { 0.75f, 0.1f };

        /// <summary>
        /// Polls every 10 ms. The condition is checked before the deadline, so it always runs at
        /// least once, and a success found just past the deadline still counts.
        /// </summary>
        static bool Until(Func<bool> condition, int milliseconds)
        {
            var end = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (!condition()) { if (DateTime.UtcNow > end) return false; Thread.Sleep(10); }
            return true;
        }

        static int FreeUdpPort()
        {
            // Binding to port 0 lets the OS pick a free port, which is read back and released when
            // the client is disposed.
            using (var u = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0))) return ((IPEndPoint)u.Client.LocalEndPoint).Port;
        }

        static bool Publishes(IDataReceiver env, Vector3 position, Quaternion rotation, params float[] numerics)
        {
            // Only the first position and rotation providers are checked. Numeric values are
            // matched by provider order, so with ReceivesPoses the first numeric provider must
            // carry zoom and the second focus.
            var p = env.DataProviderList.OfType<IDataProvider<PositionObject>>().First().DataObject;
            var r = env.DataProviderList.OfType<IDataProvider<RotationObject>>().First().DataObject;
            var n = env.DataProviderList.OfType<IDataProvider<NumericObject>>().Select(d => d.DataObject.Value).ToArray();
            // |dot| > 0.99999 allows about half a degree between the rotations and treats q and −q
            // alike; positions and numerics get a tolerance of 1e-3. Both providers must also be
            // active.
            return p.IsActive && r.IsActive && Vector3.Distance(p.Value, position) < 1e-3f && Math.Abs(Quaternion.Dot(r.Value, rotation)) > 0.99999f
                && numerics.Select((v, i) => Math.Abs(n[i] - v) < 1e-3f).All(b => b);
        }

        // Starts env, sends each step's packet every 20 ms until its values are published (stopping and
        // starting env again between steps: it must work again after Stop), then stops sending: the
        // watchdog must turn the environment and its providers inactive.
        static void Receives(IDataReceiver env, Action<byte[]> send, params (byte[] Packet, Vector3 Position, Quaternion Rotation, float[] Numerics)[] steps)
        {
            // The counter is updated with Interlocked because StateChanged may be raised on other
            // threads.
            int changes = 0;
            env.StateChanged += (s, e) => Interlocked.Increment(ref changes);
            env.Start();
            try
            {
                foreach (var step in steps)
                {
                    // Steps after the first are told apart by array reference. Each one stops the
                    // environment, checks that it is inactive, and starts it again.
                    if (step.Packet != steps[0].Packet) { env.Stop(); Assert.False(env.IsActive); env.Start(); }
                    // Sending again on every poll means a single lost packet, or one sent before
                    // the environment listens, does not stall the step.
                    Assert.True(Until(() => { send(step.Packet); Thread.Sleep(20); return Publishes(env, step.Position, step.Rotation, step.Numerics); }, 5000));
                    Assert.True(env.IsActive);
                }
                // Nothing is sent after the last step, so within 3 s the environment and all its
                // providers must fall inactive.
                Assert.True(Until(() => !env.IsActive && env.DataProviderList.All(p => !p.IsActive), 3000));
                // At least one change to active and one back to inactive.
                Assert.True(Until(() => changes >= 2, 1000));
            }
            finally { ((IDisposable)env).Dispose(); }
        }

        // A UDP device that carries the whole pose: the environment must give back poses 0 and 1.
        static void ReceivesPoses(Func<IPEndPoint, IDataReceiver> create, Func<int, byte[]> encode)
        {
            var endPoint = new IPEndPoint(IPAddress.Loopback, FreeUdpPort());
            using (var udp = new UdpClient())
                Receives(create(endPoint), b => udp.Send(b, b.Length, endPoint),
                    Enumerable.Range(0, 2).Select(i => (encode(i), P[i], QuaternionUtilities.Euler(R[i]), new[] { Z[i], F[i] })).ToArray());
        }

        /// <summary>
        /// The fields are scaled integers: angles × 32768 in the order R.Y, −R.X, −R.Z; positions ×
        /// 64000 in the order X, Z, Y; zoom and focus × 524288. For pose 0, R.Y = 30 becomes 983040
        /// and Z = 0.25 becomes 131072.
        /// </summary>
        [Fact]
        public void FreeDClientReceivesD1Messages()
        {
            // Built as the main window's FreeD output builds it.
            ReceivesPoses(e => new FreeDClientEnvironment(e, false), i => new FreeDD1Message(1, (int)(R[i].Y * 32768), (int)(-R[i].X * 32768), (int)(-R[i].Z * 32768),
                (int)(P[i].X * 64000), (int)(P[i].Z * 64000), (int)(P[i].Y * 64000), (int)(Z[i] * 524288), (int)(F[i] * 524288)).Serialize());
        }

        [Fact]
        public void MoSysClientReceivesF4Messages()
        {
            // Angles are × 1000 and negated in the order Y, X, Z; positions are × 100000 in X, Z,
            // Y; zoom and focus are × 65535. Truncation stays within tolerance: 0.25 × 65535 =
            // 16383.75 becomes 16383, which reads back as 0.24999.
            ReceivesPoses(e => new MoSysClientEnvironment(e, false), i => new MoSysF4Message(1, (byte)i, (int)(-R[i].Y * 1000), (int)(-R[i].X * 1000), (int)(-R[i].Z * 1000),
                (int)(P[i].X * 100000), (int)(P[i].Z * 100000), (int)(P[i].Y * 100000), (int)(Z[i] * 65535), (int)(F[i] * 65535), 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f).Serialize());
        }

        /// <summary>
        /// Floats are sent unscaled: position X, Y, −Z, rotation R.Y, −R.X, −R.Z, then two fixed
        /// values no test checks, and focus before zoom.
        /// </summary>
        static byte[] Stype(int i) => new StypeHFMessage((byte)i, P[i].X, P[i].Y, -P[i].Z, R[i].Y, -R[i].X, -R[i].Z, 60f, 1.78f, F[i], Z[i], 0f, 0f, 0f, 0f, 0f).Serialize();

        [Fact]
        public void StypeClientReceivesHFMessages()
        {
            ReceivesPoses(e => new StypeClientEnvironment(e, false), Stype);
        }

        [Fact]
        public void OSCClientReceivesBundles()
        {
            // Each component travels as its own OSC message; rotation is sent in the same Euler
            // degrees that ReceivesPoses expects back.
            ReceivesPoses(e => new OSCClientEnvironment(e), i => new OSCBundle(DateTime.UtcNow, new[] {
                new OSCMessage("/garnoria/cameraposition/x", P[i].X), new OSCMessage("/garnoria/cameraposition/y", P[i].Y), new OSCMessage("/garnoria/cameraposition/z", P[i].Z),
                new OSCMessage("/garnoria/camerarotation/x", R[i].X), new OSCMessage("/garnoria/camerarotation/y", R[i].Y), new OSCMessage("/garnoria/camerarotation/z", R[i].Z),
                new OSCMessage("/garnoria/zoom", Z[i]), new OSCMessage("/garnoria/focus", F[i]) }).Serialize());
        }

        // Writes pose i as Garnoria/<position>/X|Y|Z, Garnoria/<rotation>/X|Y|Z, Garnoria/Zoom, Garnoria/Focus.
        static void Fill(Func<float, string[], bool> set, int i, string position, string rotation)
        {
            // The calls run position X, rotation X, position Y and so on, each picking component
            // k; SetValue's bool result is ignored.
            for (int k = 0; k < 3; k++)
            {
                set(new[] { P[i].X, P[i].Y, P[i].Z }[k], new[] { "Garnoria", position, "XYZ"[k].ToString() });
                set(new[] { R[i].X, R[i].Y, R[i].Z }[k], new[] { "Garnoria", rotation, "XYZ"[k].ToString() });
            }
            set(Z[i], new[] { "Garnoria", "Zoom" });
            set(F[i], new[] { "Garnoria", "Focus" });
        }

        [Fact]
        public void JSONClientReceivesUtf8Messages()
        {
            ReceivesPoses(e => new JSONClientEnvironment(e), i => { var m = new JSONMessage(); Fill(m.SetValue, i, "CameraPosition", "CameraRotation"); return m.Serialize(Encoding.UTF8); });
        }

        [Fact]
        public void XMLClientReceivesUtf16Messages()
        {
            // Named as the main window's XML output names them.
            ReceivesPoses(e => new XMLClientEnvironment(e), i => { var m = new XMLMessage(); Fill(m.SetValue, i, "CameraPosition", "CameraRotation"); return m.Serialize(); });
        }

        [Fact]
        public void URClientReadsToolPoseFromRealTimeFrames()
        {
            // Port 0 picks a free port, and the environment connects to this listener as a client.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            TcpClient robot = null;
            try
            {
                // A 1220-byte real-time frame: big-endian length, then the tool vector (x, y, z, rx, ry, rz) at byte 444.
                Func<double[], byte[]> frame = tool =>
                {
                    var b = new byte[1220];
                    // Bytes 0–3 form the big-endian length 1220, with bytes 0 and 1 left zero.
                    // Each double's BitConverter bytes are reversed and written at 444 + 8k.
                    b[2] = 1220 >> 8; b[3] = 1220 & 0xFF;
                    for (int k = 0; k < 6; k++) { var d = BitConverter.GetBytes(tool[k]); Array.Reverse(d); d.CopyTo(b, 444 + 8 * k); }
                    return b;
                };
                // Robot axes (x, y, z) become (x, z, y); the rotation vector turns by -|r| about (rx, rz, ry).
                var axis = Vector3.Normalize(new Vector3(0.3f, 0.2f, 0.1f));
                Receives(new URClientEnvironment((IPEndPoint)listener.LocalEndpoint), b =>
                    {
                        // A pending connection, such as the one made after a restart, replaces the
                        // previous one, which is closed first.
                        if (listener.Pending()) { robot?.Close(); robot = listener.AcceptTcpClient(); robot.NoDelay = true; }
                        // Write errors are swallowed, since the environment may drop the
                        // connection while it restarts.
                        try { robot?.GetStream().Write(b, 0, b.Length); } catch (Exception) { }
                    },
                    (frame(new[] { 0.5, 0.25, 1.0, 0.0, 0.0, 1.5 }), new Vector3(0.5f, 1f, 0.25f), Quaternion.CreateFromAxisAngle(Vector3.UnitY, -1.5f), new float[0]),
                    (frame(new[] { -0.4, 0.8, 0.1, 0.3, 0.1, 0.2 }), new Vector3(-0.4f, 0.1f, 0.8f), Quaternion.CreateFromAxisAngle(axis, -new Vector3(0.3f, 0.1f, 0.2f).Length()), new float[0]));
            }
            finally { robot?.Close(); listener.Stop(); }
        }

        [Fact]
        public void EmulatorMovesThePoseAtTheChosenFrameRate()
        {
            Vector3 step = new Vector3(0.001f, 0.002f, 0.003f), turn = new Vector3(0.5f, 1f, 1.5f);
            // At 25 frames a second, a frame lasts 40 ms. Each frame adds step to the position,
            // turn degrees to the Euler angles, 0.004 to zoom and 0.005 to focus.
            var env = new EmulatorEnvironment(step, turn, 0.004f, 0.005f, new Bitmap(1920, 1080), EmulatorSyncMode.HD1080p25) { IsDataSyncActive = true };
            int syncs = 0, changes = 0;
            env.DataSync += (s, e) => Interlocked.Increment(ref syncs);
            env.StateChanged += (s, e) => Interlocked.Increment(ref changes);
            env.Start();
            try
            {
                // Frame k publishes k steps of every increment.
                Func<int> frame = () => (int)Math.Round(env.PositionTrackerList[0].Position.X / step.X);
                // The frame index k is read back as position X / 0.001. After at least 10 frames,
                // every published value must equal k times its increment.
                Assert.True(Until(() => frame() >= 10 && Publishes(env, step * frame(), QuaternionUtilities.Euler(turn * frame()), 0.004f * frame(), 0.005f * frame()), 3000));
                Assert.True(env.IsActive);
                // Frames are counted on the pose (the sync events are raised through the thread
                // pool, which can hand a backlog on at once).
                int syncsBefore = syncs, frameBefore = frame();
                System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
                Thread.Sleep(1000);
                // Over about 1000 ms at 40 ms a frame, the count must lie between 1000/44 − 1 = 21
                // and 1000/39 + 1 = 26, using integer division.
                Assert.InRange(frame() - frameBefore, watch.ElapsedMilliseconds / 44 - 1, watch.ElapsedMilliseconds / 39 + 1);
                Assert.True(syncs > syncsBefore);
                Assert.InRange(env.DataSyncInterval, 39, 44);
                env.Stop();
                Assert.True(Until(() => !env.IsActive && env.DataProviderList.All(p => !p.IsActive) && changes >= 2, 1000));
            }
            finally { env.Dispose(); }
        }

        [Fact]
        public void StypeClientPublishesNothingFromARefusedPacket()
        {
            var endPoint = new IPEndPoint(IPAddress.Loopback, FreeUdpPort());
            var env = new StypeClientEnvironment(endPoint, true);
            int handled = 0;
            // ReceivedSync counts handled packets, so three handled copies show the packets
            // arrived yet published nothing.
            env.ReceivedSync += (s, e) => Interlocked.Increment(ref handled);
            env.Start();
            try
            {
                // One byte short: the checksum is no longer the last byte.
                var packet = Stype(0).Take(66).ToArray();
                using (var udp = new UdpClient())
                    Assert.True(Until(() => { udp.Send(packet, packet.Length, endPoint); Thread.Sleep(20); return handled >= 3; }, 5000));
                Assert.False(env.IsActive);
                Assert.All(env.DataProviderList, p => Assert.False(p.IsActive));
                // A zero position shows that nothing from the refused packet reached the tracker.
                Assert.Equal(Vector3.Zero, env.PositionTrackerList[0].Position);
            }
            finally { env.Dispose(); }
        }
    }
}
