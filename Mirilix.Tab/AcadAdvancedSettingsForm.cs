/*
 * Edits three line-merge settings of a conversion settings object. LoadSettings fills the controls
 * when the form is built. The OK click writes the values back before the OK button's DialogResult
 * closes the form. The alpha travels as text formatted with PushbuttonPub.NFI in both directions.
 */
namespace Mirilix.Tab
{
	using System;
	using System.Windows.Forms;
	using Mirilix.SDK;

	/// <summary>
	/// Line-merge dialog of the AutoCAD tab. OK writes on/off, blend mode and alpha into the
	/// settings it was given; Cancel leaves them.
	/// </summary>
	public class AcadAdvancedSettingsForm : System.Windows.Forms.Form
	{
		private const string CLASS_NAME = "Tab.AcadAdvancedSettingsForm.";

		private System.Windows.Forms.CheckBox checkBoxLineMerge;
		private System.Windows.Forms.Label labelBlendMode;
		private System.Windows.Forms.ComboBox comboBoxBlendMode;
		private System.Windows.Forms.Label labelAlpha;
		private System.Windows.Forms.NumericUpDown numericUpDownAlpha;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		private System.ComponentModel.Container components = null;

		private AConversionSettings m_oSettings;

		public AcadAdvancedSettingsForm(AConversionSettings pSettings)
		{
			InitializeComponent();
			m_oSettings = pSettings;
			LoadSettings();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if (components != null) 
					components.Dispose();
			base.Dispose( disposing );
		}

		private void LoadSettings()
		{
			try
			{
				PushbuttonPub.log.Begin(CLASS_NAME + "LoadSettings()");

				checkBoxLineMerge.Checked = m_oSettings.GetBool(AcadConversionSettingsTab.LINE_MERGE);
				comboBoxBlendMode.Text = m_oSettings.GetString(AcadConversionSettingsTab.LINE_MERGE_BLENDMODE);
				// Any failure is logged and stops loading, so the controls not yet reached keep
				// their designer defaults; an alpha outside 0 to 1 throws from NumericUpDown and
				// lands there too.
				numericUpDownAlpha.Value = (decimal)double.Parse(m_oSettings.GetString(AcadConversionSettingsTab.LINE_MERGE_ALPHA), PushbuttonPub.NFI);
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err(CLASS_NAME + "LoadSettings()", null, ex);
			}
			finally
			{
				PushbuttonPub.log.End(null);
			}
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			m_oSettings.SetString(AcadConversionSettingsTab.LINE_MERGE, checkBoxLineMerge.Checked);
			m_oSettings.SetString(AcadConversionSettingsTab.LINE_MERGE_BLENDMODE, comboBoxBlendMode.Text);
			m_oSettings.SetString(AcadConversionSettingsTab.LINE_MERGE_ALPHA, ((double)numericUpDownAlpha.Value).ToString(PushbuttonPub.NFI));
		}

		/// <summary>
		/// Alpha ranges from 0 to 1 in steps of 0.05 (the decimal with scale 2) and starts at 1;
		/// the blend list is a drop-down list, so only its entries can be chosen.
		/// </summary>
		private void InitializeComponent()
		{
			this.checkBoxLineMerge = new System.Windows.Forms.CheckBox();
			this.labelBlendMode = new System.Windows.Forms.Label();
			this.comboBoxBlendMode = new System.Windows.Forms.ComboBox();
			this.labelAlpha = new System.Windows.Forms.Label();
			this.numericUpDownAlpha = new System.Windows.Forms.NumericUpDown();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAlpha)).BeginInit();
			this.SuspendLayout();
			// 
			// checkBoxLineMerge
			// 
			this.checkBoxLineMerge.Location = new System.Drawing.Point(16, 16);
			this.checkBoxLineMerge.Name = "checkBoxLineMerge";
			this.checkBoxLineMerge.Size = new System.Drawing.Size(280, 24);
			this.checkBoxLineMerge.TabIndex = 0;
			this.checkBoxLineMerge.Text = "Line Merge";
			// 
			// labelBlendMode
			// 
			this.labelBlendMode.Location = new System.Drawing.Point(16, 56);
			this.labelBlendMode.Name = "labelBlendMode";
			this.labelBlendMode.Size = new System.Drawing.Size(96, 23);
			this.labelBlendMode.TabIndex = 1;
			this.labelBlendMode.Text = "Blend Mode";
			// 
			// comboBoxBlendMode
			// 
			this.comboBoxBlendMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxBlendMode.Items.AddRange(new object[] {
																	"Normal",
																	"Multiply",
																	"Screen",
																	"Overlay",
																	"Darken",
																	"Lighten",
																	"ColorDodge",
																	"ColorBurn",
																	"HardLight",
																	"SoftLight",
																	"Difference",
																	"Exclusion"});
			this.comboBoxBlendMode.Location = new System.Drawing.Point(120, 52);
			this.comboBoxBlendMode.Name = "comboBoxBlendMode";
			this.comboBoxBlendMode.Size = new System.Drawing.Size(176, 25);
			this.comboBoxBlendMode.TabIndex = 2;
			// 
			// labelAlpha
			// 
			this.labelAlpha.Location = new System.Drawing.Point(16, 92);
			this.labelAlpha.Name = "labelAlpha";
			this.labelAlpha.Size = new System.Drawing.Size(96, 23);
			this.labelAlpha.TabIndex = 3;
			this.labelAlpha.Text = "Alpha";
			// 
			// numericUpDownAlpha
			// 
			this.numericUpDownAlpha.DecimalPlaces = 2;
			this.numericUpDownAlpha.Increment = new decimal(new int[] {5, 0, 0, 131072});
			this.numericUpDownAlpha.Location = new System.Drawing.Point(120, 88);
			this.numericUpDownAlpha.Maximum = new decimal(new int[] {1, 0, 0, 0});
			this.numericUpDownAlpha.Name = "numericUpDownAlpha";
			this.numericUpDownAlpha.Size = new System.Drawing.Size(80, 23);
			this.numericUpDownAlpha.TabIndex = 4;
			this.numericUpDownAlpha.Value = new decimal(new int[] {1, 0, 0, 0});
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(120, 132);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(82, 28);
			this.buttonOK.TabIndex = 5;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(214, 132);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(82, 28);
			this.buttonCancel.TabIndex = 6;
			this.buttonCancel.Text = "Cancel";
			// 
			// AcadAdvancedSettingsForm
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(312, 172);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.numericUpDownAlpha);
			this.Controls.Add(this.labelAlpha);
			this.Controls.Add(this.comboBoxBlendMode);
			this.Controls.Add(this.labelBlendMode);
			this.Controls.Add(this.checkBoxLineMerge);
			this.Font = new System.Drawing.Font("Arial", 9F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AcadAdvancedSettingsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Line Merge";
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAlpha)).EndInit();
			this.ResumeLayout(false);

		}
	}
}
