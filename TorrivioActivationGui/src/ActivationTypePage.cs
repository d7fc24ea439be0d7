/*
 * Implements a wizard page that offers three purchase choices as radio buttons. Page activation
 * and every radio change recompute the wizard buttons, so Next appears only once a choice is
 * checked. Loading the page starts a timer that later enables Cancel. On finish, Purchase Now
 * opens a store page and marks the wizard as just activated, and Already Registered marks it the
 * same way.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;

namespace Torrivio.Activation.Gui
{
	public class ActivationTypePage : InternalWizardPage
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.RadioButton ActivateNow;
		private System.Windows.Forms.RadioButton ActivateLater;
		private System.Windows.Forms.Label TrialPeriod;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// The timer is created in components, so Dispose releases it along with the page.
		/// </summary>
		private System.Windows.Forms.Timer CloseEnableTimer;
		/// <summary>
		/// Created with Visible = false, so users cannot pick it unless other code shows it.
		/// </summary>
		private System.Windows.Forms.RadioButton ActivateAlready;

		public ActivationTypePage()
		{
			InitializeComponent();
		}

		private void WizardControls()
		{
			// Next is offered only once one of the three options is checked; otherwise no wizard
			// buttons are enabled.
			this.SetWizardButtons(
				ActivateNow.Checked || ActivateLater.Checked || ActivateAlready.Checked
				? Wizard.UI.WizardButtons.Next : 0);
		}

		private void ActivationTypePage_SetActive(object sender, CancelEventArgs e)
		{
			WizardControls();
		}

		private void ActivationTypePage_Load(object sender, EventArgs e)
		{
			CloseEnableTimer.Start();
		}

		private void CloseEnableTimer_Tick(object sender, EventArgs e)
		{
			// Fires once: the timer stops itself, so the cancel button is enabled 5000 ms after
			// the timer starts.
			CloseEnableTimer.Enabled = false;
			this.CancelButtonEnabled = true;
		}

		private void ActivationTypePage_WizardNext(object sender, Wizard.UI.WizardPageEventArgs e)
		{
		}

		/// <summary>
		/// Only Purchase Now and Already Registered set IsJustActivated; Purchase Later leaves it
		/// unchanged.
		/// </summary>
		private void ActivationTypePage_WizardFinish(object sender, CancelEventArgs e)
		{
			if (ActivateNow.Checked)
			{
				// The URL is handed to the shell, which opens it in the default browser.
				Process.Start("http://www.torrivio.example/estore/index.php?main_page=index&cPath=71");
				this.GetWizard().IsJustActivated = true;
			}
			else if (ActivateAlready.Checked)
			{
				this.GetWizard().IsJustActivated = true;
			}
		}

		/// <summary>
		/// All three radio buttons share this handler, so any change in selection refreshes the
		/// buttons.
		/// </summary>
		private void ActivateX_CheckedChanged(object sender, EventArgs e)
		{
			WizardControls();
		}

		private void Banner_Load(object sender, EventArgs e)
		{

		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.ActivateNow = new System.Windows.Forms.RadioButton();
			this.ActivateLater = new System.Windows.Forms.RadioButton();
			this.label1 = new System.Windows.Forms.Label();
			this.TrialPeriod = new System.Windows.Forms.Label();
			this.CloseEnableTimer = new System.Windows.Forms.Timer(this.components);
			this.ActivateAlready = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			// 
			// Banner
			// 
			this.Banner.Size = new System.Drawing.Size(465, 64);
			this.Banner.Subtitle = "Registration Wizard";
			this.Banner.Title = "Torrivio Spell Checkers and Writing Tools";
			this.Banner.Load += new System.EventHandler(this.Banner_Load);
			// 
			// ActivateNow
			// 
			this.ActivateNow.AutoSize = true;
			this.ActivateNow.Location = new System.Drawing.Point(53, 155);
			this.ActivateNow.Name = "ActivateNow";
			this.ActivateNow.Size = new System.Drawing.Size(95, 17);
			this.ActivateNow.TabIndex = 1;
			this.ActivateNow.TabStop = true;
			this.ActivateNow.Text = "Purchase Now";
			this.ActivateNow.UseVisualStyleBackColor = true;
			this.ActivateNow.CheckedChanged += new System.EventHandler(this.ActivateX_CheckedChanged);
			// 
			// ActivateLater
			// 
			this.ActivateLater.AutoSize = true;
			this.ActivateLater.Location = new System.Drawing.Point(53, 178);
			this.ActivateLater.Name = "ActivateLater";
			this.ActivateLater.Size = new System.Drawing.Size(97, 17);
			this.ActivateLater.TabIndex = 2;
			this.ActivateLater.TabStop = true;
			this.ActivateLater.Text = "Purchase Later";
			this.ActivateLater.UseVisualStyleBackColor = true;
			this.ActivateLater.CheckedChanged += new System.EventHandler(this.ActivateX_CheckedChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(50, 85);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(331, 40);
			this.label1.TabIndex = 3;
			this.label1.Text = "Thank you for choosing to evaluate Torrivio Dictation. This trial version will allow you to use Torrivio Dictation for 15 days.";
			// 
			// TrialPeriod
			// 
			this.TrialPeriod.Location = new System.Drawing.Point(50, 260);
			this.TrialPeriod.Name = "TrialPeriod";
			this.TrialPeriod.Size = new System.Drawing.Size(331, 38);
			this.TrialPeriod.TabIndex = 4;
			// 
			// CloseEnableTimer
			// 
			this.CloseEnableTimer.Interval = 5000;
			this.CloseEnableTimer.Tick += new System.EventHandler(this.CloseEnableTimer_Tick);
			// 
			// ActivateAlready
			// 
			this.ActivateAlready.AutoSize = true;
			this.ActivateAlready.Location = new System.Drawing.Point(53, 201);
			this.ActivateAlready.Name = "ActivateAlready";
			this.ActivateAlready.Size = new System.Drawing.Size(114, 17);
			this.ActivateAlready.TabIndex = 5;
			this.ActivateAlready.TabStop = true;
			this.ActivateAlready.Text = "Already Registered";
			this.ActivateAlready.UseVisualStyleBackColor = true;
			this.ActivateAlready.Visible = false;
			this.ActivateAlready.CheckedChanged += new System.EventHandler(this.ActivateX_CheckedChanged);
			// 
			// ActivationTypePage
			// 
			this.Controls.Add(this.ActivateAlready);
			this.Controls.Add(this.ActivateLater);
			this.Controls.Add(this.ActivateNow);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.TrialPeriod);
			this.Name = "ActivationTypePage";
			this.Size = new System.Drawing.Size(465, 320);
			this.SetActive += new System.ComponentModel.CancelEventHandler(this.ActivationTypePage_SetActive);
			this.WizardNext += new Wizard.UI.WizardPageEventHandler(this.ActivationTypePage_WizardNext);
			this.WizardFinish += new System.ComponentModel.CancelEventHandler(this.ActivationTypePage_WizardFinish);
			this.Load += new System.EventHandler(this.ActivationTypePage_Load);
			this.Controls.SetChildIndex(this.TrialPeriod, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.ActivateNow, 0);
			this.Controls.SetChildIndex(this.ActivateLater, 0);
			this.Controls.SetChildIndex(this.Banner, 0);
			this.Controls.SetChildIndex(this.ActivateAlready, 0);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
