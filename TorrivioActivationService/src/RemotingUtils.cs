/*
 * Wraps .NET Remoting IPC setup. RegisterChannel opens a named listening channel with binary
 * formatters. GetServerObject returns a proxy for an object that another process has published,
 * after first registering, once per process, a channel of its own under a random port name, so
 * that objects it passes by reference can be called back.
 */
using System;
using System.Collections;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;

namespace Torrivio.Activation
{
    public static class RemotingUtils
    {
        private static readonly object _lock = new object();
        private static IpcChannel _channel;

        /// <summary>
        /// Registers an IPC channel listening on portName; it accepts objects passed by reference, so that
        /// the other side can be called back.
        /// </summary>
        public static IpcChannel RegisterChannel(string portName)
        {
            IDictionary properties = new Hashtable();
            properties["name"] = portName;
            properties["portName"] = portName;
            BinaryServerFormatterSinkProvider server = new BinaryServerFormatterSinkProvider();
            // Full is needed for references to MarshalByRefObject arguments, such as a GUI passed
            // to AddGui, to be deserialized; the default Low level rejects them.
            server.TypeFilterLevel = TypeFilterLevel.Full;
            IpcChannel channel = new IpcChannel(properties, new BinaryClientFormatterSinkProvider(), server);
            ChannelServices.RegisterChannel(channel, false);
            return channel;
        }

        public static T GetServerObject<T>(string portName, string objectUri)
        {
            lock (_lock)
            {
                if (_channel == null)
                {
                    _channel = RegisterChannel(Guid.NewGuid().ToString("N"));
                }
            }
            return (T)Activator.GetObject(typeof(T), "ipc://" + portName + "/" + objectUri);
        }
    }
}
