using System.IO;
using Garnoria.Net.JSON;

namespace Garnoria.Forms.PrizmApplication
{
    /// <summary>
    /// A JSON settings file: values are read and written by a path of keys, as in JSONMessage,
    /// and Save writes them back to the file the instance was opened from.
    /// </summary>
    public class ApplicationConfiguration
    {
        private readonly string filePath;

        private readonly JSONMessage jsonMessage;

        /// <summary>
        /// A missing or unreadable file starts an empty configuration, so every read gives its
        /// default.
        /// </summary>
        public ApplicationConfiguration(string filePath)
        {
            this.filePath = filePath;
            jsonMessage = (File.Exists(filePath) ? JSONMessage.Deserialize(File.ReadAllText(filePath)) : null) ?? new JSONMessage();
        }

        public T GetValue<T>(T defaultValue, params string[] keyArray)
        {
            return jsonMessage.GetValue(defaultValue, keyArray);
        }

        public bool SetValue<T>(T value, params string[] keyArray)
        {
            return jsonMessage.SetValue(value, keyArray);
        }

        public void Save()
        {
            File.WriteAllText(filePath, jsonMessage.ToString());
        }
    }
}
