/*
 * Shows a fixed-size dialog with the program's title and the version of the executing assembly.
 * Its single OK button is both the accept and the cancel button, so Enter and Escape also close
 * it.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace VigilGarbenia.UI
{
	/// <summary>
	/// The program's name and version.
	/// </summary>
	public class AboutForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblAbout;
		private System.Windows.Forms.Button btnOK;

		public AboutForm()
		{
			InitializeComponent();
			lblAbout.Text = "VIGIL Garbenia Service Monitor and Configuration Utility" + Environment.NewLine +
				"Version " + Assembly.GetExecutingAssembly().GetName().Version;
		}

		private void InitializeComponent()
		{
			this.lblAbout = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.lblAbout.Location = new System.Drawing.Point(12, 12);
			this.lblAbout.Size = new System.Drawing.Size(320, 40);
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(257, 60);
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.Text = "OK";
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnOK;
			this.ClientSize = new System.Drawing.Size(344, 95);
			this.Controls.Add(this.lblAbout);
			this.Controls.Add(this.btnOK);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About";
			this.ResumeLayout(false);
		}
	}
}
