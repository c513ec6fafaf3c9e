/*
 * Configures a DVR server by writing to its 32-bit registry view under HKLM and to its onboard SQL
 * Server database, so that doors with a camera send point-of-sale text and alarm inputs to it. POS
 * setup claims a free POS connection, numbers camera doors as registers and stores a
 * register-to-camera map. Alarm setup finds or replaces one remote DIO device entry, shifts the
 * database's alarm input numbers to make room, and inserts one alarm row per door input. Other
 * methods read camera names and kill and relaunch the server process from a path stored in the
 * registry.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using Vigil.Dvr.Server;

namespace VigilGarbenia.UI
{
    static class Vigil
    {
        /// <summary>
        /// Camera channels are numbered 1 to this value, and GetCameraNames returns one name per
        /// channel.
        /// </summary>
        public const int MAX_VIGIL_CAMERAS = 32;
        /// <summary>
        /// GetFreePOSConnection searches connection numbers from this value down to 1.
        /// </summary>
        public const int MAX_VIGIL_POS_CONNECTIONS = 256;

        private const string REG_ROOT_VIGIL = @"SOFTWARE\ZenleBex\Vigil DVR";
        private const string REG_ROOT_VIGIL_POSSETTINGS = @"SOFTWARE\ZenleBex\Vigil DVR\POSSettings";
        private const string REG_ROOT_VIGIL_DIO = @"SOFTWARE\ZenleBex\Vigil DVR\DIO";

        /// <summary>
        /// The chosen connection is whatever GetFreePOSConnection returns, which is 0 when every
        /// connection is enabled, and the map value name is then built from that 0.
        /// </summary>
        public static void AutoConfigurePOSSettings(Settings settings)
        {
            // Make sure POS External Source is turned on
            RegistryKey regKey = GetPOSRegistryKey();
            regKey.SetValue("POSExternalSource", 1, RegistryValueKind.DWord);

            settings.POSConnection = GetFreePOSConnection();
            // Registers count up from 1 over camera doors only, so doors without a camera leave no
            // gap in the numbering.
            int register = 1;
            List<string> spoofRegVals = new List<string>();

            // Set POS registers to doors with a camera assigned
            foreach (Door door in settings.Doors)
            {
                if (door.VigilCamera > 0)
                {
                    door.POSRegister = register++;
                    // Register 3 on camera 12 gives "0003:12", and the joined value looks like
                    // "0001:4;0002:12".
                    spoofRegVals.Add(door.POSRegister.ToString("0000") + ":" + door.VigilCamera);

                    // Make sure the OSD is turned on for the cameras
                    regKey = GetCameraRegistryKey(door.VigilCamera);
                    // GetCameraRegistryKey creates the channel key if it is absent, so this write
                    // works for a channel that has no settings yet.
                    regKey.SetValue("OSDVisible", 1, RegistryValueKind.DWord);
                }
            }

            regKey = GetPOSRegistryKey();
            regKey.SetValue("POS" + settings.POSConnection + "PriorityCameraMap", string.Join(";", spoofRegVals));
        }

        /// <summary>
        /// DIO devices are stored as Device0, Device1 and so on, and alarm inputs are numbered
        /// across them in order. If Device0 has 8 inputs and Device1 has 4, a matching entry at
        /// Device2 gets alarmInputNumberStart 12, and its inputs are 13 onward.
        /// </summary>
        public static void AutoConfigureVigilAlarms(Settings settings)
        {
            // Find existing Garbenia device if it exists
            RegistryKey regKey = GetDIORegistryKey();
            RegistryKey oldKey = null;
            int deviceNum = 0;
            int alarmInputNumberStart = 0;
            // The scan stops at the first missing DeviceN, so the device keys are expected to be
            // contiguous.
            while (true)
            {
                RegistryKey device = regKey.OpenSubKey("Device" + deviceNum);
                if (device == null) break;

                // A device without a Type or InputNumber value fails this unboxing cast and stops
                // the method with an exception.
                if ((int)device.GetValue("Type") == (int)RegistrySettings.RemoteDIOType.Garbenia &&
                    (string)device.GetValue("Username") == "Garbenia")
                {
                    oldKey = device;
                    break;
                }

                alarmInputNumberStart += (int)device.GetValue("InputNumber");
                deviceNum++;
            }

            // This stays 0 when no earlier entry exists, so the shift below treats the new device
            // as growing from zero inputs.
            int oldNumInputs = 0;
            if (oldKey != null)
            {
                oldNumInputs = (int)oldKey.GetValue("InputNumber");

                // Need to purge the old device in the database
                using (SqlConnection conn = new SqlConnection(Database.GetVigilDBConnectionString(Database.DatabaseLocationType.Onboard)))
                {
                    // Child rows in these four tables are deleted before their dio_alarms rows
                    // because they point to them through dio_alarms_fk. The range is (start, start
                    // + old]; for a start of 12 and 6 old inputs, that is 13 to 18.
                    ExecuteDatabaseQuery(conn, "delete from dio_cameras where dio_alarms_fk in (" +
                        "select idx from dio_alarms where alarm_input > " + alarmInputNumberStart + " and alarm_input <= " + (alarmInputNumberStart + oldNumInputs) + ")").Close();
                    ExecuteDatabaseQuery(conn, "delete from dio_audiochannels where dio_alarms_fk in (" +
                        "select idx from dio_alarms where alarm_input > " + alarmInputNumberStart + " and alarm_input <= " + (alarmInputNumberStart + oldNumInputs) + ")").Close();
                    ExecuteDatabaseQuery(conn, "delete from dio_ipaddresses where dio_alarms_fk in (" +
                        "select idx from dio_alarms where alarm_input > " + alarmInputNumberStart + " and alarm_input <= " + (alarmInputNumberStart + oldNumInputs) + ")").Close();
                    ExecuteDatabaseQuery(conn, "delete from dio_mailsettings where dio_alarms_fk in (" +
                        "select idx from dio_alarms where alarm_input > " + alarmInputNumberStart + " and alarm_input <= " + (alarmInputNumberStart + oldNumInputs) + ")").Close();
                    ExecuteDatabaseQuery(conn, "delete from dio_alarms where alarm_input > " + alarmInputNumberStart + " and alarm_input <= " + (alarmInputNumberStart + oldNumInputs)).Close();
                }

                // deviceNum still holds the old entry's index, so the new entry is written back at
                // the same position.
                regKey.DeleteSubKey("Device" + deviceNum);
            }
            else
            {
                // The first scan already stopped at the first missing index, so deviceNum comes
                // out as that free slot, after all existing devices.
                while (true)
                {
                    RegistryKey device = regKey.OpenSubKey("Device" + deviceNum);
                    if (device == null) break;

                    deviceNum++;
                }
            }

            int numInputs = 0;
            foreach (Door door in settings.Doors)
            {
                if (door.VigilCamera > 0)
                {
                    // This filter matches the naming loop below, so numInputs equals the
                    // InputNumber written at the end.
                    numInputs += door.GetNumInputs();
                }
            }

            // Update any device/input numbers in alarms after this key, increment by (numInputs - oldNumInputs)
            int inputDelta = numInputs - oldNumInputs;
            using (SqlConnection conn = new SqlConnection(Database.GetVigilDBConnectionString(Database.DatabaseLocationType.Onboard)))
            {
                // The shift runs before the new alarms are inserted, so only later devices' inputs
                // move. For a start of 12, 6 old inputs and 10 new ones, the delta is 4, and input
                // 19 becomes 23; a smaller door set gives a negative delta and moves them down.
                ExecuteDatabaseQuery(conn, "update dio_alarms set alarm_input = alarm_input + " +
                    inputDelta + " where alarm_input > " + (alarmInputNumberStart + oldNumInputs)).Close();
            }

            if (numInputs == 0)
            {
                // Are there others after this we need to re-index?
                if (oldKey != null)
                {
                    // Each later DeviceN is copied one index down, keeping each value's kind, and
                    // then deleted, which keeps the list contiguous for the next scan. Only values
                    // are copied, not subkeys.
                    for (int x = deviceNum + 1; ; x++)
                    {
                        RegistryKey device = regKey.OpenSubKey("Device" + x);
                        if (device == null) return;

                        RegistryKey newDevice = regKey.CreateSubKey("Device" + (x - 1));
                        foreach (string val in device.GetValueNames())
                        {
                            newDevice.SetValue(val, device.GetValue(val), device.GetValueKind(val));
                        }

                        regKey.DeleteSubKey("Device" + x);
                    }
                }

                // Nothing to configure, just return
                return;
            }

            // Get the key created
            RegistryKey deviceKey = regKey.CreateSubKey("Device" + deviceNum);

            // Fill in stuff
            deviceKey.SetValue("Type", (int)RegistrySettings.RemoteDIOType.Garbenia, RegistryValueKind.DWord);
            // Type and Username together are what the search loop matches to find this entry on a
            // later run.
            deviceKey.SetValue("Username", "Garbenia", RegistryValueKind.String);
            deviceKey.SetValue("IPPort", settings.VigilExternalDIOPort, RegistryValueKind.DWord);

            // Fill in names
            int input = 1;
            foreach (Door door in settings.Doors)
            {
                if (door.VigilCamera > 0)
                {
                    // The input counter runs across all doors and is relative to this device.
                    // Door.InputNames is indexed by x - 1, so a door with 2 inputs named "Front"
                    // gives "Front - " followed by the first and second input names.
                    for (int x = 1; x <= door.GetNumInputs(); x++)
                    {
                        door.SetExternalVigilDIOInput(x, input);
                        deviceKey.SetValue("InputName" + input, door.Name + " - " + Door.InputNames[x - 1], RegistryValueKind.String);

                        // A new connection is opened for each input and disposed once its alarm
                        // and camera link are inserted.
                        using (SqlConnection conn = new SqlConnection(Database.GetVigilDBConnectionString(Database.DatabaseLocationType.Onboard)))
                        {
                            int idx = 0;
                            // The database input number is absolute: with a start of 12, device
                            // input 1 is stored as 13. The procedure's new_idx column gives the
                            // key of the inserted row.
                            using (SqlDataReader reader = ExecuteDatabaseQuery(conn, "sp_insert_dio_alarm " + (input + alarmInputNumberStart) + ", 5, 1, 1, 1, 0, 0, '', -10, 0, '', '', '', '', 0, 0, 0, 0, 0, 0, 0"))
                            {
                                reader.Read();
                                idx = Convert.ToInt32(reader["new_idx"]);
                            }

                            if (idx > 0)
                            {
                                // The camera is passed zero-based, so door camera 1 is stored as
                                // 0.
                                ExecuteDatabaseQuery(conn, "sp_insert_dio_camera " + idx + ", " + (door.VigilCamera - 1)).Close();
                            }
                        }

                        input++;
                    }
                }
            }

            // input is one past the last number used, so input - 1 is the number of inputs
            // written.
            deviceKey.SetValue("InputNumber", input - 1, RegistryValueKind.DWord);
            deviceKey.SetValue("OutputNumber", 0, RegistryValueKind.DWord);
        }

        public static string[] GetCameraNames()
        {
            // The key helper creates missing channel keys, and a channel without a CameraName
            // value falls back to "Cam" plus its number.
            string[] names = new string[MAX_VIGIL_CAMERAS];

            for (int x = 1; x <= MAX_VIGIL_CAMERAS; x++)
            {
                RegistryKey regKey = GetCameraRegistryKey(x);
                names[x - 1] = (string)regKey.GetValue("CameraName", "Cam" + x);
            }

            return names;
        }

        public static void RestartServer()
        {
            // Kill any existing process
            Process[] processes = Process.GetProcessesByName("vigil");
            // Nothing is started unless a running process was found, and only the first match is
            // killed.
            if (processes.Length > 0)
            {
                processes[0].Kill();

                // Now start it back up
                RegistryKey view32Key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                RegistryKey vigilKey = view32Key.OpenSubKey(REG_ROOT_VIGIL);
                string debugPath = (string)vigilKey.GetValue("DevelopmentAppPath", "");
                string serverPath;
                if (debugPath.Length > 0)
                {
                    // A DevelopmentAppPath of C:\Dev\ becomes C:\Dev\vigil\vigil.exe and takes
                    // precedence over AppPath.
                    serverPath = debugPath.TrimEnd('\\') + "\\vigil\\vigil.exe";
                }
                else
                {
                    string appPath = (string)vigilKey.GetValue("AppPath", "");
                    serverPath = appPath.TrimEnd('\\') + "\\Server\\vigil.exe";
                }

                try
                {
                    // Launch failures are swallowed, and nothing reports whether the server came
                    // back.
                    Process.Start(serverPath);
                }
                catch { }
            }
        }

        /// <summary>
        /// Returns the highest-numbered connection whose Enabled value is missing or zero, or 0 if
        /// all 256 are enabled.
        /// </summary>
        private static int GetFreePOSConnection()
        {
            RegistryKey regKey = GetPOSRegistryKey();

            for (int x = MAX_VIGIL_POS_CONNECTIONS; x > 0; x--)
            {
                bool enabled = (int)regKey.GetValue("POS" + x + "Enabled", 0) != 0;
                if (!enabled)
                {
                    return x;
                }
            }

            return 0;
        }

        private static RegistryKey GetCameraRegistryKey(int camera)
        {
            // CreateSubKey opens the key for writing or creates it. The 32-bit view maps to the
            // WOW6432Node branch on 64-bit Windows.
            RegistryKey view32Key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            return view32Key.CreateSubKey(REG_ROOT_VIGIL + @"\Channel" + camera);
        }

        private static RegistryKey GetPOSRegistryKey()
        {
            RegistryKey view32Key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            return view32Key.CreateSubKey(REG_ROOT_VIGIL_POSSETTINGS);
        }

        private static RegistryKey GetDIORegistryKey()
        {
            RegistryKey view32Key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            return view32Key.CreateSubKey(REG_ROOT_VIGIL_DIO);
        }

        private static SqlDataReader ExecuteDatabaseQuery(SqlConnection conn, string sql)
        {
            // A connection or statement error is not caught: it stops the configuration and
            // reaches the caller. The connection is opened only once and then reused by later
            // calls in the same using block.
            if (conn.State != ConnectionState.Open) conn.Open();
            // The reader returned from here must be closed before the next command runs on the
            // same connection, which is why every caller ends with Close or a using block.
            using (SqlCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = sql;
                return cmd.ExecuteReader();
            }
        }
    }
}
