// Stand-in for the third-party Wizard.UI framework, which no registry serves: only what the activation GUI calls.
using System;

namespace Wizard.UI
{
	[Flags]
	public enum WizardButtons
	{
		Next = 1
	}
}
