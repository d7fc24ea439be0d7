namespace Torrivio.Activation.Gui
{
	/// <summary>
	/// The GUI as the service sees it: each call is handed to the ServiceLink.
	/// </summary>
	public class Remoteable : RemoteableObject, IGui
	{
		private ServiceLink _link;

		public Remoteable(ServiceLink link)
		{
			_link = link;
		}

		public void ShowReminder(bool expired)
		{
			_link.ShowReminderCallback(expired);
		}

		public void HideReminder()
		{
			_link.HideReminderCallback();
		}

		public void Close()
		{
			_link.CloseCallback();
		}

		public bool IsActivationWindowOpen
		{
			get
			{
				return _link.IsActivationWindowOpenCallback;
			}
		}
	}
}
