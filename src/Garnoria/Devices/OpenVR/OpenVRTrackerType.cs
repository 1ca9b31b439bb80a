namespace Garnoria.Devices.OpenVR
{
    /// <summary>
    /// Kind of tracked device; the values are those of the runtime's device class, which the
    /// environment casts to this type.
    /// </summary>
    public enum OpenVRTrackerType
    {
        Invalid = 0,
        HMD = 1,
        Controller = 2,
        GenericTracker = 3,
        TrackingReference = 4,
        DisplayRedirect = 5
    }
}
