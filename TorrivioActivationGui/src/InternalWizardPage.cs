using System.Windows.Forms;

namespace Torrivio.Activation.Gui
{
	/// <summary>
	/// A page of the activation wizard, with its banner at the top.
	/// </summary>
	public class InternalWizardPage : Wizard.UI.WizardPage
	{
		protected Wizard.UI.WizardBanner Banner;

		public InternalWizardPage()
		{
			Banner = new Wizard.UI.WizardBanner();
			Banner.Dock = DockStyle.Top;
			Controls.Add(Banner);
		}

		/// <summary>
		/// True enables the wizard's Cancel button, which starts disabled.
		/// </summary>
		protected bool CancelButtonEnabled
		{
			set
			{
				GetWizard().EnableCancelButton(value);
			}
		}

		public new ActivationWizard GetWizard()
		{
			return (ActivationWizard)base.GetWizard();
		}
	}
}
