/*
 * Runs a tray-resident Windows Forms window that edits door mappings and server options held in a
 * shared Settings object and watches a Windows service. Every edit writes straight into that
 * Settings object, and UpdateDirty then compares a recomputed hash with the stored one to show or
 * hide Apply and Cancel. Applying stops the service, optionally rewrites the VIGIL configuration,
 * saves, starts the service and restarts the VIGIL server. A 2000 ms timer polls the service to
 * set the icons and raise a balloon on each change, and a 5000 ms timer polls for stale settings
 * and stops itself once they are stale. Closing the window only hides it, unless Windows is
 * shutting down or Application.Exit is called.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.ServiceProcess;
using VigilGarbenia.UI.Properties;

namespace VigilGarbenia.UI
{
	/// <summary>
	/// Door rows, the auto-configure option and the two port numbers are shown from settings by
	/// PopulateSettings and written back by the event handlers.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		#region Private fields
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox gbDoors;
		private System.Windows.Forms.ToolStrip tsDoors;
		private System.Windows.Forms.ToolStripButton tsbEdit;
		private System.Windows.Forms.ToolStripButton tsbDelete;
		private System.Windows.Forms.ListView lvDoors;
		private System.Windows.Forms.ColumnHeader chDoorName;
		private System.Windows.Forms.ColumnHeader chCamera;
		private System.Windows.Forms.Button btnApply;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.NotifyIcon trayIcon;
		private System.Windows.Forms.Timer tmrCheckService;
		private System.Windows.Forms.ContextMenuStrip trayMenu;
		private System.Windows.Forms.ToolStripMenuItem mnuTrayExit;
		private System.Windows.Forms.Timer tmrCheckSettings;
		private System.Windows.Forms.ToolStripMenuItem trayMenuRestore;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem trayMenuHide;
		private System.Windows.Forms.MenuStrip mnuMain;
		private System.Windows.Forms.ToolStripMenuItem fileMenu;
		private System.Windows.Forms.ToolStripMenuItem fileMenuHide;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
		private System.Windows.Forms.ToolStripMenuItem fileMenuExit;
        private System.Windows.Forms.CheckBox chkAutoConfigureVigil;
        private System.Windows.Forms.ColumnHeader chPOSRegister;
        private System.Windows.Forms.GroupBox gbVigilServer;
        private System.Windows.Forms.NumericUpDown udExternalDIOPort;
        private System.Windows.Forms.Label lblExternalDIOPort;
        private System.Windows.Forms.NumericUpDown udPOSConnection;
        private System.Windows.Forms.Label lblPOSConnection;
        private System.Windows.Forms.ColumnHeader chExternalInputs;
        private System.Windows.Forms.Button btnAutoConfigVigil;
        private System.Windows.Forms.ToolStripMenuItem helpMenu;
        private System.Windows.Forms.ToolStripMenuItem aboutMenu;

		/// <summary>
		/// The single working copy that every handler reads and edits. CancelSettings reassigns it,
		/// so other code must not cache the old reference.
		/// </summary>
		private Settings settings;
		/// <summary>
		/// Starts true, so a first tick that finds the service stopped counts as a change and shows
		/// the offline balloon. A first tick that finds it running shows nothing.
		/// </summary>
		private bool serviceWasRunning = true;
		#endregion

		#region Private methods
		public MainForm()
		{
			// Settings are fetched after the controls exist, but the controls are filled only when
			// Initialize is called.
			InitializeComponent();
			settings = Settings.GetInstance(false);
		}

        /// <summary>
        /// Show the Apply and Cancel buttons when settings have changed
        /// </summary>
		private void UpdateDirty()
		{
			// Any edit that changes the computed hash marks the form dirty. Restoring the stored
			// values gives the same hash again, which hides the buttons.
			bool dirty = (Settings.CalculateHashCode(settings) != settings.HashCode);

			btnApply.Visible = dirty;
			btnCancel.Visible = dirty;
			// The Reapply button shows only when there are no pending edits and auto-configure is
			// on, so it never appears alongside Apply.
			btnAutoConfigVigil.Visible = !(btnApply.Visible) && settings.AutoConfigureVigil;
		}

        /// <summary>
        /// Copy the settings to the UI components
        /// </summary>
        private void PopulateSettings()
        {
            lvDoors.Items.Clear();
            // Camera numbers are 1-based indexes into this array. For example, VigilCamera 3 reads
            // cameraNames[2], and 0 or a negative number shows "N/A".
            string[] cameraNames = Vigil.GetCameraNames();

            foreach (Door door in settings.Doors)
            {
                // The cells follow the column order name, camera, register, inputs. The first
                // cell's text is the door name, which EditDoor and DeleteDoor later use as the
                // DoorsDictionary key. An empty input list gives an empty cell.
                lvDoors.Items.Add(new ListViewItem(new string[] { 
                    door.Name, 
                    (door.VigilCamera > 0 ? cameraNames[door.VigilCamera - 1] : "N/A"), 
                    (door.POSRegister > 0 ? door.POSRegister.ToString() : "N/A"),
                    string.Join(", ", door.VigilExternalDIOInputs)
                }));
            }

            // Clearing the items also clears the selection, so this disables Edit and Delete after
            // every rebuild.
            RefreshDoorsUI();

            // Setting these controls raises their change handlers, which write the same values
            // back into settings. A value outside a control's Minimum and Maximum throws
            // ArgumentOutOfRangeException.
            chkAutoConfigureVigil.Checked = settings.AutoConfigureVigil;
            udPOSConnection.Value = settings.POSConnection;
            udExternalDIOPort.Value = settings.VigilExternalDIOPort;
        }

        /// <summary>
        /// Enable the buttons corresponding to the Doors listview's selected item, 
        /// and disable any buttons when no selected item exists.
        /// </summary>
        private void RefreshDoorsUI()
        {
            // MultiSelect is off, so the count is either 0 or 1.
            tsbEdit.Enabled = lvDoors.SelectedItems.Count > 0;
            tsbDelete.Enabled = tsbEdit.Enabled;
        }

        /// <summary>
        /// Initialize the UI component values
        /// </summary>
        public void Initialize()
        {
            // NotifyIcon text has a length limit, so this string must stay short.
            trayIcon.Text = "VIGIL Garbenia Service";
            PopulateSettings();            
            UpdateDirty();
        }

        /// <summary>
        /// Selection in the Doors listview changed. Refresh UI.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void lvDoors_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            RefreshDoorsUI();
        }

        /// <summary>
        /// Edit the selected door mapping
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void tsbEdit_Click(object sender, System.EventArgs e)
        {
            EditDoor();
        }

        /// <summary>
        /// Show UI for editing the selected door mapping
        /// </summary>
        private void EditDoor()
        {
            if (lvDoors.SelectedItems.Count == 0)
            {
                return;
            }

            // If the name is not a key in DoorsDictionary, the lookup throws KeyNotFoundException.
            EditDoor editDoor = new EditDoor(settings.DoorsDictionary[lvDoors.SelectedItems[0].Text],
                                            settings.AutoConfigureVigil);

            // The dirty state and the list are refreshed only when the dialog returns OK.
            if (editDoor.ShowDialog() == DialogResult.OK)
            {
                UpdateDirty();
                PopulateSettings();
            }
        }

        /// <summary>
        /// Remove the selected door mapping
        /// </summary>
        private void DeleteDoor()
        {
            if (lvDoors.SelectedItems.Count == 0)
            {
                return;
            }

            Door door = settings.DoorsDictionary[lvDoors.SelectedItems[0].Text];

            if (MessageBox.Show("Are you sure you want to delete the door [" + door.Name + "] ?",
                                "Delete Door", MessageBoxButtons.OKCancel, MessageBoxIcon.Question)
                == DialogResult.OK)
            {
                // The door is removed from settings only. Nothing is saved until Apply.
                settings.DeleteDoor(door);
                PopulateSettings();
                UpdateDirty();
            }
        }

        /// <summary>
        /// Edit selected door mapping
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void lvDoors_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            EditDoor();
        }

        /// <summary>
        /// Save settings to registry and restart service and vigil server
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void btnApply_Click(object sender, System.EventArgs e)
        {
            ApplySettings();
        }

        /// <summary>
        /// Save settings to registry and restart service and vigil server
        /// </summary>
        private void ApplySettings()
        {
            if (MessageBox.Show("VIGIL Server will restart as part of this process. Continue?", "Apply Settings",
                                MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
            {
                return;
            }

            // Everything below runs on the UI thread. The two service waits alone can block for up
            // to 30 seconds each.
            this.Cursor = Cursors.WaitCursor;

            // The service is stopped before the VIGIL files are written and the settings saved,
            // and started again only after Save. The VIGIL server restart comes last.
            StopService();
            SaveVigilSettings();
            settings.Save();
            // Visibility is recomputed against whatever HashCode Save leaves, after which the list
            // is rebuilt from the saved settings.
            UpdateDirty();
            PopulateSettings();
            StartService();
            Vigil.RestartServer();

            // This resumes stale checking in case the settings timer stopped itself. Calling Start
            // on a running timer leaves it running.
            tmrCheckSettings.Start();

            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Reset settings to registry values
        /// </summary>
        private void CancelSettings()
        {
            // Reassigning the field drops every unsaved edit held in the previous object. The
            // dirty state and the controls are then rebuilt from the new one.
            settings = Settings.GetInstance(true);
            UpdateDirty();
            PopulateSettings();

            // A stale reload reaches this method with the settings timer stopped, so the timer is
            // started again here.
            tmrCheckSettings.Start();
        }

        /// <summary>
        /// Cancel changes
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            CancelSettings();
        }

        /// <summary>
        /// Check to see if it is okay to hide the UI
        /// </summary>
        /// <returns>True if the user did not cancel.</returns>
        private bool OkayToHide()
        {
            // Starting at Yes means that with no pending edits the method returns true without
            // prompting.
            DialogResult result = DialogResult.Yes;

            // Apply's visibility acts as the dirty flag, so it relies on UpdateDirty having run
            // after every change.
            if (btnApply.Visible)
            {
                result = MessageBox.Show("Save changes before closing?", "Save Changes",
                                        MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                if (result == DialogResult.Yes)
                {
                    ApplySettings();
                }
                else if (result == DialogResult.No)
                {
                    CancelSettings();
                }
            }

            // Only Cancel keeps the window as it is. Both Yes and No let the caller go on to hide
            // or exit.
            return result != DialogResult.Cancel;
        }

        /// <summary>
        /// Delete selected door mapping
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void tsbDelete_Click(object sender, System.EventArgs e)
        {
            DeleteDoor();
        }

        /// <summary>
        /// Delete selected item
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void lvDoors_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // The Delete key uses the same confirmation path as the toolbar button.
            if (e.KeyCode == Keys.Delete)
            {
                DeleteDoor();
            }
        }

        /// <summary>
        /// Attempt to stop the Garbenia service
        /// </summary>
        private void StopService()
        {
            // Stop throws if the service is missing or already stopped. The exception is swallowed
            // so applying continues, and so is the timeout when it has not stopped in 30 seconds.
            ServiceController service = new ServiceController(Settings.SERVICE_NAME);

            try
            {
                service.Stop();
                service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Attempt to start the Garbenia service
        /// </summary>
        private void StartService()
        {
            // Start failures are swallowed the same way, and the wait for Running also gives up
            // after 30 seconds.
            ServiceController service = new ServiceController(Settings.SERVICE_NAME);

            try
            {
                service.Start();
                service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Restore UI from the icon tray
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void trayIcon_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            ShowApp();
        }

        /// <summary>
        /// Restore the UI
        /// </summary>
        private void ShowApp()
        {
            // The designer starts the window Minimized, so after Show the state is set to Normal
            // and Activate brings it to the front.
            this.Show();
            this.WindowState = FormWindowState.Normal;
            this.Activate();
        }

        /// <summary>
        /// Hide the UI instead of closing
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void MainForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Every other close reason, including the title bar and File or tray Hide, is turned
            // into a hide. Application.Exit raises FormClosing with ApplicationExitCall, so the
            // exit menus really close.
            if ((e.CloseReason != CloseReason.WindowsShutDown) &&
                (e.CloseReason != CloseReason.ApplicationExitCall))
            {
                // Cancel is set before prompting, so answering Cancel in OkayToHide leaves the
                // window open and visible.
                e.Cancel = true;

                if (OkayToHide())
                {
                    Hide();
                }
            }
        }

        /// <summary>
        /// Check to see if the Garbenia service is running; update icon accordingly
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void tmrCheckService_Tick(object sender, System.EventArgs e)
        {
            // The timer is stopped while the check runs and started again at the end, so the 2000
            // ms interval counts from the end of each check.
            tmrCheckService.Stop();
            bool serviceIsRunning = false;
            ServiceController service = new ServiceController(Settings.SERVICE_NAME);

            try
            {
                // Reading Status throws when the service is not installed. The catch leaves
                // serviceIsRunning false, so a missing service shows as offline.
                serviceIsRunning = (service.Status == ServiceControllerStatus.Running);
            }
            catch
            {
                //Nothing to do
            }
            service.Dispose();

            // The window and the tray share one icon that reflects the current state.
            Icon = serviceIsRunning ? Resources.service_on : Resources.service_off;
            trayIcon.Icon = this.Icon;

            // Only changes in state act here, so a service that stays offline raises a single
            // balloon.
            if (serviceIsRunning != serviceWasRunning)
            {
                if (!serviceIsRunning)
                {
                    // The balloon stays up for up to 30000 ms. Clicking it opens the services
                    // console through trayIcon_BalloonTipClicked.
                    trayIcon.ShowBalloonTip(30000, //30 seconds
                                            "VIGIL Garbenia Service",
                                            "The VIGIL Garbenia Service is offline.",
                                            ToolTipIcon.Error);
                }
                else
                {
                    // Turning Visible off and then on removes the icon from the notification area
                    // and adds it back.
                    trayIcon.Visible = false;
                    trayIcon.Visible = true;
                }
            }

            // The state is stored before the restart so the next tick compares against it.
            serviceWasRunning = serviceIsRunning;
            tmrCheckService.Start();
        }

        /// <summary>
        /// Exit the UI
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void mnuTrayExit_Click(object sender, System.EventArgs e)
        {
            // Like File Exit, unsaved edits are offered for saving first.
            if (OkayToHide())
            {
                // Application.Exit raises FormClosing with ApplicationExitCall, which skips the
                // hide logic, so the user is not asked twice.
                Application.Exit();
            }
        }

        /// <summary>
        /// Check to see when the settings are stale
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void tmrCheckSettings_Tick(object sender, System.EventArgs e)
        {
            // The timer is restarted only when the settings are still current. If the user
            // declines the reload, the timer stays stopped until Apply or Cancel starts it again.
            tmrCheckSettings.Stop();

            if (settings.IsStale())
            {

                bool updateSettings = true;

                // With no pending edits the reload happens silently. With pending edits the user
                // chooses between reloading and keeping those edits.
                if (btnApply.Visible)
                {
                    updateSettings = MessageBox.Show(this, "These settings are no longer current. Reload?",
                                            "Reload Settings", MessageBoxButtons.OKCancel, MessageBoxIcon.Question)
                                    == DialogResult.OK;
                }

                if (updateSettings)
                {
                    // The reload goes through CancelSettings, which also starts this timer again.
                    CancelSettings();
                }
            }
            else
            {
                tmrCheckSettings.Start();
            }
        }

        /// <summary>
        /// Rewrite the POS settings and Vigil alarms configuration
        /// </summary>
        private void SaveVigilSettings()
        {
            // With auto-configure off, Apply leaves the VIGIL configuration untouched and only
            // saves and restarts.
            if (!settings.AutoConfigureVigil)
            {
                return;
            }

            // POS settings are written before the alarms configuration, and both are built from
            // the current in-memory settings.
            Vigil.AutoConfigurePOSSettings(settings);
            Vigil.AutoConfigureVigilAlarms(settings);
        }

        /// <summary>
        /// Restore from the icon tray
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void trayMenuRestore_Click(object sender, System.EventArgs e)
        {
            ShowApp();
        }

        /// <summary>
        /// Hide or show options on the Context menu.
        /// </summary>
        private void RefreshMenus()
        {
            // Exactly one of Restore and Hide is shown, chosen by visibility. The designer starts
            // Hide hidden to match the initial minimized state.
            trayMenuRestore.Visible = !this.Visible;
            trayMenuHide.Visible = this.Visible;
        }

        /// <summary>
        /// Hide the UI
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void trayMenuHide_Click(object sender, System.EventArgs e)
        {
            // Close goes through MainForm_FormClosing, so hiding from the tray gets the same
            // unsaved-changes prompt as closing the window.
            Close();
        }

        /// <summary>
        /// Refresh the Context menus whenever the UI is hidden/shown
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void MainForm_VisibleChanged(object sender, System.EventArgs e)
        {
            RefreshMenus();
        }

        /// <summary>
        /// Hide the UI
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void fileMenuHide_Click(object sender, System.EventArgs e)
        {
            // This routes through MainForm_FormClosing the same way as the tray menu's Hide.
            Close();
        }

        /// <summary>
        /// Exit the UI
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void fileMenuExit_Click(object sender, System.EventArgs e)
        {
            // Apart from Cancel, the prompt's answer lets the application exit.
            if (OkayToHide())
            {
                Application.Exit();
            }
        }

        /// <summary>
        /// Update the UI and config settings if Auto-configuration mode has changed.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void chkAutoConfigureVigil_CheckedChanged(object sender, System.EventArgs e)
        {
            bool autoConfigure = chkAutoConfigureVigil.Checked;

            // The flag is written into settings immediately. The port fields can be edited only
            // while auto-configure is off.
            settings.AutoConfigureVigil = autoConfigure;
            gbVigilServer.Enabled = !(autoConfigure);

            // UpdateDirty also re-evaluates the Reapply button, which depends on this flag.
            UpdateDirty();
        }

        /// <summary>
        /// Change the connection port in memory
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void udPOSConnection_ValueChanged(object sender, System.EventArgs e)
        {
            // The control limits this to between 1 and 256, so the decimal fits in an int.
            settings.POSConnection = (int) udPOSConnection.Value;
            UpdateDirty();
        }

        /// <summary>
        /// Change the external DIO port associated with the VIGIL configuration file in memory
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void udExternalDIOPort_ValueChanged(object sender, System.EventArgs e)
        {
            // The control limits this to between 1 and 65535, so the cast cannot overflow.
            settings.VigilExternalDIOPort = (int) udExternalDIOPort.Value;
            UpdateDirty();
        }

        /// <summary>
        /// Show the services control list when the user clicks the tray bubble.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void trayIcon_BalloonTipClicked(object sender, System.EventArgs e)
        {
            // The name is resolved by the shell, which opens the Windows services console.
            Process.Start("services.msc");
        }

        /// <summary>
        /// Reapply the VIGIL configuration settings
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void btnAutoConfigVigil_Click(object sender, System.EventArgs e)
        {
            // This button shows only when nothing is pending, so this rewrites the VIGIL
            // configuration from settings that are already saved. The same restart prompt appears.
            ApplySettings();
        }

        /// <summary>
        /// Show the About form
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void aboutMenu_Click(object sender, System.EventArgs e)
        {
            // The About form is shown modally, which blocks this window until it closes.
            new AboutForm().ShowDialog();
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
		protected override void Dispose( bool disposing )
		{
			// The tray icon, its menu and both timers were created with components, so disposing
			// it stops the timers and releases the tray icon along with the form.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.gbDoors = new System.Windows.Forms.GroupBox();
			this.tsDoors = new System.Windows.Forms.ToolStrip();
			this.tsbEdit = new System.Windows.Forms.ToolStripButton();
			this.tsbDelete = new System.Windows.Forms.ToolStripButton();
			this.lvDoors = new System.Windows.Forms.ListView();
			this.chDoorName = new System.Windows.Forms.ColumnHeader();
			this.chCamera = new System.Windows.Forms.ColumnHeader();
			this.chPOSRegister = new System.Windows.Forms.ColumnHeader();
            this.chExternalInputs = new System.Windows.Forms.ColumnHeader();
			this.btnApply = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.trayIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.trayMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.trayMenuRestore = new System.Windows.Forms.ToolStripMenuItem();
			this.trayMenuHide = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuTrayExit = new System.Windows.Forms.ToolStripMenuItem();
			this.tmrCheckService = new System.Windows.Forms.Timer(this.components);
			this.tmrCheckSettings = new System.Windows.Forms.Timer(this.components);
			this.mnuMain = new System.Windows.Forms.MenuStrip();
			this.fileMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.fileMenuHide = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.fileMenuExit = new System.Windows.Forms.ToolStripMenuItem();
			this.helpMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.aboutMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.chkAutoConfigureVigil = new System.Windows.Forms.CheckBox();
            this.gbVigilServer = new System.Windows.Forms.GroupBox();
            this.udExternalDIOPort = new System.Windows.Forms.NumericUpDown();
            this.lblExternalDIOPort = new System.Windows.Forms.Label();
            this.udPOSConnection = new System.Windows.Forms.NumericUpDown();
            this.lblPOSConnection = new System.Windows.Forms.Label();
            this.btnAutoConfigVigil = new System.Windows.Forms.Button();
			this.gbDoors.SuspendLayout();
			this.tsDoors.SuspendLayout();
			this.trayMenu.SuspendLayout();
			this.mnuMain.SuspendLayout();
            this.gbVigilServer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udExternalDIOPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udPOSConnection)).BeginInit();
            this.SuspendLayout();
            // 
            // gbDoors
            // 
            this.gbDoors.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbDoors.Controls.Add(this.tsDoors);
            this.gbDoors.Controls.Add(this.lvDoors);
            this.gbDoors.Location = new System.Drawing.Point(12, 54);
            this.gbDoors.Name = "gbDoors";
            this.gbDoors.Size = new System.Drawing.Size(518, 263);
            this.gbDoors.TabIndex = 2;
            this.gbDoors.TabStop = false;
            this.gbDoors.Text = "Doors";
            // 
            // tsDoors
            // 
            this.tsDoors.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsDoors.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbEdit,
            this.tsbDelete});
            this.tsDoors.Location = new System.Drawing.Point(3, 17);
            this.tsDoors.Name = "tsDoors";
            this.tsDoors.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.tsDoors.Size = new System.Drawing.Size(512, 25);
            this.tsDoors.TabIndex = 0;
            this.tsDoors.Text = "toolStrip1";
            // 
            // tsbEdit
            // 
            this.tsbEdit.Enabled = false;
            this.tsbEdit.Image = ((System.Drawing.Image)(resources.GetObject("tsbEdit.Image")));
            this.tsbEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbEdit.Name = "tsbEdit";
            this.tsbEdit.Size = new System.Drawing.Size(47, 22);
            this.tsbEdit.Text = "Edit";
            this.tsbEdit.Click += new System.EventHandler(this.tsbEdit_Click);
            // 
            // tsbDelete
            // 
            this.tsbDelete.Enabled = false;
            this.tsbDelete.Image = ((System.Drawing.Image)(resources.GetObject("tsbDelete.Image")));
            this.tsbDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDelete.Name = "tsbDelete";
            this.tsbDelete.Size = new System.Drawing.Size(60, 22);
            this.tsbDelete.Text = "Delete";
            this.tsbDelete.Click += new System.EventHandler(this.tsbDelete_Click);
            // 
            // lvDoors
            // 
            this.lvDoors.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvDoors.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chDoorName,
            this.chCamera,
            this.chPOSRegister,
            this.chExternalInputs});
            this.lvDoors.FullRowSelect = true;
            this.lvDoors.Location = new System.Drawing.Point(6, 45);
            this.lvDoors.MultiSelect = false;
            this.lvDoors.Name = "lvDoors";
            this.lvDoors.Size = new System.Drawing.Size(506, 212);
            this.lvDoors.TabIndex = 1;
            this.lvDoors.UseCompatibleStateImageBehavior = false;
            this.lvDoors.View = System.Windows.Forms.View.Details;
            this.lvDoors.SelectedIndexChanged += new System.EventHandler(this.lvDoors_SelectedIndexChanged);
            this.lvDoors.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvDoors_KeyDown);
            this.lvDoors.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lvDoors_MouseDoubleClick);
            // 
            // chDoorName
            // 
            this.chDoorName.Text = "Door Name";
            this.chDoorName.Width = 140;
            // 
            // chCamera
            // 
            this.chCamera.Text = "Camera";
            this.chCamera.Width = 99;
            // 
            // chPOSRegister
            // 
            this.chPOSRegister.Text = "POS/ATM Register";
            this.chPOSRegister.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.chPOSRegister.Width = 101;
            // 
            // chExternalInputs
            // 
            this.chExternalInputs.Text = "External Inputs";
            this.chExternalInputs.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.chExternalInputs.Width = 130;
            // 
            // btnApply
            // 
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.Location = new System.Drawing.Point(374, 378);
            this.btnApply.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.TabIndex = 4;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Visible = false;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(455, 378);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Visible = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // trayIcon
            // 
            this.trayIcon.ContextMenuStrip = this.trayMenu;
            this.trayIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("trayIcon.Icon")));
            this.trayIcon.Text = "trayIcon";
            this.trayIcon.Visible = true;
            this.trayIcon.BalloonTipClicked += new System.EventHandler(this.trayIcon_BalloonTipClicked);
            this.trayIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.trayIcon_MouseDoubleClick);
            // 
            // trayMenu
            // 
            this.trayMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.trayMenuRestore,
            this.trayMenuHide,
            this.toolStripMenuItem1,
            this.mnuTrayExit});
            this.trayMenu.Name = "trayMenu";
            this.trayMenu.Size = new System.Drawing.Size(114, 76);
            // 
            // trayMenuRestore
            // 
            this.trayMenuRestore.Name = "trayMenuRestore";
            this.trayMenuRestore.Size = new System.Drawing.Size(113, 22);
            this.trayMenuRestore.Text = "Restore";
            this.trayMenuRestore.Click += new System.EventHandler(this.trayMenuRestore_Click);
            // 
            // trayMenuHide
            // 
            this.trayMenuHide.Name = "trayMenuHide";
            this.trayMenuHide.Size = new System.Drawing.Size(113, 22);
            this.trayMenuHide.Text = "Hide";
            this.trayMenuHide.Visible = false;
            this.trayMenuHide.Click += new System.EventHandler(this.trayMenuHide_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(110, 6);
            // 
            // mnuTrayExit
            // 
            this.mnuTrayExit.Name = "mnuTrayExit";
            this.mnuTrayExit.Size = new System.Drawing.Size(113, 22);
            this.mnuTrayExit.Text = "Exit";
            this.mnuTrayExit.Click += new System.EventHandler(this.mnuTrayExit_Click);
            // 
            // tmrCheckService
            // 
            this.tmrCheckService.Enabled = true;
            this.tmrCheckService.Interval = 2000;
            this.tmrCheckService.Tick += new System.EventHandler(this.tmrCheckService_Tick);
            // 
            // tmrCheckSettings
            // 
            this.tmrCheckSettings.Enabled = true;
            this.tmrCheckSettings.Interval = 5000;
            this.tmrCheckSettings.Tick += new System.EventHandler(this.tmrCheckSettings_Tick);
            // 
            // mnuMain
            // 
            this.mnuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileMenu,
            this.helpMenu});
            this.mnuMain.Location = new System.Drawing.Point(0, 0);
            this.mnuMain.Name = "mnuMain";
            this.mnuMain.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.mnuMain.Size = new System.Drawing.Size(542, 24);
            this.mnuMain.TabIndex = 0;
            this.mnuMain.Text = "mnuMain";
            // 
            // fileMenu
            // 
            this.fileMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileMenuHide,
            this.toolStripMenuItem2,
            this.fileMenuExit});
            this.fileMenu.Name = "fileMenu";
            this.fileMenu.Size = new System.Drawing.Size(37, 20);
            this.fileMenu.Text = "File";
            // 
            // fileMenuHide
            // 
            this.fileMenuHide.Name = "fileMenuHide";
            this.fileMenuHide.Size = new System.Drawing.Size(99, 22);
            this.fileMenuHide.Text = "Hide";
            this.fileMenuHide.Click += new System.EventHandler(this.fileMenuHide_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(96, 6);
            // 
            // fileMenuExit
            // 
            this.fileMenuExit.Name = "fileMenuExit";
            this.fileMenuExit.Size = new System.Drawing.Size(99, 22);
            this.fileMenuExit.Text = "Exit";
            this.fileMenuExit.Click += new System.EventHandler(this.fileMenuExit_Click);
            // 
            // helpMenu
            // 
            this.helpMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutMenu});
            this.helpMenu.Name = "helpMenu";
            this.helpMenu.Size = new System.Drawing.Size(44, 20);
            this.helpMenu.Text = "Help";
            // 
            // aboutMenu
            // 
            this.aboutMenu.Name = "aboutMenu";
            this.aboutMenu.Size = new System.Drawing.Size(107, 22);
            this.aboutMenu.Text = "About";
            this.aboutMenu.Click += new System.EventHandler(this.aboutMenu_Click);
            // 
            // chkAutoConfigureVigil
            // 
            this.chkAutoConfigureVigil.AutoSize = true;
            this.chkAutoConfigureVigil.Location = new System.Drawing.Point(12, 31);
            this.chkAutoConfigureVigil.Name = "chkAutoConfigureVigil";
            this.chkAutoConfigureVigil.Size = new System.Drawing.Size(162, 17);
            this.chkAutoConfigureVigil.TabIndex = 0;
            this.chkAutoConfigureVigil.Text = "Auto-configure VIGIL Server";
            this.chkAutoConfigureVigil.UseVisualStyleBackColor = true;
            this.chkAutoConfigureVigil.CheckedChanged += new System.EventHandler(this.chkAutoConfigureVigil_CheckedChanged);
            // 
            // gbVigilServer
            // 
            this.gbVigilServer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbVigilServer.Controls.Add(this.udExternalDIOPort);
            this.gbVigilServer.Controls.Add(this.lblExternalDIOPort);
            this.gbVigilServer.Controls.Add(this.udPOSConnection);
            this.gbVigilServer.Controls.Add(this.lblPOSConnection);
            this.gbVigilServer.Location = new System.Drawing.Point(12, 323);
            this.gbVigilServer.Name = "gbVigilServer";
            this.gbVigilServer.Size = new System.Drawing.Size(518, 49);
            this.gbVigilServer.TabIndex = 3;
            this.gbVigilServer.TabStop = false;
            this.gbVigilServer.Text = "VIGIL Server";
            // 
            // udExternalDIOPort
            // 
            this.udExternalDIOPort.Location = new System.Drawing.Point(428, 20);
            this.udExternalDIOPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.udExternalDIOPort.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.udExternalDIOPort.Name = "udExternalDIOPort";
            this.udExternalDIOPort.Size = new System.Drawing.Size(58, 21);
            this.udExternalDIOPort.TabIndex = 3;
            this.udExternalDIOPort.Value = new decimal(new int[] {
            22899,
            0,
            0,
            0});
            this.udExternalDIOPort.ValueChanged += new System.EventHandler(this.udExternalDIOPort_ValueChanged);
            // 
            // lblExternalDIOPort
            // 
            this.lblExternalDIOPort.AutoSize = true;
            this.lblExternalDIOPort.Location = new System.Drawing.Point(265, 22);
            this.lblExternalDIOPort.Name = "lblExternalDIOPort";
            this.lblExternalDIOPort.Size = new System.Drawing.Size(157, 13);
            this.lblExternalDIOPort.TabIndex = 2;
            this.lblExternalDIOPort.Text = "External Alarms Interface Port:";
            // 
            // udPOSConnection
            // 
            this.udPOSConnection.Location = new System.Drawing.Point(125, 20);
            this.udPOSConnection.Maximum = new decimal(new int[] {
            256,
            0,
            0,
            0});
            this.udPOSConnection.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.udPOSConnection.Name = "udPOSConnection";
            this.udPOSConnection.Size = new System.Drawing.Size(58, 21);
            this.udPOSConnection.TabIndex = 1;
            this.udPOSConnection.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.udPOSConnection.ValueChanged += new System.EventHandler(this.udPOSConnection_ValueChanged);
            // 
            // lblPOSConnection
            // 
            this.lblPOSConnection.AutoSize = true;
            this.lblPOSConnection.Location = new System.Drawing.Point(6, 22);
            this.lblPOSConnection.Name = "lblPOSConnection";
            this.lblPOSConnection.Size = new System.Drawing.Size(113, 13);
            this.lblPOSConnection.TabIndex = 0;
            this.lblPOSConnection.Text = "POS/ATM Connection:";
            // 
            // btnAutoConfigVigil
            // 
            this.btnAutoConfigVigil.Location = new System.Drawing.Point(180, 27);
            this.btnAutoConfigVigil.Name = "btnAutoConfigVigil";
            this.btnAutoConfigVigil.Size = new System.Drawing.Size(161, 23);
            this.btnAutoConfigVigil.TabIndex = 1;
            this.btnAutoConfigVigil.Text = "Reapply VIGIL Server Settings";
            this.btnAutoConfigVigil.UseVisualStyleBackColor = true;
            this.btnAutoConfigVigil.Click += new System.EventHandler(this.btnAutoConfigVigil_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(542, 380);
            this.Controls.Add(this.btnAutoConfigVigil);
            this.Controls.Add(this.gbVigilServer);
            this.Controls.Add(this.chkAutoConfigureVigil);
            this.Controls.Add(this.mnuMain);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.gbDoors);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.mnuMain;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(498, 418);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "VIGIL Garbenia Service Monitor and Configuration Utility";
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.VisibleChanged += new System.EventHandler(this.MainForm_VisibleChanged);
            this.gbDoors.ResumeLayout(false);
            this.gbDoors.PerformLayout();
            this.tsDoors.ResumeLayout(false);
            this.tsDoors.PerformLayout();
            this.trayMenu.ResumeLayout(false);
            this.mnuMain.ResumeLayout(false);
            this.mnuMain.PerformLayout();
            this.gbVigilServer.ResumeLayout(false);
            this.gbVigilServer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udExternalDIOPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udPOSConnection)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
