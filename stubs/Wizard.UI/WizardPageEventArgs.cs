// Stand-in for the third-party Wizard.UI framework, which no registry serves: only what the activation GUI calls.
using System.ComponentModel;

namespace Wizard.UI
{
	public class WizardPageEventArgs : CancelEventArgs
	{
	}

	public delegate void WizardPageEventHandler(object sender, WizardPageEventArgs e);
}
