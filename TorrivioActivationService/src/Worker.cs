/*
 * Carries out the service's calls and keeps the list of registered GUIs. While the settings say
 * not activated, a GUI is reminded when it registers and on each ShowReminder, with an expiry
 * flag. Activation is saved, then every GUI is told to hide; uninstall tells every GUI to close.
 * GUIs are called on a copy of the list, outside its lock, and any GUI whose call throws is
 * removed.
 */
using System;
using System.Collections.Generic;

namespace Torrivio.Activation.Service
{
    public class Worker
    {
        // The trial that the GUI's registration page announces.
        private static readonly TimeSpan TrialPeriod = TimeSpan.FromDays(15);

        private readonly Settings _settings;
        private readonly List<IGui> _guis = new List<IGui>();

        public Worker(Settings settings)
        {
            _settings = settings;
        }

        private bool IsExpired
        {
            get
            {
                // Expired either by the saved flag or by time: an install 16 days ago gives 16 >
                // 15, so it is expired; exactly 15 days is not, because the comparison is strict.
                return _settings.IsExpired || DateTime.UtcNow - _settings.InstallDt > TrialPeriod;
            }
        }

        /// <summary>
        /// Calls a GUI outside any lock, as a GUI may call the service back; a GUI whose call fails is dropped.
        /// </summary>
        private void Call(IGui gui, Action<IGui> call)
        {
            try
            {
                call(gui);
            }
            catch
            {
                RemoveGuiCallback(gui);
            }
        }

        private void CallEach(Action<IGui> call)
        {
            IGui[] guis;
            lock (_guis)
            {
                // The copy lets Call remove a failing GUI while the loop below runs.
                guis = _guis.ToArray();
            }
            foreach (IGui gui in guis)
            {
                Call(gui, call);
            }
        }

        public void AddGuiCallback(IGui gui)
        {
            lock (_guis)
            {
                _guis.Add(gui);
            }
            if (!_settings.IsActivated)
            {
                Call(gui, g => g.ShowReminder(IsExpired));
            }
        }

        public void RemoveGuiCallback(IGui gui)
        {
            lock (_guis)
            {
                // By reference: Equals on a GUI's proxy would be a remote call, which fails for a GUI that is gone.
                _guis.RemoveAll(g => ReferenceEquals(g, gui));
            }
        }

        public void ShowReminderCallback()
        {
            if (!_settings.IsActivated)
            {
                // Read once, so every GUI in this round gets the same value.
                bool expired = IsExpired;
                CallEach(g =>
                {
                    // Reading this is itself a remote call; if it throws, the GUI is dropped as
                    // well.
                    if (!g.IsActivationWindowOpen)
                    {
                        g.ShowReminder(expired);
                    }
                });
            }
        }

        public void ActivateCallback()
        {
            // The flag is set and saved before the GUIs are told, so a GUI that queries
            // IsActivated during HideReminder already sees true.
            _settings.IsActivated = true;
            _settings.Save();
            CallEach(g => g.HideReminder());
        }

        public void UninstallCallback()
        {
            CallEach(g => g.Close());
        }

        public bool IsActivatedCallback
        {
            get
            {
                return _settings.IsActivated;
            }
        }

        public string SerialCallback
        {
            get
            {
                return _settings.Serial;
            }
        }

        public DateTime InstallDtCallback
        {
            get
            {
                return _settings.InstallDt;
            }
        }
    }
}
