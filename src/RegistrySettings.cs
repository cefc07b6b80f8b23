using Microsoft.Win32;

namespace TextToSpeechConverter
{
    /// <summary>
    /// Reads and writes the program's settings in the current user's registry
    /// </summary>
    static class RegistrySettings
    {
        // The one-name forms use this key; the sub-key forms use a sub-key of it.
        internal const string BaseKey = @"Software\QLicense";

        public static string ReadRegistry(string name) => Read(BaseKey, name);

        public static string ReadRegistry(string subKey, string name) => Read(BaseKey + @"\" + subKey, name);

        public static void WriteRegistry(string name, string value) => Write(BaseKey, name, value);

        public static void WriteRegistry(string subKey, string name, string value) => Write(BaseKey + @"\" + subKey, name, value);

        static string Read(string keyName, string name)
        {
            using RegistryKey? key = Registry.CurrentUser.OpenSubKey(keyName);
            return key?.GetValue(name) as string;
        }

        static void Write(string keyName, string name, string value)
        {
            using RegistryKey key = Registry.CurrentUser.CreateSubKey(keyName);
            key.SetValue(name, value);
        }
    }
}
