// Stands in for Plugin.Settings (Xam.Plugins.Settings). A small replacement written from the
// app's callers: only the members they use, backed by a plain text file in the personal folder.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// A key/value store for the app's settings.
    /// </summary>
    public interface ISettings
    {
        bool GetValueOrDefault(string key, bool defaultValue);

        int GetValueOrDefault(string key, int defaultValue);

        string GetValueOrDefault(string key, string defaultValue);

        bool AddOrUpdateValue(string key, bool value);

        bool AddOrUpdateValue(string key, int value);

        bool AddOrUpdateValue(string key, string value);
    }
}

namespace Plugin.Settings
{
    /// <summary>
    /// Gives the settings store of this machine.
    /// </summary>
    public static class CrossSettings
    {
        private static readonly ISettings current = new FileSettings();

        /// <summary>
        /// The settings store, kept in <c>settings.txt</c> in the personal folder.
        /// </summary>
        public static ISettings Current
        {
            get { return current; }
        }
    }

    /// <summary>
    /// Settings kept in a text file, one <c>key=value</c> per line (both escaped as in a URI). The
    /// file is read on every get and rewritten on every update, so nothing is cached in memory.
    /// </summary>
    internal sealed class FileSettings : ISettings
    {
        private static readonly object fileLock = new object();

        public bool GetValueOrDefault(string key, bool defaultValue)
        {
            bool value;
            return bool.TryParse(GetValueOrDefault(key, (string)null), out value) ? value : defaultValue;
        }

        public int GetValueOrDefault(string key, int defaultValue)
        {
            int value;
            return int.TryParse(GetValueOrDefault(key, (string)null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public string GetValueOrDefault(string key, string defaultValue)
        {
            string value;
            lock (fileLock)
            {
                return Load().TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public bool AddOrUpdateValue(string key, bool value)
        {
            return AddOrUpdateValue(key, value.ToString());
        }

        public bool AddOrUpdateValue(string key, int value)
        {
            return AddOrUpdateValue(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public bool AddOrUpdateValue(string key, string value)
        {
            lock (fileLock)
            {
                Dictionary<string, string> values = Load();
                values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllLines(FilePath, values.Select(pair => Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(pair.Value ?? string.Empty)));
                return true;
            }
        }

        /// <summary>
        /// settings.txt in the personal folder, which is read on every call (it is created on the
        /// first write when missing).
        /// </summary>
        private static string FilePath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify), "settings.txt"); }
        }

        private static Dictionary<string, string> Load()
        {
            if (!File.Exists(FilePath))
            {
                return new Dictionary<string, string>();
            }

            return File.ReadAllLines(FilePath)
                .Select(line => line.Split('='))
                .ToDictionary(parts => Uri.UnescapeDataString(parts[0]), parts => Uri.UnescapeDataString(parts[1]));
        }
    }
}
