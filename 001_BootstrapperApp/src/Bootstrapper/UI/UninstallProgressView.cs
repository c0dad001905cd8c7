/*
 * Uninstall counterpart of the install progress page, with a message label above a bar; whoever
 * runs the removal updates both through IProgressView.
 */
namespace Bootstrapper.UI
{
    using System.ComponentModel;
    using System.Windows.Forms;

    public class UninstallProgressView : InstallerViewBase, IProgressView
    {
        public UninstallProgressView()
        {
            this.InitializeComponent();
        }

        public void UpdateProgress(int overallPercentage)
        {
            // The default 0 to 100 range applies, so 75 fills three quarters; a value outside it
            // makes the ProgressBar throw.
            this.pbrUninstallProgress.Value = overallPercentage;
        }

        public void UpdateMessage(string message)
        {
            this.lblUninstallMessage.Text = message;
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
            this.pbrUninstallProgress = new ProgressBar();
            this.lblUninstallMessage = new Label();
            this.SuspendLayout();
            // 
            // btnNext
            // 
            this.btnNext.Text = @"&Cancel";
            // 
            // lblSubTitle
            // 
            this.lblSubTitle.Size = new System.Drawing.Size(142, 13);
            this.lblSubTitle.Text = @"Wait untill we remove all files";
            // 
            // lblTitle
            // 
            this.lblTitle.Size = new System.Drawing.Size(135, 13);
            this.lblTitle.Text = @"Uninstall is in progress";
            // 
            // pbrUninstallProgress
            // 
            this.pbrUninstallProgress.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.pbrUninstallProgress.Location = new System.Drawing.Point(14, 195);
            this.pbrUninstallProgress.Name = "pbrUninstallProgress";
            this.pbrUninstallProgress.Size = new System.Drawing.Size(482, 23);
            this.pbrUninstallProgress.TabIndex = 0;
            // 
            // lblUninstallMessage
            // 
            this.lblUninstallMessage.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.lblUninstallMessage.Location = new System.Drawing.Point(14, 169);
            this.lblUninstallMessage.Name = "lblUninstallMessage";
            this.lblUninstallMessage.Size = new System.Drawing.Size(482, 23);
            this.lblUninstallMessage.TabIndex = 3;
            this.lblUninstallMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // UninstallProgressView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lblUninstallMessage);
            this.Controls.Add(this.pbrUninstallProgress);
            this.Name = "UninstallProgressView";
            this.Controls.SetChildIndex(this.pbrUninstallProgress, 0);
            this.Controls.SetChildIndex(this.btnNext, 0);
            this.Controls.SetChildIndex(this.lblUninstallMessage, 0);
            this.ResumeLayout(false);
        }

        private IContainer components;
        private ProgressBar pbrUninstallProgress;
        private Label lblUninstallMessage;
    }
}
