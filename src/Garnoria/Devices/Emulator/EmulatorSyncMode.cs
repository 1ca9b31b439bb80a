namespace Garnoria.Devices.Emulator
{
    /// <summary>
    /// Emulated frame rates, in the order of EmulatorEnvironment.SyncModeNameArray and syncModePeriodArray.
    /// </summary>
    public enum EmulatorSyncMode
    {
        HD1080p2398 = 0,
        HD1080p24 = 1,
        HD1080p25 = 2,
        HD1080p2997 = 3,
        HD1080p30 = 4,
        HD1080p4795 = 5,
        HD1080p48 = 6,
        HD1080p50 = 7,
        HD1080p5994 = 8,
        HD1080p60 = 9
    }
}
