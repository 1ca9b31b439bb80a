// Stand-in for the Valve OpenVR C# binding (Valve.VR, openvr_api) and the SteamVR runtime behind it:
// a runtime whose tracked devices are the ones handed in through OpenVR.TrackedDevices (serial,
// class, pose). With no device handed in, Init fails as it does without a headset.
using System;
using System.Collections.Generic;
using System.Text;

namespace Valve.VR
{
    public enum EVRInitError { None = 0, Init_HmdNotFound = 108 }

    public enum EVRApplicationType { VRApplication_Overlay = 2 }

    public enum ETrackedPropertyError { TrackedProp_Success = 0 }

    public enum ETrackedDeviceProperty { Prop_SerialNumber_String = 1002 }

    public enum EVREventType { VREvent_Quit = 700 }

    public enum ETrackingUniverseOrigin { TrackingUniverseStanding = 1 }

    public enum ETrackedDeviceClass { Invalid = 0, HMD = 1, Controller = 2, GenericTracker = 3, TrackingReference = 4, DisplayRedirect = 5 }

    /// <summary>
    /// 3x4 row-major pose; the translation is the last column (m3, m7, m11).
    /// </summary>
    public struct HmdMatrix34_t
    {
        public float m0, m1, m2, m3, m4, m5, m6, m7, m8, m9, m10, m11;
    }

    public struct TrackedDevicePose_t
    {
        public HmdMatrix34_t mDeviceToAbsoluteTracking;
        public bool bPoseIsValid;
        public bool bDeviceIsConnected;
    }

    public struct VREvent_t
    {
        public uint eventType;
    }

    /// <summary>
    /// One device of the stand-in runtime; its index is its place in OpenVR.TrackedDevices.
    /// </summary>
    public class TrackedDevice
    {
        public string Serial;
        public ETrackedDeviceClass DeviceClass;
        public HmdMatrix34_t Pose;
        public bool IsConnected = true;
        public bool IsPoseValid = true;
    }

    public static class OpenVR
    {
        public const uint k_unMaxTrackedDeviceCount = 64;

        /// <summary>
        /// The devices the runtime sees; replace the array or change a device's fields to move it.
        /// </summary>
        public static TrackedDevice[] TrackedDevices = new TrackedDevice[0];

        private static readonly Queue<uint> eventQueue = new Queue<uint>();

        /// <summary>
        /// Queues an event for CVRSystem.PollNextEvent, as the runtime does on e.g. quit.
        /// </summary>
        public static void PostEvent(EVREventType eventType)
        {
            lock (eventQueue)
                eventQueue.Enqueue((uint)eventType);
        }

        public static CVRSystem Init(ref EVRInitError error, EVRApplicationType applicationType)
        {
            if (TrackedDevices.Length == 0)
            {
                error = EVRInitError.Init_HmdNotFound;
                return null;
            }
            error = EVRInitError.None;
            return new CVRSystem();
        }

        public static void Shutdown()
        {
        }

        internal static TrackedDevice Device(uint index)
        {
            TrackedDevice[] devices = TrackedDevices;
            return index < devices.Length ? devices[index] : null;
        }

        internal static bool NextEvent(out uint eventType)
        {
            lock (eventQueue)
            {
                eventType = eventQueue.Count > 0 ? eventQueue.Dequeue() : 0;
                return eventType != 0;
            }
        }
    }

    public class CVRSystem
    {
        /// <summary>
        /// Returns the buffer size the value needs (with its terminating zero), 0 when there is none,
        /// and fills the buffer when it is large enough.
        /// </summary>
        public uint GetStringTrackedDeviceProperty(uint unDeviceIndex, ETrackedDeviceProperty prop, StringBuilder pchValue, uint unBufferSize, ref ETrackedPropertyError pError)
        {
            TrackedDevice device = OpenVR.Device(unDeviceIndex);
            if (device == null || String.IsNullOrEmpty(device.Serial) || prop != ETrackedDeviceProperty.Prop_SerialNumber_String)
                return 0;
            uint size = (uint)device.Serial.Length + 1;
            if (pchValue != null && unBufferSize >= size)
            {
                pchValue.Length = 0;
                pchValue.Append(device.Serial);
            }
            pError = ETrackedPropertyError.TrackedProp_Success;
            return size;
        }

        public ETrackedDeviceClass GetTrackedDeviceClass(uint unDeviceIndex)
        {
            TrackedDevice device = OpenVR.Device(unDeviceIndex);
            return device == null ? ETrackedDeviceClass.Invalid : device.DeviceClass;
        }

        public bool IsTrackedDeviceConnected(uint unDeviceIndex)
        {
            TrackedDevice device = OpenVR.Device(unDeviceIndex);
            return device != null && device.IsConnected;
        }

        public bool PollNextEvent(ref VREvent_t pEvent, uint uncbVREvent)
        {
            if (!OpenVR.NextEvent(out uint eventType))
                return false;
            pEvent.eventType = eventType;
            return true;
        }

        public void GetDeviceToAbsoluteTrackingPose(ETrackingUniverseOrigin eOrigin, float fPredictedSecondsToPhotonsFromNow, TrackedDevicePose_t[] pTrackedDevicePoseArray)
        {
            for (uint i = 0; i < pTrackedDevicePoseArray.Length; i++)
            {
                TrackedDevice device = OpenVR.Device(i);
                pTrackedDevicePoseArray[i] = device == null ? new TrackedDevicePose_t() : new TrackedDevicePose_t
                {
                    mDeviceToAbsoluteTracking = device.Pose,
                    bPoseIsValid = device.IsPoseValid,
                    bDeviceIsConnected = device.IsConnected
                };
            }
        }
    }
}
