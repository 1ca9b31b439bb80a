using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace Garnoria.Utilities
{
    public static class StringUtilities
    {
        /// <summary>
        /// Parses in the invariant culture; throws on text that is not a T.
        /// </summary>
        public static T GetValue<T>(string value)
        {
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        public static bool TryParseFloat(this string value, out float result)
        {
            return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
        }

        /// <summary>
        /// The same text always gives the same identifier.
        /// </summary>
        public static Guid NewGuid(string value)
        {
            using (MD5 md5 = MD5.Create())
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(value)));
        }
    }
}
