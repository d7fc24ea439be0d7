using System;

namespace Torrivio.Activation
{
    public class RemoteableObject : MarshalByRefObject
    {
        public override object InitializeLifetimeService()
        {
            // A null lease: the object never expires.
            return null;
        }
    }
}
