/*
 * Drives the dialogs directly. EditDoor's Cancel must leave the door unchanged while
 * auto-configure disables the register and inputs. About must show the title and version.
 */
using System.Windows.Forms;
using VigilGarbenia.UI;
using Xunit;

namespace VigilGarbenia.Tests
{
    public class DialogTests : TestEnvironment
    {
        [Fact]
        public void EditDoorCancelLeavesTheDoorAndAutoConfigureLocksRegisterAndInputs()
        {
            Door door = new Door { Name = "Front Door", VigilCamera = 1, POSRegister = 4 };
            using (EditDoor edit = new EditDoor(door, true))
            {
                edit.Show();
                Assert.Equal("Front Door", Get<TextBox>(edit, "txtName").Text);
                // Camera 1 is the second item, after N/A. The test expects the name Cam1 for it
                // here.
                Assert.Equal("Cam1", Get<ComboBox>(edit, "cbCamera").Text);
                Assert.False(Get<NumericUpDown>(edit, "udPOSRegister").Enabled);
                Assert.False(Get<NumericUpDown[]>(edit, "udInputs")[0].Enabled);

                // This changes only the control. Cancel must not copy the change into the door.
                Get<ComboBox>(edit, "cbCamera").SelectedIndex = 0;
                Get<Button>(edit, "btnCancel").PerformClick();
                Assert.Equal(DialogResult.Cancel, edit.DialogResult);
            }
            Assert.Equal(1, door.VigilCamera);
            Assert.Equal(4, door.POSRegister);
        }

        [Fact]
        public void AboutShowsTheProgramAndItsVersion()
        {
            using (AboutForm about = new AboutForm())
            {
                // Controls[0] is lblAbout, the first control added.
                Assert.Contains("VIGIL Garbenia", about.Controls[0].Text);
                // This holds only while Settings is built into the same assembly as AboutForm,
                // whose executing assembly supplies the version.
                Assert.Contains(typeof(Settings).Assembly.GetName().Version.ToString(), about.Controls[0].Text);
            }
        }
    }
}
