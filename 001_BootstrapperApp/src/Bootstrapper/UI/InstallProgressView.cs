/*
 * Shows install progress as a status line above a percentage bar, under the base view's title and
 * button; callers holding it as an IProgressView push values through UpdateProgress and
 * UpdateMessage.
 */
namespace Bootstrapper.UI
{
    using System.ComponentModel;
    using System.Windows.Forms;

    public sealed class InstallProgressView : InstallerViewBase, IProgressView
    {
        public InstallProgressView()
        {
            this.InitializeComponent();
        }

        public void UpdateProgress(int overallPercentage)
        {
            // The bar keeps the default 0 to 100 range, so 40 fills two fifths; a value outside
            // that range makes the setter throw.
            this.pbrInstallProgress.Value = overallPercentage;
        }

        public void UpdateMessage(string message)
        {
            this.lblInstallMessage.Text = message;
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
            this.pbrInstallProgress = new ProgressBar();
            this.lblInstallMessage = new Label();
            this.SuspendLayout();
            // 
            // btnNext
            // 
            this.btnNext.Text = @"&Cancel";
            // 
            // lblSubTitle
            // 
            this.lblSubTitle.Size = new System.Drawing.Size(133, 13);
            this.lblSubTitle.Text = @"Wait untill we install all files";
            // 
            // lblTitle
            // 
            this.lblTitle.Size = new System.Drawing.Size(148, 13);
            this.lblTitle.Text = @"Installation is in progress";
            // 
            // pbrInstallProgress
            // 
            this.pbrInstallProgress.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.pbrInstallProgress.Location = new System.Drawing.Point(14, 195);
            this.pbrInstallProgress.Name = "pbrInstallProgress";
            this.pbrInstallProgress.Size = new System.Drawing.Size(482, 23);
            this.pbrInstallProgress.TabIndex = 0;
            // 
            // lblInstallMessage
            // 
            this.lblInstallMessage.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.lblInstallMessage.Location = new System.Drawing.Point(14, 169);
            this.lblInstallMessage.Name = "lblInstallMessage";
            this.lblInstallMessage.Size = new System.Drawing.Size(482, 23);
            this.lblInstallMessage.TabIndex = 2;
            this.lblInstallMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // InstallProgressView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lblInstallMessage);
            this.Controls.Add(this.pbrInstallProgress);
            this.Name = "InstallProgressView";
            this.Controls.SetChildIndex(this.pbrInstallProgress, 0);
            this.Controls.SetChildIndex(this.btnNext, 0);
            this.Controls.SetChildIndex(this.lblInstallMessage, 0);
            this.ResumeLayout(false);
        }

        private IContainer components;
        private ProgressBar pbrInstallProgress;
        private Label lblInstallMessage;
    }
}
