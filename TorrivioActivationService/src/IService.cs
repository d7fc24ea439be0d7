/*
 * What GUIs and tests call on the service over IPC: register GUIs, activate, uninstall, remind,
 * and read state.
 */
using System;

namespace Torrivio.Activation
{
    public interface IService
    {
        void AddGui(IGui gui);
        void RemoveGui(IGui gui);
        void Activate();
        void Uninstall();
        void ShowReminder();
        bool IsActivated { get; }
        string Serial { get; }
        DateTime InstallDt { get; }
    }
}
