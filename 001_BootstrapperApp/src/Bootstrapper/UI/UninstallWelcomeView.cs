/*
 * Gathers uninstall options in a shared SettingsModel. The model seeds the controls at
 * construction and load, and the click writes them back before the hosting form switches to the
 * progress view, so later steps read the choices from that same model.
 */
namespace Bootstrapper.UI
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    public class UninstallWelcomeView : InstallerViewBase
    {
        public UninstallWelcomeView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The parameterless constructor runs first, so the controls exist before the restart
        /// checkbox is seeded; a null model leaves every control at its designer default.
        /// </summary>
        public UninstallWelcomeView(SettingsModel settingsModel) : this()
        {
            this._settingsModel = settingsModel;

            if (this._settingsModel != null)
            {
                this.cbxRestartOutlook.Checked = this._settingsModel.RestartOutlookApplication;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The panel starts hidden and is shown only for an activated product; the read-only
            // key box just displays the stored key.
            if (this._settingsModel != null && this._settingsModel.IsProductAlreadyActivated)
            {
                this.pnlActivationActions.Visible = true;
                this.cbxActivateProduct.Checked = this._settingsModel.IsActivationActionPending;
                this.txtActivationKey.Text = this._settingsModel.ActivationKey;
            }
        }

        private void handleUninstallButtonClick(object sender, EventArgs eventArgs)
        {
            if (this._settingsModel != null)
            {
                this._settingsModel.RestartOutlookApplication = this.cbxRestartOutlook.Checked;

                // The flag is written back only when the panel could have been shown, so an
                // unactivated product keeps whatever flag the model already held.
                if (this._settingsModel.IsProductAlreadyActivated)
                {
                    this._settingsModel.IsActivationActionPending = this.cbxActivateProduct.Checked;
                }
            }

            (this.ParentForm as InstallerForm)?.ShowUninstallProgressView();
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
            this.btnUninstall = new Button();
            this.cbxRestartOutlook = new CheckBox();
            this.pnlActivationActions = new Panel();
            this.txtActivationKey = new TextBox();
            this.cbxActivateProduct = new CheckBox();
            this.pnlActivationActions.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnNext
            // 
            this.btnNext.Text = @"&Uninstall";
            this.btnNext.Click += this.handleUninstallButtonClick;
            // 
            // lblSubTitle
            // 
            this.lblSubTitle.Size = new System.Drawing.Size(391, 17);
            this.lblSubTitle.Text = @"Before removing Outlook2Web, please confirm these options";
            // 
            // lblTitle
            // 
            this.lblTitle.Size = new System.Drawing.Size(243, 17);
            this.lblTitle.Text = @"Welcome to the Uninstall Wizard";
            // 
            // btnUninstall
            // 
            this.btnUninstall.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnUninstall.Location = new System.Drawing.Point(493, 410);
            this.btnUninstall.Name = "btnUninstall";
            this.btnUninstall.Size = new System.Drawing.Size(75, 23);
            this.btnUninstall.TabIndex = 0;
            this.btnUninstall.Text = @"Uninstall";
            this.btnUninstall.UseVisualStyleBackColor = true;
            this.btnUninstall.Click += this.handleUninstallButtonClick;
            // 
            // cbxRestartOutlook
            // 
            this.cbxRestartOutlook.AutoSize = true;
            this.cbxRestartOutlook.Location = new System.Drawing.Point(17, 74);
            this.cbxRestartOutlook.Name = "cbxRestartOutlook";
            this.cbxRestartOutlook.Size = new System.Drawing.Size(329, 21);
            this.cbxRestartOutlook.TabIndex = 3;
            this.cbxRestartOutlook.Text = @"&Start Outlook after uninstallation has completed";
            this.cbxRestartOutlook.UseVisualStyleBackColor = true;
            // 
            // pnlActivationActions
            // 
            this.pnlActivationActions.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.pnlActivationActions.Controls.Add(this.txtActivationKey);
            this.pnlActivationActions.Controls.Add(this.cbxActivateProduct);
            this.pnlActivationActions.Location = new System.Drawing.Point(3, 97);
            this.pnlActivationActions.Name = "pnlActivationActions";
            this.pnlActivationActions.Size = new System.Drawing.Size(504, 61);
            this.pnlActivationActions.TabIndex = 7;
            this.pnlActivationActions.Visible = false;
            // 
            // txtActivationKey
            // 
            this.txtActivationKey.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.txtActivationKey.CharacterCasing = CharacterCasing.Upper;
            this.txtActivationKey.Location = new System.Drawing.Point(30, 26);
            this.txtActivationKey.MaxLength = 34;
            this.txtActivationKey.Name = "txtActivationKey";
            this.txtActivationKey.ReadOnly = true;
            this.txtActivationKey.Size = new System.Drawing.Size(432, 22);
            this.txtActivationKey.TabIndex = 7;
            this.txtActivationKey.TextAlign = HorizontalAlignment.Center;
            // 
            // cbxActivateProduct
            // 
            this.cbxActivateProduct.AutoSize = true;
            this.cbxActivateProduct.Location = new System.Drawing.Point(14, 3);
            this.cbxActivateProduct.Name = "cbxActivateProduct";
            this.cbxActivateProduct.Size = new System.Drawing.Size(444, 21);
            this.cbxActivateProduct.TabIndex = 0;
            this.cbxActivateProduct.Text = @"&Deactivate License Key so it can be re-used on another computer";
            this.cbxActivateProduct.UseVisualStyleBackColor = true;
            // 
            // UninstallWelcomeView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.pnlActivationActions);
            this.Controls.Add(this.cbxRestartOutlook);
            this.Controls.Add(this.btnUninstall);
            this.Name = "UninstallWelcomeView";
            this.Controls.SetChildIndex(this.btnUninstall, 0);
            this.Controls.SetChildIndex(this.btnNext, 0);
            this.Controls.SetChildIndex(this.cbxRestartOutlook, 0);
            this.Controls.SetChildIndex(this.pnlActivationActions, 0);
            this.pnlActivationActions.ResumeLayout(false);
            this.pnlActivationActions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private IContainer components;
        private Button btnUninstall;
        private CheckBox cbxRestartOutlook;
        private readonly SettingsModel _settingsModel;
        private Panel pnlActivationActions;
        private TextBox txtActivationKey;
        private CheckBox cbxActivateProduct;
    }
}
