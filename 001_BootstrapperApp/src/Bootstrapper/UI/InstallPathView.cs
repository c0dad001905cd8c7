/*
 * Shows the installer page where the user picks the install folder, chooses whether Outlook
 * restarts afterwards and, when the product is not yet activated, enters an activation key. The
 * settings constructor copies values from a shared SettingsModel into the controls. The Install
 * and Advanced options buttons copy them back before asking the parent InstallerForm to switch
 * views. The two activation handlers keep the inherited Next button disabled while activation is
 * ticked and the key fails the TurboActivate check.
 */
#region

using System;
using System.Drawing;
using System.Windows.Forms;
using wyDay.TurboActivate;

#endregion

namespace Bootstrapper.UI
{
    /// <summary>
    /// Represents the installation path selection view allowing to choose a target installation folder.
    /// </summary>
    public class InstallPathView : InstallerViewBase
    {
        /// <summary>
        /// Null when the parameterless constructor is used, which is why both navigation handlers
        /// check it before writing back.
        /// </summary>
        private readonly SettingsModel _settingsModel;

        private System.ComponentModel.IContainer components;
        private TextBox txtInstallationPath;
        private FolderBrowserDialog dlgInstallationFolder;
        private Panel pnlActivationActions;
        private TextBox txtActivationKey;
        private CheckBox cbxActivateProduct;
        private CheckBox cbxRestartOutlook;

        /// <summary>
        /// Starts true so Next stays enabled when validation never runs, as on already activated
        /// products where the activation panel stays hidden.
        /// </summary>
        private bool _isActivationKeyValid = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="InstallPathView" /> class.
        /// </summary>
        public InstallPathView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InstallPathView" /> class.
        /// </summary>
        /// <param name="settingsModel">The settings model.</param>
        public InstallPathView(SettingsModel settingsModel)
            : this()
        {
            // The chained parameterless constructor has already created the controls, so they can
            // be filled here.
            _settingsModel = settingsModel;

            // Set installation path and options
            txtInstallationPath.Text = _settingsModel.InstallFolder;
            cbxRestartOutlook.Checked = _settingsModel.RestartOutlookApplication;

            if (!_settingsModel.IsProductAlreadyActivated)
            {
                // Make activation panel visible
                cbxActivateProduct.Checked = _settingsModel.IsActivationActionPending;
                // Setting Checked above raises CheckedChanged, which enables the key box to match
                // the stored pending flag.
                pnlActivationActions.Visible = true;
                txtActivationKey.Text = _settingsModel.ActivationKey;

                // Emulate change to validate key
                handleTextChanged(null, null);
            }
        }

        private void handleInstallButtonClick(object sender, EventArgs eventArgs)
        {
            // Keep installation path and options
            if (_settingsModel != null)
            {
                // Trimmed so stray spaces around a typed path are not stored.
                _settingsModel.InstallFolder = txtInstallationPath.Text.Trim();
                _settingsModel.RestartOutlookApplication = cbxRestartOutlook.Checked;

                if (!_settingsModel.IsProductAlreadyActivated)
                {
                    // Activation fields are saved only when the panel was shown; an activated
                    // product keeps the key read in SettingsModel.
                    _settingsModel.IsActivationActionPending = cbxActivateProduct.Checked;
                    _settingsModel.ActivationKey = txtActivationKey.Text;
                }
            }

            (ParentForm as InstallerForm)?.ShowInstallProgressView();
        }

        private void handleChangeButtonClick(object sender, EventArgs eventArgs)
        {
            // Allow user to change installation folder
            if (dlgInstallationFolder.ShowDialog(ParentForm) == DialogResult.OK)
            {
                // Display new selected installation path
                txtInstallationPath.Text = dlgInstallationFolder.SelectedPath;
            }
        }

        private void handleBackButtonClick(object sender, EventArgs e)
        {
            // Keep installation path
            if (_settingsModel != null)
            {
                // Unlike Install, this path saves the folder and activation fields but not the
                // Outlook restart option.
                _settingsModel.InstallFolder = txtInstallationPath.Text.Trim();

                if (!_settingsModel.IsProductAlreadyActivated)
                {
                    _settingsModel.IsActivationActionPending = cbxActivateProduct.Checked;
                    _settingsModel.ActivationKey = txtActivationKey.Text;
                }
            }

            (ParentForm as InstallerForm)?.ShowInstallModeView();
        }

        private void handleCheckedChanged(object sender, EventArgs e)
        {
            // Activate or deactivate textbox
            txtActivationKey.Enabled = cbxActivateProduct.Checked;
            // Next is enabled when activation is unticked, or ticked with a key that passed the
            // last check; ticked with an invalid key disables it.
            btnNext.Enabled = !cbxActivateProduct.Checked || _isActivationKeyValid;
        }

        private void handleTextChanged(object sender, EventArgs e)
        {
            // Runs on every edit of the key text and checks it with TurboActivate using the
            // user-level flag.
            _isActivationKeyValid = TurboActivate.CheckAndSavePKey(txtActivationKey.Text,
                TurboActivate.TA_Flags.TA_USER);
            btnNext.Enabled = !cbxActivateProduct.Checked || _isActivationKeyValid;
        }

        /// <summary>
        /// Releases the resources used by the view.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release managed resources; otherwise, <c>false</c>.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// btnNext, lblTitle and lblSubTitle come from the base view and are only configured here;
        /// the browse button, folder label and back button are locals kept alive by the Controls
        /// collection.
        /// </summary>
        private void InitializeComponent()
        {
            txtInstallationPath = new TextBox();
            dlgInstallationFolder = new FolderBrowserDialog();
            pnlActivationActions = new Panel();
            txtActivationKey = new TextBox();
            cbxActivateProduct = new CheckBox();
            cbxRestartOutlook = new CheckBox();
            Button btnBrowse = new Button();
            Label lblDestinationFolder = new Label();
            Button btnBack = new Button();
            pnlActivationActions.SuspendLayout();
            SuspendLayout();
            //
            // btnNext
            //
            btnNext.TabIndex = 0;
            btnNext.Text = "&Install";
            btnNext.Click += handleInstallButtonClick;
            //
            // lblSubTitle
            //
            lblSubTitle.Size = new Size(304, 13);
            lblSubTitle.TabIndex = 1;
            lblSubTitle.Text = "Review installation options and change it accordingly if needed";
            //
            // lblTitle
            //
            lblTitle.Size = new Size(268, 13);
            lblTitle.TabIndex = 0;
            lblTitle.Text = "Select destination path and activation options";
            //
            // btnBrowse
            //
            btnBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnBrowse.Location = new Point(421, 124);
            btnBrowse.Name = "btnBrowse";
            btnBrowse.Size = new Size(75, 23);
            btnBrowse.TabIndex = 2;
            btnBrowse.Text = "&Change...";
            btnBrowse.UseVisualStyleBackColor = true;
            btnBrowse.Click += handleChangeButtonClick;
            //
            // lblDestinationFolder
            //
            lblDestinationFolder.AutoSize = true;
            lblDestinationFolder.Location = new Point(14, 72);
            lblDestinationFolder.Name = "lblDestinationFolder";
            lblDestinationFolder.Size = new Size(92, 13);
            lblDestinationFolder.TabIndex = 2;
            lblDestinationFolder.Text = "Destination folder:";
            //
            // btnBack
            //
            btnBack.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnBack.Location = new Point(17, 359);
            btnBack.Name = "btnBack";
            btnBack.Size = new Size(118, 23);
            btnBack.TabIndex = 4;
            btnBack.Text = "&Advanced options";
            btnBack.UseVisualStyleBackColor = true;
            btnBack.Click += handleBackButtonClick;
            //
            // txtInstallationPath
            //
            txtInstallationPath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtInstallationPath.Location = new Point(17, 98);
            txtInstallationPath.Name = "txtInstallationPath";
            txtInstallationPath.Size = new Size(479, 20);
            txtInstallationPath.TabIndex = 1;
            //
            // pnlActivationActions
            //
            pnlActivationActions.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            pnlActivationActions.Controls.Add(txtActivationKey);
            pnlActivationActions.Controls.Add(cbxActivateProduct);
            pnlActivationActions.Location = new Point(3, 154);
            pnlActivationActions.Name = "pnlActivationActions";
            pnlActivationActions.Size = new Size(504, 61);
            pnlActivationActions.TabIndex = 5;
            pnlActivationActions.Visible = false;
            //
            // txtActivationKey
            //
            txtActivationKey.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtActivationKey.CharacterCasing = CharacterCasing.Upper;
            txtActivationKey.Enabled = false;
            txtActivationKey.Location = new Point(30, 26);
            txtActivationKey.MaxLength = 34;
            txtActivationKey.Name = "txtActivationKey";
            txtActivationKey.Size = new Size(432, 20);
            txtActivationKey.TabIndex = 1;
            txtActivationKey.TextAlign = HorizontalAlignment.Center;
            txtActivationKey.TextChanged += handleTextChanged;
            //
            // cbxActivateProduct
            //
            cbxActivateProduct.AutoSize = true;
            cbxActivateProduct.Location = new Point(14, 3);
            cbxActivateProduct.Name = "cbxActivateProduct";
            cbxActivateProduct.Size = new Size(199, 17);
            cbxActivateProduct.TabIndex = 0;
            cbxActivateProduct.Text = "&Activate product using following key:";
            cbxActivateProduct.UseVisualStyleBackColor = true;
            cbxActivateProduct.CheckedChanged += handleCheckedChanged;
            //
            // cbxRestartOutlook
            //
            cbxRestartOutlook.AutoSize = true;
            cbxRestartOutlook.Location = new Point(17, 230);
            cbxRestartOutlook.Name = "cbxRestartOutlook";
            cbxRestartOutlook.Size = new Size(249, 17);
            cbxRestartOutlook.TabIndex = 3;
            cbxRestartOutlook.Text = "&Start Outlook application after install completion";
            cbxRestartOutlook.UseVisualStyleBackColor = true;
            //
            // InstallPathView
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(cbxRestartOutlook);
            Controls.Add(pnlActivationActions);
            Controls.Add(btnBack);
            Controls.Add(lblDestinationFolder);
            Controls.Add(btnBrowse);
            Controls.Add(txtInstallationPath);
            Name = "InstallPathView";
            Controls.SetChildIndex(btnNext, 0);
            Controls.SetChildIndex(txtInstallationPath, 0);
            Controls.SetChildIndex(btnBrowse, 0);
            Controls.SetChildIndex(lblDestinationFolder, 0);
            Controls.SetChildIndex(btnBack, 0);
            Controls.SetChildIndex(pnlActivationActions, 0);
            Controls.SetChildIndex(cbxRestartOutlook, 0);
            pnlActivationActions.ResumeLayout(false);
            pnlActivationActions.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
