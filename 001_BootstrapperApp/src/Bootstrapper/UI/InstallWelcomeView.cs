/*
 * Shows the license text and keeps Next disabled until the acceptance box is ticked; Next then
 * asks the hosting installer form to switch to the install path view.
 */
namespace Bootstrapper.UI
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Properties;

    public sealed class InstallWelcomeView : InstallerViewBase
    {
        public InstallWelcomeView()
        {
            this.InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // InitializeComponent leaves the box empty, so the text is loaded here; focus moves to
            // the checkbox so the keyboard starts on the acceptance toggle.
            this.rtfLicenseText.Text = Resources.License;
            this.cbxLicenseAgreement.Focus();
        }

        /// <summary>
        /// If the view is not hosted by an InstallerForm, the cast yields null and the click does
        /// nothing.
        /// </summary>
        private void handleNextButtonClick(object sender, EventArgs eventArgs)
        {
            (this.ParentForm as InstallerForm)?.ShowInstallPathView();
        }

        private void handleCheckedChanged(object sender, EventArgs eventArgs)
        {
            this.btnNext.Enabled = this.cbxLicenseAgreement.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components;
        private CheckBox cbxLicenseAgreement;
        private RichTextBox rtfLicenseText;

        private void InitializeComponent()
        {
            this.rtfLicenseText = new RichTextBox();
            this.cbxLicenseAgreement = new CheckBox();
            this.SuspendLayout();
            // 
            // btnNext
            // 
            this.btnNext.Enabled = false;
            this.btnNext.Text = @"&Next";
            this.btnNext.Click += this.handleNextButtonClick;
            // 
            // lblSubTitle
            // 
            this.lblSubTitle.Size = new System.Drawing.Size(256, 13);
            this.lblSubTitle.TabIndex = 1;
            this.lblSubTitle.Text = @"Please read the following license agreement carefully";
            // 
            // lblTitle
            // 
            this.lblTitle.Size = new System.Drawing.Size(171, 13);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = @"End-User License Agreement";
            // 
            // rtfLicenseText
            // 
            this.rtfLicenseText.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.rtfLicenseText.BackColor = System.Drawing.SystemColors.Window;
            this.rtfLicenseText.BorderStyle = BorderStyle.FixedSingle;
            this.rtfLicenseText.Location = new System.Drawing.Point(17, 75);
            this.rtfLicenseText.Name = "rtfLicenseText";
            this.rtfLicenseText.ReadOnly = true;
            this.rtfLicenseText.Size = new System.Drawing.Size(479, 267);
            this.rtfLicenseText.TabIndex = 2;
            this.rtfLicenseText.Text = "";
            // 
            // cbxLicenseAgreement
            // 
            this.cbxLicenseAgreement.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.cbxLicenseAgreement.AutoSize = true;
            this.cbxLicenseAgreement.Location = new System.Drawing.Point(19, 363);
            this.cbxLicenseAgreement.Name = "cbxLicenseAgreement";
            this.cbxLicenseAgreement.Size = new System.Drawing.Size(234, 17);
            this.cbxLicenseAgreement.TabIndex = 0;
            this.cbxLicenseAgreement.Text = @"I &accept the terms in the License Agreement";
            this.cbxLicenseAgreement.UseVisualStyleBackColor = true;
            this.cbxLicenseAgreement.CheckedChanged += this.handleCheckedChanged;
            // 
            // InstallWelcomeView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.cbxLicenseAgreement);
            this.Controls.Add(this.rtfLicenseText);
            this.Name = "InstallWelcomeView";
            this.Controls.SetChildIndex(this.btnNext, 0);
            this.Controls.SetChildIndex(this.rtfLicenseText, 0);
            this.Controls.SetChildIndex(this.cbxLicenseAgreement, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
