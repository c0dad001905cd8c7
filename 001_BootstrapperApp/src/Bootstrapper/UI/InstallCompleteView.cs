/*
 * Final view after a successful install. The inherited button becomes Finish and closes the parent
 * installer form, returning control to Run for the log copy and the engine quit.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Bootstrapper.UI
{
	public class InstallCompleteView : InstallerViewBase
	{
		private IContainer components;

		public InstallCompleteView()
		{
			InitializeComponent();
		}

		private void handleCloseButtonClick(object sender, EventArgs eventArgs)
		{
			(ParentForm as InstallerForm)?.Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			SuspendLayout();
			btnNext.Text = "&Finish";
			btnNext.Click += handleCloseButtonClick;
			lblSubTitle.Size = new Size(154, 13);
			lblSubTitle.Text = "Product installed in your system";
			lblTitle.Size = new Size(131, 13);
			lblTitle.Text = "Installation completed";
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			Name = "InstallCompleteView";
			Controls.SetChildIndex(btnNext, 0);
			ResumeLayout(false);
		}
	}
}
