using System.IO;
using System.Xml.Serialization;

namespace CMS.Model
{
    /// <summary>
    /// Reads and writes a settings object as XML in <see cref="Globals.SettingsPath"/>.
    /// </summary>
    internal static class SettingsFile
    {
        /// <summary>
        /// Reads the settings; a missing file gives new settings.
        /// </summary>
        public static T Load<T>(string fileName) where T : new()
        {
            var path = Path.Combine(Globals.SettingsPath, fileName);
            if (!File.Exists(path)) return new T();
            using var stream = File.OpenRead(path);
            return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }

        public static void Save<T>(string fileName, T settings)
        {
            Globals.CreateSettingsFolderIfNotExists();
            using var stream = File.Create(Path.Combine(Globals.SettingsPath, fileName));
            new XmlSerializer(typeof(T)).Serialize(stream, settings);
        }
    }
}
