/*
 * Base layout shared by every wizard view. It has a top banner with a title, subtitle and logo,
 * and one bottom-right button that each subclass relabels and wires to its own click handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Bootstrapper.UI
{
	public class InstallerViewBase : UserControl
	{
		private IContainer components;
		protected Button btnNext;
		protected Label lblSubTitle;
		protected Label lblTitle;

		public InstallerViewBase()
		{
			InitializeComponent();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Focusing the button lets Enter or Space activate it as soon as a view appears.
			btnNext.Focus();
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
			Panel pnlBanner = new Panel();
			PictureBox pbxLogo = new PictureBox();
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(InstallerViewBase));
			lblSubTitle = new Label();
			lblTitle = new Label();
			btnNext = new Button();
			pnlBanner.SuspendLayout();
			((ISupportInitialize)pbxLogo).BeginInit();
			SuspendLayout();
			pnlBanner.BackColor = SystemColors.Window;
			pnlBanner.Controls.Add(lblSubTitle);
			pnlBanner.Controls.Add(lblTitle);
			pnlBanner.Controls.Add(pbxLogo);
			pnlBanner.Dock = DockStyle.Top;
			pnlBanner.Location = new Point(0, 0);
			pnlBanner.Name = "pnlBanner";
			pnlBanner.Size = new Size(510, 60);
			pnlBanner.TabIndex = 0;
			lblSubTitle.AutoEllipsis = true;
			lblSubTitle.AutoSize = true;
			lblSubTitle.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			lblSubTitle.Location = new Point(14, 33);
			lblSubTitle.Margin = new Padding(8);
			lblSubTitle.Name = "lblSubTitle";
			lblSubTitle.Size = new Size(42, 13);
			lblSubTitle.TabIndex = 3;
			lblSubTitle.Text = "Subtitle";
			lblSubTitle.UseMnemonic = false;
			lblTitle.AutoEllipsis = true;
			lblTitle.AutoSize = true;
			lblTitle.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			lblTitle.Location = new Point(14, 14);
			lblTitle.Margin = new Padding(8);
			lblTitle.Name = "lblTitle";
			lblTitle.Size = new Size(32, 13);
			lblTitle.TabIndex = 2;
			lblTitle.Text = "Title";
			lblTitle.UseMnemonic = false;
			pbxLogo.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			pbxLogo.Image = (Image)componentResourceManager.GetObject("pbxLogo.Image");
			pbxLogo.Location = new Point(464, 14);
			pbxLogo.Name = "pbxLogo";
			pbxLogo.Size = new Size(32, 32);
			pbxLogo.SizeMode = PictureBoxSizeMode.StretchImage;
			pbxLogo.TabIndex = 1;
			pbxLogo.TabStop = false;
			btnNext.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnNext.Location = new Point(421, 359);
			btnNext.Margin = new Padding(14);
			btnNext.Name = "btnNext";
			btnNext.Size = new Size(75, 23);
			btnNext.TabIndex = 1;
			btnNext.Text = "Next";
			btnNext.UseVisualStyleBackColor = true;
			AutoScaleMode = AutoScaleMode.None;
			BackColor = SystemColors.Control;
			Controls.Add(btnNext);
			Controls.Add(pnlBanner);
			Name = "InstallerViewBase";
			Size = new Size(510, 396);
			pnlBanner.ResumeLayout(false);
			pnlBanner.PerformLayout();
			((ISupportInitialize)pbxLogo).EndInit();
			ResumeLayout(false);
		}
	}
}
