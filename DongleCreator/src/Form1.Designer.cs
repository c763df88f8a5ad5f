namespace DongleCreator
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pApplicationNameLabel = new System.Windows.Forms.Label();
            this.pApplicationNameText = new System.Windows.Forms.TextBox();
            this.pUserNameLabel = new System.Windows.Forms.Label();
            this.pUserNameText = new System.Windows.Forms.TextBox();
            this.pOrganizationLabel = new System.Windows.Forms.Label();
            this.pOrganizationText = new System.Windows.Forms.TextBox();
            this.pEditionLabel = new System.Windows.Forms.Label();
            this.pEditionText = new System.Windows.Forms.TextBox();
            this.pLicenseLimitLabel = new System.Windows.Forms.Label();
            this.pLicenseLimitText = new System.Windows.Forms.TextBox();
            this.pUsbDriveLabel = new System.Windows.Forms.Label();
            this.pUsbDriveCombo = new System.Windows.Forms.ComboBox();
            this.pDeviceIDLabel = new System.Windows.Forms.Label();
            this.pDeviceIDText = new System.Windows.Forms.TextBox();
            this.pCreateKeysButton = new System.Windows.Forms.Button();
            this.pWriteDongleButton = new System.Windows.Forms.Button();
            this.pDriveTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // pApplicationNameLabel
            // 
            this.pApplicationNameLabel.AutoSize = true;
            this.pApplicationNameLabel.Location = new System.Drawing.Point(12, 18);
            this.pApplicationNameLabel.Text = "Application name";
            // 
            // pApplicationNameText
            // 
            this.pApplicationNameText.Location = new System.Drawing.Point(120, 15);
            this.pApplicationNameText.Name = "pApplicationNameText";
            this.pApplicationNameText.Size = new System.Drawing.Size(250, 20);
            // 
            // pUserNameLabel
            // 
            this.pUserNameLabel.AutoSize = true;
            this.pUserNameLabel.Location = new System.Drawing.Point(12, 47);
            this.pUserNameLabel.Text = "User name";
            // 
            // pUserNameText
            // 
            this.pUserNameText.Location = new System.Drawing.Point(120, 44);
            this.pUserNameText.Name = "pUserNameText";
            this.pUserNameText.Size = new System.Drawing.Size(250, 20);
            // 
            // pOrganizationLabel
            // 
            this.pOrganizationLabel.AutoSize = true;
            this.pOrganizationLabel.Location = new System.Drawing.Point(12, 76);
            this.pOrganizationLabel.Text = "Organization";
            // 
            // pOrganizationText
            // 
            this.pOrganizationText.Location = new System.Drawing.Point(120, 73);
            this.pOrganizationText.Name = "pOrganizationText";
            this.pOrganizationText.Size = new System.Drawing.Size(250, 20);
            // 
            // pEditionLabel
            // 
            this.pEditionLabel.AutoSize = true;
            this.pEditionLabel.Location = new System.Drawing.Point(12, 105);
            this.pEditionLabel.Text = "Edition";
            // 
            // pEditionText
            // 
            this.pEditionText.Location = new System.Drawing.Point(120, 102);
            this.pEditionText.Name = "pEditionText";
            this.pEditionText.Size = new System.Drawing.Size(250, 20);
            // 
            // pLicenseLimitLabel
            // 
            this.pLicenseLimitLabel.AutoSize = true;
            this.pLicenseLimitLabel.Location = new System.Drawing.Point(12, 134);
            this.pLicenseLimitLabel.Text = "Licence limit";
            // 
            // pLicenseLimitText
            // 
            this.pLicenseLimitText.Location = new System.Drawing.Point(120, 131);
            this.pLicenseLimitText.Name = "pLicenseLimitText";
            this.pLicenseLimitText.Size = new System.Drawing.Size(250, 20);
            // 
            // pUsbDriveLabel
            // 
            this.pUsbDriveLabel.AutoSize = true;
            this.pUsbDriveLabel.Location = new System.Drawing.Point(12, 163);
            this.pUsbDriveLabel.Text = "USB stick";
            // 
            // pUsbDriveCombo
            // 
            this.pUsbDriveCombo.Location = new System.Drawing.Point(120, 160);
            this.pUsbDriveCombo.Name = "pUsbDriveCombo";
            this.pUsbDriveCombo.Size = new System.Drawing.Size(250, 20);
            this.pUsbDriveCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.pUsbDriveCombo.SelectedIndexChanged += new System.EventHandler(this.pUsbDriveCombo_SelectedIndexChanged);
            // 
            // pDeviceIDLabel
            // 
            this.pDeviceIDLabel.AutoSize = true;
            this.pDeviceIDLabel.Location = new System.Drawing.Point(12, 192);
            this.pDeviceIDLabel.Text = "Device ID";
            // 
            // pDeviceIDText
            // 
            this.pDeviceIDText.Location = new System.Drawing.Point(120, 189);
            this.pDeviceIDText.Name = "pDeviceIDText";
            this.pDeviceIDText.Size = new System.Drawing.Size(250, 20);
            // 
            // pCreateKeysButton
            // 
            this.pCreateKeysButton.Location = new System.Drawing.Point(120, 220);
            this.pCreateKeysButton.Name = "pCreateKeysButton";
            this.pCreateKeysButton.Size = new System.Drawing.Size(120, 25);
            this.pCreateKeysButton.Text = "Create keys";
            this.pCreateKeysButton.Click += new System.EventHandler(this.pCreateKeysButton_Click);
            // 
            // pWriteDongleButton
            // 
            this.pWriteDongleButton.Location = new System.Drawing.Point(250, 220);
            this.pWriteDongleButton.Name = "pWriteDongleButton";
            this.pWriteDongleButton.Size = new System.Drawing.Size(120, 25);
            this.pWriteDongleButton.Text = "Write dongle";
            this.pWriteDongleButton.Click += new System.EventHandler(this.pWriteDongleButton_Click);
            // 
            // pDriveTimer
            // 
            this.pDriveTimer.Enabled = true;
            this.pDriveTimer.Interval = 1000;
            this.pDriveTimer.Tick += new System.EventHandler(this.pDriveTimer_Tick);
            // 
            // Form1
            // 
            this.ClientSize = new System.Drawing.Size(384, 260);
            this.Controls.Add(this.pApplicationNameText);
            this.Controls.Add(this.pUserNameText);
            this.Controls.Add(this.pOrganizationText);
            this.Controls.Add(this.pEditionText);
            this.Controls.Add(this.pLicenseLimitText);
            this.Controls.Add(this.pUsbDriveCombo);
            this.Controls.Add(this.pDeviceIDText);
            this.Controls.Add(this.pApplicationNameLabel);
            this.Controls.Add(this.pUserNameLabel);
            this.Controls.Add(this.pOrganizationLabel);
            this.Controls.Add(this.pEditionLabel);
            this.Controls.Add(this.pLicenseLimitLabel);
            this.Controls.Add(this.pUsbDriveLabel);
            this.Controls.Add(this.pDeviceIDLabel);
            this.Controls.Add(this.pCreateKeysButton);
            this.Controls.Add(this.pWriteDongleButton);
            this.Name = "Form1";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label pApplicationNameLabel;
        private System.Windows.Forms.TextBox pApplicationNameText;
        private System.Windows.Forms.Label pUserNameLabel;
        private System.Windows.Forms.TextBox pUserNameText;
        private System.Windows.Forms.Label pOrganizationLabel;
        private System.Windows.Forms.TextBox pOrganizationText;
        private System.Windows.Forms.Label pEditionLabel;
        private System.Windows.Forms.TextBox pEditionText;
        private System.Windows.Forms.Label pLicenseLimitLabel;
        private System.Windows.Forms.TextBox pLicenseLimitText;
        private System.Windows.Forms.Label pUsbDriveLabel;
        private System.Windows.Forms.ComboBox pUsbDriveCombo;
        private System.Windows.Forms.Label pDeviceIDLabel;
        private System.Windows.Forms.TextBox pDeviceIDText;
        private System.Windows.Forms.Button pCreateKeysButton;
        private System.Windows.Forms.Button pWriteDongleButton;
        private System.Windows.Forms.Timer pDriveTimer;
    }
}
