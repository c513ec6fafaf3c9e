/*
 * Initializes the main form, then runs it in the message loop.
 */
using System;
using System.Windows.Forms;

namespace VigilGarbenia.UI
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			MainForm mainForm = new MainForm();
			mainForm.Initialize();
			Application.Run(mainForm);
		}
	}
}
