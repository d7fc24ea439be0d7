using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting;
using Torrivio.Activation.Service;
using Xunit;

// The tests share the settings files and the service's IPC port.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Torrivio.Activation.Tests
{
    internal static class Files
    {
        public static void Reset()
        {
            File.Delete(Consts.FileServiceSettings);
            File.Delete(Consts.FileServiceSettingsBackup);
            File.Delete(Consts.FileServiceSerial);
        }
    }

    /// <summary>
    /// The service, started and stopped by its own code, in this process.
    /// </summary>
    internal sealed class Host : ActivationService
    {
        public static IService Service
        {
            get { return RemotingUtils.GetServerObject<IService>("TorrivioSimpleService", "Remoteable.rem"); }
        }

        public Host()
        {
            OnStart(null);
            try
            {
                // Mono keeps this process's connection to a service stopped before: its first use fails
                // and drops it.
                Service.ShowReminder();
            }
            catch (RemotingException)
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                OnStop();
            }
            base.Dispose(disposing);
        }
    }

    internal sealed class RecordingGui : RemoteableObject, IGui
    {
        public readonly List<string> Told = new List<string>();
        public bool WindowOpen;
        public bool Fail;

        private void Tell(string what)
        {
            Told.Add(what);
            if (Fail)
            {
                throw new InvalidOperationException(what);
            }
        }

        public void ShowReminder(bool expired)
        {
            Tell("ShowReminder " + expired);
        }

        public void HideReminder()
        {
            Tell("HideReminder");
        }

        public void Close()
        {
            Tell("Close");
        }

        public bool IsActivationWindowOpen
        {
            get { return WindowOpen; }
        }
    }
}
