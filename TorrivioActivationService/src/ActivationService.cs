/*
 * Runs as a Windows service that, on start, publishes a Remoteable wrapping a Worker and fresh
 * Settings on an IPC channel named after the service, and on stop disconnects it and removes the
 * channel.
 */
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.ServiceProcess;

namespace Torrivio.Activation.Service
{
    public class ActivationService : ServiceBase
    {
        private IpcChannel _channel;
        private Remoteable _remoteable;

        public ActivationService()
        {
            ServiceName = "TorrivioSimpleService";
        }

        protected override void OnStart(string[] args)
        {
            _remoteable = new Remoteable(new Worker(new Settings()));
            _channel = RemotingUtils.RegisterChannel(ServiceName);
            RemotingServices.Marshal(_remoteable, "Remoteable.rem");
        }

        protected override void OnStop()
        {
            RemotingServices.Disconnect(_remoteable);
            ChannelServices.UnregisterChannel(_channel);
        }

        public static void Main()
        {
            ServiceBase.Run(new ActivationService());
        }
    }
}
