/*
 * Tests Settings against its files. The first load creates the main and backup files, and later
 * loads read them. A damaged main file is recovered from the backup, two damaged files start over
 * as expired, and a serial file is read once.
 */
using System;
using System.IO;
using Torrivio.Activation.Service;
using Xunit;

namespace Torrivio.Activation.Tests
{
    public class SettingsTests : IDisposable
    {
        public SettingsTests()
        {
            Files.Reset();
        }

        public void Dispose()
        {
            Files.Reset();
        }

        [Fact]
        public void FirstStartCreatesBothFilesAndLaterStartsLoadThem()
        {
            Settings first = new Settings();
            Assert.True(File.Exists(Consts.FileServiceSettings));
            Assert.True(File.Exists(Consts.FileServiceSettingsBackup));
            Assert.False(first.IsExpired);
            Assert.Equal(string.Empty, first.Serial);
            Assert.InRange(DateTime.UtcNow - first.InstallDt, TimeSpan.Zero, TimeSpan.FromMinutes(1));
            first.IsActivated = true;
            first.Save();

            Settings later = new Settings();
            Assert.True(later.IsActivated);
            // The install time comes from the file, not from this load.
            Assert.Equal(first.InstallDt, later.InstallDt);
        }

        [Fact]
        public void DamagedMainFileIsRestoredFromTheBackup()
        {
            DateTime installDt = new Settings().InstallDt;
            File.WriteAllText(Consts.FileServiceSettings, "damaged");
            Assert.Equal(installDt, new Settings().InstallDt);

            // With the backup gone, this load succeeds only if the previous load rewrote the main
            // file from the backup.
            File.Delete(Consts.FileServiceSettingsBackup);
            Settings restored = new Settings();
            Assert.Equal(installDt, restored.InstallDt);
            Assert.False(restored.IsExpired);
        }

        [Fact]
        public void BothFilesDamagedStartOverExpired()
        {
            new Settings();
            File.WriteAllText(Consts.FileServiceSettings, "damaged");
            File.WriteAllText(Consts.FileServiceSettingsBackup, "damaged");
            Settings settings = new Settings();
            Assert.True(settings.IsExpired);
            // MinValue as install time also expires the trial in Worker, whatever the flag says.
            Assert.Equal(DateTime.MinValue, settings.InstallDt);
            // The expired state is kept for a later load.
            Assert.True(new Settings().IsExpired);
        }

        [Fact]
        public void InstallerSerialIsReadKeptAndItsFileRemoved()
        {
            File.WriteAllText(Consts.FileServiceSerial, " FIRST-1 \r\n");
            Assert.Equal("FIRST-1", new Settings().Serial);
            // The serial is trimmed, and its file is deleted once read.
            Assert.False(File.Exists(Consts.FileServiceSerial));

            File.WriteAllText(Consts.FileServiceSerial, "LATER-2");
            Assert.Equal("LATER-2", new Settings().Serial);
            Assert.False(File.Exists(Consts.FileServiceSerial));
            // A new serial file replaces the kept serial, and later loads keep it with no file
            // present.
            Assert.Equal("LATER-2", new Settings().Serial);
        }
    }
}
