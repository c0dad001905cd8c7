/*
 * Lets the user pick a per-user or all-users install and 32- or 64-bit binaries, then writes both
 * choices into the shared settings model before moving to the path view.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Bootstrapper.UI
{
	public class InstallModeView : InstallerViewBase
	{
		private readonly SettingsModel _settingsModel;
		private IContainer components;
		private RadioButton rbtAdminMode;
		private RadioButton rbtUserMode;
		private Label lbl64BitModeInfo;
		private RadioButton rbt64BitMode;
		private RadioButton rbt32BitMode;

		public InstallModeView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The model overrides the designer defaults (user mode, 32-bit). Setting one radio to
		/// false leaves its designer-checked partner selected, so each pair always has a choice.
		/// </summary>
		public InstallModeView(SettingsModel settingsModel)
			: this()
		{
			_settingsModel = settingsModel;
			if (_settingsModel != null)
			{
				rbtAdminMode.Checked = _settingsModel.IsAdminMode;
				rbt64BitMode.Checked = _settingsModel.Is64BitMode;
			}
		}

		/// <summary>
		/// The model recomputes the install folder from the new choices before the path view that
		/// reads it is shown.
		/// </summary>
		private void handleNextButtonClick(object sender, EventArgs eventArgs)
		{
			if (_settingsModel != null)
			{
				_settingsModel.IsAdminMode = rbtAdminMode.Checked;
				_settingsModel.Is64BitMode = rbt64BitMode.Checked;
				_settingsModel.UpdateInstallFolder();
			}
			(ParentForm as InstallerForm)?.ShowInstallPathView();
		}

		private void handleCheckedChanged(object sender, EventArgs eventArgs)
		{
			// The note appears only when 64-bit is selected and Is64BitOutlookFound is false; with
			// no model it stays hidden.
			lbl64BitModeInfo.Visible = rbt64BitMode.Checked && _settingsModel != null && !_settingsModel.Is64BitOutlookFound;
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
			rbtAdminMode = new RadioButton();
			rbtUserMode = new RadioButton();
			lbl64BitModeInfo = new Label();
			rbt64BitMode = new RadioButton();
			rbt32BitMode = new RadioButton();
			Panel pnlInstallMode = new Panel();
			Label lblInstallationMode = new Label();
			Panel pnlBitness = new Panel();
			Label lblBitness = new Label();
			pnlInstallMode.SuspendLayout();
			pnlBitness.SuspendLayout();
			SuspendLayout();
			btnNext.Text = "&Back";
			btnNext.Click += handleNextButtonClick;
			lblSubTitle.Size = new Size(304, 13);
			lblSubTitle.TabIndex = 1;
			lblSubTitle.Text = "Review installation options and change it accordingly if needed";
			lblTitle.Size = new Size(226, 13);
			lblTitle.TabIndex = 0;
			lblTitle.Text = "Product installation modes and options";
			pnlInstallMode.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			pnlInstallMode.Controls.Add(lblInstallationMode);
			pnlInstallMode.Controls.Add(rbtAdminMode);
			pnlInstallMode.Controls.Add(rbtUserMode);
			pnlInstallMode.Location = new Point(3, 68);
			pnlInstallMode.Name = "pnlInstallMode";
			pnlInstallMode.Size = new Size(504, 86);
			pnlInstallMode.TabIndex = 2;
			lblInstallationMode.AutoSize = true;
			lblInstallationMode.Location = new Point(11, 9);
			lblInstallationMode.Name = "lblInstallationMode";
			lblInstallationMode.Size = new Size(175, 13);
			lblInstallationMode.TabIndex = 0;
			lblInstallationMode.Text = "Select installation mode for product:";
			rbtAdminMode.AutoSize = true;
			rbtAdminMode.Location = new Point(24, 57);
			rbtAdminMode.Name = "rbtAdminMode";
			rbtAdminMode.Size = new Size(364, 17);
			rbtAdminMode.TabIndex = 1;
			rbtAdminMode.Text = "Install BeltaTor for all users on this computer (admin rights required)";
			rbtAdminMode.UseVisualStyleBackColor = true;
			rbtUserMode.AutoSize = true;
			rbtUserMode.Checked = true;
			rbtUserMode.Location = new Point(24, 34);
			rbtUserMode.Name = "rbtUserMode";
			rbtUserMode.Size = new Size(334, 17);
			rbtUserMode.TabIndex = 0;
			rbtUserMode.TabStop = true;
			rbtUserMode.Text = "Install BeltaTor only for current user (without elevating rights)";
			rbtUserMode.UseVisualStyleBackColor = true;
			pnlBitness.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			pnlBitness.Controls.Add(lbl64BitModeInfo);
			pnlBitness.Controls.Add(lblBitness);
			pnlBitness.Controls.Add(rbt64BitMode);
			pnlBitness.Controls.Add(rbt32BitMode);
			pnlBitness.Location = new Point(3, 155);
			pnlBitness.Name = "pnlBitness";
			pnlBitness.Size = new Size(504, 117);
			pnlBitness.TabIndex = 3;
			lbl64BitModeInfo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			lbl64BitModeInfo.BackColor = SystemColors.Info;
			lbl64BitModeInfo.BorderStyle = BorderStyle.FixedSingle;
			lbl64BitModeInfo.ForeColor = SystemColors.InfoText;
			lbl64BitModeInfo.Location = new Point(36, 77);
			lbl64BitModeInfo.Name = "lbl64BitModeInfo";
			lbl64BitModeInfo.Padding = new Padding(5);
			lbl64BitModeInfo.Size = new Size(457, 26);
			lbl64BitModeInfo.TabIndex = 3;
			lbl64BitModeInfo.Text = "The 64 bit version of BeltaTor is only for 64 bit version of Microsoft Office/Outlook.";
			lbl64BitModeInfo.Visible = false;
			lblBitness.AutoSize = true;
			lblBitness.Location = new Point(11, 9);
			lblBitness.Name = "lblBitness";
			lblBitness.Size = new Size(184, 13);
			lblBitness.TabIndex = 0;
			lblBitness.Text = "Select Office mode for BeltaTor:";
			rbt64BitMode.AutoSize = true;
			rbt64BitMode.Location = new Point(24, 57);
			rbt64BitMode.Name = "rbt64BitMode";
			rbt64BitMode.Size = new Size(387, 17);
			rbt64BitMode.TabIndex = 1;
			rbt64BitMode.Text = "Install 64 bit version of BeltaTor binaries (for 64 bit version of MS Office)";
			rbt64BitMode.UseVisualStyleBackColor = true;
			rbt64BitMode.CheckedChanged += handleCheckedChanged;
			rbt32BitMode.AutoSize = true;
			rbt32BitMode.Checked = true;
			rbt32BitMode.Location = new Point(24, 34);
			rbt32BitMode.Name = "rbt32BitMode";
			rbt32BitMode.Size = new Size(387, 17);
			rbt32BitMode.TabIndex = 0;
			rbt32BitMode.TabStop = true;
			rbt32BitMode.Text = "Install 32 bit version of BeltaTor binaries (for 32 bit version of MS Office)";
			rbt32BitMode.UseVisualStyleBackColor = true;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(pnlBitness);
			Controls.Add(pnlInstallMode);
			Name = "InstallModeView";
			Controls.SetChildIndex(btnNext, 0);
			Controls.SetChildIndex(pnlInstallMode, 0);
			Controls.SetChildIndex(pnlBitness, 0);
			pnlInstallMode.ResumeLayout(false);
			pnlInstallMode.PerformLayout();
			pnlBitness.ResumeLayout(false);
			pnlBitness.PerformLayout();
			ResumeLayout(false);
		}
	}
}
