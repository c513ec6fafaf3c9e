/*
 * Drives MainForm through reflection on its private fields and handlers, over a settings.xml with
 * two doors and a registry that names channel 2 Lobby. xUnit builds a fresh instance for each
 * test, so each test gets its own shown form, which Dispose then releases. Rows reads the door
 * list back as text. Dirty reports whether Apply and Cancel both show.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VigilGarbenia.UI;
using Xunit;

namespace VigilGarbenia.Tests
{
    /// <summary>
    /// What the main window does, through the handlers that its controls and timers call. Prompts
    /// (MessageBox) are left out: the tests call what the handlers call after them.
    /// </summary>
    public class MainFormTests : TestEnvironment, IDisposable
    {
        private readonly MainForm form;
        private Settings settings;

        public MainFormTests()
        {
            // Front Door is on camera 2, so the list is expected to show it as Lobby.
            VigilRegistry(@"\Channel2").SetValue("CameraName", "Lobby");
            // The tests change this instance and then read the change back from the form, so the
            // form is expected to use the same settings object.
            settings = WriteSettings();
            form = new MainForm();
            form.Initialize();
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        /// <summary>
        /// Each row holds the door name, camera, register and inputs. A camera or register of 0
        /// shows as N/A, as the expected rows show.
        /// </summary>
        private string[][] Rows()
        {
            ListView list = Get<ListView>(form, "lvDoors");
            string[][] rows = new string[list.Items.Count][];
            for (int i = 0; i < rows.Length; i++)
            {
                rows[i] = new string[list.Items[i].SubItems.Count];
                for (int j = 0; j < rows[i].Length; j++) rows[i][j] = list.Items[i].SubItems[j].Text;
            }
            return rows;
        }

        private bool Dirty()
        {
            // Both buttons must show. One alone does not count as dirty.
            return Get<Button>(form, "btnApply").Visible && Get<Button>(form, "btnCancel").Visible;
        }

        [Fact]
        public void StartListsTheDoorsWithCameraNames()
        {
            Assert.Equal(new[] {
                new[] { "Front Door", "Lobby", "1", "1, 2, 3, 4" },
                new[] { "Back Door", "N/A", "N/A", "0, 0, 0, 0" } }, Rows());
            Assert.False(Dirty());
            Assert.True(Get<Button>(form, "btnAutoConfigVigil").Visible);

            // PopulateSettings rebuilds the list from the settings. Camera 3 has no CameraName in
            // the registry, so it is expected to show as Cam3.
            settings.DoorsDictionary["Back Door"].VigilCamera = 3;
            Call(form, "PopulateSettings");
            Assert.Equal("Cam3", Rows()[1][1]);
        }

        [Fact]
        public void EditedDoorIsShownAndMarksTheSettingsDirty()
        {
            ListView list = Get<ListView>(form, "lvDoors");
            // Selecting an item is expected to enable Edit and Delete.
            list.Items[1].Selected = true;
            Assert.True(Get<ToolStripButton>(form, "tsbEdit").Enabled);
            Assert.True(Get<ToolStripButton>(form, "tsbDelete").Enabled);

            // The item text is the door name, which is the DoorsDictionary key.
            Door door = settings.DoorsDictionary[list.SelectedItems[0].Text];
            // Auto-configure is off, so the register and inputs are enabled and can be changed.
            using (EditDoor edit = new EditDoor(door, false))
            {
                edit.Show();
                // Index 2 is camera 2, Lobby. Input index 3 is Door Held Open.
                Get<ComboBox>(edit, "cbCamera").SelectedIndex = 2;
                Get<NumericUpDown>(edit, "udPOSRegister").Value = 5;
                Get<NumericUpDown[]>(edit, "udInputs")[3].Value = 9;
                Get<Button>(edit, "btnOK").PerformClick();
                Assert.Equal(DialogResult.OK, edit.DialogResult);
            }
            // The dialog was not opened through the form, so the dirty state and the list are
            // refreshed by hand.
            Call(form, "UpdateDirty");
            Call(form, "PopulateSettings");

            Assert.Equal(new[] { "Back Door", "Lobby", "5", "0, 0, 0, 9" }, Rows()[1]);
            Assert.True(Dirty());
            // While the settings are dirty, the auto-configure button is expected to be hidden.
            Assert.False(Get<Button>(form, "btnAutoConfigVigil").Visible);
        }

        [Fact]
        public void DeletedDoorLeavesTheList()
        {
            // DeleteDoor changes only memory and does not touch the form, hence the two calls that
            // follow.
            settings.DeleteDoor(settings.DoorsDictionary["Front Door"]);
            Call(form, "PopulateSettings");
            Call(form, "UpdateDirty");

            Assert.Equal("Back Door", Assert.Single(Rows())[0]);
            Assert.True(Dirty());
        }

        [Fact]
        public void ManualVigilSettingsEditTheSettingsAndCancelDropsThem()
        {
            // Unchecking writes straight into settings, enables the VIGIL server group and marks
            // the settings dirty.
            Get<CheckBox>(form, "chkAutoConfigureVigil").Checked = false;
            Assert.False(settings.AutoConfigureVigil);
            Assert.True(Get<GroupBox>(form, "gbVigilServer").Enabled);
            Assert.True(Dirty());

            // The numeric fields write into settings as their values change.
            Get<NumericUpDown>(form, "udPOSConnection").Value = 5;
            Get<NumericUpDown>(form, "udExternalDIOPort").Value = 1234;
            Assert.Equal(5, settings.POSConnection);
            Assert.Equal(1234, settings.VigilExternalDIOPort);
            // With auto-configure off, SaveVigilSettings is expected to create no POSSettings key.
            Call(form, "SaveVigilSettings");
            Assert.Null(VigilRegistry("").OpenSubKey("POSSettings"));

            // Cancel is expected to replace the form's settings object, so the test fetches it
            // again. 256 and 23899 are the values loaded from settings.xml, which sets neither
            // field.
            Get<Button>(form, "btnCancel").PerformClick();
            settings = Get<Settings>(form, "settings");
            Assert.True(settings.AutoConfigureVigil);
            Assert.Equal(256, settings.POSConnection);
            Assert.Equal(23899, settings.VigilExternalDIOPort);
            Assert.False(Get<GroupBox>(form, "gbVigilServer").Enabled);
            Assert.False(Dirty());
        }

        [Fact]
        public void ServiceMonitorShowsTheServiceOffline()
        {
            // Runs the service check once with a null sender, without waiting for the timer.
            Call(form, "tmrCheckService_Tick", null, EventArgs.Empty);

            // Mono's ServiceController has no service control manager on Linux: not running.
            Color off = UI.Properties.Resources.service_off.ToBitmap().GetPixel(8, 8);
            // The check relies on the two icons differing at pixel (8, 8), so that pixel tells
            // which icon the form shows.
            Assert.NotEqual(UI.Properties.Resources.service_on.ToBitmap().GetPixel(8, 8), off);
            Assert.Equal(off, form.Icon.ToBitmap().GetPixel(8, 8));
            // The tray must show the very Icon object the form shows.
            Assert.Same(form.Icon, Get<NotifyIcon>(form, "trayIcon").Icon);
            Assert.False(Get<bool>(form, "serviceWasRunning"));
        }

        [Fact]
        public void SettingsChangedOnDiskAreReloaded()
        {
            // AddDoor saves, so the file now holds only Garage and the form's copy no longer
            // matches it.
            Settings other = new Settings();
            other.AddDoor(new Door { Name = "Garage" });

            Call(form, "tmrCheckSettings_Tick", null, EventArgs.Empty);

            Assert.Equal("Garage", Assert.Single(Rows())[0]);
            // The timer must still be enabled after the reload.
            Assert.True(Get<Timer>(form, "tmrCheckSettings").Enabled);
        }

        [Fact]
        public void MenusHideAndRestoreTheWindow()
        {
            // Available is read rather than Visible, because Visible reads false while the menu
            // itself is not shown.
            Assert.True(Get<ToolStripMenuItem>(form, "trayMenuHide").Available);

            // Hide must only hide the window, not dispose it, and then offer Restore.
            Get<ToolStripMenuItem>(form, "trayMenuHide").PerformClick();
            Assert.False(form.Visible);
            Assert.False(form.IsDisposed);
            Assert.True(Get<ToolStripMenuItem>(form, "trayMenuRestore").Available);

            Get<ToolStripMenuItem>(form, "trayMenuRestore").PerformClick();
            Assert.True(form.Visible);
            Get<ToolStripMenuItem>(form, "fileMenuHide").PerformClick();
            Assert.False(form.Visible);
        }
    }
}
