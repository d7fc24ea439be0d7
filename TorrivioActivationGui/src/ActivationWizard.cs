/*
 * Builds the registration wizard: one ActivationTypePage, Cancel disabled at start, and an
 * IsJustActivated flag that pages can set.
 */
namespace Torrivio.Activation.Gui
{
	/// <summary>
	/// The registration wizard.
	/// </summary>
	public class ActivationWizard : Wizard.UI.WizardSheet
	{
		public ActivationWizard()
		{
			Text = "Registration Wizard";
			EnableCancelButton(false);
			Pages.Add(new ActivationTypePage());
		}

		public bool IsJustActivated
		{
			get;
			set;
		}
	}
}
