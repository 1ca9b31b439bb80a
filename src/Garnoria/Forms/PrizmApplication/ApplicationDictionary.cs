using System.Collections.Generic;

namespace Garnoria.Forms.PrizmApplication
{
    /// <summary>
    /// Translations of the English UI texts, keyed by the text as the designer writes it. It holds
    /// no translation, so Count is 0 and every text comes back as it is.
    /// </summary>
    public class ApplicationDictionary
    {
        private static readonly ApplicationDictionary instance = new ApplicationDictionary();

        private readonly Dictionary<string, string> dictionary = new Dictionary<string, string>();

        public static ApplicationDictionary Instance
        {
            get { return instance; }
        }

        public int Count
        {
            get { return dictionary.Count; }
        }

        /// <summary>
        /// A text that has no translation comes back unchanged.
        /// </summary>
        public string this[string text]
        {
            get
            {
                string value;
                return text != null && dictionary.TryGetValue(text, out value) ? value : text;
            }
        }
    }
}
