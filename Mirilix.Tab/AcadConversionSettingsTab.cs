/*
 * Shows PDF conversion options in Windows Forms controls and moves them between those controls and
 * the plugin's shared GlobalConversionSettings object. LoadSettings fills the controls from stored
 * keys and SaveSettings writes them back under the same keys. OnOk saves and then calls Update,
 * while OnCancel calls Restore without saving. Event handlers enable dependent check boxes only
 * under their plot-scope radio button, open an advanced line-merge dialog that edits the same
 * settings object, and show a block-attribute warning whose "remind again" flag is kept in a
 * per-user registry key instead. A loading flag keeps that warning from firing while LoadSettings
 * changes the controls.
 */
namespace Mirilix.Tab
{
	using System;
	using System.Collections;
	using System.Diagnostics;
	using System.Drawing;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Resources;
	using Microsoft.Win32;
	using Mirilix.SDK;

	public class AcadConversionSettingsTab
		: ATabin
	{
		private System.ComponentModel.Container components = null;

		//GENERAL
		private const string TRANS_TEXT_HLINKS = "TransferTextHlinks";
		/// <summary>
		/// Keys into GlobalConversionSettings. LoadSettings and SaveSettings look each one up by
		/// this exact string, so renaming a value here changes which stored setting the matching
		/// control reads and writes.
		/// </summary>
		private const string TRANS_DRAW_HLINKS = "TransferDrawingHlinks";
		private const string TRANS_BLOCK_HLINKS = "TransferBlockHlinks";
		private const string TRANS_VPORT_HLINKS = "TransferVPortHlinks";
		private const string TRANS_ATTRIBUTES = "TransferAttributes";
		private const string OPEN_IN_VIEWER = "OpenInViewer";
		private const string WHAT_TO_PLOT = "WhatToPlot";
		private const string LINE_QUALITY = "LineQuality";
		private const string PROMPT_FILENAME = "PromptForFileName";
		private const string DELETE_PS = "DeletePs";
		private const string USE_LAST_PDF_FOLDER = "UseLastPDFFolder";
		private const string LAST_PDF_FOLDER = "LastPDFFolder";
		private const string INCLUDE_MODEL = "IncludeModel";
		private const string APPEND_LAYOUT_NAME = "AppendLayoutName";
		private const string JOB_OPT_FILE = "JobOptionsFile";
		private const string JOB_OPT_FILE_LIST = "JobOptionsFileList";
		/// <summary>
		/// These keys are internal so other classes in the assembly can use the same line-merge
		/// setting names.
		/// </summary>
		internal const string LINE_MERGE = "LineMergeOn";
		internal const string LINE_MERGE_BLENDMODE = "LineMergeBlendMode";
		internal const string LINE_MERGE_ALPHA = "LineMergeAlpha";

		//UI ELEMENTS
		private System.Windows.Forms.GroupBox groupBoxGeneral;
		private System.Windows.Forms.GroupBox groupBoxWhatToPlot;
		private System.Windows.Forms.GroupBox groupBoxTransferPaperSpaceHyperlinks;
		private System.Windows.Forms.Panel panelGraphic;
		private System.Windows.Forms.PictureBox pictureBoxGraphic;
		private System.Windows.Forms.Label labelGraphic;
		private System.Windows.Forms.CheckBox checkBoxPromptForFileName;
		private System.Windows.Forms.CheckBox checkBoxViewResultsInPDFReader;
		private System.Windows.Forms.CheckBox checkBoxDeleteTemporaryPostscriptFiles;
		private System.Windows.Forms.RadioButton radioButtonCurrentTab;
		private System.Windows.Forms.RadioButton radioButtonAllLayoutTabs;
		private System.Windows.Forms.CheckBox checkBoxText;
		private System.Windows.Forms.CheckBox checkBoxViewports;
		private System.Windows.Forms.CheckBox checkBoxBlocksAndXRefs;
		private System.Windows.Forms.CheckBox checkBoxDrawingEntities;
		private System.Windows.Forms.RadioButton radioButtonPrint;
		private System.Windows.Forms.RadioButton radioButtonDraft;
		private System.Windows.Forms.CheckBox checkBoxAppendLayoutName;
		private System.Windows.Forms.CheckBox checkBoxIncludeModel;
		private System.Windows.Forms.RadioButton radioButtonAllModelViews;
		private System.Windows.Forms.ComboBox comboBoxRasterImageQuality;
		private System.Windows.Forms.Label labelRasterImage;
		private System.Windows.Forms.Label labelLineVector;
		private System.Windows.Forms.GroupBox groupBoxPDFQuality;
		private System.Windows.Forms.CheckBox checkBoxTransferBlockAttributeData;
		private CheckBox checkBoxUseLastPDFFolder;
		private CheckBox checkBoxLineMerge;
		private Button buttonLineMergeAdvanced;

		/// <summary>
		/// True only while LoadSettings is setting controls, so CheckedChanged handlers can tell a
		/// programmatic change from a user click.
		/// </summary>
		private bool m_bLoadingSettings;

		public AcadConversionSettingsTab()
		{
			InitializeComponent();
			// Ties this tab to the options help topic via the integer value of the HelpID member.
			HelpContextID = (int)HelpID.AcadOptions;
			m_bLoadingSettings = false;
		}
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if (components != null) 
					components.Dispose();
			base.Dispose( disposing );
		}

		public override void OnOk(Object sender, EventArgs e)
		{
			// Control values must be written into the settings object before Update is called, or
			// the user's edits would not be included.
			SaveSettings();
			m_oPlugin.GlobalConversionSettings.Update();
		}

		public override void OnCancel(Object sender, EventArgs e)
		{
			// Nothing is saved here, so whatever the controls show is dropped and only the
			// settings object is asked to restore itself.
			m_oPlugin.GlobalConversionSettings.Restore();
		}

		public override void OnHelp(Object sender, EventArgs e)
		{
		}

		public override void OnBeforeCreatePDF(PubDoc pPubDoc, string pSheetName)
		{
		}

		public override void OnAfterCreatePDF(string pPdfFileName)
		{
		}

		/// <summary>
		/// Sets each control from its stored key. The flag is raised first because checking the
		/// block attribute box here would otherwise trigger its warning dialog.
		/// </summary>
		public override void LoadSettings()
		{
			m_bLoadingSettings = true;

			PushbuttonPub.log.Log("Tab.AcadConversionSettingsTab.LoadSettings()", "Loading...");

			checkBoxText.Checked = m_oPlugin.GlobalConversionSettings.GetBool(TRANS_TEXT_HLINKS);
			checkBoxDrawingEntities.Checked = m_oPlugin.GlobalConversionSettings.GetBool(TRANS_DRAW_HLINKS);
			checkBoxBlocksAndXRefs.Checked = m_oPlugin.GlobalConversionSettings.GetBool(TRANS_BLOCK_HLINKS);
			checkBoxViewports.Checked = m_oPlugin.GlobalConversionSettings.GetBool(TRANS_VPORT_HLINKS);
			checkBoxTransferBlockAttributeData.Checked = m_oPlugin.GlobalConversionSettings.GetBool(TRANS_ATTRIBUTES);

			checkBoxViewResultsInPDFReader.Checked = m_oPlugin.GlobalConversionSettings.GetBool(OPEN_IN_VIEWER);

			int iWhatToPlot = m_oPlugin.GlobalConversionSettings.GetInt(WHAT_TO_PLOT);
			// An int that matches none of the three cases leaves the plot-scope radio buttons
			// unchanged.
			switch (iWhatToPlot)
			{
				case (int)WhatToPlotEnum.CURRENT_TAB:
					radioButtonCurrentTab.Checked = true;
					break;
				case (int)WhatToPlotEnum.ALL_LAYOUT_TABS:
					radioButtonAllLayoutTabs.Checked = true;
					break;
				case (int)WhatToPlotEnum.ALL_MODEL_VIEWS:
					radioButtonAllModelViews.Checked = true;
					break;
			}

			checkBoxUseLastPDFFolder.Checked = m_oPlugin.GlobalConversionSettings.GetBool(USE_LAST_PDF_FOLDER);
			checkBoxAppendLayoutName.Checked = m_oPlugin.GlobalConversionSettings.GetBool(APPEND_LAYOUT_NAME);
			checkBoxIncludeModel.Checked = m_oPlugin.GlobalConversionSettings.GetBool(INCLUDE_MODEL);

			// One boolean drives both radio buttons: true selects Draft and false selects Print.
			// For example, a stored true gives Draft checked and Print unchecked. Both are set
			// explicitly rather than relying on group-box exclusivity.
			radioButtonDraft.Checked = m_oPlugin.GlobalConversionSettings.GetBool(LINE_QUALITY);
			radioButtonPrint.Checked = !m_oPlugin.GlobalConversionSettings.GetBool(LINE_QUALITY);

			checkBoxPromptForFileName.Checked = m_oPlugin.GlobalConversionSettings.GetBool(PROMPT_FILENAME);
			checkBoxDeleteTemporaryPostscriptFiles.Checked = m_oPlugin.GlobalConversionSettings.GetBool(DELETE_PS);

			checkBoxLineMerge.Checked = m_oPlugin.GlobalConversionSettings.GetBool(LINE_MERGE);

			string jobOptFile = m_oPlugin.GlobalConversionSettings.GetString(JOB_OPT_FILE);

			// The list is rebuilt on each load, so repeated calls do not duplicate entries.
			comboBoxRasterImageQuality.Items.Clear();

			ArrayList jobOptFilesList = (ArrayList)m_oPlugin.GlobalConversionSettings.Get(JOB_OPT_FILE_LIST);
			foreach(string item in jobOptFilesList)
			{
				comboBoxRasterImageQuality.Items.Add(item);
				// Only an exact, case-sensitive match with the stored job options file is
				// selected. If nothing matches, no item is chosen and SaveSettings later stores
				// whatever Text the list shows.
				if(item == jobOptFile)
				{
					comboBoxRasterImageQuality.Select(comboBoxRasterImageQuality.Items.IndexOf(item), 1);
					// On a DropDownList combo box, setting Text selects the item with that text,
					// which makes the match the visible choice.
					comboBoxRasterImageQuality.Text = item;
				}
			}

			m_bLoadingSettings = false;
		}
		
		/// <summary>
		/// Writes every control back with SetString, passing booleans and ints as they are. This is
		/// the inverse of LoadSettings, except that the combo box's current text is stored as the
		/// job options file name.
		/// </summary>
		public void SaveSettings()
		{
			PushbuttonPub.log.Log("Tab.AcadConversionSettingsTab.SaveSettings()", "Saving...");

			m_oPlugin.GlobalConversionSettings.SetString(TRANS_TEXT_HLINKS, checkBoxText.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(TRANS_DRAW_HLINKS, checkBoxDrawingEntities.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(TRANS_BLOCK_HLINKS, checkBoxBlocksAndXRefs.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(TRANS_VPORT_HLINKS, checkBoxViewports.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(TRANS_ATTRIBUTES, checkBoxTransferBlockAttributeData.Checked);

			m_oPlugin.GlobalConversionSettings.SetString(OPEN_IN_VIEWER, checkBoxViewResultsInPDFReader.Checked);
			// The checks run in order, with Current Tab as the fallback. So if no radio button is
			// checked, for example after an unknown stored value, CURRENT_TAB is saved.
			if (radioButtonAllLayoutTabs.Checked)
				m_oPlugin.GlobalConversionSettings.SetString(WHAT_TO_PLOT, (int)WhatToPlotEnum.ALL_LAYOUT_TABS);
			else if (radioButtonAllModelViews.Checked)
				m_oPlugin.GlobalConversionSettings.SetString(WHAT_TO_PLOT, (int)WhatToPlotEnum.ALL_MODEL_VIEWS);
			else
				m_oPlugin.GlobalConversionSettings.SetString(WHAT_TO_PLOT, (int)WhatToPlotEnum.CURRENT_TAB);

			m_oPlugin.GlobalConversionSettings.SetString(USE_LAST_PDF_FOLDER, checkBoxUseLastPDFFolder.Checked);
				
			m_oPlugin.GlobalConversionSettings.SetString(APPEND_LAYOUT_NAME, checkBoxAppendLayoutName.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(INCLUDE_MODEL, checkBoxIncludeModel.Checked);
         
			// Stores true for Draft and false for Print, which matches how LoadSettings reads
			// LINE_QUALITY.
			m_oPlugin.GlobalConversionSettings.SetString(LINE_QUALITY, radioButtonDraft.Checked);

			m_oPlugin.GlobalConversionSettings.SetString(PROMPT_FILENAME, checkBoxPromptForFileName.Checked);
			m_oPlugin.GlobalConversionSettings.SetString(DELETE_PS, checkBoxDeleteTemporaryPostscriptFiles.Checked);

			m_oPlugin.GlobalConversionSettings.SetString(JOB_OPT_FILE, comboBoxRasterImageQuality.Text);

			m_oPlugin.GlobalConversionSettings.SetString(LINE_MERGE, checkBoxLineMerge.Checked);
		}

		/// <summary>
		/// Replaces the designer's default texts with localized strings. Any exception is logged
		/// and swallowed, so texts assigned before the failure keep the new value, the rest keep
		/// their defaults, and Caption (set last) keeps its old value.
		/// </summary>
		public override void LoadResourceStrings()
		{
			PushbuttonPub.log.Log("Tab.AcadConversionSettingsTab.LoadResourceStrings()", "Loading...");
			try
			{
				groupBoxGeneral.Text = m_ResourceManager.GetString("groupBoxGeneral");
				checkBoxDeleteTemporaryPostscriptFiles.Text = m_ResourceManager.GetString("checkBoxDeleteTemporaryPostscriptFiles");
				checkBoxViewResultsInPDFReader.Text = m_ResourceManager.GetString("checkBoxViewResultsInPDFReader");
				checkBoxPromptForFileName.Text = m_ResourceManager.GetString("checkBoxPromptForFileName");

				groupBoxWhatToPlot.Text = m_ResourceManager.GetString("groupBoxWhatToPlot");
				radioButtonAllLayoutTabs.Text = m_ResourceManager.GetString("radioButtonAllLayoutTabs");
				radioButtonCurrentTab.Text = m_ResourceManager.GetString("radioButtonCurrentTab");
				radioButtonAllModelViews.Text = m_ResourceManager.GetString("radioButtonAllModelViews");
				checkBoxUseLastPDFFolder.Text = m_ResourceManager.GetString("checkBoxUseLastPDFFolder");
				checkBoxAppendLayoutName.Text = m_ResourceManager.GetString("checkBoxAppendLayoutName");
				checkBoxIncludeModel.Text = m_ResourceManager.GetString("checkBoxIncludeModel");

				groupBoxTransferPaperSpaceHyperlinks.Text = m_ResourceManager.GetString("groupBoxTransferPaperSpaceHyperlinks");
				checkBoxDrawingEntities.Text = m_ResourceManager.GetString("checkBoxDrawingEntities");
				checkBoxBlocksAndXRefs.Text = m_ResourceManager.GetString("checkBoxBlocksAndXRefs");
				checkBoxViewports.Text = m_ResourceManager.GetString("checkBoxViewports");
				checkBoxText.Text = m_ResourceManager.GetString("checkBoxText");

				groupBoxPDFQuality.Text = m_ResourceManager.GetString("groupBoxPDFQuality");
				labelLineVector.Text = m_ResourceManager.GetString("labelLineVector");
				labelRasterImage.Text = m_ResourceManager.GetString("labelRasterImage");
				radioButtonDraft.Text = m_ResourceManager.GetString("radioButtonDraft");
				radioButtonPrint.Text = m_ResourceManager.GetString("radioButtonPrint");

				checkBoxTransferBlockAttributeData.Text = m_ResourceManager.GetString("checkBoxTransferBlockAttributeData");
            
				Caption = m_ResourceManager.GetString("AcadConversionSettingsTabCaption");
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("Tab.AcadConversionSettingsTab.LoadResourceStrings()", "Loading Resource Strings Failed", ex);
			}
		}

		/// <summary>
		/// Builds and places the controls. The resource manager supplies only the picture image.
		/// Append Layout Name and Include Model Space start disabled until their radio buttons'
		/// CheckedChanged handlers enable them. Radio buttons are mutually exclusive only within
		/// their own group box.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AcadConversionSettingsTab));
			this.groupBoxGeneral = new System.Windows.Forms.GroupBox();
			this.checkBoxUseLastPDFFolder = new System.Windows.Forms.CheckBox();
			this.checkBoxDeleteTemporaryPostscriptFiles = new System.Windows.Forms.CheckBox();
			this.checkBoxViewResultsInPDFReader = new System.Windows.Forms.CheckBox();
			this.checkBoxPromptForFileName = new System.Windows.Forms.CheckBox();
			this.groupBoxWhatToPlot = new System.Windows.Forms.GroupBox();
			this.radioButtonAllModelViews = new System.Windows.Forms.RadioButton();
			this.checkBoxIncludeModel = new System.Windows.Forms.CheckBox();
			this.checkBoxAppendLayoutName = new System.Windows.Forms.CheckBox();
			this.radioButtonAllLayoutTabs = new System.Windows.Forms.RadioButton();
			this.radioButtonCurrentTab = new System.Windows.Forms.RadioButton();
			this.groupBoxTransferPaperSpaceHyperlinks = new System.Windows.Forms.GroupBox();
			this.checkBoxTransferBlockAttributeData = new System.Windows.Forms.CheckBox();
			this.checkBoxDrawingEntities = new System.Windows.Forms.CheckBox();
			this.checkBoxBlocksAndXRefs = new System.Windows.Forms.CheckBox();
			this.checkBoxViewports = new System.Windows.Forms.CheckBox();
			this.checkBoxText = new System.Windows.Forms.CheckBox();
			this.groupBoxPDFQuality = new System.Windows.Forms.GroupBox();
			this.buttonLineMergeAdvanced = new System.Windows.Forms.Button();
			this.checkBoxLineMerge = new System.Windows.Forms.CheckBox();
			this.labelLineVector = new System.Windows.Forms.Label();
			this.labelRasterImage = new System.Windows.Forms.Label();
			this.comboBoxRasterImageQuality = new System.Windows.Forms.ComboBox();
			this.radioButtonDraft = new System.Windows.Forms.RadioButton();
			this.radioButtonPrint = new System.Windows.Forms.RadioButton();
			this.panelGraphic = new System.Windows.Forms.Panel();
			this.labelGraphic = new System.Windows.Forms.Label();
			this.pictureBoxGraphic = new System.Windows.Forms.PictureBox();
			this.groupBoxGeneral.SuspendLayout();
			this.groupBoxWhatToPlot.SuspendLayout();
			this.groupBoxTransferPaperSpaceHyperlinks.SuspendLayout();
			this.groupBoxPDFQuality.SuspendLayout();
			this.panelGraphic.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxGeneral
			// 
			this.groupBoxGeneral.Controls.Add(this.checkBoxUseLastPDFFolder);
			this.groupBoxGeneral.Controls.Add(this.checkBoxDeleteTemporaryPostscriptFiles);
			this.groupBoxGeneral.Controls.Add(this.checkBoxViewResultsInPDFReader);
			this.groupBoxGeneral.Controls.Add(this.checkBoxPromptForFileName);
			this.groupBoxGeneral.Location = new System.Drawing.Point(16, 16);
			this.groupBoxGeneral.Name = "groupBoxGeneral";
			this.groupBoxGeneral.Size = new System.Drawing.Size(344, 184);
			this.groupBoxGeneral.TabIndex = 0;
			this.groupBoxGeneral.TabStop = false;
			this.groupBoxGeneral.Text = "General";
			// 
			// checkBoxUseLastPDFFolder
			// 
			this.checkBoxUseLastPDFFolder.Location = new System.Drawing.Point(24, 124);
			this.checkBoxUseLastPDFFolder.Name = "checkBoxUseLastPDFFolder";
			this.checkBoxUseLastPDFFolder.Size = new System.Drawing.Size(304, 24);
			this.checkBoxUseLastPDFFolder.TabIndex = 3;
			this.checkBoxUseLastPDFFolder.Text = "Use Last Saved PDF Folder";
			// 
			// checkBoxDeleteTemporaryPostscriptFiles
			// 
			this.checkBoxDeleteTemporaryPostscriptFiles.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.checkBoxDeleteTemporaryPostscriptFiles.Location = new System.Drawing.Point(24, 92);
			this.checkBoxDeleteTemporaryPostscriptFiles.Name = "checkBoxDeleteTemporaryPostscriptFiles";
			this.checkBoxDeleteTemporaryPostscriptFiles.Size = new System.Drawing.Size(304, 24);
			this.checkBoxDeleteTemporaryPostscriptFiles.TabIndex = 2;
			this.checkBoxDeleteTemporaryPostscriptFiles.Text = "Delete Temporary Postscript Files";
			// 
			// checkBoxViewResultsInPDFReader
			// 
			this.checkBoxViewResultsInPDFReader.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.checkBoxViewResultsInPDFReader.Location = new System.Drawing.Point(24, 60);
			this.checkBoxViewResultsInPDFReader.Name = "checkBoxViewResultsInPDFReader";
			this.checkBoxViewResultsInPDFReader.Size = new System.Drawing.Size(304, 24);
			this.checkBoxViewResultsInPDFReader.TabIndex = 1;
			this.checkBoxViewResultsInPDFReader.Text = "View Results in PDF Reader";
			// 
			// checkBoxPromptForFileName
			// 
			this.checkBoxPromptForFileName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.checkBoxPromptForFileName.Location = new System.Drawing.Point(24, 28);
			this.checkBoxPromptForFileName.Name = "checkBoxPromptForFileName";
			this.checkBoxPromptForFileName.Size = new System.Drawing.Size(304, 24);
			this.checkBoxPromptForFileName.TabIndex = 0;
			this.checkBoxPromptForFileName.Text = "Prompt For File Name";
			// 
			// groupBoxWhatToPlot
			// 
			this.groupBoxWhatToPlot.Controls.Add(this.radioButtonAllModelViews);
			this.groupBoxWhatToPlot.Controls.Add(this.checkBoxIncludeModel);
			this.groupBoxWhatToPlot.Controls.Add(this.checkBoxAppendLayoutName);
			this.groupBoxWhatToPlot.Controls.Add(this.radioButtonAllLayoutTabs);
			this.groupBoxWhatToPlot.Controls.Add(this.radioButtonCurrentTab);
			this.groupBoxWhatToPlot.Location = new System.Drawing.Point(376, 16);
			this.groupBoxWhatToPlot.Name = "groupBoxWhatToPlot";
			this.groupBoxWhatToPlot.Size = new System.Drawing.Size(328, 184);
			this.groupBoxWhatToPlot.TabIndex = 1;
			this.groupBoxWhatToPlot.TabStop = false;
			this.groupBoxWhatToPlot.Text = "What To Plot";
			// 
			// radioButtonAllModelViews
			// 
			this.radioButtonAllModelViews.Location = new System.Drawing.Point(24, 146);
			this.radioButtonAllModelViews.Name = "radioButtonAllModelViews";
			this.radioButtonAllModelViews.Size = new System.Drawing.Size(232, 24);
			this.radioButtonAllModelViews.TabIndex = 4;
			this.radioButtonAllModelViews.Text = "All Model Views";
			// 
			// checkBoxIncludeModel
			// 
			this.checkBoxIncludeModel.Enabled = false;
			this.checkBoxIncludeModel.Location = new System.Drawing.Point(56, 109);
			this.checkBoxIncludeModel.Name = "checkBoxIncludeModel";
			this.checkBoxIncludeModel.Size = new System.Drawing.Size(232, 24);
			this.checkBoxIncludeModel.TabIndex = 3;
			this.checkBoxIncludeModel.Text = "Include Model Space";
			// 
			// checkBoxAppendLayoutName
			// 
			this.checkBoxAppendLayoutName.Enabled = false;
			this.checkBoxAppendLayoutName.Location = new System.Drawing.Point(56, 52);
			this.checkBoxAppendLayoutName.Name = "checkBoxAppendLayoutName";
			this.checkBoxAppendLayoutName.Size = new System.Drawing.Size(232, 24);
			this.checkBoxAppendLayoutName.TabIndex = 2;
			this.checkBoxAppendLayoutName.Text = "Append Layout Name";
			// 
			// radioButtonAllLayoutTabs
			// 
			this.radioButtonAllLayoutTabs.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.radioButtonAllLayoutTabs.Location = new System.Drawing.Point(24, 85);
			this.radioButtonAllLayoutTabs.Name = "radioButtonAllLayoutTabs";
			this.radioButtonAllLayoutTabs.Size = new System.Drawing.Size(232, 24);
			this.radioButtonAllLayoutTabs.TabIndex = 1;
			this.radioButtonAllLayoutTabs.Text = "All Layout Tabs";
			this.radioButtonAllLayoutTabs.CheckedChanged += new System.EventHandler(this.radioButtonAllLayoutTabs_CheckedChanged);
			// 
			// radioButtonCurrentTab
			// 
			this.radioButtonCurrentTab.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.radioButtonCurrentTab.Location = new System.Drawing.Point(24, 28);
			this.radioButtonCurrentTab.Name = "radioButtonCurrentTab";
			this.radioButtonCurrentTab.Size = new System.Drawing.Size(232, 24);
			this.radioButtonCurrentTab.TabIndex = 0;
			this.radioButtonCurrentTab.Text = "Current Tab";
			this.radioButtonCurrentTab.CheckedChanged += new System.EventHandler(this.radioButtonCurrentTab_CheckedChanged);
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
			this.groupBoxTransferPaperSpaceHyperlinks.Size = new System.Drawing.Size(344, 152);
			this.groupBoxTransferPaperSpaceHyperlinks.TabIndex = 2;
			this.groupBoxTransferPaperSpaceHyperlinks.TabStop = false;
			this.groupBoxTransferPaperSpaceHyperlinks.Text = "Transfer Hyperlinks and Attributes";
			// 
			// checkBoxTransferBlockAttributeData
			// 
			this.checkBoxTransferBlockAttributeData.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.checkBoxTransferBlockAttributeData.Location = new System.Drawing.Point(24, 112);
			this.checkBoxTransferBlockAttributeData.Name = "checkBoxTransferBlockAttributeData";
			this.checkBoxTransferBlockAttributeData.Size = new System.Drawing.Size(304, 20);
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
			this.checkBoxViewports.Size = new System.Drawing.Size(144, 24);
			this.checkBoxViewports.TabIndex = 1;
			this.checkBoxViewports.Text = "Viewports";
			// 
			// checkBoxText
			// 
			this.checkBoxText.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.checkBoxText.Location = new System.Drawing.Point(24, 28);
			this.checkBoxText.Name = "checkBoxText";
			this.checkBoxText.Size = new System.Drawing.Size(144, 24);
			this.checkBoxText.TabIndex = 0;
			this.checkBoxText.Text = "Text";
			// 
			// groupBoxPDFQuality
			// 
			this.groupBoxPDFQuality.Controls.Add(this.buttonLineMergeAdvanced);
			this.groupBoxPDFQuality.Controls.Add(this.checkBoxLineMerge);
			this.groupBoxPDFQuality.Controls.Add(this.labelLineVector);
			this.groupBoxPDFQuality.Controls.Add(this.labelRasterImage);
			this.groupBoxPDFQuality.Controls.Add(this.comboBoxRasterImageQuality);
			this.groupBoxPDFQuality.Controls.Add(this.radioButtonDraft);
			this.groupBoxPDFQuality.Controls.Add(this.radioButtonPrint);
			this.groupBoxPDFQuality.Location = new System.Drawing.Point(376, 216);
			this.groupBoxPDFQuality.Name = "groupBoxPDFQuality";
			this.groupBoxPDFQuality.Size = new System.Drawing.Size(328, 152);
			this.groupBoxPDFQuality.TabIndex = 3;
			this.groupBoxPDFQuality.TabStop = false;
			this.groupBoxPDFQuality.Text = "PDF Quality";
			// 
			// buttonLineMergeAdvanced
			// 
			this.buttonLineMergeAdvanced.Location = new System.Drawing.Point(230, 116);
			this.buttonLineMergeAdvanced.Name = "buttonLineMergeAdvanced";
			this.buttonLineMergeAdvanced.Size = new System.Drawing.Size(82, 28);
			this.buttonLineMergeAdvanced.TabIndex = 12;
			this.buttonLineMergeAdvanced.Text = "Advanced";
			this.buttonLineMergeAdvanced.Click += new System.EventHandler(this.buttonLineMergeAdvanced_Click);
			// 
			// checkBoxLineMerge
			// 
			this.checkBoxLineMerge.Font = new System.Drawing.Font("Arial", 9F);
			this.checkBoxLineMerge.Location = new System.Drawing.Point(24, 120);
			this.checkBoxLineMerge.Name = "checkBoxLineMerge";
			this.checkBoxLineMerge.Size = new System.Drawing.Size(192, 24);
			this.checkBoxLineMerge.TabIndex = 10;
			this.checkBoxLineMerge.Text = "Line Merge";
			// 
			// labelLineVector
			// 
			this.labelLineVector.Location = new System.Drawing.Point(20, 26);
			this.labelLineVector.Name = "labelLineVector";
			this.labelLineVector.Size = new System.Drawing.Size(96, 23);
			this.labelLineVector.TabIndex = 4;
			this.labelLineVector.Text = "Line Vector";
			// 
			// labelRasterImage
			// 
			this.labelRasterImage.Location = new System.Drawing.Point(20, 56);
			this.labelRasterImage.Name = "labelRasterImage";
			this.labelRasterImage.Size = new System.Drawing.Size(128, 23);
			this.labelRasterImage.TabIndex = 3;
			this.labelRasterImage.Text = "Raster Image";
			// 
			// comboBoxRasterImageQuality
			// 
			this.comboBoxRasterImageQuality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxRasterImageQuality.ItemHeight = 17;
			this.comboBoxRasterImageQuality.Location = new System.Drawing.Point(32, 80);
			this.comboBoxRasterImageQuality.Name = "comboBoxRasterImageQuality";
			this.comboBoxRasterImageQuality.Size = new System.Drawing.Size(280, 25);
			this.comboBoxRasterImageQuality.TabIndex = 2;
			// 
			// radioButtonDraft
			// 
			this.radioButtonDraft.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.radioButtonDraft.Location = new System.Drawing.Point(200, 26);
			this.radioButtonDraft.Name = "radioButtonDraft";
			this.radioButtonDraft.Size = new System.Drawing.Size(88, 24);
			this.radioButtonDraft.TabIndex = 1;
			this.radioButtonDraft.Text = "Draft";
			// 
			// radioButtonPrint
			// 
			this.radioButtonPrint.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.radioButtonPrint.Location = new System.Drawing.Point(120, 26);
			this.radioButtonPrint.Name = "radioButtonPrint";
			this.radioButtonPrint.Size = new System.Drawing.Size(80, 24);
			this.radioButtonPrint.TabIndex = 0;
			this.radioButtonPrint.Text = "Print";
			// 
			// panelGraphic
			// 
			this.panelGraphic.BackColor = System.Drawing.Color.White;
			this.panelGraphic.Controls.Add(this.labelGraphic);
			this.panelGraphic.Controls.Add(this.pictureBoxGraphic);
			this.panelGraphic.Cursor = System.Windows.Forms.Cursors.Hand;
			this.panelGraphic.Location = new System.Drawing.Point(0, 384);
			this.panelGraphic.Name = "panelGraphic";
			this.panelGraphic.Size = new System.Drawing.Size(720, 96);
			this.panelGraphic.TabIndex = 6;
			this.panelGraphic.Click += new System.EventHandler(this.panelGraphic_Click);
			// 
			// labelGraphic
			// 
			this.labelGraphic.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.labelGraphic.Location = new System.Drawing.Point(352, 40);
			this.labelGraphic.Name = "labelGraphic";
			this.labelGraphic.Size = new System.Drawing.Size(360, 24);
			this.labelGraphic.TabIndex = 1;
			this.labelGraphic.Text = "Copyright 2002-2004 Mirilix Software, Inc.";
			// 
			// pictureBoxGraphic
			// 
			this.pictureBoxGraphic.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.pictureBoxGraphic.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxGraphic.Image")));
			this.pictureBoxGraphic.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.pictureBoxGraphic.Location = new System.Drawing.Point(24, 24);
			this.pictureBoxGraphic.Name = "pictureBoxGraphic";
			this.pictureBoxGraphic.Size = new System.Drawing.Size(200, 50);
			this.pictureBoxGraphic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBoxGraphic.TabIndex = 0;
			this.pictureBoxGraphic.TabStop = false;
			// 
			// AcadConversionSettingsTab
			// 
			this.Controls.Add(this.panelGraphic);
			this.Controls.Add(this.groupBoxPDFQuality);
			this.Controls.Add(this.groupBoxTransferPaperSpaceHyperlinks);
			this.Controls.Add(this.groupBoxWhatToPlot);
			this.Controls.Add(this.groupBoxGeneral);
			this.Font = new System.Drawing.Font("Arial", 9F);
			this.Name = "AcadConversionSettingsTab";
			this.groupBoxGeneral.ResumeLayout(false);
			this.groupBoxWhatToPlot.ResumeLayout(false);
			this.groupBoxTransferPaperSpaceHyperlinks.ResumeLayout(false);
			this.groupBoxPDFQuality.ResumeLayout(false);
			this.panelGraphic.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void panelGraphic_Click(object sender, System.EventArgs e)
		{
		   // Hands a fixed web address to the shell, which opens it with the default handler.
		   Process.Start("http://www.mirilix.com");
		}

		private void checkBoxTransferBlockAttributeData_CheckedChanged(object sender, EventArgs e)
		{
			// The warning appears only when all of these hold: the user, not LoadSettings, changed
			// the box, the tab is visible, the reminder flag reads "1", and the box has just been
			// checked. Unchecking never prompts.
			if(!m_bLoadingSettings && Visible && GetGlobalSetting("BlockAttribRemindAgain", "1") == "1" && checkBoxTransferBlockAttributeData.Checked)
			{
				// Answering No stores "0", so every later check of this box skips the dialog for
				// this Windows user.
				if(PushbuttonPub.MsgBox(FindForm().Handle, "MSG_WARN_BLOCKATTRIB") == System.Windows.Forms.DialogResult.No)
					SetGlobalSetting("BlockAttribRemindAgain", "0");
			}
		}

		/// <summary>
		/// Reads a string value from a per-user registry key. pDefault is returned only when the
		/// key exists but the value is missing. If the key itself is absent, the result is an empty
		/// string, which never equals "1", so the warning above is not shown.
		/// </summary>
		private string GetGlobalSetting(string pKey, string pDefault)
		{
			string value = "";

			RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Mirilix Software\Pushbutton PDF\AutoCAD");
			if(key != null)
			{
				value = (string)key.GetValue(pKey, pDefault);
				key.Close();
			}

			return(value);
		}

		/// <summary>
		/// CreateSubKey opens the key if it exists or creates it, so the first call to save the
		/// flag also creates the key.
		/// </summary>
		private void SetGlobalSetting(string pKey, string pValue)
		{
			RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Mirilix Software\Pushbutton PDF\AutoCAD");
			if(key != null)
			{
				key.SetValue(pKey, pValue);
				key.Close();
			}
		}

		//DISABLE THE APPEND LAYOUT NAME WHEN THIS ISN'T SELECTED
		private void radioButtonCurrentTab_CheckedChanged(object sender, System.EventArgs e)
		{
			// CheckedChanged fires on both check and uncheck, so the dependent box follows this
			// radio button either way.
			checkBoxAppendLayoutName.Enabled = radioButtonCurrentTab.Checked;
		}

		//DISABLE THE INCLUDE MODEL WHEN IT ISN'T SELECTED
		private void radioButtonAllLayoutTabs_CheckedChanged(object sender, EventArgs e)
		{
			// Same pattern as above: Include Model Space is enabled exactly while All Layout Tabs
			// is checked.
			checkBoxIncludeModel.Enabled = radioButtonAllLayoutTabs.Checked;
		}

		/// <summary>
		/// Shares the settings object with the advanced dialog, so the dialog edits the same values
		/// this tab saves.
		/// </summary>
		private void buttonLineMergeAdvanced_Click(object sender, EventArgs e)
		{
			// Pushes the unsaved check box state first so the dialog opens with what the user
			// currently sees.
			m_oPlugin.GlobalConversionSettings.SetString(LINE_MERGE, checkBoxLineMerge.Checked);
			AcadAdvancedSettingsForm form = new AcadAdvancedSettingsForm(m_oPlugin.GlobalConversionSettings);
			if(form.ShowDialog() == DialogResult.OK)
			{
				// Only on OK is the possibly changed line-merge flag read back into the check box.
				// On cancel the check box keeps its value.
				checkBoxLineMerge.Checked = m_oPlugin.GlobalConversionSettings.GetBool(LINE_MERGE);
			}
			// The dialog is shown modally, so it can be disposed as soon as ShowDialog returns.
			form.Dispose();
		}
	}
}
