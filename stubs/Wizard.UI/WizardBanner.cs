// Stand-in for the third-party Wizard.UI framework, which no registry serves: only what the activation GUI calls.
using System.Drawing;
using System.Windows.Forms;

namespace Wizard.UI
{
	/// <summary>
	/// The title and subtitle shown at the top of a wizard page.
	/// </summary>
	public class WizardBanner : UserControl
	{
		private readonly Label _title = new Label();
		private readonly Label _subtitle = new Label();

		public WizardBanner()
		{
			BackColor = Color.White;
			_title.Font = new Font(Font, FontStyle.Bold);
			_title.SetBounds(12, 10, 440, 20);
			_subtitle.SetBounds(24, 34, 428, 20);
			Controls.Add(_title);
			Controls.Add(_subtitle);
		}

		public string Title
		{
			get { return _title.Text; }
			set { _title.Text = value; }
		}

		public string Subtitle
		{
			get { return _subtitle.Text; }
			set { _subtitle.Text = value; }
		}
	}
}
