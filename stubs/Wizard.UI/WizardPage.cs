// Stand-in for the third-party Wizard.UI framework, which no registry serves: only what the activation GUI calls.
using System.ComponentModel;
using System.Windows.Forms;

namespace Wizard.UI
{
	/// <summary>
	/// One page of a WizardSheet.
	/// </summary>
	public class WizardPage : UserControl
	{
		public event CancelEventHandler SetActive;
		public event WizardPageEventHandler WizardNext;
		public event CancelEventHandler WizardFinish;

		public WizardSheet GetWizard()
		{
			return (WizardSheet)ParentForm;
		}

		public void SetWizardButtons(WizardButtons buttons)
		{
			GetWizard().SetWizardButtons(buttons);
		}

		internal void OnSetActive(CancelEventArgs e)
		{
			if (SetActive != null)
			{
				SetActive(this, e);
			}
		}

		internal void OnWizardNext(WizardPageEventArgs e)
		{
			if (WizardNext != null)
			{
				WizardNext(this, e);
			}
		}

		internal void OnWizardFinish(CancelEventArgs e)
		{
			if (WizardFinish != null)
			{
				WizardFinish(this, e);
			}
		}
	}
}
