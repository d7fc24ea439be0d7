/*
 * The object the service publishes over IPC; each member passes straight to the Worker and adds
 * nothing. As a RemoteableObject it is marshaled by reference and has no lease, so it stays
 * reachable while published. The GUIs shown here derive from RemoteableObject too, so the IGui
 * passed to AddGui arrives as a proxy that the Worker can call back.
 */
using System;

namespace Torrivio.Activation.Service
{
    public class Remoteable : RemoteableObject, IService, IRemoteable
    {
        private Worker _worker;

        public Remoteable(Worker worker)
        {
            _worker = worker;
        }

        public void AddGui(IGui gui)
        {
            _worker.AddGuiCallback(gui);
        }

        public void RemoveGui(IGui gui)
        {
            _worker.RemoveGuiCallback(gui);
        }

        public void Activate()
        {
            _worker.ActivateCallback();
        }

        public void Uninstall()
        {
            _worker.UninstallCallback();
        }

        public void ShowReminder()
        {
            _worker.ShowReminderCallback();
        }

        public bool IsActivated
        {
            get
            {
                return _worker.IsActivatedCallback;
            }
        }

        public string Serial
        {
            get
            {
                return _worker.SerialCallback;
            }
        }

        public DateTime InstallDt
        {
            get
            {
                return _worker.InstallDtCallback;
            }
        }
    }
}
