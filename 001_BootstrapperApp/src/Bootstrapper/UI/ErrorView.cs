/*
 * Final view after a failed detect or apply. Its single inherited button is relabelled Close and
 * closes the installer form, which ends the message loop in Run.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Bootstrapper.UI
{
	public class ErrorView : InstallerViewBase
	{
		private IContainer components;

		public ErrorView()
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
			Label lblErrorText = new Label();
			SuspendLayout();
			btnNext.Text = "&Close";
			btnNext.Click += handleCloseButtonClick;
			lblSubTitle.Size = new Size(116, 13);
			lblSubTitle.Text = "Please contact support";
			lblTitle.Size = new Size(124, 13);
			lblTitle.Text = "Setup error occurred";
			lblErrorText.Location = new Point(17, 74);
			lblErrorText.Name = "lblErrorText";
			lblErrorText.Size = new Size(479, 54);
			lblErrorText.TabIndex = 2;
			lblErrorText.Text = "BeltaTor setup wizard ended prematurely because of an error. Your system has not been modified. To install this program at a later time, run setup wizard again.";
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(lblErrorText);
			Name = "ErrorView";
			Controls.SetChildIndex(btnNext, 0);
			Controls.SetChildIndex(lblErrorText, 0);
			ResumeLayout(false);
		}
	}
}
