/*
 * Callbacks the service makes on each GUI that has registered itself.
 */
namespace Torrivio.Activation
{
    public interface IGui
    {
        void ShowReminder(bool expired);
        void HideReminder();
        void Close();
        bool IsActivationWindowOpen { get; }
    }
}
