/*
 * A modal batch-options dialog that shows and stores per-user settings in two places. Batch
 * settings live in the DataHash m_oData: LoadSettings fills it from a Batch registry key under the
 * current user, falling back to the DEFAULT_ constants, and SaveSettings writes it back when OK is
 * clicked. Line merge and the hyperlink-transfer flags live instead in the plugin's
 * GlobalConversionSettings, which OK commits with Update. The Load handler copies both stores into
 * the controls, and the OK handler copies them back. The Data property and the two GetDefault
 * methods let callers read settings without showing the form.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.Win32;

namespace Mirilix.SDK.Batch
{
	/// <summary>
	/// Options dialog for batch processing.
	/// </summary>
	internal class BatchOptionsForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.RadioButton radioButtonDraft;
		private System.Windows.Forms.RadioButton radioButtonPrint;
		private System.Windows.Forms.GroupBox groupBoxGeneral;
		private System.Windows.Forms.CheckBox checkBoxDeleteTemporaryPostscriptFiles;
		private System.Windows.Forms.CheckBox checkBoxViewResultsInPDFReader;
		private System.Windows.Forms.CheckBox checkBoxSilentProcessing;
		private System.Windows.Forms.Label labelDefaultLayout;
		private System.Windows.Forms.Label labelDefaultSpageSetup;
		private System.Windows.Forms.ComboBox comboBoxDefaultLayout;
		private System.Windows.Forms.ComboBox comboBoxDefaultPageSetup;
		private System.Windows.Forms.GroupBox groupBoxPrintQuality;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Button buttonCanel;
		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.CheckBox checkBoxShowStartup;
		private System.Windows.Forms.GroupBox groupBoxAddDrawingDefaults;

		private System.Windows.Forms.GroupBox groupBoxTransferPaperSpaceHyperlinks;
		private System.Windows.Forms.CheckBox checkBoxDrawingEntities;
		private System.Windows.Forms.CheckBox checkBoxBlocksAndXRefs;
		private System.Windows.Forms.CheckBox checkBoxViewports;
		private System.Windows.Forms.CheckBox checkBoxText;
		private System.Windows.Forms.CheckBox checkBoxTransferBlockAttributeData;
		#region Constants
		/// <summary>
		/// Prefixed to the method name in every error logged from this class.
		/// </summary>
		private const string CLASS_NAME			= "Batch.BatchOptions.";			// Class Name for Error Handling		
		
		/// <summary>
		/// Default Settings Constants
		/// </summary>
		private const string DEFAULT_DELETE_PS		= "1";
		/// <summary>
		/// These strings are what LoadSetting stores in m_oData when the registry has no value, so
		/// a fresh user gets them on the first load. For example, layout "0" makes Load select the
		/// first layout item, "*Current Tab*".
		/// </summary>
		private const string DEFAULT_VIEW_IN_READER	= "0";
		private const string DEFAULT_SILENT_PLOT	= "1";
		private const string DEFAULT_SHOW_ON_STARTUP	= "1";
		private const string DEFAULT_LINE_QUALITY	= "0";
		private const string DEFAULT_JOB_OPTIONS	= "Graphics [600 dpi]";
		private const string DEFAULT_DEFAULT_LAYOUT	= "0";
		private const string DEFAULT_DEFAULT_PAGESETUP	= "0";

		/// <summary>
		/// Keys for both the registry value names and the m_oData entries; the LINE_MERGE and
		/// JOB_OPT_FILE_LIST keys are read only from GlobalConversionSettings.
		/// </summary>
		public	const string OPEN_IN_VIEWER		= "OpenInViewer";
		public	const string DELETE_PS			= "DeletePs";
		public	const string SILENT_PLOT		= "SilentPlot";
		public	const string SHOW_ON_STARTUP	= "ShowOnStartup";
		public	const string LINE_MERGE			= "LineMergeOn";
		public	const string LINE_MERGE_BLENDMODE	= "LineMergeBlendMode";
		public	const string LINE_MERGE_ALPHA	= "LineMergeAlpha";
		public	const string LINE_QUALITY		= "LineQuality";
		public	const string JOB_OPT_FILE		= "JobOptionsFile";
		public	const string JOB_OPT_FILE_LIST	= "JobOptionsFileList";
		public	const string DEFAULT_LAYOUT		= "DefaultLayout";
		public	const string DEFAULT_PAGESETUP	= "DefaultPageSetup";

		/// <summary>
		/// Keys for the hyperlink-transfer flags, which are kept only in GlobalConversionSettings
		/// as "1" or "0".
		/// </summary>
		private const string TRANS_TEXT_HLINKS	= "TransferTextHlinks";
		private const string TRANS_DRAW_HLINKS	= "TransferDrawingHlinks";
		private const string TRANS_BLOCK_HLINKS	= "TransferBlockHlinks";
		private const string TRANS_VPORT_HLINKS	= "TransferVPortHlinks";
		private const string TRANS_ATTRIBUTES	= "TransferAttributes";
		#endregion

		/// <summary>
		/// Set true while Load fills the hyperlink check boxes, so the attribute box's
		/// CheckedChanged handler does not prompt for a value the user did not change.
		/// </summary>
		private bool m_bLoadingSettings;
		private System.Windows.Forms.Label labelImageQty;
		private System.Windows.Forms.ComboBox comboBoxRasterImageQuality;
		private System.Windows.Forms.Label labelLineVector;
		private System.Windows.Forms.CheckBox checkBoxLineMerge;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Shared by LoadSettings and SaveSettings, each of which opens and closes it; LoadSetting
		/// and SaveSetting need it open.
		/// </summary>
		private RegistryKey m_oRegKey = null;
		private	DataHash	m_oData = null;
		/// <summary>
		/// Stays true until LoadSettings first runs; the Data property checks it to load lazily.
		/// </summary>
		private	bool		m_notLoaded = true;
		private APlugin m_oPlugin = null;
		/// <summary>
		/// BatchOptions Construtor
		/// </summary>
		public BatchOptionsForm(APlugin pPlugin)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// No registry read happens here; the first Load event or Data access fills m_oData.
			m_oData = new DataHash();
			m_notLoaded = true;
			m_oPlugin = pPlugin;
			m_bLoadingSettings = false;
		}

		/// <summary>
		/// Clean-up Overload
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBoxPrintQuality = new System.Windows.Forms.GroupBox();
			this.labelLineVector = new System.Windows.Forms.Label();
			this.comboBoxRasterImageQuality = new System.Windows.Forms.ComboBox();
			this.labelImageQty = new System.Windows.Forms.Label();
			this.radioButtonDraft = new System.Windows.Forms.RadioButton();
			this.radioButtonPrint = new System.Windows.Forms.RadioButton();
			this.groupBoxGeneral = new System.Windows.Forms.GroupBox();
			this.checkBoxLineMerge = new System.Windows.Forms.CheckBox();
			this.checkBoxShowStartup = new System.Windows.Forms.CheckBox();
			this.checkBoxSilentProcessing = new System.Windows.Forms.CheckBox();
			this.checkBoxDeleteTemporaryPostscriptFiles = new System.Windows.Forms.CheckBox();
			this.checkBoxViewResultsInPDFReader = new System.Windows.Forms.CheckBox();
			this.groupBoxAddDrawingDefaults = new System.Windows.Forms.GroupBox();
			this.comboBoxDefaultLayout = new System.Windows.Forms.ComboBox();
			this.comboBoxDefaultPageSetup = new System.Windows.Forms.ComboBox();
			this.labelDefaultLayout = new System.Windows.Forms.Label();
			this.labelDefaultSpageSetup = new System.Windows.Forms.Label();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCanel = new System.Windows.Forms.Button();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.groupBoxTransferPaperSpaceHyperlinks = new System.Windows.Forms.GroupBox();
			this.checkBoxTransferBlockAttributeData = new System.Windows.Forms.CheckBox();
			this.checkBoxDrawingEntities = new System.Windows.Forms.CheckBox();
			this.checkBoxBlocksAndXRefs = new System.Windows.Forms.CheckBox();
			this.checkBoxViewports = new System.Windows.Forms.CheckBox();
			this.checkBoxText = new System.Windows.Forms.CheckBox();
			this.groupBoxPrintQuality.SuspendLayout();
			this.groupBoxGeneral.SuspendLayout();
			this.groupBoxAddDrawingDefaults.SuspendLayout();
			this.groupBoxTransferPaperSpaceHyperlinks.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxPrintQuality
			// 
			this.groupBoxPrintQuality.Controls.Add(this.labelLineVector);
			this.groupBoxPrintQuality.Controls.Add(this.comboBoxRasterImageQuality);
			this.groupBoxPrintQuality.Controls.Add(this.labelImageQty);
			this.groupBoxPrintQuality.Controls.Add(this.radioButtonDraft);
			this.groupBoxPrintQuality.Controls.Add(this.radioButtonPrint);
			this.groupBoxPrintQuality.Location = new System.Drawing.Point(368, 216);
			this.groupBoxPrintQuality.Name = "groupBoxPrintQuality";
			this.groupBoxPrintQuality.Size = new System.Drawing.Size(280, 152);
			this.groupBoxPrintQuality.TabIndex = 7;
			this.groupBoxPrintQuality.TabStop = false;
			this.groupBoxPrintQuality.Text = "Print Quality";
			// 
			// labelLineVector
			// 
			this.labelLineVector.Location = new System.Drawing.Point(16, 30);
			this.labelLineVector.Name = "labelLineVector";
			this.labelLineVector.Size = new System.Drawing.Size(96, 23);
			this.labelLineVector.TabIndex = 5;
			this.labelLineVector.Text = "Line Vector";
			this.labelLineVector.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// comboBoxRasterImageQuality
			// 
			this.comboBoxRasterImageQuality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxRasterImageQuality.ItemHeight = 17;
			this.comboBoxRasterImageQuality.Location = new System.Drawing.Point(40, 112);
			this.comboBoxRasterImageQuality.Name = "comboBoxRasterImageQuality";
			this.comboBoxRasterImageQuality.Size = new System.Drawing.Size(224, 25);
			this.comboBoxRasterImageQuality.TabIndex = 4;
			// 
			// labelImageQty
			// 
			this.labelImageQty.Location = new System.Drawing.Point(16, 88);
			this.labelImageQty.Name = "labelImageQty";
			this.labelImageQty.Size = new System.Drawing.Size(112, 23);
			this.labelImageQty.TabIndex = 2;
			this.labelImageQty.Text = "Raster Image";
			this.labelImageQty.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// radioButtonDraft
			// 
			this.radioButtonDraft.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.radioButtonDraft.Location = new System.Drawing.Point(120, 56);
			this.radioButtonDraft.Name = "radioButtonDraft";
			this.radioButtonDraft.TabIndex = 1;
			this.radioButtonDraft.Text = "Draft";
			// 
			// radioButtonPrint
			// 
			this.radioButtonPrint.Checked = true;
			this.radioButtonPrint.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.radioButtonPrint.Location = new System.Drawing.Point(120, 30);
			this.radioButtonPrint.Name = "radioButtonPrint";
			this.radioButtonPrint.TabIndex = 0;
			this.radioButtonPrint.TabStop = true;
			this.radioButtonPrint.Text = "Print";
			// 
			// groupBoxGeneral
			// 
			this.groupBoxGeneral.Controls.Add(this.checkBoxLineMerge);
			this.groupBoxGeneral.Controls.Add(this.checkBoxShowStartup);
			this.groupBoxGeneral.Controls.Add(this.checkBoxSilentProcessing);
			this.groupBoxGeneral.Controls.Add(this.checkBoxDeleteTemporaryPostscriptFiles);
			this.groupBoxGeneral.Controls.Add(this.checkBoxViewResultsInPDFReader);
			this.groupBoxGeneral.Location = new System.Drawing.Point(16, 16);
			this.groupBoxGeneral.Name = "groupBoxGeneral";
			this.groupBoxGeneral.Size = new System.Drawing.Size(336, 184);
			this.groupBoxGeneral.TabIndex = 6;
			this.groupBoxGeneral.TabStop = false;
			this.groupBoxGeneral.Text = "General";
			// 
			// checkBoxLineMerge
			// 
			this.checkBoxLineMerge.Location = new System.Drawing.Point(24, 156);
			this.checkBoxLineMerge.Name = "checkBoxLineMerge";
			this.checkBoxLineMerge.Size = new System.Drawing.Size(232, 24);
			this.checkBoxLineMerge.TabIndex = 7;
			this.checkBoxLineMerge.Text = "Line Merge";
			// 
			// checkBoxShowStartup
			// 
			this.checkBoxShowStartup.Location = new System.Drawing.Point(24, 128);
			this.checkBoxShowStartup.Name = "checkBoxShowStartup";
			this.checkBoxShowStartup.Size = new System.Drawing.Size(232, 24);
			this.checkBoxShowStartup.TabIndex = 4;
			this.checkBoxShowStartup.Text = "Show Startup Dialog";
			// 
			// checkBoxSilentProcessing
			// 
			this.checkBoxSilentProcessing.Location = new System.Drawing.Point(24, 96);
			this.checkBoxSilentProcessing.Name = "checkBoxSilentProcessing";
			this.checkBoxSilentProcessing.Size = new System.Drawing.Size(232, 24);
			this.checkBoxSilentProcessing.TabIndex = 3;
			this.checkBoxSilentProcessing.Text = "Silent Processing";
			// 
			// checkBoxDeleteTemporaryPostscriptFiles
			// 
			this.checkBoxDeleteTemporaryPostscriptFiles.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.checkBoxDeleteTemporaryPostscriptFiles.Location = new System.Drawing.Point(24, 64);
			this.checkBoxDeleteTemporaryPostscriptFiles.Name = "checkBoxDeleteTemporaryPostscriptFiles";
			this.checkBoxDeleteTemporaryPostscriptFiles.Size = new System.Drawing.Size(232, 24);
			this.checkBoxDeleteTemporaryPostscriptFiles.TabIndex = 2;
			this.checkBoxDeleteTemporaryPostscriptFiles.Text = "Delete Temporary Postscript Files";
			// 
			// checkBoxViewResultsInPDFReader
			// 
			this.checkBoxViewResultsInPDFReader.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.checkBoxViewResultsInPDFReader.Location = new System.Drawing.Point(24, 32);
			this.checkBoxViewResultsInPDFReader.Name = "checkBoxViewResultsInPDFReader";
			this.checkBoxViewResultsInPDFReader.Size = new System.Drawing.Size(232, 24);
			this.checkBoxViewResultsInPDFReader.TabIndex = 1;
			this.checkBoxViewResultsInPDFReader.Text = "View Results in PDF Reader";
			// 
			// groupBoxAddDrawingDefaults
			// 
			this.groupBoxAddDrawingDefaults.Controls.Add(this.comboBoxDefaultLayout);
			this.groupBoxAddDrawingDefaults.Controls.Add(this.comboBoxDefaultPageSetup);
			this.groupBoxAddDrawingDefaults.Controls.Add(this.labelDefaultLayout);
			this.groupBoxAddDrawingDefaults.Controls.Add(this.labelDefaultSpageSetup);
			this.groupBoxAddDrawingDefaults.Location = new System.Drawing.Point(368, 16);
			this.groupBoxAddDrawingDefaults.Name = "groupBoxAddDrawingDefaults";
			this.groupBoxAddDrawingDefaults.Size = new System.Drawing.Size(280, 184);
			this.groupBoxAddDrawingDefaults.TabIndex = 9;
			this.groupBoxAddDrawingDefaults.TabStop = false;
			this.groupBoxAddDrawingDefaults.Text = "Add Drawing Defaults";
			// 
			// comboBoxDefaultLayout
			// 
			this.comboBoxDefaultLayout.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDefaultLayout.Items.AddRange(new object[] {
																	   "*Current Tab*",
																	   "Model",
																	   "*Last Active Layout*",
																	   "All Layouts"});
			this.comboBoxDefaultLayout.Location = new System.Drawing.Point(104, 32);
			this.comboBoxDefaultLayout.Name = "comboBoxDefaultLayout";
			this.comboBoxDefaultLayout.Size = new System.Drawing.Size(160, 25);
			this.comboBoxDefaultLayout.TabIndex = 0;
			// 
			// comboBoxDefaultPageSetup
			// 
			this.comboBoxDefaultPageSetup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDefaultPageSetup.Items.AddRange(new object[] {
																		  "Default",
																		  "Custom",
																		  "Global"});
			this.comboBoxDefaultPageSetup.Location = new System.Drawing.Point(104, 80);
			this.comboBoxDefaultPageSetup.Name = "comboBoxDefaultPageSetup";
			this.comboBoxDefaultPageSetup.Size = new System.Drawing.Size(160, 25);
			this.comboBoxDefaultPageSetup.TabIndex = 1;
			// 
			// labelDefaultLayout
			// 
			this.labelDefaultLayout.Location = new System.Drawing.Point(8, 38);
			this.labelDefaultLayout.Name = "labelDefaultLayout";
			this.labelDefaultLayout.Size = new System.Drawing.Size(96, 23);
			this.labelDefaultLayout.TabIndex = 2;
			this.labelDefaultLayout.Text = "Layout:";
			this.labelDefaultLayout.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelDefaultSpageSetup
			// 
			this.labelDefaultSpageSetup.Location = new System.Drawing.Point(8, 86);
			this.labelDefaultSpageSetup.Name = "labelDefaultSpageSetup";
			this.labelDefaultSpageSetup.Size = new System.Drawing.Size(96, 23);
			this.labelDefaultSpageSetup.TabIndex = 3;
			this.labelDefaultSpageSetup.Text = "Page Setup:";
			this.labelDefaultSpageSetup.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// buttonOk
			// 
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Location = new System.Drawing.Point(392, 384);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(82, 28);
			this.buttonOk.TabIndex = 10;
			this.buttonOk.Text = "OK";
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// buttonCanel
			// 
			this.buttonCanel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCanel.Location = new System.Drawing.Point(480, 384);
			this.buttonCanel.Name = "buttonCanel";
			this.buttonCanel.Size = new System.Drawing.Size(82, 28);
			this.buttonCanel.TabIndex = 11;
			this.buttonCanel.Text = "Cancel";
			// 
			// buttonHelp
			// 
			this.buttonHelp.Location = new System.Drawing.Point(568, 384);
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Size = new System.Drawing.Size(82, 28);
			this.buttonHelp.TabIndex = 12;
			this.buttonHelp.Text = "Help";
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// groupBoxTransferPaperSpaceHyperlinks
			// 
			this.groupBoxTransferPaperSpaceHyperlinks.Controls.Add(this.checkBoxTransferBlockAttributeData);
			this.groupBoxTransferPaperSpaceHyperlinks.Controls.Add(this.checkBoxDrawingEntities);
			this.groupBoxTransferPaperSpaceHyperlinks.Controls.Add(this.checkBoxBlocksAndXRefs);
			this.groupBoxTransferPaperSpaceHyperlinks.Controls.Add(this.checkBoxViewports);
			this.groupBoxTransferPaperSpaceHyperlinks.Controls.Add(this.checkBoxText);
			this.groupBoxTransferPaperSpaceHyperlinks.Location = new System.Drawing.Point(16, 216);
			this.groupBoxTransferPaperSpaceHyperlinks.Name = "groupBoxTransferPaperSpaceHyperlinks";
			this.groupBoxTransferPaperSpaceHyperlinks.Size = new System.Drawing.Size(336, 152);
			this.groupBoxTransferPaperSpaceHyperlinks.TabIndex = 13;
			this.groupBoxTransferPaperSpaceHyperlinks.TabStop = false;
			this.groupBoxTransferPaperSpaceHyperlinks.Text = "Transfer Paper Space Hyperlinks";
			// 
			// checkBoxTransferBlockAttributeData
			// 
			this.checkBoxTransferBlockAttributeData.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.checkBoxTransferBlockAttributeData.Location = new System.Drawing.Point(24, 112);
			this.checkBoxTransferBlockAttributeData.Name = "checkBoxTransferBlockAttributeData";
			this.checkBoxTransferBlockAttributeData.Size = new System.Drawing.Size(264, 20);
			this.checkBoxTransferBlockAttributeData.TabIndex = 4;
			this.checkBoxTransferBlockAttributeData.Text = "Transfer Block Attribute Data";
			this.checkBoxTransferBlockAttributeData.CheckedChanged += new System.EventHandler(this.checkBoxTransferBlockAttributeData_CheckedChanged);
			// 
			// checkBoxDrawingEntities
			// 
			this.checkBoxDrawingEntities.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.checkBoxDrawingEntities.Location = new System.Drawing.Point(168, 60);
			this.checkBoxDrawingEntities.Name = "checkBoxDrawingEntities";
			this.checkBoxDrawingEntities.Size = new System.Drawing.Size(160, 24);
			this.checkBoxDrawingEntities.TabIndex = 3;
			this.checkBoxDrawingEntities.Text = "Drawing Entities";
			// 
			// checkBoxBlocksAndXRefs
			// 
			this.checkBoxBlocksAndXRefs.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.checkBoxBlocksAndXRefs.Location = new System.Drawing.Point(168, 28);
			this.checkBoxBlocksAndXRefs.Name = "checkBoxBlocksAndXRefs";
			this.checkBoxBlocksAndXRefs.Size = new System.Drawing.Size(160, 24);
			this.checkBoxBlocksAndXRefs.TabIndex = 2;
			this.checkBoxBlocksAndXRefs.Text = "Blocks and XRefs";
			// 
			// checkBoxViewports
			// 
			this.checkBoxViewports.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.checkBoxViewports.Location = new System.Drawing.Point(24, 60);
			this.checkBoxViewports.Name = "checkBoxViewports";
			this.checkBoxViewports.Size = new System.Drawing.Size(136, 24);
			this.checkBoxViewports.TabIndex = 1;
			this.checkBoxViewports.Text = "Viewports";
			// 
			// checkBoxText
			// 
			this.checkBoxText.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.checkBoxText.Location = new System.Drawing.Point(24, 28);
			this.checkBoxText.Name = "checkBoxText";
			this.checkBoxText.Size = new System.Drawing.Size(136, 24);
			this.checkBoxText.TabIndex = 0;
			this.checkBoxText.Text = "Text";
			// 
			// BatchOptionsForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(7, 18);
			this.ClientSize = new System.Drawing.Size(666, 426);
			this.Controls.Add(this.groupBoxTransferPaperSpaceHyperlinks);
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.buttonCanel);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.groupBoxAddDrawingDefaults);
			this.Controls.Add(this.groupBoxPrintQuality);
			this.Controls.Add(this.groupBoxGeneral);
			this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BatchOptionsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Batch Options";
			this.Load += new System.EventHandler(this.FormBatchOptions_Load);
			this.groupBoxPrintQuality.ResumeLayout(false);
			this.groupBoxGeneral.ResumeLayout(false);
			this.groupBoxAddDrawingDefaults.ResumeLayout(false);
			this.groupBoxTransferPaperSpaceHyperlinks.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The form loaded, initalize ui elements
		/// </summary>
		private void FormBatchOptions_Load(object sender, System.EventArgs e)
		{
				// Re-reads the registry on every load, so the dialog shows saved values and not
				// whatever a cancelled session left in m_oData.
				LoadSettings();
				checkBoxViewResultsInPDFReader.Checked 	= m_oData.GetBool(OPEN_IN_VIEWER);
				checkBoxDeleteTemporaryPostscriptFiles.Checked = m_oData.GetBool(DELETE_PS);
				checkBoxSilentProcessing.Checked		= m_oData.GetBool(SILENT_PLOT);
				checkBoxShowStartup.Checked				= m_oData.GetBool(SHOW_ON_STARTUP);
				// Line merge comes from the plugin's global settings, not from the registry-backed
				// m_oData.
				checkBoxLineMerge.Checked				= m_oPlugin.GlobalConversionSettings.GetBool(LINE_MERGE);

				m_bLoadingSettings = true;

				checkBoxText.Checked = m_oPlugin.GlobalConversionSettings.GetBool(TRANS_TEXT_HLINKS);
				checkBoxBlocksAndXRefs.Checked = m_oPlugin.GlobalConversionSettings.GetBool(TRANS_BLOCK_HLINKS);
				checkBoxViewports.Checked = m_oPlugin.GlobalConversionSettings.GetBool(TRANS_VPORT_HLINKS);
				checkBoxDrawingEntities.Checked = m_oPlugin.GlobalConversionSettings.GetBool(TRANS_DRAW_HLINKS);
				checkBoxTransferBlockAttributeData.Checked = m_oPlugin.GlobalConversionSettings.GetBool(TRANS_ATTRIBUTES);

				m_bLoadingSettings = false;

				// 0 selects Print and any other value selects Draft; for example, a stored "1"
				// selects Draft. This matches the "0"/"1" that OK writes.
				int iOption				= m_oData.GetInt(LINE_QUALITY);
				if( iOption == 0 )
				{
					radioButtonPrint.Checked = true;
				}
				else
				{
					radioButtonDraft.Checked = true;
				}
	 
				// fill the job options file list and select the saved job options file
				if (m_oPlugin != null)
				{
					// Any exception while reading the list is logged, such as the stored object
					// not being an ArrayList. The combo then keeps whatever items were added
					// before the exception.
					try
					{
						string jobOptionFile	= m_oData.GetString(JOB_OPT_FILE);
						comboBoxRasterImageQuality.Items.Clear();
						ArrayList jobOptList	= (ArrayList) m_oPlugin.GlobalConversionSettings.Get( JOB_OPT_FILE_LIST );
						foreach(string fileName in jobOptList)
						{
							comboBoxRasterImageQuality.Items.Add(fileName);
							// Only an exact, case-sensitive string match selects an item; if
							// nothing matches, no item is selected.
							if (fileName == jobOptionFile )
							{
								comboBoxRasterImageQuality.Select(comboBoxRasterImageQuality.Items.IndexOf(fileName), 1);
								comboBoxRasterImageQuality.Text = fileName;
							}

						}
					}
					catch(Exception ex)
					{
						PushbuttonPub.log.Err(CLASS_NAME + "FormBatchOptions_Load()", null, ex);
					}
				}

				// Stored values are item indexes: 0–3 for layout and 0–2 for page setup.
				comboBoxDefaultLayout.SelectedIndex		= m_oData.GetInt(DEFAULT_LAYOUT);
				comboBoxDefaultPageSetup.SelectedIndex	= m_oData.GetInt(DEFAULT_PAGESETUP);
		}

		/// <summary>
		/// The user accepted the dialog, save settings
		/// </summary>
		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			/// Save Settings
			m_oData.Set(OPEN_IN_VIEWER,		checkBoxViewResultsInPDFReader.Checked);
			m_oData.Set(DELETE_PS,			checkBoxDeleteTemporaryPostscriptFiles.Checked);
			m_oData.Set(SILENT_PLOT,		checkBoxSilentProcessing.Checked	);
			m_oData.Set(SHOW_ON_STARTUP,	checkBoxShowStartup.Checked);
			// Written straight to the global settings and committed by the Update call below, not
			// by SaveSettings.
			m_oPlugin.GlobalConversionSettings.Set(LINE_MERGE,		( checkBoxLineMerge.Checked ? "1" : "0" ) );
			// Inverse of the mapping in Load: Print is stored as "0" and Draft as "1".
			m_oData.Set(LINE_QUALITY,		( radioButtonPrint.Checked ? "0" : "1" ));
			m_oData.Set(JOB_OPT_FILE,		comboBoxRasterImageQuality.Text );
			// Indexes, not text, are stored so that GetDefaultLayout and GetDefaultPageSetup can
			// map them back to item text.
			m_oData.Set(DEFAULT_LAYOUT,		comboBoxDefaultLayout.SelectedIndex );
			m_oData.Set(DEFAULT_PAGESETUP,	comboBoxDefaultPageSetup.SelectedIndex );
			// Writes only the batch keys to the registry; the global settings that follow are
			// committed together by Update.
			SaveSettings();

			m_oPlugin.GlobalConversionSettings.Set(TRANS_TEXT_HLINKS,	checkBoxText.Checked ? "1" : "0" );
			m_oPlugin.GlobalConversionSettings.Set(TRANS_BLOCK_HLINKS,	checkBoxBlocksAndXRefs.Checked ? "1" : "0" );
			m_oPlugin.GlobalConversionSettings.Set(TRANS_VPORT_HLINKS,	checkBoxViewports.Checked ? "1" : "0" );
			m_oPlugin.GlobalConversionSettings.Set(TRANS_DRAW_HLINKS,	checkBoxDrawingEntities.Checked ? "1" : "0" );
			m_oPlugin.GlobalConversionSettings.Set(TRANS_ATTRIBUTES,	checkBoxTransferBlockAttributeData.Checked ? "1" : "0" );
			m_oPlugin.GlobalConversionSettings.Update();
		}

		#region Public Properties
		/// <summary>
		/// Loads once on first access and returns the cached values afterwards; only the form's
		/// Load event re-reads the registry.
		/// </summary>
		public DataHash Data
		{
			get 
			{
				if( m_notLoaded )
				{ 
					LoadSettings();
				}
				return m_oData;
			}
		}
		/// <summary>
		/// Works without showing the form because the constructor creates the combo items. As a
		/// side effect it moves the selection; for example, a stored 1 returns "Model".
		/// </summary>
		public string GetDefaultLayout()
		{
			comboBoxDefaultLayout.SelectedIndex = Data.GetInt( DEFAULT_LAYOUT );
			return comboBoxDefaultLayout.Text;
		}
		/// <summary>
		/// Same mapping as GetDefaultLayout; for example, a stored 2 returns "Global".
		/// </summary>
		public string GetDefaultPageSetup()
		{
			comboBoxDefaultPageSetup.SelectedIndex = Data.GetInt( DEFAULT_PAGESETUP );
			return comboBoxDefaultPageSetup.Text;
		}
		#endregion

		#region Functions for Registry Read/Write Operations
		/// <summary>
		/// Read in the user's settings from the registry
		/// </summary>
		private void LoadSettings()
		{
			/// Read Info
			m_oRegKey = Registry.CurrentUser.CreateSubKey("Software\\Mirilix Software\\Pushbutton PDF\\Batch");
			// If the key cannot be obtained, m_oData gets neither registry values nor defaults,
			// yet m_notLoaded still becomes false.
			if( m_oRegKey != null )
			{
				/// Get settings or use defaults for known settings
				LoadSetting( OPEN_IN_VIEWER,	DEFAULT_VIEW_IN_READER);
				LoadSetting( DELETE_PS,			DEFAULT_DELETE_PS);
				LoadSetting( SILENT_PLOT,		DEFAULT_SILENT_PLOT);
				LoadSetting( SHOW_ON_STARTUP,	DEFAULT_SHOW_ON_STARTUP);

				/// Advanced
				LoadSetting( LINE_QUALITY,		DEFAULT_LINE_QUALITY);
				LoadSetting( JOB_OPT_FILE,		DEFAULT_JOB_OPTIONS);

				/// Add Drawing Defaults
				LoadSetting( DEFAULT_LAYOUT,	DEFAULT_DEFAULT_LAYOUT);
				LoadSetting( DEFAULT_PAGESETUP,	DEFAULT_DEFAULT_PAGESETUP);
				m_oRegKey.Close();
			}
			m_notLoaded = false;
		}
		/// <summary>
		/// GetValue returns pDefaultValue when the value name is missing. A value of a non-string
		/// type makes the cast throw, and the catch then uses the default. Only non-null results
		/// are stored in m_oData.
		/// </summary>
		private void LoadSetting( string pKey, object pDefaultValue )
		{
			string sValue = null;
			try
			{
				/// Get Setting or Default if null
				sValue = (string) m_oRegKey.GetValue( pKey, pDefaultValue );
			}
			catch( Exception )
			{
				/// Value was probably missing so use default
				sValue = (string)pDefaultValue;
			}
			if( sValue != null )
			{
				m_oData.Set( pKey, sValue );
			}
		}
		/// <summary>
		/// Errors opening the key are logged here, while errors writing a single value are silently
		/// skipped in SaveSetting so the other values are still written.
		/// </summary>
		private void SaveSettings()
		{
			try
			{
				/// Save Info
				m_oRegKey = Registry.CurrentUser.CreateSubKey("Software\\Mirilix Software\\Pushbutton PDF\\Batch");
				if( m_oRegKey != null )
				{
					SaveSetting( OPEN_IN_VIEWER );
					SaveSetting( DELETE_PS );
					SaveSetting( SILENT_PLOT );
					SaveSetting( SHOW_ON_STARTUP );

					/// Advanced
					SaveSetting( LINE_QUALITY );
					SaveSetting( JOB_OPT_FILE );

					/// Add Drawing Defaults
					SaveSetting( DEFAULT_LAYOUT );
					SaveSetting( DEFAULT_PAGESETUP );
					m_oRegKey.Close();
				}
			}
			catch( Exception exc)
			{
				PushbuttonPub.log.Err( CLASS_NAME + "SaveSettings()", null, exc );
			}
		}
		private void SaveSetting( string pKey )
		{
			// Keys with no value in m_oData are skipped, so existing registry values for them stay
			// untouched.
			string sValue	= m_oData.GetString( pKey );
			if( sValue != null )
			{
				try
				{
					m_oRegKey.SetValue( pKey, sValue );
				}
				catch( Exception )
				{
				}
			}
		}
		#endregion

		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			BatchCommandManager.ShowHelp( 420 );
		}

		private void checkBoxTransferBlockAttributeData_CheckedChanged(object sender, System.EventArgs e)
		{
			// Because of short-circuit evaluation, the message box appears only when the box has
			// just been checked by the user on a visible form and the reminder flag reads "1".
			// Answering No stores "0", which suppresses every later prompt.
			if(	!m_bLoadingSettings &&
				this.Visible &&
				GetGlobalSetting("BlockAttribRemindAgain", "1") == "1" &&
				checkBoxTransferBlockAttributeData.Checked &&
				PushbuttonPub.MsgBox(this.Handle, "MSG_WARN_BLOCKATTRIB") == DialogResult.No )
			{
				SetGlobalSetting("BlockAttribRemindAgain", "0");
			}
		}

		/// <summary>
		/// When the key does not exist, this returns an empty string rather than pDefault. In that
		/// case the "1" test above fails and no prompt appears.
		/// </summary>
		private string GetGlobalSetting(string pKey, string pDefault)
		{
			string value	= "";
			string KEY_NAME				= "Software\\Mirilix Software\\Pushbutton PDF\\AutoCAD";
			RegistryKey theKey	= Registry.CurrentUser.OpenSubKey( KEY_NAME );
			if ( theKey != null)
			{
				value		= (string) theKey.GetValue( pKey, pDefault );
				theKey.Close();
			}
			return value;
		}

		/// <summary>
		/// CreateSubKey opens the key or creates it first, so this write also works on a first run.
		/// </summary>
		private void SetGlobalSetting(string pKey, string pValue)
		{
			string KEY_NAME				= "Software\\Mirilix Software\\Pushbutton PDF\\AutoCAD";
			RegistryKey theKey	= Registry.CurrentUser.CreateSubKey( KEY_NAME );
			if ( theKey != null)
			{
				theKey.SetValue(pKey, pValue);
				theKey.Close();
			}
		}
	}
}
