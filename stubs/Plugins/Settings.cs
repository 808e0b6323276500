// Replacement of Plugin.Settings (not served here): values are kept in a text file,
// settings.txt, in the user's app-data folder under LorvoNia, so they survive a restart as on a phone.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        int GetValueOrDefault(string key, int defaultValue);
        bool AddOrUpdateValue(string key, string value);
        bool AddOrUpdateValue(string key, int value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();
    }

    class FileSettings : ISettings
    {
        /// <summary>
        /// Plugin.Settings keeps values in each platform's own preferences store. This stub instead
        /// writes them to one text file, with one line per key: the key, a tab and the URI-escaped
        /// value. The tests can open and read that file.
        /// </summary>
        static string FilePath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create),
            "LorvoNia", "settings.txt");

        Dictionary<string, string> values;

        // Read from the file once, at the first use; every change is written back at once.
        Dictionary<string, string> Load()
        {
            if (values != null)
                return values;
            values = new Dictionary<string, string>();
            if (!File.Exists(FilePath))
                return values;
            foreach (var line in File.ReadAllLines(FilePath))
            {
                var tab = line.IndexOf('\t');
                if (tab > 0)
                    values[line.Substring(0, tab)] = Uri.UnescapeDataString(line.Substring(tab + 1));
            }
            return values;
        }

        bool Save(string key, string value)
        {
            var values = Load();
            values[key] = value ?? string.Empty;
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            var lines = new List<string>();
            foreach (var pair in values)
                lines.Add(pair.Key + "\t" + Uri.EscapeDataString(pair.Value));
            File.WriteAllLines(FilePath, lines);
            return true;
        }

        public string GetValueOrDefault(string key, string defaultValue)
        {
            return Load().TryGetValue(key, out var value) ? value : defaultValue;
        }

        public int GetValueOrDefault(string key, int defaultValue)
        {
            return Load().TryGetValue(key, out var value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number)
                ? number : defaultValue;
        }

        public bool AddOrUpdateValue(string key, string value) => Save(key, value);

        public bool AddOrUpdateValue(string key, int value) => Save(key, value.ToString(CultureInfo.InvariantCulture));
    }
}
