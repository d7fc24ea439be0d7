// Stand-in for the third-party Wizard.UI framework, which no registry serves: only what the activation GUI calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Wizard.UI
{
	/// <summary>
	/// A form that shows its pages one at a time, with Next and Cancel buttons (AcceptButton and CancelButton).
	/// </summary>
	public class WizardSheet : Form
	{
		private readonly List<WizardPage> _pages = new List<WizardPage>();
		private readonly Panel _pagePanel = new Panel();
		private readonly Button _nextButton = new Button();
		private readonly Button _cancelButton = new Button();
		private int _current;

		public WizardSheet()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			_pagePanel.Dock = DockStyle.Fill;
			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.Dock = DockStyle.Bottom;
			buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.Height = 40;
			_nextButton.Text = "Next >";
			_nextButton.Click += delegate { Next(); };
			_cancelButton.Text = "Cancel";
			_cancelButton.Click += delegate { Close(); };
			buttons.Controls.Add(_cancelButton);
			buttons.Controls.Add(_nextButton);
			Controls.Add(_pagePanel);
			Controls.Add(buttons);
			AcceptButton = _nextButton;
			CancelButton = _cancelButton;
		}

		public IList<WizardPage> Pages
		{
			get { return _pages; }
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			ClientSize = new Size(_pages[0].Width, _pages[0].Height + 40);
			ActivatePage(0);
		}

		private void ActivatePage(int index)
		{
			_current = index;
			_pagePanel.Controls.Clear();
			_pagePanel.Controls.Add(_pages[index]);
			_nextButton.Enabled = false;
			_pages[index].OnSetActive(new CancelEventArgs());
		}

		internal void SetWizardButtons(WizardButtons buttons)
		{
			_nextButton.Enabled = (buttons & WizardButtons.Next) != 0;
		}

		public void EnableCancelButton(bool enable)
		{
			_cancelButton.Enabled = enable;
		}

		private void Next()
		{
			WizardPageEventArgs next = new WizardPageEventArgs();
			_pages[_current].OnWizardNext(next);
			if (next.Cancel)
			{
				return;
			}
			if (_current + 1 < _pages.Count)
			{
				ActivatePage(_current + 1);
				return;
			}
			CancelEventArgs finish = new CancelEventArgs();
			_pages[_current].OnWizardFinish(finish);
			if (!finish.Cancel)
			{
				Close();
			}
		}
	}
}
