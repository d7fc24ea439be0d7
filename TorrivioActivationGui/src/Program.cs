/*
 * Runs a message loop with no main form, steered by ServiceLink events: a reminder opens one
 * ActivationWizard, and the service can close it, ask whether it is open, or end the loop.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace Torrivio.Activation.Gui
{
	public static class Program
	{
		private static ActivationWizard _wizard;

		[STAThread]
		public static void Main()
		{
			// GuiTests expects the link's events to arrive on this thread, so the context is set
			// before the link exists.
			SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
			using (ServiceLink link = new ServiceLink())
			{
				Attach(link);
				link.ConnectAsync();
				Application.Run();
			}
		}

		/// <summary>
		/// Lets the service open and close the registration wizard, ask whether it is open, and end the program.
		/// </summary>
		public static void Attach(ServiceLink link)
		{
			link.ShowReminder += delegate
			{
				if (_wizard == null)
				{
					_wizard = new ActivationWizard();
					// Clearing the field lets a later reminder open a new wizard and makes the
					// open query report false.
					_wizard.FormClosed += delegate { _wizard = null; };
					_wizard.Show();
				}
			};
			link.HideReminder += delegate
			{
				if (_wizard != null)
				{
					_wizard.Close();
				}
			};
			link.IsActivationWindowOpen += delegate(object sender, ServiceLink.IsActivationWindowOpenEventArgs e)
			{
				e.Result = _wizard != null;
			};
			link.Close += delegate { Application.ExitThread(); };
		}
	}
}
