/*
 * Checks Apply's VIGIL setup for doors that have a camera. That means POS registers and a camera
 * map in the registry, a Garbenia DIO device entry, and alarm rows in the database reached through
 * Database's connection string. Each test first empties the five DIO tables and writes the
 * two-door settings.xml. The last test starts a server process and checks that RestartServer
 * replaces it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using System.Windows.Forms;
using Vigil.Dvr.Server;
using VigilGarbenia.UI;
using Xunit;

namespace VigilGarbenia.Tests
{
    using Vigil = VigilGarbenia.UI.Vigil;

    /// <summary>
    /// Apply's VIGIL configuration, against the registry and the VIGIL database stand-in
    /// (stubs/vigildb.py, which must be running), and the VIGIL server restart.
    /// </summary>
    public class VigilTests : TestEnvironment
    {
        /// <summary>
        /// Joined to VigilKey with a device number, as in \DIO\Device1.
        /// </summary>
        private const string DeviceKey = @"\DIO\Device";
        private readonly Settings settings;

        public VigilTests()
        {
            // dio_alarms is emptied last, after dio_cameras, whose rows point at it through
            // dio_alarms_fk.
            foreach (string table in new[] { "dio_cameras", "dio_audiochannels", "dio_ipaddresses", "dio_mailsettings", "dio_alarms" })
            {
                Query("delete from " + table);
            }
            settings = WriteSettings();
        }

        private static List<string> Query(string sql)
        {
            List<string> rows = new List<string>();
            // Uses the same connection string as the code under test, so VIGIL_DB_PORT steers
            // both.
            using (SqlConnection conn = new SqlConnection(Database.GetVigilDBConnectionString(Database.DatabaseLocationType.Onboard)))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand(sql, conn))
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        object[] values = new object[reader.FieldCount];
                        reader.GetValues(values);
                        // Each row becomes its columns joined by colons, so input 3 with camera 1
                        // reads 3:1.
                        rows.Add(string.Join(":", values));
                    }
                }
            }
            return rows;
        }

        private static List<string> Alarms()
        {
            // The left join keeps alarms that have no camera row, and coalesce reports their
            // camera as -1.
            return Query("select a.alarm_input, coalesce(c.camera, -1) from dio_alarms a left join dio_cameras c on c.dio_alarms_fk = a.idx order by a.alarm_input");
        }

        /// <summary>
        /// Adds a device of type 7 named Other with the given number of inputs. Apply must number
        /// its own inputs around this device and leave it as it is.
        /// </summary>
        private static void AddOtherDevice(int number, int inputs)
        {
            RegistryKey device = VigilRegistry(DeviceKey + number);
            device.SetValue("Type", 7);
            device.SetValue("Username", "Other");
            device.SetValue("InputNumber", inputs);
        }

        [Fact]
        public void ApplyGivesDoorsWithACameraRegistersInputsAndAlarms()
        {
            // With POS connection 256 already enabled, Apply is expected to pick 255.
            VigilRegistry(@"\POSSettings").SetValue("POS256Enabled", 1);
            AddOtherDevice(0, 2);
            // Back Door gets camera 3. The added door has no camera, so it must get no register
            // and no inputs.
            settings.DoorsDictionary["Back Door"].VigilCamera = 3;
            settings.Doors.Add(new Door { Name = "No Camera" });

            // What Apply does after its prompt, but for the service and server restarts
            using (MainForm form = new MainForm())
            {
                form.Initialize();
                // This follows Apply's order: VIGIL settings first, then the save, then the list.
                // Back Door's inputs then show as 5, 6, 7, 8.
                Call(form, "SaveVigilSettings");
                settings.Save();
                Call(form, "PopulateSettings");
                Assert.Equal("5, 6, 7, 8", Get<ListView>(form, "lvDoors").Items[1].SubItems[3].Text);
            }
            // Reloading from the file shows that Save wrote register 2.
            Assert.Equal(2, Settings.GetInstance(true).DoorsDictionary["Back Door"].POSRegister);

            Assert.Equal(255, settings.POSConnection);
            // Registers count up only over doors that have a camera. The door without a camera
            // keeps 0.
            Assert.Equal(new[] { 1, 2, 0 }, settings.Doors.ConvertAll(d => d.POSRegister));
            RegistryKey pos = VigilRegistry(@"\POSSettings");
            Assert.Equal(1, pos.GetValue("POSExternalSource"));
            // Each pair is a four-digit register and its camera: register 1 with camera 2, and
            // register 2 with camera 3.
            Assert.Equal("0001:2;0002:3", pos.GetValue("POS255PriorityCameraMap"));
            // Channel3 is Back Door's camera.
            Assert.Equal(1, VigilRegistry(@"\Channel3").GetValue("OSDVisible"));

            Assert.Equal(new[] { 1, 2, 3, 4 }, settings.Doors[0].VigilExternalDIOInputs);
            Assert.Equal(new[] { 5, 6, 7, 8 }, settings.Doors[1].VigilExternalDIOInputs);
            Assert.Equal(new[] { 0, 0, 0, 0 }, settings.Doors[2].VigilExternalDIOInputs);
            // Device0 is Other, so the Garbenia device is expected at Device1.
            RegistryKey device = VigilRegistry(DeviceKey + 1);
            Assert.Equal((int)RegistrySettings.RemoteDIOType.Garbenia, device.GetValue("Type"));
            Assert.Equal("Garbenia", device.GetValue("Username"));
            Assert.Equal(23899, device.GetValue("IPPort"));
            // Each door with a camera gives four inputs. InputName8 is the second door's last
            // input.
            Assert.Equal(8, device.GetValue("InputNumber"));
            Assert.Equal("Back Door - Door Held Open", device.GetValue("InputName8"));

            // Alarm inputs follow the earlier device's 2; cameras are zero-based.
            Assert.Equal(new[] { "3:1", "4:1", "5:1", "6:1", "7:2", "8:2", "9:2", "10:2" }, Alarms());
        }

        [Fact]
        public void ReapplyingReplacesTheDeviceShiftsLaterOnesAndRemovesItWhenNoDoorHasACamera()
        {
            // With Back Door gone, only Front Door has a camera, so the first apply makes Garbenia
            // device 0 with inputs 1 to 4.
            settings.Doors.RemoveAt(1);
            Vigil.AutoConfigureVigilAlarms(settings);
            AddOtherDevice(1, 2);
            // These two alarm rows are Other's inputs, numbered after Garbenia's four and left
            // without a camera.
            Query("sp_insert_dio_alarm 5, 5, 1, 1, 1, 0, 0, '', -10, 0, '', '', '', '', 0, 0, 0, 0, 0, 0, 0");
            Query("sp_insert_dio_alarm 6, 5, 1, 1, 1, 0, 0, '', -10, 0, '', '', '', '', 0, 0, 0, 0, 0, 0, 0");

            settings.Doors.Add(new Door { Name = "Garage", VigilCamera = 4 });
            // Garage makes eight Garbenia inputs. Other's alarms move from 5 and 6 to 9 and 10,
            // and Garage's camera 4 is stored zero-based as 3.
            Vigil.AutoConfigureVigilAlarms(settings);
            Assert.Equal(new[] { "1:1", "2:1", "3:1", "4:1", "5:3", "6:3", "7:3", "8:3", "9:-1", "10:-1" }, Alarms());
            Assert.Equal(8, VigilRegistry(DeviceKey + 0).GetValue("InputNumber"));
            Assert.Equal("Other", VigilRegistry(DeviceKey + 1).GetValue("Username"));

            settings.Doors.ForEach(d => d.VigilCamera = 0);
            // With no camera on any door, the Garbenia device is removed. Other moves to Device0
            // with alarms 1 and 2, and the Device1 key disappears.
            Vigil.AutoConfigureVigilAlarms(settings);
            Assert.Equal(new[] { "1:-1", "2:-1" }, Alarms());
            Assert.Equal("Other", VigilRegistry(DeviceKey + 0).GetValue("Username"));
            Assert.Null(Registry.LocalMachine.OpenSubKey(VigilKey + DeviceKey + 1));
        }

        [Fact]
        public void ADatabaseErrorStopsTheConfigurationBeforeTheDeviceIsReplaced()
        {
            Vigil.AutoConfigureVigilAlarms(settings);
            string port = Environment.GetEnvironmentVariable("VIGIL_DB_PORT");
            // Port 1 makes the connection fail. The finally block restores the old value, and a
            // null removes the variable so the default port applies again.
            Environment.SetEnvironmentVariable("VIGIL_DB_PORT", "1");
            try
            {
                Assert.Throws<SqlException>(() => Vigil.AutoConfigureVigilAlarms(settings));
            }
            finally
            {
                Environment.SetEnvironmentVariable("VIGIL_DB_PORT", port);
            }
            // Device 0 still has the four inputs from the first apply.
            Assert.Equal(4, VigilRegistry(DeviceKey + 0).GetValue("InputNumber"));
        }

        [Fact]
        public void RestartServerReplacesTheRunningServer()
        {
            // Four folders up from the test output lies the project's stubs folder.
            string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));
            // RestartServer is expected to find the server under this path, which ends in a
            // backslash.
            VigilRegistry("").SetValue("DevelopmentAppPath", stubs + @"\");
            Process old = Process.Start(Path.Combine(stubs, "vigil/vigil.exe"));

            Vigil.RestartServer();

            // The old process must exit within 5 seconds, and exactly one vigil process must
            // remain, with a new id.
            Assert.True(old.WaitForExit(5000));
            Process server = Assert.Single(Process.GetProcessesByName("vigil"));
            Assert.NotEqual(old.Id, server.Id);
            // Stops the new server so that no vigil process outlives the test.
            server.Kill();
        }
    }
}
