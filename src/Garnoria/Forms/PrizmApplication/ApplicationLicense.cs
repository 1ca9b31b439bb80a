using System;
using System.Security.Cryptography;
using System.Text;

namespace Garnoria.Forms.PrizmApplication
{
    /// <summary>
    /// Stand-in for the maker's license check, which is not part of this source. It keeps the
    /// license key in My Documents\Garnoria\Garnoria Prizm.license.config, but it cannot tell a
    /// valid key: IsValid refuses every key, so the program stays on the license window and the
    /// product type is the demo type D.
    /// </summary>
    public class ApplicationLicense
    {
        private static readonly ApplicationLicense instance = new ApplicationLicense();

        private readonly ApplicationConfiguration license;

        private ApplicationLicense()
        {
            license = new ApplicationConfiguration(string.Format("{0}\\Garnoria\\Garnoria Prizm.license.config", Environment.GetFolderPath(Environment.SpecialFolder.Personal)));
        }

        public static ApplicationLicense Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The request key: a digest of the machine name, the same for this machine on every run.
        /// </summary>
        public string DeviceId
        {
            get
            {
                using (SHA256 sha256 = SHA256.Create())
                {
                    string hex = BitConverter.ToString(sha256.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName))).Replace("-", string.Empty);
                    return string.Format("{0}-{1}-{2}-{3}", hex.Substring(0, 8), hex.Substring(8, 8), hex.Substring(16, 8), hex.Substring(24, 8));
                }
            }
        }

        /// <summary>
        /// Without a valid key the product is the demo type.
        /// </summary>
        public ApplicationProductType ProductType
        {
            get { return ApplicationProductType.D; }
        }

        public bool SetValue<T>(T value, params string[] keyArray)
        {
            return license.SetValue(value, keyArray);
        }

        public void Save()
        {
            license.Save();
        }

        /// <summary>
        /// The key checker is the maker's and is not here, so no key passes.
        /// </summary>
        public bool IsValid()
        {
            return false;
        }
    }
}
