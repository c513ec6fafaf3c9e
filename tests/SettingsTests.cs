/*
 * Each test starts with settings.xml deleted. GetInstance(true) rereads the file, so a second call
 * shows what the first instance saved.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace VigilGarbenia.Tests
{
    /// <summary>
    /// Settings as the service's library: GetInstance, Save, AddDoor, DeleteDoor, IsStale.
    /// </summary>
    public class SettingsTests : TestEnvironment
    {
        [Fact]
        public void AddDoorSavesItAndTheDoorRoundTrips()
        {
            // With no file present, GetInstance(true) is expected to write one with the defaults.
            Settings settings = Settings.GetInstance(true);
            Door door = new Door { Name = "Side Door", VigilCamera = 3, POSRegister = 2 };
            // Input 2 is one-based, so 7 lands at index 1, giving { 0, 7, 0, 0 }.
            door.SetExternalVigilDIOInput(2, 7);
            settings.AddDoor(door);

            Settings reloaded = Settings.GetInstance(true);
            Door loaded = reloaded.DoorsDictionary["Side Door"];
            Assert.Equal(3, loaded.VigilCamera);
            Assert.Equal(2, loaded.POSRegister);
            Assert.Equal(new[] { 0, 7, 0, 0 }, loaded.VigilExternalDIOInputs);
            // The file on disk is the one this instance just saved, so it is not stale.
            Assert.False(settings.IsStale());
        }

        [Fact]
        public void DeleteDoorChangesOnlyMemoryAndIsStaleFollowsTheFile()
        {
            Settings settings = WriteSettings();
            // Deleting changes memory only, so the file still matches and IsStale stays false.
            settings.DeleteDoor(settings.DoorsDictionary["Front Door"]);

            Assert.Equal(new[] { "Back Door" }, settings.Doors.ConvertAll(d => d.Name));
            Assert.False(settings.DoorsDictionary.ContainsKey("Front Door"));
            Assert.False(settings.IsStale());

            // Assigning DoorsDictionary replaces every door, and its keys become the door names.
            settings.DoorsDictionary = new Dictionary<string, Door> { { "Garage", new Door { Name = "Garage" } } };
            Assert.Equal(new[] { "Garage" }, settings.DoorsDictionary.Keys);

            // Another instance saving changes the file under this one, which IsStale must detect.
            new Settings { POSConnection = 12 }.Save();
            Assert.True(settings.IsStale());
            Assert.Equal(12, Settings.GetInstance(true).POSConnection);
        }

        [Fact]
        public void MissingFileIsWrittenWithDefaultsAndAnUnreadableOneIsKept()
        {
            Settings settings = Settings.GetInstance(true);
            Assert.True(File.Exists(SettingsFile));
            Assert.Empty(settings.Doors);
            Assert.True(settings.AutoConfigureVigil);

            // An unreadable file loads as defaults in memory but is kept on disk unchanged. The
            // instance counts as up to date with it.
            File.WriteAllText(SettingsFile, "not xml");
            settings = Settings.GetInstance(true);
            Assert.Equal(256, settings.POSConnection);
            Assert.False(settings.IsStale());
            Assert.Equal("not xml", File.ReadAllText(SettingsFile));
        }
    }
}
