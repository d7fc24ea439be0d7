/*
 * Tests the service through IPC: each test deletes the settings files, starts a Host, registers
 * RecordingGui objects as GUIs and checks, in order, the calls each one received.
 */
using System;
using Torrivio.Activation.Service;
using Xunit;

namespace Torrivio.Activation.Tests
{
    /// <summary>
    /// Each call goes through the IPC channel to the Remoteable that the service's start publishes.
    /// </summary>
    public class ServiceTests : IDisposable
    {
        public ServiceTests()
        {
            Files.Reset();
        }

        public void Dispose()
        {
            Files.Reset();
        }

        [Fact]
        public void AddGuiRemindsAtOnceWhileNotActivatedAndRemoveGuiEndsIt()
        {
            using (new Host())
            {
                RecordingGui gui = new RecordingGui();
                Host.Service.AddGui(gui);
                // A new GUI is reminded at once, not expired, on a fresh install.
                Assert.Equal(new[] { "ShowReminder False" }, gui.Told);
                Assert.False(Host.Service.IsActivated);
                Assert.Equal(string.Empty, Host.Service.Serial);
                Assert.InRange(DateTime.UtcNow - Host.Service.InstallDt, TimeSpan.Zero, TimeSpan.FromMinutes(1));

                Host.Service.RemoveGui(gui);
                Host.Service.ShowReminder();
                // After RemoveGui the reminder reaches no GUI, so the list keeps its single entry.
                Assert.Single(gui.Told);
            }
        }

        /// <summary>
        /// Both cases are expired: the saved flag set on a new install, or no flag but 16 days
        /// since install, past the 15-day trial.
        /// </summary>
        [Theory]
        [InlineData(true, 0)]
        [InlineData(false, 16)]
        public void ShowReminderSkipsAnOpenWindowAndSaysExpired(bool isExpired, int installedDaysAgo)
        {
            Settings settings = new Settings();
            settings.IsExpired = isExpired;
            settings.InstallDt = DateTime.UtcNow.AddDays(-installedDaysAgo);
            // Saved before the Host starts, so the service's Settings loads these values.
            settings.Save();
            using (new Host())
            {
                RecordingGui open = new RecordingGui { WindowOpen = true };
                RecordingGui closed = new RecordingGui();
                Host.Service.AddGui(open);
                Host.Service.AddGui(closed);
                Host.Service.ShowReminder();
                // The open GUI is reminded only on AddGui because ShowReminder skips it, while the
                // other GUI gets both reminders.
                Assert.Equal(new[] { "ShowReminder True" }, open.Told);
                Assert.Equal(new[] { "ShowReminder True", "ShowReminder True" }, closed.Told);
            }
        }

        [Fact]
        public void ActivatePersistsHidesTheReminderAndEndsReminders()
        {
            using (new Host())
            {
                RecordingGui gui = new RecordingGui();
                Host.Service.AddGui(gui);
                Host.Service.Activate();
                Assert.Equal(new[] { "ShowReminder False", "HideReminder" }, gui.Told);
                Assert.True(Host.Service.IsActivated);

                RecordingGui later = new RecordingGui();
                Host.Service.AddGui(later);
                Host.Service.ShowReminder();
                // Once activated, a new GUI is reminded neither on AddGui nor on ShowReminder, and
                // the first GUI gets nothing after HideReminder.
                Assert.Empty(later.Told);
                Assert.Equal(2, gui.Told.Count);
            }
            // Read after the Host has stopped, which shows the flag was saved to the file.
            Assert.True(new Settings().IsActivated);
        }

        [Fact]
        public void UninstallClosesEachGuiAndAFailingGuiIsDropped()
        {
            using (new Host())
            {
                RecordingGui failing = new RecordingGui { Fail = true };
                RecordingGui gui = new RecordingGui();
                Host.Service.AddGui(failing);
                Host.Service.AddGui(gui);
                Host.Service.Uninstall();
                Assert.Equal(new[] { "ShowReminder False", "Close" }, gui.Told);
                // The failing GUI throws on its first call, the reminder in AddGui, and is dropped
                // then, so Uninstall's Close reaches only the other GUI.
                Assert.Equal(new[] { "ShowReminder False" }, failing.Told);
            }
        }
    }
}
