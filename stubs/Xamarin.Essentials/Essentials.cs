// Stand-in for Xamarin.Essentials (no registry here serves it): Preferences and SecureStorage kept
// in files of a folder the phone chooses, and the device's idiom and orientation, set by the phone.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    class Store
    {
        readonly string file;
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public Store(string name)
        {
            file = Path.Combine(Preferences.Folder, name);
            if (File.Exists(file))
                foreach (var line in File.ReadAllLines(file).Where(l => l.Contains('=')))
                    values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
        }

        public string Get(string key) => values.TryGetValue(key, out var v) ? v : null;

        public void Set(string key, string value)
        {
            if (value == null) values.Remove(key); else values[key] = value;
            Directory.CreateDirectory(Preferences.Folder);
            File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Preferences
    {
        public static string Folder { get; set; } = Path.Combine(Path.GetTempPath(), "solnono");
        static Store Store => new Store("preferences");

        public static string Get(string key, string defaultValue) => Store.Get(key) ?? defaultValue;
        public static void Set(string key, string value) => Store.Set(key, value);
        public static void Set(string key, bool value) => Store.Set(key, value.ToString());
        public static bool ContainsKey(string key) => Store.Get(key) != null;
        public static void Remove(string key) => Store.Set(key, null);
    }

    /// <summary>
    /// Writes values as plain text to a file, unlike Xamarin.Essentials, which keeps them in the
    /// platform's encrypted keychain or keystore.
    /// </summary>
    public static class SecureStorage
    {
        public static Task<string> GetAsync(string key) => Task.FromResult(new Store("securestorage").Get(key));
        public static Task SetAsync(string key, string value)
        {
            new Store("securestorage").Set(key, value);
            return Task.CompletedTask;
        }
    }

    public enum DeviceIdiom { Phone, Tablet }

    public enum DisplayOrientation { Portrait, Landscape }

    public static class DeviceInfo
    {
        /// <summary>
        /// Settable here; in Xamarin.Essentials, Idiom is read-only and reported by the device, and
        /// DeviceIdiom is a struct, not an enum.
        /// </summary>
        public static DeviceIdiom Idiom { get; set; }
    }

    public struct DisplayInfo
    {
        public DisplayOrientation Orientation { get; set; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo { get; set; }
    }
}
