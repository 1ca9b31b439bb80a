namespace Garnoria.Devices.DeckLink
{
    /// <summary>
    /// DeckLink card display mode
    /// </summary>
    public class DeckLinkDisplayMode
    {
        /// <summary>Mode type</summary>
        public DeckLinkDisplayModeType Type { get; internal set; }
        /// <summary>Mode name</summary>
        public string Name { get; set; }

        /// <summary>
        /// Constructs new instance of <see cref="DeckLinkDisplayMode"/>.
        /// </summary>
        /// <param name="type">Mode type</param>
        /// <param name="name">Mode name</param>
        public DeckLinkDisplayMode(DeckLinkDisplayModeType type, string name)
        {
            // Type has an internal setter, so outside the assembly the mode type is fixed once
            // constructed, while Name stays publicly writable.
            Type = type;
            Name = name;
        }
    }
}
