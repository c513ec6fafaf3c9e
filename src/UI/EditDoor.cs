/*
 * Edits one Door in a dialog. The constructor copies the door's camera, register and DIO inputs
 * into controls, and only the OK handler writes them back. Cancel therefore leaves the door as it
 * was.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VigilGarbenia.UI
{
	/// <summary>
	/// Edits the VIGIL mapping of one door. The name is the DoorsDictionary key, so it is shown but
	/// not edited. The POS register and inputs are edited only when auto-configure is off, since
	/// Apply assigns them otherwise.
	/// </summary>
	public class EditDoor : System.Windows.Forms.Form
	{
		private Door door;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.ComboBox cbCamera;
		private System.Windows.Forms.NumericUpDown udPOSRegister;
		private System.Windows.Forms.NumericUpDown[] udInputs;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		public EditDoor(Door door, bool autoConfigureVigil)
		{
			this.door = door;
			InitializeComponent();

			txtName.Text = door.Name;
			cbCamera.Items.Add("N/A");
			cbCamera.Items.AddRange(Vigil.GetCameraNames());
			// The combo index doubles as the camera number, because N/A sits at index 0. Camera 3
			// selects the third name after N/A, and 0 selects N/A. A camera number past the last
			// item makes this assignment throw.
			cbCamera.SelectedIndex = door.VigilCamera;
			udPOSRegister.Value = door.POSRegister;
			udPOSRegister.Enabled = !autoConfigureVigil;
			for (int x = 0; x < udInputs.Length; x++)
			{
				// udInputs has one control per entry of Door.InputNames, the same length a new
				// Door gives its array.
				udInputs[x].Value = door.VigilExternalDIOInputs[x];
				udInputs[x].Enabled = !autoConfigureVigil;
			}
		}

		/// <summary>
		/// Write the choices into the door
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Event args</param>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// The index maps straight back to the camera number, so choosing N/A stores 0.
			door.VigilCamera = cbCamera.SelectedIndex;
			door.POSRegister = (int)udPOSRegister.Value;
			for (int x = 0; x < udInputs.Length; x++)
			{
				// SetExternalVigilDIOInput counts from 1, so the zero-based control index is
				// shifted by one.
				door.SetExternalVigilDIOInput(x + 1, (int)udInputs[x].Value);
			}
			// btnOK has no DialogResult of its own. The result is set here, only after every value
			// is written into the door.
			DialogResult = DialogResult.OK;
		}

		private void AddLabel(string text, int y)
		{
			Label label = new Label();
			label.AutoSize = true;
			// The 3-pixel drop lines the label text up with the 21-pixel-high control placed at
			// the same y.
			label.Location = new Point(12, y + 3);
			label.Text = text;
			Controls.Add(label);
		}

		/// <summary>
		/// Rows are 27 pixels apart and the input rows start at y = 93. With four inputs, y ends at
		/// 201, so the buttons sit at 209 and the client height is 244.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtName = new System.Windows.Forms.TextBox();
			this.cbCamera = new System.Windows.Forms.ComboBox();
			this.udPOSRegister = new System.Windows.Forms.NumericUpDown();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();

			AddLabel("Door:", 12);
			this.txtName.Location = new System.Drawing.Point(150, 12);
			this.txtName.ReadOnly = true;
			this.txtName.Size = new System.Drawing.Size(180, 21);
			AddLabel("Camera:", 39);
			this.cbCamera.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbCamera.Location = new System.Drawing.Point(150, 39);
			this.cbCamera.Size = new System.Drawing.Size(180, 21);
			AddLabel("POS/ATM Register:", 66);
			this.udPOSRegister.Location = new System.Drawing.Point(150, 66);
			this.udPOSRegister.Maximum = 9999;
			this.udPOSRegister.Size = new System.Drawing.Size(70, 21);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.cbCamera);
			this.Controls.Add(this.udPOSRegister);

			// One External Alarm (DIO) input for each of the door's inputs
			this.udInputs = new System.Windows.Forms.NumericUpDown[Door.InputNames.Length];
			int y = 93;
			for (int x = 0; x < udInputs.Length; x++, y += 27)
			{
				AddLabel(Door.InputNames[x] + " input:", y);
				udInputs[x] = new System.Windows.Forms.NumericUpDown();
				udInputs[x].Location = new System.Drawing.Point(150, y);
				udInputs[x].Maximum = 9999;
				udInputs[x].Size = new System.Drawing.Size(70, 21);
				this.Controls.Add(udInputs[x]);
			}

			this.btnOK.Location = new System.Drawing.Point(174, y + 8);
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(255, y + 8);
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.Text = "Cancel";
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);

			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(342, y + 43);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Edit Door";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
