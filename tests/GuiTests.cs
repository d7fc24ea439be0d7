/*
 * Tests the GUI side: Program and ServiceLink against a service hosted in this process, cancelling
 * a link's connect, and the wizard's buttons. The test thread acts as the UI thread. It pumps
 * Windows Forms messages while service calls run on pool threads, because the service calls back
 * into GUI objects whose events the test expects on this thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Torrivio.Activation.Gui;
using Xunit;

namespace Torrivio.Activation.Tests
{
    public class GuiTests : IDisposable
    {
        public GuiTests()
        {
            Files.Reset();
            // Gives this thread the same Windows Forms context that Program.Main sets, for the
            // links and wizards each test creates.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        }

        public void Dispose()
        {
            Files.Reset();
        }

        /// <summary>
        /// Runs Windows Forms' messages on this thread until done is true.
        /// </summary>
        private static void PumpUntil(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done())
            {
                // Fails the test after 20 seconds instead of pumping forever; it sleeps 20 ms
                // between checks.
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20), "timed out");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        private static void CallService(Action call)
        {
            Task task = Task.Run(call);
            PumpUntil(() => task.IsCompleted);
            // The task is already complete here, so Wait returns at once but rethrows any
            // exception the service call threw.
            task.Wait();
        }

        [Fact]
        public void TheProgramFollowsTheServiceOnTheUiThread()
        {
            int ui = Thread.CurrentThread.ManagedThreadId;
            List<string> seen = new List<string>();
            using (new Host())
            using (ServiceLink link = new ServiceLink())
            {
                // Attached before the recorders, so Program's handlers run first. The open query
                // therefore records True, because Program has already set the result, and
                // HideReminder sees no open form, because Program has already closed the wizard.
                Program.Attach(link);
                link.ShowReminder += (sender, e) => seen.Add("ShowReminder " + (Thread.CurrentThread.ManagedThreadId == ui));
                link.IsActivationWindowOpen += (sender, e) => seen.Add("IsActivationWindowOpen " + e.Result + " " + (Thread.CurrentThread.ManagedThreadId == ui));
                link.HideReminder += (sender, e) => seen.Add("HideReminder " + Application.OpenForms.Count + " " + (Thread.CurrentThread.ManagedThreadId == ui));
                link.Close += (sender, e) => seen.Add("Close " + (Thread.CurrentThread.ManagedThreadId == ui));

                link.ConnectAsync();
                // The test expects connecting alone to open the wizard, since a newly registered
                // GUI is reminded while not activated.
                PumpUntil(() => Application.OpenForms.Count == 1);
                Assert.IsType<ActivationWizard>(Application.OpenForms[0]);
                // The wizard is open, so the Worker only asks IsActivationWindowOpen and shows
                // nothing, which is why seen holds a single ShowReminder.
                CallService(() => Host.Service.ShowReminder());
                CallService(() => Host.Service.Activate());
                // Not waited on here: its Close callback ends the Application.Run below, and only
                // then is the task checked.
                Task uninstall = Task.Run(() => Host.Service.Uninstall());
                // Ends when the service's Close has reached the program.
                Application.Run();
                Assert.True(uninstall.Wait(10000));
            }
            // The expected order is the connect's reminder, the open query, the hide after
            // Activate, then Close from Uninstall.
            Assert.Equal(new[] { "ShowReminder True", "IsActivationWindowOpen True True", "HideReminder 0 True", "Close True" }, seen);
        }

        [Fact]
        public void CancelAsyncEndsAPendingConnectAndLeavesACompletedOne()
        {
            using (ServiceLink link = new ServiceLink())
            {
                AsyncCompletedEventArgs completed = null;
                link.ConnectCompleted += (sender, e) => completed = e;
                link.ConnectAsync();
                // No Host runs here, so the connect stays pending; the pause lets it start before
                // the cancel.
                Thread.Sleep(500);
                link.CancelAsync();
                PumpUntil(() => completed != null);
                Assert.True(completed.Cancelled);
                Assert.Null(link.Service);
                Assert.False(link.IsBusy);
            }
            using (new Host())
            using (ServiceLink link = new ServiceLink())
            {
                AsyncCompletedEventArgs completed = null;
                link.ConnectCompleted += (sender, e) => completed = e;
                link.ConnectAsync();
                PumpUntil(() => completed != null);
                // Cancelling after completion changes nothing: the result stays not cancelled and
                // Service stays set.
                link.CancelAsync();
                Assert.False(completed.Cancelled);
                Assert.NotNull(link.Service);
            }
        }

        /// <summary>
        /// Shows a fresh wizard, checks the named radio button on its page, clicks Next and returns
        /// the flag. Next starts disabled and is expected to be enabled once an option is checked.
        /// With a single page, Next finishes, and the form is then no longer visible.
        /// </summary>
        private static bool FinishWith(string option)
        {
            using (ActivationWizard wizard = new ActivationWizard())
            {
                wizard.Show();
                Application.DoEvents();
                Button next = (Button)wizard.AcceptButton;
                Assert.False(next.Enabled);
                ((RadioButton)wizard.Pages[0].Controls[option]).Checked = true;
                Assert.True(next.Enabled);
                next.PerformClick();
                Assert.False(wizard.Visible);
                return wizard.IsJustActivated;
            }
        }

        [Fact]
        public void NextIsOfferedOnceAnOptionIsCheckedAndOnlyAlreadyRegisteredSetsIsJustActivated()
        {
            Assert.False(FinishWith("ActivateLater"));
            Assert.True(FinishWith("ActivateAlready"));
        }

        [Fact]
        public void CancelIsEnabledOnceThePageTimerHasFired()
        {
            using (ActivationWizard wizard = new ActivationWizard())
            {
                wizard.Show();
                Application.DoEvents();
                Button cancel = (Button)wizard.CancelButton;
                Assert.False(cancel.Enabled);
                // The wizard starts with Cancel disabled; the test expects the page to enable it
                // by itself while messages are pumped, within 20 seconds.
                PumpUntil(() => cancel.Enabled);
            }
        }
    }
}
