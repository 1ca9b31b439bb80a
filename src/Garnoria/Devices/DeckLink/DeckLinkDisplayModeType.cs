namespace Garnoria.Devices.DeckLink
{
    /// <summary>
    /// DeckLink card display mode type; Unknown while no signal is detected.
    /// </summary>
    public enum DeckLinkDisplayModeType
    {
        Unknown = 0,
        HD1080p2398,
        HD1080p25,
        HD1080p50
    }

    /// <summary>
    /// The name the UI compares display mode types with.
    /// </summary>
    public static class BMDDisplayModeType
    {
        public const DeckLinkDisplayModeType Unknown = DeckLinkDisplayModeType.Unknown;
    }
}
