/*
 * Keeps the service's settings in an XML file next to the running assembly and hands out one
 * lazily loaded shared instance. LoadSettings reads that file or creates defaults, rebuilds the
 * name-keyed door map from the serialized Doors list, and stores a SHA-1 of the serialized state.
 * Save and AddDoor refresh that hash, and IsStale compares it with a fresh read of the file to
 * detect outside edits. The door map is rebuilt after each change to Doors through these methods,
 * because lookups go through the map rather than the list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;

namespace VigilGarbenia
{
    public class Settings
    {
        public const string SERVICE_NAME = "VIGIL Garbenia Service";
        const string SETTINGS_FILE_NAME = "settings.xml";
        /// <summary>
        /// Cached result of LoadSettings, replaced only when it is null or a reload is asked for.
        /// </summary>
        private static Settings instance;
        /// <summary>
        /// Private, so XmlSerializer skips it; it exists only in memory and is derived from Doors.
        /// </summary>
        private Dictionary<string, Door> doorsDictionary;

        public Settings()
        { }

        public int ListenerPort = 9000;
        public int POSConnection = 256;
        public int VigilExternalDIOPort = 23899;
        public bool AutoConfigureVigil = true;
        public List<Door> Doors = new List<Door>();

        [XmlIgnore]
        public Dictionary<string, Door> DoorsDictionary
        {
            get 
            {
                return doorsDictionary;
            }
            set
            {
                // Replaces the serialized Doors list with the dictionary's values, and rebuilds the
                // map from them.
                Doors.Clear();
                foreach (string doorName in value.Keys)
                {
                    Doors.Add(value[doorName]);
                }
                LoadDoorsDictionary();
            }
        }

        /// <summary>
        /// Left out of serialization so the hash never feeds into itself.
        /// </summary>
        [XmlIgnore]
        public string HashCode;

        public static Settings GetInstance(bool reload = false)
        {
            // A reload drops the cached object, including any changes to it that were not saved.
            if (instance == null || reload)
            {
                instance = LoadSettings();
            }
            return instance;
        }

        public void Save()
        {
            // FileMode.Create truncates an existing file, and FileShare.Read still lets other
            // processes read it during the write.
            using (FileStream fs = new FileStream(GetSettingsFileName(), FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                XmlSerializer xmlser = new XmlSerializer(typeof(Settings));
                xmlser.Serialize(fs, this);
            }
            // Hashing after the write makes IsStale return false until the file changes on disk.
            HashCode = CalculateHashCode(this);
        }

        public void AddDoor(Door door)
        {
            Doors.Add(door);
            Save();
            LoadDoorsDictionary();
            HashCode = CalculateHashCode(this);
        }

        public void DeleteDoor(Door door)
        {
            // Matches by Name and removes only the first hit; nothing is saved or rehashed, so the
            // removal stays in memory until Save.
            for (int i = 0; i < Doors.Count; ++i)
            {
                if (Doors[i].Name == door.Name)
                {
                    Doors.RemoveAt(i);
                    break;
                }
            }
            LoadDoorsDictionary();
        }

        public bool IsStale()
        {
            // Compares with a fresh load of the file. That load writes defaults first if the file
            // is missing.
            return HashCode != CalculateHashCode(LoadSettings());
        }

        private static string GetSettingsFileName()
        {
            // Joined with a literal backslash, so the path follows Windows separators.
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + SETTINGS_FILE_NAME;
        }

        /// <summary>
        /// Reads the file, or falls back to defaults. A missing file is written with a default
        /// Settings; one that fails to deserialize (the error is swallowed) is kept as it is.
        /// </summary>
        private static Settings LoadSettings()
        {
            Settings settings = null;
            string settingsFileName = GetSettingsFileName();
            if (File.Exists(settingsFileName))
            {
                using (FileStream fs = new FileStream(settingsFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    XmlSerializer xmlser = new XmlSerializer(typeof(Settings));
                    try
                    {
                        settings = xmlser.Deserialize(fs) as Settings;
                    }
                    catch
                    { }
                }
            }
            if (settings == null)
            {
                settings = new Settings();
                if (!File.Exists(settingsFileName)) settings.Save();
            }
            settings.LoadDoorsDictionary();
            settings.HashCode = CalculateHashCode(settings);
            return settings;
        }

        private void LoadDoorsDictionary()
        {
            doorsDictionary = new Dictionary<string, Door>();
            foreach (Door door in Doors)
            {
                // The indexer overwrites, so if two doors share a name, the later one wins in the
                // map while both stay in Doors.
                doorsDictionary[door.Name] = door;
            }
        }

        public static string CalculateHashCode(Settings settings)
        {
            using (StringWriter sw = new StringWriter())
            {
                using (XmlWriter xw = XmlWriter.Create(sw))
                {
                    XmlSerializer xmlser = new XmlSerializer(typeof(Settings));
                    xmlser.Serialize(xw, settings);
                    using (HashAlgorithm hash = SHA1.Create())
                    {
                        // SHA-1 gives 20 bytes, which BitConverter renders as 59 characters of
                        // uppercase hex pairs joined by hyphens, e.g. "3F-A0-…".
                        return BitConverter.ToString(hash.ComputeHash(Encoding.UTF8.GetBytes(sw.ToString())));
                    }
                }
            }
        }
    }
}
