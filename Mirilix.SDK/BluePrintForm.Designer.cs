namespace Mirilix.SDK
{
    partial class BluePrintForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BluePrintForm));
			this.groupBoxLogin = new System.Windows.Forms.GroupBox();
			this.labelUserNameHint = new System.Windows.Forms.Label();
			this.checkBoxReviewResults = new System.Windows.Forms.CheckBox();
			this.checkBoxRemSettings = new System.Windows.Forms.CheckBox();
			this.textBoxUserName = new System.Windows.Forms.TextBox();
			this.labelUserName = new System.Windows.Forms.Label();
			this.linkLabelLearnMore = new System.Windows.Forms.LinkLabel();
			this.linkLabelSupport = new System.Windows.Forms.LinkLabel();
			this.linkLabelCreateNew = new System.Windows.Forms.LinkLabel();
			this.groupBoxProject = new System.Windows.Forms.GroupBox();
			this.linkLabelClear = new System.Windows.Forms.LinkLabel();
			this.textBoxFirm = new System.Windows.Forms.TextBox();
			this.textBoxNumber = new System.Windows.Forms.TextBox();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.labelFirm = new System.Windows.Forms.Label();
			this.labelNumber = new System.Windows.Forms.Label();
			this.labelName = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.groupBoxDescription = new System.Windows.Forms.GroupBox();
			this.labelTitle2 = new System.Windows.Forms.Label();
			this.labelTitle1 = new System.Windows.Forms.Label();
			this.panelGraphic = new System.Windows.Forms.Panel();
			this.labelGraphic = new System.Windows.Forms.Label();
			this.pictureBoxGraphic = new System.Windows.Forms.PictureBox();
			this.panelIcons = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.buttonBlueprint = new System.Windows.Forms.Button();
			this.groupBoxLogin.SuspendLayout();
			this.groupBoxProject.SuspendLayout();
			this.groupBoxDescription.SuspendLayout();
			this.panelGraphic.SuspendLayout();
			this.panelIcons.SuspendLayout();
			this.SuspendLayout();
			this.groupBoxLogin.Controls.Add(this.labelUserNameHint);
			this.groupBoxLogin.Controls.Add(this.checkBoxReviewResults);
			this.groupBoxLogin.Controls.Add(this.checkBoxRemSettings);
			this.groupBoxLogin.Controls.Add(this.textBoxUserName);
			this.groupBoxLogin.Controls.Add(this.labelUserName);
			this.groupBoxLogin.Location = new System.Drawing.Point(144, 168);
			this.groupBoxLogin.Name = "groupBoxLogin";
			this.groupBoxLogin.Size = new System.Drawing.Size(592, 96);
			this.groupBoxLogin.TabIndex = 0;
			this.groupBoxLogin.TabStop = false;
			this.groupBoxLogin.Text = "Login";
			this.labelUserNameHint.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelUserNameHint.Location = new System.Drawing.Point(104, 64);
			this.labelUserNameHint.Name = "labelUserNameHint";
			this.labelUserNameHint.Size = new System.Drawing.Size(160, 23);
			this.labelUserNameHint.TabIndex = 7;
			this.labelUserNameHint.Text = "(leave blank if unknown)";
			this.checkBoxReviewResults.Location = new System.Drawing.Point(400, 64);
			this.checkBoxReviewResults.Name = "checkBoxReviewResults";
			this.checkBoxReviewResults.Size = new System.Drawing.Size(152, 24);
			this.checkBoxReviewResults.TabIndex = 6;
			this.checkBoxReviewResults.Text = "Preview Prints";
			this.checkBoxRemSettings.Location = new System.Drawing.Point(400, 32);
			this.checkBoxRemSettings.Name = "checkBoxRemSettings";
			this.checkBoxRemSettings.TabIndex = 5;
			this.checkBoxRemSettings.Text = "Save Info.";
			this.textBoxUserName.Location = new System.Drawing.Point(104, 32);
			this.textBoxUserName.Name = "textBoxUserName";
			this.textBoxUserName.Size = new System.Drawing.Size(264, 25);
			this.textBoxUserName.TabIndex = 1;
			this.textBoxUserName.Text = "";
			this.labelUserName.Location = new System.Drawing.Point(16, 36);
			this.labelUserName.Name = "labelUserName";
			this.labelUserName.Size = new System.Drawing.Size(88, 23);
			this.labelUserName.TabIndex = 0;
			this.labelUserName.Text = "Login Email";
			this.linkLabelLearnMore.Location = new System.Drawing.Point(472, 120);
			this.linkLabelLearnMore.Name = "linkLabelLearnMore";
			this.linkLabelLearnMore.Size = new System.Drawing.Size(104, 23);
			this.linkLabelLearnMore.TabIndex = 4;
			this.linkLabelLearnMore.TabStop = true;
			this.linkLabelLearnMore.Text = "Learn More";
			this.linkLabelLearnMore.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelLearnMore_LinkClicked);
			this.linkLabelSupport.Location = new System.Drawing.Point(256, 120);
			this.linkLabelSupport.Name = "linkLabelSupport";
			this.linkLabelSupport.Size = new System.Drawing.Size(136, 23);
			this.linkLabelSupport.TabIndex = 3;
			this.linkLabelSupport.TabStop = true;
			this.linkLabelSupport.Text = "Support Contact";
			this.linkLabelSupport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelSupport_LinkClicked);
			this.linkLabelCreateNew.Location = new System.Drawing.Point(24, 120);
			this.linkLabelCreateNew.Name = "linkLabelCreateNew";
			this.linkLabelCreateNew.Size = new System.Drawing.Size(160, 23);
			this.linkLabelCreateNew.TabIndex = 2;
			this.linkLabelCreateNew.TabStop = true;
			this.linkLabelCreateNew.Text = "Create New Account";
			this.linkLabelCreateNew.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelCreateNew_LinkClicked);
			this.groupBoxProject.Controls.Add(this.linkLabelClear);
			this.groupBoxProject.Controls.Add(this.textBoxFirm);
			this.groupBoxProject.Controls.Add(this.textBoxNumber);
			this.groupBoxProject.Controls.Add(this.textBoxName);
			this.groupBoxProject.Controls.Add(this.labelFirm);
			this.groupBoxProject.Controls.Add(this.labelNumber);
			this.groupBoxProject.Controls.Add(this.labelName);
			this.groupBoxProject.Location = new System.Drawing.Point(144, 272);
			this.groupBoxProject.Name = "groupBoxProject";
			this.groupBoxProject.Size = new System.Drawing.Size(592, 136);
			this.groupBoxProject.TabIndex = 1;
			this.groupBoxProject.TabStop = false;
			this.groupBoxProject.Text = "Project Data (optional)";
			this.linkLabelClear.Location = new System.Drawing.Point(528, 88);
			this.linkLabelClear.Name = "linkLabelClear";
			this.linkLabelClear.Size = new System.Drawing.Size(48, 23);
			this.linkLabelClear.TabIndex = 10;
			this.linkLabelClear.TabStop = true;
			this.linkLabelClear.Text = "Clear";
			this.linkLabelClear.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelClear_LinkClicked);
			this.textBoxFirm.Location = new System.Drawing.Point(128, 80);
			this.textBoxFirm.Name = "textBoxFirm";
			this.textBoxFirm.Size = new System.Drawing.Size(240, 25);
			this.textBoxFirm.TabIndex = 8;
			this.textBoxFirm.Text = "";
			this.textBoxNumber.Location = new System.Drawing.Point(456, 40);
			this.textBoxNumber.Name = "textBoxNumber";
			this.textBoxNumber.Size = new System.Drawing.Size(112, 25);
			this.textBoxNumber.TabIndex = 6;
			this.textBoxNumber.Text = "";
			this.textBoxName.Location = new System.Drawing.Point(128, 40);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(240, 25);
			this.textBoxName.TabIndex = 5;
			this.textBoxName.Text = "";
			this.labelFirm.Location = new System.Drawing.Point(16, 84);
			this.labelFirm.Name = "labelFirm";
			this.labelFirm.Size = new System.Drawing.Size(104, 23);
			this.labelFirm.TabIndex = 3;
			this.labelFirm.Text = "Customer";
			this.labelFirm.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.labelNumber.Location = new System.Drawing.Point(384, 44);
			this.labelNumber.Name = "labelNumber";
			this.labelNumber.Size = new System.Drawing.Size(64, 23);
			this.labelNumber.TabIndex = 1;
			this.labelNumber.Text = "Number";
			this.labelNumber.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.labelName.Location = new System.Drawing.Point(16, 44);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(104, 23);
			this.labelName.TabIndex = 0;
			this.labelName.Text = "Project Name";
			this.labelName.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(456, 532);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(82, 28);
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "Start";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(556, 532);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(82, 28);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			this.buttonHelp.Location = new System.Drawing.Point(656, 532);
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Size = new System.Drawing.Size(82, 28);
			this.buttonHelp.TabIndex = 4;
			this.buttonHelp.Text = "Help";
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			this.groupBoxDescription.Controls.Add(this.labelTitle2);
			this.groupBoxDescription.Controls.Add(this.labelTitle1);
			this.groupBoxDescription.Controls.Add(this.linkLabelCreateNew);
			this.groupBoxDescription.Controls.Add(this.linkLabelSupport);
			this.groupBoxDescription.Controls.Add(this.linkLabelLearnMore);
			this.groupBoxDescription.Location = new System.Drawing.Point(144, 8);
			this.groupBoxDescription.Name = "groupBoxDescription";
			this.groupBoxDescription.Size = new System.Drawing.Size(592, 152);
			this.groupBoxDescription.TabIndex = 6;
			this.groupBoxDescription.TabStop = false;
			this.groupBoxDescription.Text = "Service Description";
			this.labelTitle2.Location = new System.Drawing.Point(24, 72);
			this.labelTitle2.Name = "labelTitle2";
			this.labelTitle2.Size = new System.Drawing.Size(560, 48);
			this.labelTitle2.TabIndex = 6;
			this.labelTitle2.Text = "Through Mirilix blue-print™, you can submit your drawings and order black and wh" +
				"ite or color prints online and have them delivered anywhere in the US.";
			this.labelTitle1.Location = new System.Drawing.Point(24, 28);
			this.labelTitle1.Name = "labelTitle1";
			this.labelTitle1.Size = new System.Drawing.Size(560, 40);
			this.labelTitle1.TabIndex = 5;
			this.labelTitle1.Text = "Mirilix and US Reprographics Network bring you a simple, fast and cost-effective" +
				" way to print your drawings.";
			this.panelGraphic.BackColor = System.Drawing.Color.White;
			this.panelGraphic.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelGraphic.Controls.Add(this.labelGraphic);
			this.panelGraphic.Controls.Add(this.pictureBoxGraphic);
			this.panelGraphic.Cursor = System.Windows.Forms.Cursors.Hand;
			this.panelGraphic.Location = new System.Drawing.Point(12, 420);
			this.panelGraphic.Name = "panelGraphic";
			this.panelGraphic.Size = new System.Drawing.Size(724, 96);
			this.panelGraphic.TabIndex = 7;
			this.labelGraphic.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.labelGraphic.Location = new System.Drawing.Point(352, 40);
			this.labelGraphic.Name = "labelGraphic";
			this.labelGraphic.Size = new System.Drawing.Size(360, 24);
			this.labelGraphic.TabIndex = 1;
			this.labelGraphic.Text = "Copyright 2002-2004 Mirilix Software, Inc.";
			this.pictureBoxGraphic.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBoxGraphic.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxGraphic.Image")));
			this.pictureBoxGraphic.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.pictureBoxGraphic.Location = new System.Drawing.Point(24, 20);
			this.pictureBoxGraphic.Name = "pictureBoxGraphic";
			this.pictureBoxGraphic.Size = new System.Drawing.Size(200, 50);
			this.pictureBoxGraphic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBoxGraphic.TabIndex = 0;
			this.pictureBoxGraphic.TabStop = false;
			this.panelIcons.BackColor = System.Drawing.SystemColors.GrayText;
			this.panelIcons.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelIcons.Controls.Add(this.panel1);
			this.panelIcons.Controls.Add(this.buttonBlueprint);
			this.panelIcons.Location = new System.Drawing.Point(12, 16);
			this.panelIcons.Name = "panelIcons";
			this.panelIcons.Size = new System.Drawing.Size(125, 392);
			this.panelIcons.TabIndex = 8;
			this.panel1.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.panel1.Location = new System.Drawing.Point(1, 60);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(118, 324);
			this.panel1.TabIndex = 1;
			this.buttonBlueprint.BackColor = System.Drawing.Color.White;
			this.buttonBlueprint.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.buttonBlueprint.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.buttonBlueprint.Image = ((System.Drawing.Image)(resources.GetObject("buttonBlueprint.Image")));
			this.buttonBlueprint.Location = new System.Drawing.Point(0, 2);
			this.buttonBlueprint.Name = "buttonBlueprint";
			this.buttonBlueprint.Size = new System.Drawing.Size(120, 56);
			this.buttonBlueprint.TabIndex = 0;
			this.buttonBlueprint.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.AutoScaleBaseSize = new System.Drawing.Size(7, 18);
			this.ClientSize = new System.Drawing.Size(748, 574);
			this.Controls.Add(this.panelIcons);
			this.Controls.Add(this.panelGraphic);
			this.Controls.Add(this.groupBoxDescription);
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.groupBoxLogin);
			this.Controls.Add(this.groupBoxProject);
			this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BluePrintForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Mirilix Blue-Print";
			this.groupBoxLogin.ResumeLayout(false);
			this.groupBoxProject.ResumeLayout(false);
			this.groupBoxDescription.ResumeLayout(false);
			this.panelGraphic.ResumeLayout(false);
			this.panelIcons.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
