// Stands in for Plugin.Settings (Xam.Plugins.Settings). A small replacement written from the
// app's callers: only the members they use, backed by a plain text file in the personal folder.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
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
    /// Settings kept in a text file, one <c>key&lt;TAB&gt;value</c> per line. The file is read on
    /// every get and rewritten on every update, so nothing is cached in memory.
    /// </summary>
    internal sealed class FileSettings : ISettings
    {
        private const string FileName = "settings.txt";

        private static readonly object fileLock = new object();

        public bool GetValueOrDefault(string key, bool defaultValue)
        {
            string text;
            bool value;
            if (TryGet(key, out text) && bool.TryParse(text, out value))
            {
                return value;
            }

            return defaultValue;
        }

        public int GetValueOrDefault(string key, int defaultValue)
        {
            string text;
            int value;
            if (TryGet(key, out text)
                && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }

            return defaultValue;
        }

        public string GetValueOrDefault(string key, string defaultValue)
        {
            string text;
            if (TryGet(key, out text))
            {
                return text;
            }

            return defaultValue;
        }

        public bool AddOrUpdateValue(string key, bool value)
        {
            return Set(key, value ? "True" : "False");
        }

        public bool AddOrUpdateValue(string key, int value)
        {
            return Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public bool AddOrUpdateValue(string key, string value)
        {
            return Set(key, value);
        }

        private static string GetFilePath()
        {
            // Read on every call: the personal folder may change while the process runs. It is
            // not verified, since it is created on the first write when missing.
            string folder = Environment.GetFolderPath(
                Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify);
            return Path.Combine(folder, FileName);
        }

        private static bool TryGet(string key, out string value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            lock (fileLock)
            {
                return Load(GetFilePath()).TryGetValue(key, out value);
            }
        }

        private static bool Set(string key, string value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            lock (fileLock)
            {
                string path = GetFilePath();
                Dictionary<string, string> values = Load(path);
                if (value == null)
                {
                    values.Remove(key);
                }
                else
                {
                    values[key] = value;
                }

                Save(path, values);
                return true;
            }
        }

        private static Dictionary<string, string> Load(string path)
        {
            var values = new Dictionary<string, string>(StringComparer.Ordinal);
            if (!File.Exists(path))
            {
                return values;
            }

            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                int tab = line.IndexOf('\t');
                if (tab < 0)
                {
                    continue;
                }

                values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
            }

            return values;
        }

        private static void Save(string path, Dictionary<string, string> values)
        {
            string folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }

            var builder = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in values)
            {
                builder.Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value)).Append('\n');
            }

            File.WriteAllText(path, builder.ToString(), new UTF8Encoding(false));
        }

        private static string Escape(string text)
        {
            var builder = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                switch (c)
                {
                    case '\\':
                        builder.Append("\\\\");
                        break;
                    case '\t':
                        builder.Append("\\t");
                        break;
                    case '\n':
                        builder.Append("\\n");
                        break;
                    case '\r':
                        builder.Append("\\r");
                        break;
                    default:
                        builder.Append(c);
                        break;
                }
            }

            return builder.ToString();
        }

        private static string Unescape(string text)
        {
            var builder = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c != '\\' || i + 1 == text.Length)
                {
                    builder.Append(c);
                    continue;
                }

                i++;
                switch (text[i])
                {
                    case 't':
                        builder.Append('\t');
                        break;
                    case 'n':
                        builder.Append('\n');
                        break;
                    case 'r':
                        builder.Append('\r');
                        break;
                    default:
                        builder.Append(text[i]);
                        break;
                }
            }

            return builder.ToString();
        }
    }
}
