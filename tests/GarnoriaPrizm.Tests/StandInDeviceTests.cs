/*
 * Checks that a pose reported for an OpenVR tracker and one for a NatNet rigid body each reach the
 * first tracker's position and rotation providers in the program's axes. Each test sets up what
 * the library reports, starts the environment, waits until tracker 0 is active and compares its
 * pose. The finally blocks dispose the environment and clear the library's devices or server, so
 * later tests start with none.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using System.Threading;
using Garnoria.Data;
using Garnoria.Devices.OpenVR;
using Garnoria.Devices.OptiTrack;
using Garnoria.Utilities;
using NatNetML;
using Valve.VR;
using Xunit;

namespace GarnoriaPrizm.Tests
{
    public class StandInDeviceTests
    {
        /// <summary>
        /// WaitFor polls every 20 ms for at most 5 seconds and never fails by itself; a timeout
        /// shows up in the assertions that follow.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            while (!condition() && stopwatch.ElapsedMilliseconds < 5000)
                Thread.Sleep(20);
        }

        private static void AssertPose(IDataProvider provider, Vector3 position, Quaternion rotation)
        {
            Assert.Equal(position, ((IDataProvider<PositionObject>)provider).DataObject.Value);
            // A quaternion and its negation are the same rotation, so the rotation must give an
            // absolute dot product of 1 to four decimal places.
            Assert.Equal(1f, Math.Abs(Quaternion.Dot(rotation, ((IDataProvider<RotationObject>)provider).DataObject.Value)), 4);
        }

        [Fact]
        public void OpenVRPoseReachesTrackerProviders()
        {
            // A tracker at (1, 2, 3), turned 30 degrees about Y (column-vector matrix, row-major).
            float c = (float)Math.Cos(Math.PI / 6), s = (float)Math.Sin(Math.PI / 6);
            // m0, m2, m8 and m10 hold cos 30° and ±sin 30° of a turn about Y, m5 = 1 leaves Y
            // unchanged, and m3, m7 and m11 carry the translation 1, 2, 3.
            Valve.VR.OpenVR.TrackedDevices = new[] { new TrackedDevice { Serial = "LHR-1", DeviceClass = ETrackedDeviceClass.GenericTracker,
                Pose = new HmdMatrix34_t { m0 = c, m2 = s, m3 = 1, m5 = 1, m7 = 2, m8 = -s, m10 = c, m11 = 3 } } };
            var environment = new OpenVREnvironment();
            try
            {
                environment.Start();
                WaitFor(() => environment[0].IsActive);
                Assert.Equal(OpenVRTrackerType.GenericTracker, environment[0].Type);
                // Mirrored in X, then turned 90 degrees about Y: X and Z swap, and 30 degrees becomes 60.
                AssertPose(environment.DataProviderList[0], new Vector3(3, 2, 1), QuaternionUtilities.Euler(0, 60, 0));
            }
            finally
            {
                environment.Dispose();
                Valve.VR.OpenVR.TrackedDevices = new TrackedDevice[0];
            }
        }

        [Fact]
        public void OptiTrackRigidBodyReachesTrackerProviders()
        {
            // The server announces rigid body 7, and the frames sent below use that same ID.
            NatNetServer.Start("127.0.0.1", new RigidBody { ID = 7, Name = "Camera" });
            var environment = new OptiTrackEnvironment("127.0.0.1", "127.0.0.1", 1);
            try
            {
                environment.Start();
                Quaternion q = QuaternionUtilities.Euler(0, 30, 0);
                var body = new RigidBodyData { ID = 7, Tracked = true, x = 1, y = 2, z = 3, qx = q.X, qy = q.Y, qz = q.Z, qw = q.W };
                // The frame is resent on every poll, because the environment may connect only
                // after the first frames have gone out.
                WaitFor(() => { NatNetServer.SendFrame(new FrameOfMocapData { nRigidBodies = 1, RigidBodies = new[] { body } }); return environment[0].IsActive; });
                // Mirrored in X: x and the turn about Y change sign.
                AssertPose(environment.DataProviderList[0], new Vector3(-1, 2, 3), QuaternionUtilities.Euler(0, -30, 0));
            }
            finally
            {
                environment.Dispose();
                NatNetServer.Stop();
            }
        }
    }
}
