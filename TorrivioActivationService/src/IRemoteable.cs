/*
 * Empty marker interface, implemented by the service's Remoteable.
 */
namespace Torrivio.Activation
{
    public interface IRemoteable
    {
    }
}
