/*
 * Last page of the uninstall flow, which relabels the shared button as Finish and closes the
 * hosting form when it is clicked.
 */
namespace Bootstrapper.UI
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    public class UninstallCompleteView : InstallerViewBase
    {
        public UninstallCompleteView()
        {
            this.InitializeComponent();
        }

        private void handleCloseButtonClick(object sender, EventArgs eventArgs)
        {
            // With no parent form, the null-conditional call makes the click a no-op.
            this.ParentForm?.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // btnNext
            // 
            this.btnNext.Text = @"&Finish";
            this.btnNext.Click += this.handleCloseButtonClick;
            // 
            // lblSubTitle
            // 
            this.lblSubTitle.Size = new System.Drawing.Size(220, 13);
            this.lblSubTitle.Text = @"Product files are removed from your computer";
            // 
            // lblTitle
            // 
            this.lblTitle.Size = new System.Drawing.Size(166, 13);
            this.lblTitle.Text = @"Uninstall process completed";
            // 
            // UninstallCompleteView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "UninstallCompleteView";
            this.Controls.SetChildIndex(this.btnNext, 0);
            this.ResumeLayout(false);
        }

        private IContainer components;
    }
}
