/*
 * Runs a Windows Forms administration dialog for the PDF printer and its application plugins, and
 * also handles one-shot command-line actions. Main opens the shared log, then builds the form. The
 * constructor loads printer options from the registry, discovers plugins and finds the running
 * port-monitor process. Main then either runs the single action named by the first switch or shows
 * the dialog. OK and Apply write the controls back to the registry through SaveAndExit. A
 * one-second timer keeps the monitor status and the log links current. m_Plugins and the plugin
 * checklist are filled in the same order, and the selection handler depends on that.
 */
using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.Diagnostics;

using Mirilix.Utilities;
using Mirilix.Brewery;
using Mirilix.SDK;

using Mirilix.Interop.RegSteinV;

namespace Mirilix.PbMngr5 {
public class FormPbMngr : System.Windows.Forms.Form
{
	/// <summary>
	/// Static so that Main and the form instance write to the same log; Main opens it before the
	/// form is created and closes it after the chosen action or dialog finishes.
	/// </summary>
	public static Lager log = new Lager();

	/// <summary>
	/// Product identifier passed to every registration call: IsRegistered, Unregister,
	/// RegisterSilent, ShowInProcess and GetSerialNumber.
	/// </summary>
	const int    	PRODUCT_CODE            = 102;
	const string 	APP_NAME                = "Mirilix Pushbutton PDF";

	const string     REG_KEY_MIRILIX          = @"SOFTWARE\Mirilix Software";
	const string     REG_KEY_PBPDF             = @"SOFTWARE\Mirilix Software\Pushbutton PDF";
	/// <summary>
	/// Plugin roots read from HKLM; each subkey under one of these roots becomes one plugin
	/// instance in LoadPlugins.
	/// </summary>
	const string     REG_KEY_AUTOCAD_15        = @"SOFTWARE\Autodesk\AutoCAD\R15.0";
	const string     REG_KEY_AUTOCAD_15_LT     = @"SOFTWARE\Autodesk\AutoCAD LT\R8\";
	const string     REG_KEY_AUTOCAD_16        = @"SOFTWARE\Autodesk\AutoCAD\R16.0";
	const string     REG_KEY_AUTOCAD_16_LT     = @"SOFTWARE\Autodesk\AutoCAD LT\R9\";
	const string     REG_KEY_AUTOCAD_16_1      = @"SOFTWARE\Autodesk\AutoCAD\R16.1";
	const string     REG_KEY_OFFICE            = @"Software\Microsoft\Office";
	const string     REG_KEY_SOLIDWORKS        = @"Software\SolidWorks";

	const string     BREWERY_REG_KEY           = @"Software\Mirilix Software\Brewery\V45";
	/// <summary>
	/// Holds the printer option values named by the BREW_ constants; LoadSettings and SaveAndExit
	/// use it under HKCU, and SetPageSize writes the page size under HKLM.
	/// </summary>
	const string     PRINTER_DRIVER_REG_KEY    = @"Software\Mirilix Software\Brewery\V45\Printer Driver";
	const string     SOLIDWORKS_PBPDF_REG_KEY  = @"Software\Mirilix Software\Pushbutton PDF\SolidWorks";

	/// <summary>
	/// Registry value names for the printer options; the on/off options are stored as the strings
	/// "1" or "0", and only "1" counts as checked.
	/// </summary>
	const string     BREW_PROMPTFORSETTINGS    = "PromptForSettings";
	const string     BREW_PROMPTFORFILENAME    = "PromptForFileName";
	const string     BREW_DELETESOURCEPSFILE   = "DeleteSourcePs";
	const string     BREW_DELETETEMPPSFILE     = "DeleteTargetPs";
	const string     BREW_OPENINVIEWER         = "OpenInViewer";
	const string     BREW_DEFAULT_PAGE_SIZE    = "DefaultPageSize";

	/// <summary>
	/// Used when a value is absent under the HKCU key. For example, an empty key gives
	/// prompt-for-settings on, delete-source off and Letter as the page size.
	/// </summary>
	const string     BREW_DEFAULT_PROMPTFORSETTINGS  = "1";
	const string     BREW_DEFAULT_PROMPTFORFILENAME  = "1";
	const string     BREW_DEFAULT_DELETESOURCEPSFILE = "0";
	const string     BREW_DEFAULT_DELETETEMPPSFILE   = "1";
	const string     BREW_DEFAULT_OPENINVIEWER       = "1";
	const string     BREW_DEFAULT_DEFAULT_PAGE_SIZE   = "Letter";

	/// <summary>
	/// Log file names; they are resolved against m_sTempPath, so that path must end with a
	/// separator.
	/// </summary>
	const string     LOG_PBADMIN       = "PbMngr5.log";
	const string     LOG_ACAD15        = "PbPdfAcad.log";
	const string     LOG_ACAD16        = "PbPdfAcad16.log";
	const string     LOG_SLDWKS        = "PbPdfSw.log";
	const string     LOG_BREWERY       = "Brewery.log";
	const string     LOG_BREWERY2      = "Brewery2.log";

	private System.Windows.Forms.MainMenu mainMenu;
	private System.Windows.Forms.MenuItem menuItemToolsSeparator;
	private System.Windows.Forms.MenuItem menuItemHelpSeparator;
	private System.Windows.Forms.Label labelApps;
	private System.Windows.Forms.CheckedListBox checkedListBox;
	private System.Windows.Forms.Panel panelBrew;
	private System.Windows.Forms.PictureBox pictureBoxLogo;
	private System.Windows.Forms.Button buttonOK;
	private System.Windows.Forms.Button buttonCancel;
	private System.Windows.Forms.MenuItem menuItemFiles;
	private System.Windows.Forms.MenuItem menuItemSaveAndExit;
	private System.Windows.Forms.MenuItem menuItemTools;
	private System.Windows.Forms.MenuItem menuItemRegisterPbPDF;
	private System.Windows.Forms.MenuItem menuItemUnregisterPbPDF;
	private System.Windows.Forms.MenuItem menuItemReinstallPrinter;
	private System.Windows.Forms.MenuItem menuItemHelp;
	private System.Windows.Forms.MenuItem menuItemHelpAutoCAD;
	private System.Windows.Forms.MenuItem menuItemHelpSolidWorks;
	private System.Windows.Forms.MenuItem menuItemAbout;
	private System.Windows.Forms.MenuItem menuItemFileSeparator;
	private System.Windows.Forms.MenuItem menuItemShowLog;
	private System.Windows.Forms.TabControl tabControlMain;
	private System.Windows.Forms.TabPage tabPagePlugin;
	private System.Windows.Forms.TabPage tabPagePrinter;
	private System.Windows.Forms.TabPage tabPageLogging;
	private System.Windows.Forms.TabPage tabPagePageSizes;
	private System.Windows.Forms.TextBox textBoxDescription;
	private System.Windows.Forms.CheckBox checkBoxOpenInViewer;
	private System.Windows.Forms.CheckBox checkBoxDeleteTempPS;
	private System.Windows.Forms.CheckBox checkBoxDeleteSourcePS;
	private System.Windows.Forms.CheckBox checkBoxPromptFileName;
	private System.Windows.Forms.CheckBox checkBoxPromptSettings;
	private System.Windows.Forms.Label labelPrinterName;
	private System.Windows.Forms.Label labelPrinterDriver;
	private System.Windows.Forms.Label labelPrinterPort;
	private System.Windows.Forms.TextBox textBoxPrinterName;
	private System.Windows.Forms.TextBox textBoxPrinterDriver;
	private System.Windows.Forms.TextBox textBoxPrinterPort;
	private System.Windows.Forms.Button buttonReinstallPrinter;
	private System.Windows.Forms.Label labelPrinterMonitor;
	private System.Windows.Forms.TextBox textBoxMonitorExe;
	private System.Windows.Forms.Label labelMonitorStatus;
	private System.Windows.Forms.TextBox textBoxMonitorStatus;
	private System.Windows.Forms.Button buttonMonitorRestart;
	private System.Windows.Forms.Timer timerRefresh;
	private System.Windows.Forms.GroupBox groupBoxPrinter;
	private System.Windows.Forms.GroupBox groupBoxMonitor;
	private System.Windows.Forms.Label labelLogging;
	private System.Windows.Forms.Button buttonClearAll;
	private System.Windows.Forms.CheckBox checkBoxDebuggingOn;
	private System.Windows.Forms.Label labelLogFolder;
	private System.Windows.Forms.TextBox textBoxLogFolder;
	private System.Windows.Forms.Button buttonLogExplore;
	private System.Windows.Forms.Label labelLogPBPdf;
	private System.Windows.Forms.LinkLabel linkLabelLogAcad15;
	private System.Windows.Forms.LinkLabel linkLabelLogAcad16;
	private System.Windows.Forms.LinkLabel linkLabelLogSolidWorks;
	private System.Windows.Forms.LinkLabel linkLabelLogBrewery;
	private System.Windows.Forms.LinkLabel linkLabelLogPbAdmin;
	private System.Windows.Forms.CheckedListBox checkedListBoxPageSizes;
	private System.Windows.Forms.Label labelDiplayPageSizeFilter;
	private System.Windows.Forms.Button buttonPageSizesClear;
	private System.Windows.Forms.CheckBox checkBoxISOPageSizes;
	private System.Windows.Forms.CheckBox checkBoxArchPageSizes;
	private System.Windows.Forms.Label labelPC3Folder;
	private System.Windows.Forms.TextBox textBoxPC3Folder;
	private System.Windows.Forms.Button buttonPC3Change;
	private System.Windows.Forms.CheckBox checkBoxAnsiPageSizes;
	private System.Windows.Forms.Button buttonPageSizesRefresh;
	private System.Windows.Forms.Button buttonPageSizesRebuild;
	private System.Windows.Forms.FolderBrowserDialog folderBrowserDialogPC3;
	private System.Windows.Forms.Button buttonMonitorStop;
	private System.Windows.Forms.GroupBox groupBoxPDFPrinter;
	private System.Windows.Forms.LinkLabel linkLabelLogBrewery2;
	private System.Windows.Forms.ToolTip toolTip;
	private System.Windows.Forms.ComboBox comboBoxDefaultPage;
	private System.Windows.Forms.Label labelDefaultPage;
	private System.Windows.Forms.Button buttonApply;
	private System.ComponentModel.IContainer components;

	/// <summary>
	/// Every plugin that initialized, in the order it was added to checkedListBox; the list index
	/// equals the checklist index.
	/// </summary>
	ArrayList					m_Plugins;
	/// <summary>
	/// Subset of m_Plugins loaded with bUserBased true; only these get menus on /install_user.
	/// </summary>
	ArrayList					m_UserBasedPlugins;

	/// <summary>
	/// The tracked port-monitor process, or null when none is known; the timer, Restart and Stop
	/// all read or replace it.
	/// </summary>
	Process             m_MicroBrewProcess;
	string              m_sTempPath;
	/// <summary>
	/// PC3 folder as loaded at startup; SaveAndExit writes the folder only when the text box
	/// differs from this value.
	/// </summary>
	string              m_sPC3Path;
	/// <summary>
	/// Plugin name handed to PushbuttonPub; it stays "AutoCAD15" unless an AutoCAD 16 key loads a
	/// plugin.
	/// </summary>
	string              m_sAcadPlugin;
	CoMirilixRegistration2Class   m_RegStein;
	Mirilix.Brewery.Utilities     m_BrewUtil;

	public FormPbMngr()
	{
		log.Log("FormPbMngr.Constructor", "Creating form!");

		// Must run first so that the controls exist before UpdateMenu, LoadSettings and
		// LoadPrinterValues fill them.
		InitializeComponent();

		m_RegStein                  = new CoMirilixRegistration2Class();

  	try
  	{
  		double a = Double.Parse("k");
  	}
    catch (Exception e)
    {
			if (e!= null)
			{
			}
		}

		m_BrewUtil                  = new Mirilix.Brewery.Utilities();
		m_MicroBrewProcess          = null;
		m_sTempPath                 = "";
		m_sPC3Path                  = "";
		// Default that LoadSettings may overwrite; it is set before LoadSettings so the override
		// takes effect.
		m_sAcadPlugin               = "AutoCAD15";
			
		UpdateMenu();
		// LoadSettings also creates the m_Plugins lists, so no handler that indexes them may run
		// before this call.
		LoadSettings();
		LoadPrinterValues();
	}

	/// <summary>
	/// Disposes only the designer container, which holds the timer and the tooltip; the held
	/// Process and the registration object are not disposed here.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if(components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}


	/// <summary>
	/// Builds the controls. The OK button shares the Save and Exit handler, and the printer group's
	/// Reinstall button shares the menu handler. The timer is created enabled at 1000 ms, so it
	/// starts ticking once the message loop runs.
	/// </summary>
	private void InitializeComponent()
	{
		components = new System.ComponentModel.Container();
		System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormPbMngr));
		this.mainMenu = new System.Windows.Forms.MainMenu();
		this.menuItemFiles = new System.Windows.Forms.MenuItem();
		this.menuItemShowLog = new System.Windows.Forms.MenuItem();
		this.menuItemFileSeparator = new System.Windows.Forms.MenuItem();
		this.menuItemSaveAndExit = new System.Windows.Forms.MenuItem();
		this.menuItemTools = new System.Windows.Forms.MenuItem();
		this.menuItemRegisterPbPDF = new System.Windows.Forms.MenuItem();
		this.menuItemUnregisterPbPDF = new System.Windows.Forms.MenuItem();
		this.menuItemToolsSeparator = new System.Windows.Forms.MenuItem();
		this.menuItemReinstallPrinter = new System.Windows.Forms.MenuItem();
		this.menuItemHelp = new System.Windows.Forms.MenuItem();
		this.menuItemHelpAutoCAD = new System.Windows.Forms.MenuItem();
		this.menuItemHelpSolidWorks = new System.Windows.Forms.MenuItem();
		this.menuItemHelpSeparator = new System.Windows.Forms.MenuItem();
		this.menuItemAbout = new System.Windows.Forms.MenuItem();
		this.panelBrew = new System.Windows.Forms.Panel();
		this.textBoxDescription = new System.Windows.Forms.TextBox();
		this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
		this.buttonOK = new System.Windows.Forms.Button();
		this.buttonCancel = new System.Windows.Forms.Button();
		this.labelApps = new System.Windows.Forms.Label();
		this.checkedListBox = new System.Windows.Forms.CheckedListBox();
		this.tabControlMain = new System.Windows.Forms.TabControl();
		this.tabPagePlugin = new System.Windows.Forms.TabPage();
		this.tabPageLogging = new System.Windows.Forms.TabPage();
		this.linkLabelLogBrewery2 = new System.Windows.Forms.LinkLabel();
		this.linkLabelLogPbAdmin = new System.Windows.Forms.LinkLabel();
		this.linkLabelLogBrewery = new System.Windows.Forms.LinkLabel();
		this.linkLabelLogSolidWorks = new System.Windows.Forms.LinkLabel();
		this.linkLabelLogAcad16 = new System.Windows.Forms.LinkLabel();
		this.linkLabelLogAcad15 = new System.Windows.Forms.LinkLabel();
		this.labelLogPBPdf = new System.Windows.Forms.Label();
		this.buttonLogExplore = new System.Windows.Forms.Button();
		this.textBoxLogFolder = new System.Windows.Forms.TextBox();
		this.labelLogFolder = new System.Windows.Forms.Label();
		this.checkBoxDebuggingOn = new System.Windows.Forms.CheckBox();
		this.buttonClearAll = new System.Windows.Forms.Button();
		this.labelLogging = new System.Windows.Forms.Label();
		this.tabPagePrinter = new System.Windows.Forms.TabPage();
		this.groupBoxPDFPrinter = new System.Windows.Forms.GroupBox();
		this.checkBoxOpenInViewer = new System.Windows.Forms.CheckBox();
		this.checkBoxDeleteTempPS = new System.Windows.Forms.CheckBox();
		this.checkBoxDeleteSourcePS = new System.Windows.Forms.CheckBox();
		this.checkBoxPromptFileName = new System.Windows.Forms.CheckBox();
		this.checkBoxPromptSettings = new System.Windows.Forms.CheckBox();
		this.groupBoxMonitor = new System.Windows.Forms.GroupBox();
		this.buttonMonitorStop = new System.Windows.Forms.Button();
		this.textBoxMonitorStatus = new System.Windows.Forms.TextBox();
		this.labelMonitorStatus = new System.Windows.Forms.Label();
		this.textBoxMonitorExe = new System.Windows.Forms.TextBox();
		this.labelPrinterMonitor = new System.Windows.Forms.Label();
		this.buttonMonitorRestart = new System.Windows.Forms.Button();
		this.groupBoxPrinter = new System.Windows.Forms.GroupBox();
		this.labelDefaultPage = new System.Windows.Forms.Label();
		this.comboBoxDefaultPage = new System.Windows.Forms.ComboBox();
		this.textBoxPrinterPort = new System.Windows.Forms.TextBox();
		this.textBoxPrinterDriver = new System.Windows.Forms.TextBox();
		this.textBoxPrinterName = new System.Windows.Forms.TextBox();
		this.labelPrinterPort = new System.Windows.Forms.Label();
		this.labelPrinterDriver = new System.Windows.Forms.Label();
		this.labelPrinterName = new System.Windows.Forms.Label();
		this.buttonReinstallPrinter = new System.Windows.Forms.Button();
		this.tabPagePageSizes = new System.Windows.Forms.TabPage();
		this.buttonPC3Change = new System.Windows.Forms.Button();
		this.textBoxPC3Folder = new System.Windows.Forms.TextBox();
		this.labelPC3Folder = new System.Windows.Forms.Label();
		this.checkBoxArchPageSizes = new System.Windows.Forms.CheckBox();
		this.checkBoxISOPageSizes = new System.Windows.Forms.CheckBox();
		this.checkBoxAnsiPageSizes = new System.Windows.Forms.CheckBox();
		this.buttonPageSizesClear = new System.Windows.Forms.Button();
		this.buttonPageSizesRefresh = new System.Windows.Forms.Button();
		this.buttonPageSizesRebuild = new System.Windows.Forms.Button();
		this.labelDiplayPageSizeFilter = new System.Windows.Forms.Label();
		this.checkedListBoxPageSizes = new System.Windows.Forms.CheckedListBox();
		this.timerRefresh = new System.Windows.Forms.Timer(this.components);
		this.folderBrowserDialogPC3 = new System.Windows.Forms.FolderBrowserDialog();
		this.toolTip = new System.Windows.Forms.ToolTip(this.components);
		this.buttonApply = new System.Windows.Forms.Button();
		this.panelBrew.SuspendLayout();
		this.tabControlMain.SuspendLayout();
		this.tabPagePlugin.SuspendLayout();
		this.tabPageLogging.SuspendLayout();
		this.tabPagePrinter.SuspendLayout();
		this.groupBoxPDFPrinter.SuspendLayout();
		this.groupBoxMonitor.SuspendLayout();
		this.groupBoxPrinter.SuspendLayout();
		this.tabPagePageSizes.SuspendLayout();
		this.SuspendLayout();
		// 
		// mainMenu
		// 
		this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																																						this.menuItemFiles,
																																						this.menuItemTools,
																																						this.menuItemHelp});
		// 
		// menuItemFiles
		// 
		this.menuItemFiles.Index = 0;
		this.menuItemFiles.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																																								this.menuItemShowLog,
																																								this.menuItemFileSeparator,
																																								this.menuItemSaveAndExit});
		this.menuItemFiles.Text = "&File";
		// 
		// menuItemShowLog
		// 
		this.menuItemShowLog.Index = 0;
		this.menuItemShowLog.Text = "Show Log";
		this.menuItemShowLog.Click += new System.EventHandler(this.menuItemShowLog_Click);
		// 
		// menuItemFileSeparator
		// 
		this.menuItemFileSeparator.Index = 1;
		this.menuItemFileSeparator.Text = "-";
		// 
		// menuItemSaveAndExit
		// 
		this.menuItemSaveAndExit.Index = 2;
		this.menuItemSaveAndExit.Text = "Save and Exit";
		this.menuItemSaveAndExit.Click += new System.EventHandler(this.menuItemSaveAndExit_Click);
		// 
		// menuItemTools
		// 
		this.menuItemTools.Index = 1;
		this.menuItemTools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																																							 this.menuItemRegisterPbPDF,
																																							 this.menuItemUnregisterPbPDF,
																																							 this.menuItemToolsSeparator,
																																							 this.menuItemReinstallPrinter});
		this.menuItemTools.Text = "&Tools";
		// 
		// menuItemRegisterPbPDF
		// 
		this.menuItemRegisterPbPDF.Index = 0;
		this.menuItemRegisterPbPDF.Text = "Register Pushbutton PDF License";
		this.menuItemRegisterPbPDF.Click += new System.EventHandler(this.menuItemRegisterPbPDF_Click);
		// 
		// menuItemUnregisterPbPDF
		// 
		this.menuItemUnregisterPbPDF.Index = 1;
		this.menuItemUnregisterPbPDF.Text = "Release Pushbutton PDF License";
		this.menuItemUnregisterPbPDF.Click += new System.EventHandler(this.menuItemUnregisterPbPDF_Click);
		// 
		// menuItemToolsSeparator
		// 
		this.menuItemToolsSeparator.Index = 2;
		this.menuItemToolsSeparator.Text = "-";
		// 
		// menuItemReinstallPrinter
		// 
		this.menuItemReinstallPrinter.Index = 3;
		this.menuItemReinstallPrinter.Text = "Reinstall Printer";
		this.menuItemReinstallPrinter.Click += new System.EventHandler(this.menuItemReinstallPrinter_Click);
		// 
		// menuItemHelp
		// 
		this.menuItemHelp.Index = 2;
		this.menuItemHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																																							 this.menuItemHelpAutoCAD,
																																							 this.menuItemHelpSolidWorks,
																																							 this.menuItemHelpSeparator,
																																							 this.menuItemAbout});
		this.menuItemHelp.Text = "&Help";
		// 
		// menuItemHelpAutoCAD
		// 
		this.menuItemHelpAutoCAD.Index = 0;
		this.menuItemHelpAutoCAD.Text = "Pushbutton PDF for AutoCAD...";
		this.menuItemHelpAutoCAD.Click += new System.EventHandler(this.menuItemHelpAutoCAD_Click);
		// 
		// menuItemHelpSolidWorks
		// 
		this.menuItemHelpSolidWorks.Index = 1;
		this.menuItemHelpSolidWorks.Text = "Pushbutton PDF for SolidWorks...";
		this.menuItemHelpSolidWorks.Click += new System.EventHandler(this.menuItemHelpSolidWorks_Click);
		// 
		// menuItemHelpSeparator
		// 
		this.menuItemHelpSeparator.Index = 2;
		this.menuItemHelpSeparator.Text = "-";
		// 
		// menuItemAbout
		// 
		this.menuItemAbout.Index = 3;
		this.menuItemAbout.Text = "About Pushbutton PDF...";
		this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
		// 
		// panelBrew
		// 
		this.panelBrew.BackColor = System.Drawing.Color.White;
		this.panelBrew.Controls.AddRange(new System.Windows.Forms.Control[] {
																																					 this.textBoxDescription,
																																					 this.pictureBoxLogo});
		this.panelBrew.Location = new System.Drawing.Point(368, 32);
		this.panelBrew.Name = "panelBrew";
		this.panelBrew.Size = new System.Drawing.Size(200, 328);
		this.panelBrew.TabIndex = 0;
		// 
		// textBoxDescription
		// 
		this.textBoxDescription.AutoSize = false;
		this.textBoxDescription.BackColor = System.Drawing.Color.White;
		this.textBoxDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
		this.textBoxDescription.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.textBoxDescription.Location = new System.Drawing.Point(8, 96);
		this.textBoxDescription.Multiline = true;
		this.textBoxDescription.Name = "textBoxDescription";
		this.textBoxDescription.ReadOnly = true;
		this.textBoxDescription.Size = new System.Drawing.Size(184, 224);
		this.textBoxDescription.TabIndex = 3;
		this.textBoxDescription.TabStop = false;
		this.textBoxDescription.Text = "";
		// 
		// pictureBoxLogo
		// 
		this.pictureBoxLogo.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxLogo.Image")));
		this.pictureBoxLogo.Location = new System.Drawing.Point(28, 10);
		this.pictureBoxLogo.Name = "pictureBoxLogo";
		this.pictureBoxLogo.Size = new System.Drawing.Size(141, 70);
		this.pictureBoxLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
		this.pictureBoxLogo.TabIndex = 2;
		this.pictureBoxLogo.TabStop = false;
		// 
		// buttonOK
		// 
		this.buttonOK.Location = new System.Drawing.Point(416, 432);
		this.buttonOK.Name = "buttonOK";
		this.buttonOK.Size = new System.Drawing.Size(82, 28);
		this.buttonOK.TabIndex = 1;
		this.buttonOK.Text = "OK";
		this.buttonOK.Click += new System.EventHandler(this.menuItemSaveAndExit_Click);
		// 
		// buttonCancel
		// 
		this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.buttonCancel.Location = new System.Drawing.Point(512, 432);
		this.buttonCancel.Name = "buttonCancel";
		this.buttonCancel.Size = new System.Drawing.Size(82, 28);
		this.buttonCancel.TabIndex = 2;
		this.buttonCancel.Text = "Cancel";
		this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
		// 
		// labelApps
		// 
		this.labelApps.Location = new System.Drawing.Point(8, 8);
		this.labelApps.Name = "labelApps";
		this.labelApps.Size = new System.Drawing.Size(320, 23);
		this.labelApps.TabIndex = 4;
		this.labelApps.Text = "Plug into Applications:";
		// 
		// checkedListBox
		// 
		this.checkedListBox.CheckOnClick = true;
		this.checkedListBox.Location = new System.Drawing.Point(16, 32);
		this.checkedListBox.Name = "checkedListBox";
		this.checkedListBox.Size = new System.Drawing.Size(336, 324);
		this.checkedListBox.TabIndex = 3;
		this.checkedListBox.SelectedIndexChanged += new System.EventHandler(this.checkedListBox_SelectedIndexChanged);
		// 
		// tabControlMain
		// 
		this.tabControlMain.Controls.AddRange(new System.Windows.Forms.Control[] {
																																								this.tabPagePlugin,
																																								this.tabPageLogging,
																																								this.tabPagePrinter,
																																								this.tabPagePageSizes});
		this.tabControlMain.Location = new System.Drawing.Point(8, 8);
		this.tabControlMain.Name = "tabControlMain";
		this.tabControlMain.SelectedIndex = 0;
		this.tabControlMain.Size = new System.Drawing.Size(592, 416);
		this.tabControlMain.TabIndex = 1;
		// 
		// tabPagePlugin
		// 
		this.tabPagePlugin.Controls.AddRange(new System.Windows.Forms.Control[] {
																																							this.labelApps,
																																							this.checkedListBox,
																																							this.panelBrew});
		this.tabPagePlugin.Location = new System.Drawing.Point(4, 26);
		this.tabPagePlugin.Name = "tabPagePlugin";
		this.tabPagePlugin.Size = new System.Drawing.Size(584, 386);
		this.tabPagePlugin.TabIndex = 0;
		this.tabPagePlugin.Text = "Plugins";
		// 
		// tabPageLogging
		// 
		this.tabPageLogging.Controls.AddRange(new System.Windows.Forms.Control[] {
																																								this.linkLabelLogBrewery2,
																																								this.linkLabelLogPbAdmin,
																																								this.linkLabelLogBrewery,
																																								this.linkLabelLogSolidWorks,
																																								this.linkLabelLogAcad16,
																																								this.linkLabelLogAcad15,
																																								this.labelLogPBPdf,
																																								this.buttonLogExplore,
																																								this.textBoxLogFolder,
																																								this.labelLogFolder,
																																								this.checkBoxDebuggingOn,
																																								this.buttonClearAll,
																																								this.labelLogging});
		this.tabPageLogging.Location = new System.Drawing.Point(4, 26);
		this.tabPageLogging.Name = "tabPageLogging";
		this.tabPageLogging.Size = new System.Drawing.Size(584, 386);
		this.tabPageLogging.TabIndex = 2;
		this.tabPageLogging.Text = "Logging";
		// 
		// linkLabelLogBrewery2
		// 
		this.linkLabelLogBrewery2.Location = new System.Drawing.Point(40, 304);
		this.linkLabelLogBrewery2.Name = "linkLabelLogBrewery2";
		this.linkLabelLogBrewery2.Size = new System.Drawing.Size(336, 23);
		this.linkLabelLogBrewery2.TabIndex = 29;
		this.linkLabelLogBrewery2.TabStop = true;
		this.linkLabelLogBrewery2.Text = "PDF Engine log (AutoCAD)";
		this.linkLabelLogBrewery2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelLogBrewery2_LinkClicked);
		// 
		// linkLabelLogPbAdmin
		// 
		this.linkLabelLogPbAdmin.Location = new System.Drawing.Point(40, 344);
		this.linkLabelLogPbAdmin.Name = "linkLabelLogPbAdmin";
		this.linkLabelLogPbAdmin.Size = new System.Drawing.Size(264, 23);
		this.linkLabelLogPbAdmin.TabIndex = 28;
		this.linkLabelLogPbAdmin.TabStop = true;
		this.linkLabelLogPbAdmin.Text = "Pushbutton PDF Administrator";
		this.linkLabelLogPbAdmin.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelLogPbAdmin_LinkClicked);
		// 
		// linkLabelLogBrewery
		// 
		this.linkLabelLogBrewery.Location = new System.Drawing.Point(40, 272);
		this.linkLabelLogBrewery.Name = "linkLabelLogBrewery";
		this.linkLabelLogBrewery.Size = new System.Drawing.Size(336, 23);
		this.linkLabelLogBrewery.TabIndex = 27;
		this.linkLabelLogBrewery.TabStop = true;
		this.linkLabelLogBrewery.Text = "PDF Engine log (SolidWorks and Printer)";
		this.linkLabelLogBrewery.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelLogBrewery_LinkClicked);
		// 
		// linkLabelLogSolidWorks
		// 
		this.linkLabelLogSolidWorks.Location = new System.Drawing.Point(72, 232);
		this.linkLabelLogSolidWorks.Name = "linkLabelLogSolidWorks";
		this.linkLabelLogSolidWorks.TabIndex = 16;
		this.linkLabelLogSolidWorks.TabStop = true;
		this.linkLabelLogSolidWorks.Text = "SolidWorks";
		this.linkLabelLogSolidWorks.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelLogSolidWorks_LinkClicked);
		// 
		// linkLabelLogAcad16
		// 
		this.linkLabelLogAcad16.Location = new System.Drawing.Point(72, 200);
		this.linkLabelLogAcad16.Name = "linkLabelLogAcad16";
		this.linkLabelLogAcad16.Size = new System.Drawing.Size(240, 23);
		this.linkLabelLogAcad16.TabIndex = 15;
		this.linkLabelLogAcad16.TabStop = true;
		this.linkLabelLogAcad16.Text = "AutoCAD 2004, 2005";
		this.linkLabelLogAcad16.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelLogAcad16_LinkClicked);
		// 
		// linkLabelLogAcad15
		// 
		this.linkLabelLogAcad15.Location = new System.Drawing.Point(72, 168);
		this.linkLabelLogAcad15.Name = "linkLabelLogAcad15";
		this.linkLabelLogAcad15.Size = new System.Drawing.Size(240, 23);
		this.linkLabelLogAcad15.TabIndex = 24;
		this.linkLabelLogAcad15.TabStop = true;
		this.linkLabelLogAcad15.Text = "AutoCAD 2000, 2000i, 2002";
		this.linkLabelLogAcad15.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelLogAcad15_LinkClicked);
		// 
		// labelLogPBPdf
		// 
		this.labelLogPBPdf.Location = new System.Drawing.Point(40, 136);
		this.labelLogPBPdf.Name = "labelLogPBPdf";
		this.labelLogPBPdf.Size = new System.Drawing.Size(192, 23);
		this.labelLogPBPdf.TabIndex = 6;
		this.labelLogPBPdf.Text = "Pushbutton PDF Logs";
		// 
		// buttonLogExplore
		// 
		this.buttonLogExplore.Location = new System.Drawing.Point(224, 88);
		this.buttonLogExplore.Name = "buttonLogExplore";
		this.buttonLogExplore.Size = new System.Drawing.Size(82, 28);
		this.buttonLogExplore.TabIndex = 23;
		this.buttonLogExplore.Text = "Explore";
		this.buttonLogExplore.Click += new System.EventHandler(this.buttonLogExplore_Click);
		// 
		// textBoxLogFolder
		// 
		this.textBoxLogFolder.Location = new System.Drawing.Point(136, 56);
		this.textBoxLogFolder.Name = "textBoxLogFolder";
		this.textBoxLogFolder.ReadOnly = true;
		this.textBoxLogFolder.Size = new System.Drawing.Size(432, 25);
		this.textBoxLogFolder.TabIndex = 21;
		this.textBoxLogFolder.Text = "";
		this.textBoxLogFolder.WordWrap = false;
		// 
		// labelLogFolder
		// 
		this.labelLogFolder.Location = new System.Drawing.Point(40, 56);
		this.labelLogFolder.Name = "labelLogFolder";
		this.labelLogFolder.TabIndex = 3;
		this.labelLogFolder.Text = "Log Folder";
		// 
		// checkBoxDebuggingOn
		// 
		this.checkBoxDebuggingOn.Location = new System.Drawing.Point(440, 16);
		this.checkBoxDebuggingOn.Name = "checkBoxDebuggingOn";
		this.checkBoxDebuggingOn.Size = new System.Drawing.Size(128, 24);
		this.checkBoxDebuggingOn.TabIndex = 20;
		this.checkBoxDebuggingOn.Text = "Debugging On";
		// 
		// buttonClearAll
		// 
		this.buttonClearAll.Location = new System.Drawing.Point(136, 88);
		this.buttonClearAll.Name = "buttonClearAll";
		this.buttonClearAll.Size = new System.Drawing.Size(82, 28);
		this.buttonClearAll.TabIndex = 22;
		this.buttonClearAll.Text = "Clear All";
		this.buttonClearAll.Click += new System.EventHandler(this.buttonClearAll_Click);
		// 
		// labelLogging
		// 
		this.labelLogging.Location = new System.Drawing.Point(24, 16);
		this.labelLogging.Name = "labelLogging";
		this.labelLogging.Size = new System.Drawing.Size(136, 23);
		this.labelLogging.TabIndex = 0;
		this.labelLogging.Text = "Mirilix Logging";
		// 
		// tabPagePrinter
		// 
		this.tabPagePrinter.Controls.AddRange(new System.Windows.Forms.Control[] {
																																							 this.groupBoxPDFPrinter,
																																							 this.groupBoxMonitor,
																																							 this.groupBoxPrinter});
		this.tabPagePrinter.Location = new System.Drawing.Point(4, 26);
		this.tabPagePrinter.Name = "tabPagePrinter";
		this.tabPagePrinter.Size = new System.Drawing.Size(584, 386);
		this.tabPagePrinter.TabIndex = 1;
		this.tabPagePrinter.Text = "Printer";
		// 
		// groupBoxPDFPrinter
		// 
		this.groupBoxPDFPrinter.Controls.AddRange(new System.Windows.Forms.Control[] {
																																									 this.checkBoxOpenInViewer,
																																									 this.checkBoxDeleteTempPS,
																																									 this.checkBoxDeleteSourcePS,
																																									 this.checkBoxPromptFileName,
																																									 this.checkBoxPromptSettings});
		this.groupBoxPDFPrinter.Location = new System.Drawing.Point(16, 16);
		this.groupBoxPDFPrinter.Name = "groupBoxPDFPrinter";
		this.groupBoxPDFPrinter.Size = new System.Drawing.Size(264, 208);
		this.groupBoxPDFPrinter.TabIndex = 4;
		this.groupBoxPDFPrinter.TabStop = false;
		this.groupBoxPDFPrinter.Text = "PDF Printer Options";
		// 
		// checkBoxOpenInViewer
		// 
		this.checkBoxOpenInViewer.Location = new System.Drawing.Point(24, 160);
		this.checkBoxOpenInViewer.Name = "checkBoxOpenInViewer";
		this.checkBoxOpenInViewer.Size = new System.Drawing.Size(224, 24);
		this.checkBoxOpenInViewer.TabIndex = 9;
		this.checkBoxOpenInViewer.Text = "Open in viewer";
		// 
		// checkBoxDeleteTempPS
		// 
		this.checkBoxDeleteTempPS.Location = new System.Drawing.Point(24, 128);
		this.checkBoxDeleteTempPS.Name = "checkBoxDeleteTempPS";
		this.checkBoxDeleteTempPS.Size = new System.Drawing.Size(224, 24);
		this.checkBoxDeleteTempPS.TabIndex = 8;
		this.checkBoxDeleteTempPS.Text = "Delete temporary PS file";
		// 
		// checkBoxDeleteSourcePS
		// 
		this.checkBoxDeleteSourcePS.Location = new System.Drawing.Point(24, 96);
		this.checkBoxDeleteSourcePS.Name = "checkBoxDeleteSourcePS";
		this.checkBoxDeleteSourcePS.Size = new System.Drawing.Size(224, 24);
		this.checkBoxDeleteSourcePS.TabIndex = 7;
		this.checkBoxDeleteSourcePS.Text = "Delete source PS file";
		// 
		// checkBoxPromptFileName
		// 
		this.checkBoxPromptFileName.Location = new System.Drawing.Point(24, 64);
		this.checkBoxPromptFileName.Name = "checkBoxPromptFileName";
		this.checkBoxPromptFileName.Size = new System.Drawing.Size(224, 24);
		this.checkBoxPromptFileName.TabIndex = 6;
		this.checkBoxPromptFileName.Text = "Prompt for file name";
		// 
		// checkBoxPromptSettings
		// 
		this.checkBoxPromptSettings.Location = new System.Drawing.Point(24, 32);
		this.checkBoxPromptSettings.Name = "checkBoxPromptSettings";
		this.checkBoxPromptSettings.Size = new System.Drawing.Size(224, 24);
		this.checkBoxPromptSettings.TabIndex = 5;
		this.checkBoxPromptSettings.Text = "Prompt for output settings ";
		// 
		// groupBoxMonitor
		// 
		this.groupBoxMonitor.Controls.AddRange(new System.Windows.Forms.Control[] {
																																								this.buttonMonitorStop,
																																								this.textBoxMonitorStatus,
																																								this.labelMonitorStatus,
																																								this.textBoxMonitorExe,
																																								this.labelPrinterMonitor,
																																								this.buttonMonitorRestart});
		this.groupBoxMonitor.Location = new System.Drawing.Point(16, 232);
		this.groupBoxMonitor.Name = "groupBoxMonitor";
		this.groupBoxMonitor.Size = new System.Drawing.Size(552, 136);
		this.groupBoxMonitor.TabIndex = 15;
		this.groupBoxMonitor.TabStop = false;
		this.groupBoxMonitor.Text = "PDF Port Monitor";
		// 
		// buttonMonitorStop
		// 
		this.buttonMonitorStop.Location = new System.Drawing.Point(384, 64);
		this.buttonMonitorStop.Name = "buttonMonitorStop";
		this.buttonMonitorStop.Size = new System.Drawing.Size(82, 28);
		this.buttonMonitorStop.TabIndex = 19;
		this.buttonMonitorStop.Text = "Stop";
		this.buttonMonitorStop.Click += new System.EventHandler(this.buttonMonitorStop_Click);
		// 
		// textBoxMonitorStatus
		// 
		this.textBoxMonitorStatus.Location = new System.Drawing.Point(192, 64);
		this.textBoxMonitorStatus.Name = "textBoxMonitorStatus";
		this.textBoxMonitorStatus.ReadOnly = true;
		this.textBoxMonitorStatus.TabIndex = 17;
		this.textBoxMonitorStatus.Text = "";
		// 
		// labelMonitorStatus
		// 
		this.labelMonitorStatus.Location = new System.Drawing.Point(192, 40);
		this.labelMonitorStatus.Name = "labelMonitorStatus";
		this.labelMonitorStatus.TabIndex = 20;
		this.labelMonitorStatus.Text = "Status";
		// 
		// textBoxMonitorExe
		// 
		this.textBoxMonitorExe.Location = new System.Drawing.Point(24, 64);
		this.textBoxMonitorExe.Name = "textBoxMonitorExe";
		this.textBoxMonitorExe.ReadOnly = true;
		this.textBoxMonitorExe.Size = new System.Drawing.Size(168, 25);
		this.textBoxMonitorExe.TabIndex = 16;
		this.textBoxMonitorExe.Text = "";
		// 
		// labelPrinterMonitor
		// 
		this.labelPrinterMonitor.Location = new System.Drawing.Point(24, 40);
		this.labelPrinterMonitor.Name = "labelPrinterMonitor";
		this.labelPrinterMonitor.Size = new System.Drawing.Size(120, 23);
		this.labelPrinterMonitor.TabIndex = 18;
		this.labelPrinterMonitor.Text = "Printer Monitor";
		// 
		// buttonMonitorRestart
		// 
		this.buttonMonitorRestart.Location = new System.Drawing.Point(296, 64);
		this.buttonMonitorRestart.Name = "buttonMonitorRestart";
		this.buttonMonitorRestart.Size = new System.Drawing.Size(82, 28);
		this.buttonMonitorRestart.TabIndex = 18;
		this.buttonMonitorRestart.Text = "Restart";
		this.buttonMonitorRestart.Click += new System.EventHandler(this.buttonMonitorRestart_Click);
		// 
		// groupBoxPrinter
		// 
		this.groupBoxPrinter.Controls.AddRange(new System.Windows.Forms.Control[] {
																																								this.labelDefaultPage,
																																								this.comboBoxDefaultPage,
																																								this.textBoxPrinterPort,
																																								this.textBoxPrinterDriver,
																																								this.textBoxPrinterName,
																																								this.labelPrinterPort,
																																								this.labelPrinterDriver,
																																								this.labelPrinterName,
																																								this.buttonReinstallPrinter});
		this.groupBoxPrinter.Location = new System.Drawing.Point(288, 16);
		this.groupBoxPrinter.Name = "groupBoxPrinter";
		this.groupBoxPrinter.Size = new System.Drawing.Size(280, 208);
		this.groupBoxPrinter.TabIndex = 10;
		this.groupBoxPrinter.TabStop = false;
		this.groupBoxPrinter.Text = "PDF Printer";
		// 
		// labelDefaultPage
		// 
		this.labelDefaultPage.Location = new System.Drawing.Point(8, 146);
		this.labelDefaultPage.Name = "labelDefaultPage";
		this.labelDefaultPage.Size = new System.Drawing.Size(64, 23);
		this.labelDefaultPage.TabIndex = 16;
		this.labelDefaultPage.Text = "Default";
		this.labelDefaultPage.TextAlign = System.Drawing.ContentAlignment.TopRight;
		// 
		// comboBoxDefaultPage
		// 
		this.comboBoxDefaultPage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.comboBoxDefaultPage.Items.AddRange(new object[] {
																														BREW_DEFAULT_DEFAULT_PAGE_SIZE,
																														"A4"});
		this.comboBoxDefaultPage.Location = new System.Drawing.Point(72, 144);
		this.comboBoxDefaultPage.Name = "comboBoxDefaultPage";
		this.comboBoxDefaultPage.Size = new System.Drawing.Size(192, 25);
		this.comboBoxDefaultPage.TabIndex = 14;
		// 
		// textBoxPrinterPort
		// 
		this.textBoxPrinterPort.Location = new System.Drawing.Point(72, 108);
		this.textBoxPrinterPort.Name = "textBoxPrinterPort";
		this.textBoxPrinterPort.ReadOnly = true;
		this.textBoxPrinterPort.Size = new System.Drawing.Size(192, 25);
		this.textBoxPrinterPort.TabIndex = 13;
		this.textBoxPrinterPort.Text = "";
		// 
		// textBoxPrinterDriver
		// 
		this.textBoxPrinterDriver.Location = new System.Drawing.Point(72, 70);
		this.textBoxPrinterDriver.Name = "textBoxPrinterDriver";
		this.textBoxPrinterDriver.ReadOnly = true;
		this.textBoxPrinterDriver.Size = new System.Drawing.Size(192, 25);
		this.textBoxPrinterDriver.TabIndex = 12;
		this.textBoxPrinterDriver.Text = "";
		// 
		// textBoxPrinterName
		// 
		this.textBoxPrinterName.Location = new System.Drawing.Point(72, 32);
		this.textBoxPrinterName.Name = "textBoxPrinterName";
		this.textBoxPrinterName.ReadOnly = true;
		this.textBoxPrinterName.Size = new System.Drawing.Size(192, 25);
		this.textBoxPrinterName.TabIndex = 11;
		this.textBoxPrinterName.Text = "";
		// 
		// labelPrinterPort
		// 
		this.labelPrinterPort.Location = new System.Drawing.Point(8, 108);
		this.labelPrinterPort.Name = "labelPrinterPort";
		this.labelPrinterPort.Size = new System.Drawing.Size(64, 23);
		this.labelPrinterPort.TabIndex = 12;
		this.labelPrinterPort.Text = "Port :";
		this.labelPrinterPort.TextAlign = System.Drawing.ContentAlignment.TopRight;
		// 
		// labelPrinterDriver
		// 
		this.labelPrinterDriver.Location = new System.Drawing.Point(8, 70);
		this.labelPrinterDriver.Name = "labelPrinterDriver";
		this.labelPrinterDriver.Size = new System.Drawing.Size(64, 23);
		this.labelPrinterDriver.TabIndex = 11;
		this.labelPrinterDriver.Text = "Driver :";
		this.labelPrinterDriver.TextAlign = System.Drawing.ContentAlignment.TopRight;
		// 
		// labelPrinterName
		// 
		this.labelPrinterName.Location = new System.Drawing.Point(8, 32);
		this.labelPrinterName.Name = "labelPrinterName";
		this.labelPrinterName.Size = new System.Drawing.Size(64, 23);
		this.labelPrinterName.TabIndex = 10;
		this.labelPrinterName.Text = "Name :";
		this.labelPrinterName.TextAlign = System.Drawing.ContentAlignment.TopRight;
		// 
		// buttonReinstallPrinter
		// 
		this.buttonReinstallPrinter.Location = new System.Drawing.Point(72, 176);
		this.buttonReinstallPrinter.Name = "buttonReinstallPrinter";
		this.buttonReinstallPrinter.Size = new System.Drawing.Size(142, 28);
		this.buttonReinstallPrinter.TabIndex = 15;
		this.buttonReinstallPrinter.Text = "Reinstall Printer";
		this.buttonReinstallPrinter.Click += new System.EventHandler(this.menuItemReinstallPrinter_Click);
		// 
		// tabPagePageSizes
		// 
		this.tabPagePageSizes.Controls.AddRange(new System.Windows.Forms.Control[] {
																																								 this.buttonPC3Change,
																																								 this.textBoxPC3Folder,
																																								 this.labelPC3Folder,
																																								 this.checkBoxArchPageSizes,
																																								 this.checkBoxISOPageSizes,
																																								 this.checkBoxAnsiPageSizes,
																																								 this.buttonPageSizesClear,
																																								 this.buttonPageSizesRefresh,
																																								 this.buttonPageSizesRebuild,
																																								 this.labelDiplayPageSizeFilter,
																																								 this.checkedListBoxPageSizes});
		this.tabPagePageSizes.Location = new System.Drawing.Point(4, 26);
		this.tabPagePageSizes.Name = "tabPagePageSizes";
		this.tabPagePageSizes.Size = new System.Drawing.Size(584, 386);
		this.tabPagePageSizes.TabIndex = 3;
		this.tabPagePageSizes.Text = "AutoCAD Page Sizes";
		// 
		// buttonPC3Change
		// 
		this.buttonPC3Change.Location = new System.Drawing.Point(544, 343);
		this.buttonPC3Change.Name = "buttonPC3Change";
		this.buttonPC3Change.Size = new System.Drawing.Size(28, 28);
		this.buttonPC3Change.TabIndex = 37;
		this.buttonPC3Change.Text = "...";
		this.buttonPC3Change.Click += new System.EventHandler(this.buttonPC3Change_Click);
		// 
		// textBoxPC3Folder
		// 
		this.textBoxPC3Folder.Location = new System.Drawing.Point(304, 344);
		this.textBoxPC3Folder.Name = "textBoxPC3Folder";
		this.textBoxPC3Folder.ReadOnly = true;
		this.textBoxPC3Folder.Size = new System.Drawing.Size(240, 25);
		this.textBoxPC3Folder.TabIndex = 36;
		this.textBoxPC3Folder.Text = "";
		this.toolTip.SetToolTip(this.textBoxPC3Folder, "Double click to explore!");
		this.textBoxPC3Folder.WordWrap = false;
		this.textBoxPC3Folder.DoubleClick += new System.EventHandler(this.textBoxPC3Folder_DoubleClick);
		// 
		// labelPC3Folder
		// 
		this.labelPC3Folder.Location = new System.Drawing.Point(304, 320);
		this.labelPC3Folder.Name = "labelPC3Folder";
		this.labelPC3Folder.Size = new System.Drawing.Size(240, 23);
		this.labelPC3Folder.TabIndex = 8;
		this.labelPC3Folder.Text = "Mirilix PC3 Folder";
		this.toolTip.SetToolTip(this.labelPC3Folder, "Double click to reset path!");
		this.labelPC3Folder.DoubleClick += new System.EventHandler(this.labelPC3Folder_DoubleClick);
		// 
		// checkBoxArchPageSizes
		// 
		this.checkBoxArchPageSizes.Location = new System.Drawing.Point(416, 8);
		this.checkBoxArchPageSizes.Name = "checkBoxArchPageSizes";
		this.checkBoxArchPageSizes.Size = new System.Drawing.Size(72, 24);
		this.checkBoxArchPageSizes.TabIndex = 31;
		this.checkBoxArchPageSizes.Text = "ARCH";
		this.checkBoxArchPageSizes.CheckedChanged += new System.EventHandler(this.checkBoxArchPageSizes_CheckedChanged);
		// 
		// checkBoxISOPageSizes
		// 
		this.checkBoxISOPageSizes.Location = new System.Drawing.Point(488, 8);
		this.checkBoxISOPageSizes.Name = "checkBoxISOPageSizes";
		this.checkBoxISOPageSizes.Size = new System.Drawing.Size(72, 24);
		this.checkBoxISOPageSizes.TabIndex = 32;
		this.checkBoxISOPageSizes.Text = "ISO";
		this.checkBoxISOPageSizes.CheckedChanged += new System.EventHandler(this.checkBoxISOPageSizes_CheckedChanged);
		// 
		// checkBoxAnsiPageSizes
		// 
		this.checkBoxAnsiPageSizes.Location = new System.Drawing.Point(352, 8);
		this.checkBoxAnsiPageSizes.Name = "checkBoxAnsiPageSizes";
		this.checkBoxAnsiPageSizes.Size = new System.Drawing.Size(72, 24);
		this.checkBoxAnsiPageSizes.TabIndex = 30;
		this.checkBoxAnsiPageSizes.Text = "ANSI";
		this.checkBoxAnsiPageSizes.CheckedChanged += new System.EventHandler(this.checkBoxAnsiPageSizes_CheckedChanged);
		// 
		// buttonPageSizesClear
		// 
		this.buttonPageSizesClear.Location = new System.Drawing.Point(200, 344);
		this.buttonPageSizesClear.Name = "buttonPageSizesClear";
		this.buttonPageSizesClear.Size = new System.Drawing.Size(82, 28);
		this.buttonPageSizesClear.TabIndex = 35;
		this.buttonPageSizesClear.Text = "Clear";
		this.buttonPageSizesClear.Click += new System.EventHandler(this.buttonPageSizesClear_Click);
		// 
		// buttonPageSizesRefresh
		// 
		this.buttonPageSizesRefresh.Location = new System.Drawing.Point(24, 344);
		this.buttonPageSizesRefresh.Name = "buttonPageSizesRefresh";
		this.buttonPageSizesRefresh.Size = new System.Drawing.Size(82, 28);
		this.buttonPageSizesRefresh.TabIndex = 33;
		this.buttonPageSizesRefresh.Text = "Refresh";
		this.buttonPageSizesRefresh.Click += new System.EventHandler(this.buttonPageSizesRefresh_Click);
		// 
		// buttonPageSizesRebuild
		// 
		this.buttonPageSizesRebuild.Location = new System.Drawing.Point(112, 344);
		this.buttonPageSizesRebuild.Name = "buttonPageSizesRebuild";
		this.buttonPageSizesRebuild.Size = new System.Drawing.Size(82, 28);
		this.buttonPageSizesRebuild.TabIndex = 34;
		this.buttonPageSizesRebuild.Text = "Rebuild";
		this.buttonPageSizesRebuild.Click += new System.EventHandler(this.buttonPageSizesRebuild_Click);
		// 
		// labelDiplayPageSizeFilter
		// 
		this.labelDiplayPageSizeFilter.Location = new System.Drawing.Point(24, 8);
		this.labelDiplayPageSizeFilter.Name = "labelDiplayPageSizeFilter";
		this.labelDiplayPageSizeFilter.Size = new System.Drawing.Size(264, 23);
		this.labelDiplayPageSizeFilter.TabIndex = 1;
		this.labelDiplayPageSizeFilter.Text = "Display Page Size Filter";
		// 
		// checkedListBoxPageSizes
		// 
		this.checkedListBoxPageSizes.CheckOnClick = true;
		this.checkedListBoxPageSizes.Location = new System.Drawing.Point(24, 32);
		this.checkedListBoxPageSizes.Name = "checkedListBoxPageSizes";
		this.checkedListBoxPageSizes.Size = new System.Drawing.Size(552, 284);
		this.checkedListBoxPageSizes.TabIndex = 29;
		// 
		// timerRefresh
		// 
		this.timerRefresh.Enabled = true;
		this.timerRefresh.Interval = 1000;
		this.timerRefresh.Tick += new System.EventHandler(this.timerRefresh_Tick);
		// 
		// folderBrowserDialogPC3
		// 
		this.folderBrowserDialogPC3.Description = "Select a folder that contains the Mirilix PC3 files.";
		// 
		// buttonApply
		// 
		this.buttonApply.Location = new System.Drawing.Point(320, 432);
		this.buttonApply.Name = "buttonApply";
		this.buttonApply.Size = new System.Drawing.Size(82, 28);
		this.buttonApply.TabIndex = 3;
		this.buttonApply.Text = "Apply";
		this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
		// 
		// FormPbMngr
		// 
		this.AutoScaleBaseSize = new System.Drawing.Size(7, 18);
		this.ClientSize = new System.Drawing.Size(610, 465);
		this.Controls.AddRange(new System.Windows.Forms.Control[] {
																																this.buttonApply,
																																this.buttonCancel,
																																this.buttonOK,
																																this.tabControlMain});
		this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.MaximizeBox = false;
		this.Menu = this.mainMenu;
		this.MinimizeBox = false;
		this.Name = "FormPbMngr";
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.Text = APP_NAME;
		this.panelBrew.ResumeLayout(false);
		this.tabControlMain.ResumeLayout(false);
		this.tabPagePlugin.ResumeLayout(false);
		this.tabPageLogging.ResumeLayout(false);
		this.tabPagePrinter.ResumeLayout(false);
		this.groupBoxPDFPrinter.ResumeLayout(false);
		this.groupBoxMonitor.ResumeLayout(false);
		this.groupBoxPrinter.ResumeLayout(false);
		this.tabPagePageSizes.ResumeLayout(false);
		this.ResumeLayout(false);

	}

	/// <summary>
	/// Handler for /install_user. It adds menus only for the user-based plugins and does no printer
	/// work.
	/// </summary>
	private void ProcessInstallUser()
	{
		try 
		{
			log.Begin("FormPbMngr.ProcessInstallUser");

			foreach (MirilixPlugin pi in m_UserBasedPlugins) {
				// Each plugin has its own try block, so one failing AddMenus is logged and the
				// remaining plugins still run.
				try
				{
					log.Log(null, "Install PBPDF plugin : " + pi.ProductName);

					pi.AddMenus();
				}
				catch (Exception e)
				{
					log.Err(null, null, e);
				}
			}
		}
		catch (Exception e)
		{
			log.Err(null, null, e);
		}
		finally
		{
			log.End(null);
		}
	}

	/// <summary>
	/// Makes the driver's PPD match the chosen default page. "A4" copies BbPs2Pdf_A4.ppd over
	/// BbPs2Pdf.ppd, and any other text copies the Letter file. The choice is then recorded under
	/// HKLM.
	/// </summary>
	private void SetPageSize()
	{
		try
		{
				Microsoft.Win32.RegistryKey reg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(BREWERY_REG_KEY);

				// When the Brewery key is absent, nothing is copied or recorded.
				if (reg != null)
				{
					// Example: InstallFolder "C:\Brew" gives "C:\Brew\Printer Support\Win2000\",
					// to which the PPD names are appended directly.
					string sInstallRootPath	= (string)reg.GetValue("InstallFolder") + @"\Printer Support\Win2000\"; 
					reg.Close();

					if (comboBoxDefaultPage.Text == "A4")
						File.Copy(sInstallRootPath + "BbPs2Pdf_A4.ppd", sInstallRootPath + "BbPs2Pdf.ppd", true);
					else
						File.Copy(sInstallRootPath + "BbPs2Pdf_Letter.ppd", sInstallRootPath + "BbPs2Pdf.ppd", true);

					// Gives the overwritten PPD a current timestamp after the copy.
					File.SetLastWriteTime(sInstallRootPath + "BbPs2Pdf.ppd", DateTime.Now);

					reg = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(PRINTER_DRIVER_REG_KEY);
					reg.SetValue(BREW_DEFAULT_PAGE_SIZE, comboBoxDefaultPage.Text);
					reg.Close();
				}
		}
		catch (Exception e)
		{
			log.Err(null, null, e);
		}
	}

	/// <summary>
	/// Handler for /install. On NT platforms it applies the page size and reinstalls the printer,
	/// then adds menus for every loaded plugin, not just the user-based ones.
	/// </summary>
	private void ProcessInstall()
	{
		try 
		{
			log.Begin("FormPbMngr.ProcessInstall");

			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				// Runs before Install, so the printer is installed against the PPD just copied.
				SetPageSize();

				log.Log(null, "Uninstalling Printer.");
				this.m_BrewUtil.Printer.Uninstall();
				// One-second pause between Uninstall and Install; the same sequence appears in
				// menuItemReinstallPrinter_Click.
				System.Threading.Thread.Sleep(1000);
				log.Log(null, "Installing Printer.");
				this.m_BrewUtil.Printer.Install();
				log.Log(null, "Printer Installed.");
			}


			foreach (MirilixPlugin pi in m_Plugins) {
				try
				{
					log.Log(null, "Install PBPDF plugin : " + pi.ProductName);

					pi.AddMenus();
				}
				catch (Exception e)
				{
					log.Err(null, null, e);
				}
			}
		}
		catch (Exception e)
		{
			log.Err(null, null, e);
		}
		finally
		{
			log.End(null);
		}
	}

	/// <summary>
	/// Handler for /uninstall. It unregisters the license unless an upgrade is flagged, removes the
	/// printer on NT, and deletes menus for every plugin.
	/// </summary>
	private void ProcessUninstall()
	{
		try 
		{
			log.Begin("FormPbMngr.ProcessUninstallUser");

			System.Boolean bUpgrade = false;
			try
			{
				log.Log(null, "Checking Upgrade Flag.");
	    	// Opened writable because the flag is deleted after it is read.
	    	Microsoft.Win32.RegistryKey reg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(REG_KEY_PBPDF, true);
				if (reg != null)
				{
	    	  // Only the exact string "1" counts; a missing value compares null with "1" and gives
	    	  // false.
	    	  bUpgrade = (string)reg.GetValue("Upgrade_Flag") == "1";
					log.Log(null, "Upgrade Flag : " + bUpgrade.ToString());
					// Removing the flag makes it apply to a single uninstall; the false argument
					// means no exception is raised if the flag is already gone.
					reg.DeleteValue("Upgrade_Flag", false);
					reg.Close();
				}
			}
			catch (Exception e)
			{
				log.Err(null, null, e);
			}

			if (!bUpgrade)
			{
				log.Log(null, "Unregistering Software.");					
				this.m_RegStein.Unregister(PRODUCT_CODE, 0);
				
				try
				{
					double a = Double.Parse("k");
				}
				catch (Exception e)
				{
					if (e!= null)
					{
					}
				}
			}

			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				log.Log(null, "Uninstalling Printer.");
				this.m_BrewUtil.Printer.Uninstall();
			}

			// Unlike install, there is no per-plugin try here, so an exception from one
			// DeleteMenus skips the rest and goes to the outer catch.
			foreach (MirilixPlugin pi in m_Plugins) {
				log.Log(null, "Removing plugin : " + pi.ProductName);
				pi.DeleteMenus();
			}
		}
		catch (Exception e)
		{
			log.Err(null, null, e);
		}
		finally
		{
			log.End(null);
		}
	}

	/// <summary>
	/// Handler for /register. It scans every argument, including the "/register" switch itself,
	/// which matches no case.
	/// </summary>
	private void ProcessRegister(string[] args)
	{
		try 
		{
			log.Begin("FormPbMngr.ProcessRegister");

			string sSerialNumber   = "";
			string sProductKey     = "";

			char[] tokens = {':','='};
			foreach (string arg in args) 
			{
				// Splits on ':' or '='. For example, "/sn:ab12-cd" gives "/sn" and "ab12-cd", and
				// the serial becomes "AB12-CD". Only the first piece after the switch is kept, so
				// "/pk=AB=CD" yields "AB".
				string[] arTokens = arg.Split(tokens);
				string sTerms    = "";
				string sDefn     = "";
				if (arTokens.Length > 0) 
				{
					sTerms = arTokens[0];
					if (arTokens.Length > 1)
						sDefn = arTokens[1];
				}

				// Switch names are matched case-insensitively. When a switch appears more than
				// once, the last occurrence wins.
				switch (sTerms.ToLower())
				{
					case "/sn":			sSerialNumber = sDefn.ToUpper(); break;
					case "/pk":			sProductKey   = sDefn.ToUpper(); break;
				}
			}

			// Registration runs only when both the serial number and the product key are
			// non-empty; otherwise the method only logs begin and end.
			if (sSerialNumber.Length > 0 && sProductKey.Length > 0)
			{
				log.Log(null, "Registering Software.");					
				this.m_RegStein.RegisterSilent(0, sSerialNumber, sProductKey, PRODUCT_CODE);

				try
				{
					double a = Double.Parse("k");
				}
				catch (Exception e)
				{
					if (e!= null)
					{
					}
				}
			}
		}
		catch (Exception e)
		{
			log.Err(null, null, e);
		}
		finally
		{
			log.End(null);
		}
	}

	private void ProcessPrinterName()
	{
		MessageBox.Show(this, "Mirilix Printer Name : " + this.m_BrewUtil.Printer.Name, APP_NAME);
	}

	/// <summary>
	/// The main entry point for the application.
	/// </summary>
	[STAThread]
	static void Main(string[] args)
	{
		try
		{
			// GetSerialNumber is static and creates its own registration object, because no form
			// exists yet when the log is opened.
			log.Open(LOG_PBADMIN, "Pushbutton PDF Administrator 5", GetSerialNumber());

			try
			{
				log.Begin("FormPbMngr.Main");
				// The form is built even for command-line actions, so the constructor's registry
				// and plugin loading always happen before a switch runs.
				FormPbMngr f = new FormPbMngr();

				if (args.Length > 0) 
				{
					// Only the first argument selects the action, and an unknown switch does
					// nothing; ProcessRegister reads the full args array itself.
					string sSwitch = args[0];
        
					switch (sSwitch.ToLower())
					{	
					  case "/install_user":		f.ProcessInstallUser(); break;
					  case "/install":				f.ProcessInstall();  break;
					  case "/uninstall":			f.ProcessUninstall();  break;
						case "/register":			f.ProcessRegister(args);  break;
						// Reuses the menu handler. Its use of this.Handle creates the window
						// handle even though the form is never shown.
						case "/about":				f.menuItemAbout_Click(f, null);  break;
						case "/printername":		f.ProcessPrinterName(); break;
		
					  default:      						break;
					}
				}
				else
				{
					// Reached only when there are no arguments; the dialog runs its own message
					// loop until it closes.
					Application.Run(f);
				}
			}
			catch (Exception e)
			{
				log.Err(null, null, e);
			}
			finally
			{
				log.End(null);
			}

			log.Close();
		}
    catch (Exception e)
    {
			// Last resort for failures outside the inner block, such as log.Open, or errors
			// escaping log.End or log.Close.
			MessageBox.Show("General Exception: " + e.Message, APP_NAME);
		}
	}

	static string GetSerialNumber()
	{
		string sSerialNumber = "";
		try 
		{
			CoMirilixRegistration2Class RegStein = new CoMirilixRegistration2Class();
			sSerialNumber = RegStein.GetSerialNumber(PRODUCT_CODE);

			try
			{
				double a = Double.Parse("k");
			}
			catch (Exception e)
			{
				if (e!= null)
				{
				}
			}
		}
    catch (Exception e)
    {
			if (e!= null)
			{
			}
		}

		// A null or empty serial number, including one left empty by a caught exception, is logged
		// as "Unregistered".
		if (sSerialNumber == null || sSerialNumber == "")
			sSerialNumber = "Unregistered";
			
		return sSerialNumber;
	}

	void LoadPrinterValues()
	{
		//
		// Printer
		// 
		try
		{
			// The port name is fixed text and is not read from the printer utility.
			textBoxPrinterPort.Text   = "MIRILIXPDFPORT";
			textBoxPrinterDriver.Text = m_BrewUtil.Printer.DriverName;
			textBoxPrinterName.Text   = m_BrewUtil.Printer.Name;
		}
		catch (Exception e)
		{
			log.Err("PbMngr5.LoadPrinterValues", null, e);
		}

		//
		// Monitor
		//
		try
		{
			// When several MicroBrw processes exist, the loop leaves the last one in the array as
			// the tracked process.
			Process[] processArray = Process.GetProcessesByName("MicroBrw");
		
			foreach(Process process in processArray)
			{
				if (process.ProcessName == "MicroBrw")
				{
					m_MicroBrewProcess = process;
				}
			}
		}
		catch (Exception e)
		{
			log.Err("PbMngr5.LoadPrinterValues", null, e);
		}
	}

	void UpdateMenu()
	{
		// Register is enabled unless IsRegistered returns exactly 1, and Release takes the
		// opposite state, so exactly one of the two menu items is enabled.
		menuItemRegisterPbPDF.Enabled   = (m_RegStein.IsRegistered((int)PRODUCT_CODE) != 1);

		try 
		{
			double a = Double.Parse("k");
		}
		catch (Exception e)
		{
			if (e!= null)
			{
			}
		}
	
		menuItemUnregisterPbPDF.Enabled = !menuItemRegisterPbPDF.Enabled;
	}

	/// <summary>
	/// Creates one plugin of pPluginType for each subkey of the HKLM key pRegPath. It returns true
	/// if at least one plugin initialized. pPluginType must derive from MirilixPlugin and take a
	/// single string argument.
	/// </summary>
	public bool LoadPlugins(string pRegPath, Type pPluginType, bool bUserBased)
	{
		bool	bSuccess	= false;
		Microsoft.Win32.RegistryKey reg = null;

		try
		{
			log.Begin("FormPbMngr.LoadPlugins");

    	// When the key is absent, OpenSubKey returns null, GetSubKeyNames throws, and the catch
    	// logs the error and returns false.
    	reg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(pRegPath);
    	string[] sVersions = reg.GetSubKeyNames();
	    foreach (String sVersion in sVersions) 
			{
				// The full subkey path is passed. For example, pRegPath "...\R16.0" with subkey
				// "X" gives "...\R16.0\X".
				Object[] args = {pRegPath + @"\" + sVersion};
				// There is no per-subkey try, so an exception from one constructor stops the
				// remaining subkeys under this root.
				MirilixPlugin p = (MirilixPlugin)Activator.CreateInstance(pPluginType, args);
				if (p.IsInitialized)
				{
					log.Log(null, "Initialized Plugin : " + p.ProductName);

					// AddTo and m_Plugins.Add are called in pairs, which keeps the checklist and
					// list indexes aligned.
					p.AddTo(checkedListBox);
					m_Plugins.Add(p);
					if (bUserBased)
						m_UserBasedPlugins.Add(p);
					bSuccess = true;
				}
				else
				{
					log.Log(null, "Failed to Initialized Plugin : " + p.ProductName);
				}
			}
		}
		catch (Exception e)
		{
			log.Err(null, null, e);
		}
		finally
		{
			if (reg != null)
				reg.Close();
			log.End(bSuccess.ToString());
		}

		return bSuccess;
	}

	/// <summary>
	/// Adds a single SolidWorks plugin when any subkey under HKLM Software\SolidWorks contains
	/// "solidworks" in any letter case. The plugin is built on the root key, not on the matching
	/// subkey, and is never added to the user-based list.
	/// </summary>
	private bool LoadSWPlugin()
	{
		Microsoft.Win32.RegistryKey reg = 
			Microsoft.Win32.Registry.LocalMachine.OpenSubKey(REG_KEY_SOLIDWORKS);

		if (reg != null)
		{
    	string[] sKeyNames = reg.GetSubKeyNames();
			reg.Close();

			bool bFound = false;
    	foreach (String sKeyName in sKeyNames) 
			{
				bFound = sKeyName.ToLower().IndexOf("solidworks") >= 0;
				if (bFound)
					break;
			}

			if (bFound)
			{
				MirilixPlugin p = 
					new SolidWorksPlugin(REG_KEY_SOLIDWORKS);
				if (p.IsInitialized)
				{
					log.Log(null, "Initialized Plugin : " + p.ProductName);

					p.AddTo(checkedListBox);
					m_Plugins.Add(p);
					return true;
				}
				else
				{
					log.Log(null, "Failed to Initialized Plugin : " + p.ProductName);
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Fills the dialog from the registry and discovers plugins. The order of the loads below sets
	/// the order of entries in the checklist.
	/// </summary>
	public void LoadSettings()
	{
		try
		{
			log.Begin("FormPbMngr.LoadSettings");

			Microsoft.Win32.RegistryKey reg = null;

			try
			{
				// CreateSubKey creates the HKCU key if it is missing, so the default constants
				// apply on first run.
				reg = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(PRINTER_DRIVER_REG_KEY);

				checkBoxPromptFileName.Checked  = 
					"1" == (string)reg.GetValue(BREW_PROMPTFORFILENAME, BREW_DEFAULT_PROMPTFORFILENAME);

				checkBoxPromptSettings.Checked  = 
					"1" == (string)reg.GetValue(BREW_PROMPTFORSETTINGS, BREW_DEFAULT_PROMPTFORSETTINGS);

				checkBoxDeleteSourcePS.Checked  = 
					"1" == (string)reg.GetValue(BREW_DELETESOURCEPSFILE, BREW_DEFAULT_DELETESOURCEPSFILE);

				checkBoxDeleteTempPS.Checked = 
					"1" == (string)reg.GetValue(BREW_DELETETEMPPSFILE, BREW_DEFAULT_DELETETEMPPSFILE);

				checkBoxOpenInViewer.Checked  = 
					"1" == (string)reg.GetValue(BREW_OPENINVIEWER, BREW_DEFAULT_OPENINVIEWER);

				comboBoxDefaultPage.Text = 
					(string)reg.GetValue(BREW_DEFAULT_PAGE_SIZE, BREW_DEFAULT_DEFAULT_PAGE_SIZE);

				reg.Close();
			}
			catch (Exception e)
			{
				log.Err(null, null, e);
			}

			// The lists are created here, not in the constructor; every later use depends on this
			// method having run.
			m_Plugins = new ArrayList();
			m_UserBasedPlugins = new ArrayList();

			// Later successful loads override earlier ones. If R15 and R16 both load,
			// m_sAcadPlugin ends as "AutoCAD16". The LT loads never change it.
			if (LoadPlugins(REG_KEY_AUTOCAD_15, typeof(AutoCADPlugin), false))
				m_sAcadPlugin = "AutoCAD15";

			if (LoadPlugins(REG_KEY_AUTOCAD_16, typeof(AutoCAD16Plugin), true))
				m_sAcadPlugin = "AutoCAD16";
			
			if (LoadPlugins(REG_KEY_AUTOCAD_16_1, typeof(AutoCAD16Plugin), true))
				m_sAcadPlugin = "AutoCAD16";

			LoadPlugins(REG_KEY_AUTOCAD_15_LT, typeof(AutoCADLtPlugin), false);
			LoadPlugins(REG_KEY_AUTOCAD_16_LT, typeof(AutoCAD16LtPlugin), true);

			LoadSWPlugin();

			// Constructed unconditionally; whether it appears depends only on IsInitialized.
			MirilixPlugin p = new OfficePlugin(REG_KEY_OFFICE);
			if (p.IsInitialized)
			{
				log.Log(null, "Initialized Plugin : " + p.ProductName);

				p.AddTo(checkedListBox);
				m_Plugins.Add(p);
			}
			else
			{
				log.Log(null, "Failed to Initialized Plugin : " + p.ProductName);
			}

			reg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(BREWERY_REG_KEY);
			if (reg != null)
			{
				// GetTempPath already ends with a separator. For example, "C:\Tmp\" plus
				// TempFolder "Brew" gives "C:\Tmp\Brew\", which is the form the log file names are
				// appended to.
				m_sTempPath      = System.IO.Path.GetTempPath() + (string)reg.GetValue("TempFolder") + @"\"; 
				reg.Close();
			}
			else
			{
				m_sTempPath      = System.IO.Path.GetTempPath(); 
			}
			textBoxLogFolder.Text = m_sTempPath;

			reg = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_KEY_MIRILIX);
			if (reg != null)
			{
				// The box is checked only when DEBUG is 1; a missing key leaves it unchecked.
				checkBoxDebuggingOn.Checked   = (int)reg.GetValue("DEBUG", 0) == 1;
				reg.Close();
			}

			LoadMedias();

			// The loaded path is stored so that SaveAndExit can detect whether the user changed
			// it.
			m_sPC3Path = AutoCADPlugin.GetPC3Folder(false);
			textBoxPC3Folder.Text = m_sPC3Path;
		}
		catch (Exception e)
		{
			log.Err(null, null, e);
		}
		finally
		{
			log.End(null);
		}
	}

	/// <summary>
	/// Writes the controls back, despite its name it does not close the form; the OK and Save menu
	/// handler closes it afterwards. The page size goes only to HKCU here, and the PPD and HKLM
	/// value change only on install or reinstall.
	/// </summary>
	public void SaveAndExit()
	{
		try
		{
			log.Begin("FormPbMngr.ProcessInstallUser");



			Microsoft.Win32.RegistryKey reg = 
				Microsoft.Win32.Registry.CurrentUser.CreateSubKey(PRINTER_DRIVER_REG_KEY);

			reg.SetValue(BREW_PROMPTFORSETTINGS, (checkBoxPromptSettings.Checked)? "1":"0");
			reg.SetValue(BREW_PROMPTFORFILENAME, (checkBoxPromptFileName.Checked)? "1":"0");
			reg.SetValue(BREW_DELETESOURCEPSFILE,(checkBoxDeleteSourcePS.Checked)?"1":"0");
			reg.SetValue(BREW_DELETETEMPPSFILE,  (checkBoxDeleteTempPS.Checked)?  "1":"0");
			reg.SetValue(BREW_OPENINVIEWER ,     (checkBoxOpenInViewer.Checked)?   "1":"0");
			reg.SetValue(BREW_DEFAULT_PAGE_SIZE , (comboBoxDefaultPage.Text)); 

			reg.Close();

			reg = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_KEY_MIRILIX);
			if (reg != null)
			{
				// DEBUG is written as an integer, unlike the string "1"/"0" printer options.
				reg.SetValue("DEBUG", checkBoxDebuggingOn.Checked? 1:0);
				reg.Close();
			}

			foreach (MirilixPlugin p in m_Plugins)
			{
				// Each initialized plugin reads its own state from the shared checklist.
				if (p.IsInitialized)
					p.Update(checkedListBox);
			}

			foreach (Mirilix.SDK.Media media in checkedListBoxPageSizes.Items)
			{
				// Every media entry is saved, checked or not, with Display taken from the checked
				// state in the list.
				media.Display = checkedListBoxPageSizes.CheckedItems.Contains(media);
				media.Save();
			}

			// m_sPC3Path is not updated after saving, so a later Apply writes the value again
			// whenever the box still differs from the startup value.
			if (this.textBoxPC3Folder.Text != m_sPC3Path)
			{
				reg = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Mirilix Software\Pushbutton PDF\AutoCAD");
				if (reg != null)
				{
					reg.SetValue("PC3Path", textBoxPC3Folder.Text);
					reg.Close();
				}
			}
		}
		catch (Exception e)
		{
			log.Err(null, null, e);
		}
		finally
		{
			log.End(null);
		}
	}

	private void menuItemSaveAndExit_Click(object sender, System.EventArgs e)
	{
		SaveAndExit();
		Close();
	}


	private void buttonApply_Click(object sender, System.EventArgs e)
	{
		SaveAndExit();
	}

	/// <summary>
	/// Closes without saving; the button's DialogResult of Cancel has no effect on Close here.
	/// </summary>
	private void buttonCancel_Click(object sender, System.EventArgs e)
	{
		Close();
	}

	private void menuItemAbout_Click(object sender, System.EventArgs e)
	{
		try 
		{
			log.Begin("FormPbMngr.menuItemAbout");

			PushbuttonPub pub = new PushbuttonPub();
			pub.CreateNoApp(m_sAcadPlugin);
			// The form's window handle is passed as an int to PushbuttonPub's about display.
			pub.GUI.ShowAbout((int)this.Handle);
			pub.ReleaseNativeApp();

			// Refreshes the Register and Release menu states after the about display returns.
			UpdateMenu();
		}
		catch (Exception f)
		{
			log.Err(null, null, f);
		}
		finally
		{
			log.End(null);
		}
	}

	private void menuItemRegisterPbPDF_Click(object sender, System.EventArgs e)
	{
		try 
		{
			log.Begin("FormPbMngr.menuItemRegisterPbPDF");

			this.m_RegStein.ShowInProcess(0, PRODUCT_CODE, (int)this.Handle);
			
			try
			{
				double a = Double.Parse("k");
			}
			catch (Exception e1)
			{
				if (e1!= null)
				{
				}
			}
			// Refreshes the menu states so that they follow whatever state the registration
			// display left behind.
			UpdateMenu();
		}
		catch (Exception f)
		{
			log.Err(null, null, f);
		}
		finally
		{
			log.End(null);
		}
	}

	private void menuItemUnregisterPbPDF_Click(object sender, System.EventArgs e)
	{
		try 
		{
			log.Begin("FormPbMngr.menuItemUnregisterPbPDF");

			this.m_RegStein.Unregister(PRODUCT_CODE, (int)this.Handle);
			try
			{
				double a = Double.Parse("k");
			}
			catch (Exception e1)
			{
				if (e1!= null)
				{
				}
			}
			UpdateMenu();
		}
		catch (Exception f)
		{
			log.Err(null, null, f);
		}
		finally
		{
			log.End(null);
		}
	}

	private void menuItemReinstallPrinter_Click(object sender, System.EventArgs e)
	{
		Cursor saveCursor = this.Cursor;
		try 
		{
			log.Begin("FormPbMngr.menuItemReinstallPrinter");
			bool bInstalled = false;
			this.Cursor = Cursors.WaitCursor;
			// On other platforms bInstalled stays false, so the failure message is shown without
			// any attempt being made.
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				SetPageSize();

				this.m_BrewUtil.Printer.Uninstall();
				System.Threading.Thread.Sleep(1000);
				bInstalled = this.m_BrewUtil.Printer.Install();
			}
			MessageBox.Show(this, bInstalled? "Printer Install Succeeded!": "Printer Install Failed!", "Mirilix Administrator");
		}
		catch (Exception f)
		{
			log.Err(null, null, f);
		}
		finally
		{
			// Restored in finally, so the wait cursor is cleared even when uninstall or install
			// throws.
			this.Cursor = saveCursor;
			log.End(null);
		}
	}

	private void menuItemHelpAutoCAD_Click(object sender, System.EventArgs e)
	{
		try 
		{
			log.Begin("FormPbMngr.menuItemHelpAutoCAD.");

			PushbuttonPub pub = new PushbuttonPub();
			pub.CreateNoApp(m_sAcadPlugin);
			pub.GUI.ShowHelp();
			pub.ReleaseNativeApp();
		}
		catch (Exception f)
		{
			log.Err(null, null, f);
		}
		finally
		{
			log.End(null);
		}
	}

	private void menuItemHelpSolidWorks_Click(object sender, System.EventArgs e)
	{
		Microsoft.Win32.RegistryKey reg = null;
		try 
		{
			log.Begin("FormPbMngr.ProcessInstallUser");

		
			reg = 
				Microsoft.Win32.Registry.LocalMachine.OpenSubKey(SOLIDWORKS_PBPDF_REG_KEY);
			if (reg != null)
			{
				string sHelpFile = (string)reg.GetValue("HelpFile");
				// File.Exists returns false for a null path, so a missing HelpFile value launches
				// nothing.
				if (File.Exists(sHelpFile))
				{
					Process p = new Process();
					// Only a file name is set, so the file is opened by whatever handler the
					// system uses for its type.
					p.StartInfo.FileName= sHelpFile;
					p.Start();
				}
			}
		}
		catch (Exception f)
		{
			log.Err(null, null, f);
		}
		finally
		{
			if (reg != null)
				reg.Close();
			log.End(null);
		}
	}

	private void menuItemShowLog_Click(object sender, System.EventArgs e)
	{
		log.Show("");
	}

	private void checkedListBox_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		try
		{
			int iIndex = this.checkedListBox.SelectedIndex;
			// Relies on the list index matching m_Plugins. When nothing is selected, the index is
			// -1 and the ArrayList access throws; the empty catch absorbs that, so the description
			// simply keeps its text.
			MirilixPlugin plugin = (MirilixPlugin) this.m_Plugins[iIndex];

			this.textBoxDescription.Text = "Checking this selection will load Pushbutton PDF plugin into " + plugin.Description;
		}
		catch (Exception f)
		{
			if (f!= null)
			{
			}
		}
	}

	/// <summary>
	/// Runs every second. It shows the tracked process's name, id and state, then enables or
	/// disables the log links.
	/// </summary>
	private void timerRefresh_Tick(object sender, System.EventArgs e)
	{
		try
		{
			if (m_MicroBrewProcess != null)
			{
				if (!m_MicroBrewProcess.HasExited)
				{
					// Refresh makes Responding reflect the process's current state instead of
					// cached data.
					m_MicroBrewProcess.Refresh();
				}
				textBoxMonitorExe.Text = m_MicroBrewProcess.ProcessName + " (" + m_MicroBrewProcess.Id + ")";
				if (m_MicroBrewProcess.HasExited)
					textBoxMonitorStatus.Text = "Terminated";
				else if (m_MicroBrewProcess.Responding)
					textBoxMonitorStatus.Text = "Responding";
				else
					textBoxMonitorStatus.Text = "Not Responding";
			}
			else
			{
				this.textBoxMonitorExe.Text = "<not running>";
				this.textBoxMonitorStatus.Text = "<n/a>";
			}
			LogLinkRefresh();
		}
		catch (Exception f)
		{
			log.Err("FormPbMngr.timerRefresh_Tick", "Error Refreshsing, disabling timer!", f);
			// Any exception stops the timer for good; only Restart and Stop turn it back on.
			this.timerRefresh.Enabled = false;
		}
	}

	private void buttonMonitorRestart_Click(object sender, System.EventArgs e)
	{
		Cursor saveCursor = this.Cursor;
		this.Cursor = Cursors.WaitCursor;

		try 
		{
			log.Begin("FormPbMngr.buttonMonitorRestart");

			Process p = new Process();

			Microsoft.Win32.RegistryKey reg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(BREWERY_REG_KEY);
			if (reg != null)
			{
				// The executable path is InstallFolder plus "\Printer Support\MicroBrw.exe". When
				// the Brewery key is absent, nothing is started and the tracked process stays as
				// it was.
				p.StartInfo.FileName = (string)reg.GetValue("InstallFolder") + @"\Printer Support\MicroBrw.exe";
				reg.Close();
				// The new monitor starts before the old one is stopped.
				p.Start();

				try
				{
					if (m_MicroBrewProcess != null)
					{
						// The old process gets 5 s to exit on its own, then a close request and 3
						// s more, then Kill.
						m_MicroBrewProcess.WaitForExit(5000);
						if (!m_MicroBrewProcess.HasExited)
							m_MicroBrewProcess.CloseMainWindow();
						m_MicroBrewProcess.WaitForExit(3000);
						if (!m_MicroBrewProcess.HasExited)
							m_MicroBrewProcess.Kill();
					}
				}
				catch (Exception e1)
				{
					log.Err(null, null, e1);
				}

				// Tracking switches to the new process even if stopping the old one failed.
				m_MicroBrewProcess = p;
			}
		}
		catch (Exception f)
		{
			log.Err(null, null, f);
		}
		finally
		{
			log.End(null);
		}

		this.Cursor = saveCursor;
		this.timerRefresh.Enabled = true;
	}

	private void buttonMonitorStop_Click(object sender, System.EventArgs e)
	{
			Cursor saveCursor = this.Cursor;
		this.Cursor = Cursors.WaitCursor;

		try 
		{
		log.Begin("FormPbMngr.buttonMonitorStop");

			if (m_MicroBrewProcess != null)
			{
				if (!m_MicroBrewProcess.HasExited)
					m_MicroBrewProcess.Kill();
				m_MicroBrewProcess.WaitForExit(3000);
			}
			// Cleared even when the process was never found, so the timer shows "<not running>".
			m_MicroBrewProcess = null;
		}
		catch (Exception f)
		{
			log.Err(null, null, f);
		}
		finally
		{
			log.End(null);
		}

		this.Cursor = saveCursor;
		this.timerRefresh.Enabled = true;
	}

	private void linkLabelLogAcad15_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
	{
		log.Show(LOG_ACAD15);
	}

	private void linkLabelLogAcad16_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
	{
		log.Show(LOG_ACAD16);
	}

	private void linkLabelLogSolidWorks_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
	{
		log.Show(LOG_SLDWKS);
	}

	private void linkLabelLogBrewery_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
	{
		log.Show(LOG_BREWERY);
	}

	private void linkLabelLogBrewery2_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
	{
		log.Show(LOG_BREWERY2);
	}

	private void linkLabelLogPbAdmin_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
	{
		log.Show(LOG_PBADMIN);
	}

	private void buttonLogExplore_Click(object sender, System.EventArgs e)
	{
		try
    {
       Process p            = new Process();
			 p.StartInfo.FileName = @"Explorer.exe";
			 p.StartInfo.Arguments= m_sTempPath;
       p.Start();
    }
    catch (Exception f)
    {
			log.Err("FormPbMngr.buttonLogExplore_Click", null, f);
		}
	}

	private void LogLinkRefresh()
	{
		// Runs on every tick, so a link becomes clickable as soon as its log file appears in
		// m_sTempPath.
		this.linkLabelLogPbAdmin.Enabled    = File.Exists(m_sTempPath + LOG_PBADMIN);
		this.linkLabelLogAcad15.Enabled     = File.Exists(m_sTempPath + LOG_ACAD15);
		this.linkLabelLogAcad16.Enabled     = File.Exists(m_sTempPath + LOG_ACAD16);
		this.linkLabelLogSolidWorks.Enabled = File.Exists(m_sTempPath + LOG_SLDWKS);
		this.linkLabelLogBrewery.Enabled    = File.Exists(m_sTempPath + LOG_BREWERY);
		this.linkLabelLogBrewery2.Enabled    = File.Exists(m_sTempPath + LOG_BREWERY2);
	}

	/// <summary>
	/// Deletes the five plugin and engine logs; the administrator's own PbMngr5.log is not touched.
	/// </summary>
	private void buttonClearAll_Click(object sender, System.EventArgs e)
	{
		try
		{
			if (File.Exists(m_sTempPath + LOG_ACAD15))
				File.Delete(m_sTempPath + LOG_ACAD15);

			if (File.Exists(m_sTempPath + LOG_ACAD16))
				File.Delete(m_sTempPath + LOG_ACAD16);

			if (File.Exists(m_sTempPath + LOG_SLDWKS))
				File.Delete(m_sTempPath + LOG_SLDWKS);

			if (File.Exists(m_sTempPath + LOG_BREWERY))
				File.Delete(m_sTempPath + LOG_BREWERY);

			if (File.Exists(m_sTempPath + LOG_BREWERY2))
				File.Delete(m_sTempPath + LOG_BREWERY2);

			LogLinkRefresh();
		}
		catch (Exception f)
		{
			log.Err("FormPbMngr.buttonClearAll_Click", null, f);
		}
	}

	/// <summary>
	/// Rebuilds the page-size list from the subkey names under HKCU ...\AutoCAD\Media. Each entry
	/// is checked according to its own Display value. When the key is absent, the list is left
	/// empty.
	/// </summary>
	private void LoadMedias()
	{
		this.checkedListBoxPageSizes.Items.Clear();

		Microsoft.Win32.RegistryKey reg = 
			Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Mirilix Software\Pushbutton PDF\AutoCAD\Media");
		if (reg != null)
		{
    	string[] sMediaNames = reg.GetSubKeyNames();
			reg.Close();

			ArrayList medias = new ArrayList();
    	foreach (String sMediaName in sMediaNames) 
			{
				Mirilix.SDK.Media media = new Mirilix.SDK.Media(sMediaName);
				medias.Add(media);
			}

			// ArrayList.Sort uses each Media's IComparable implementation to set the display
			// order.
			medias.Sort();
    	foreach (Mirilix.SDK.Media media in medias) 
			{
				this.checkedListBoxPageSizes.Items.Add(media, media.Display);
			}
		}

	}

	/// <summary>
	/// Sets the Display flag and the checkmark of every entry whose FormType equals pFormType. The
	/// change stays in memory until SaveAndExit saves each Media.
	/// </summary>
	private void PageSizeFilter(string pFormType, bool pChecked)
	{
		try
		{
			// Loops over a copy of the items, so the enumeration does not run on the list box
			// collection while SetItemChecked changes it.
			ArrayList medias = new ArrayList(this.checkedListBoxPageSizes.Items);
    	foreach (Mirilix.SDK.Media media in medias) 
			{
				if (media.FormType == pFormType)
				{
					media.Display = pChecked;
					int i = this.checkedListBoxPageSizes.Items.IndexOf(media);
					this.checkedListBoxPageSizes.SetItemChecked(i, media.Display);
				}
			}
		}
		catch (Exception f)
		{
			log.Err("FormPbMngr.CheckBoxAnsi_CheckedChanged", null, f);
		}
	}

	private void checkBoxAnsiPageSizes_CheckedChanged(object sender, System.EventArgs e)
	{
		PageSizeFilter("ANSI", this.checkBoxAnsiPageSizes.Checked);
	}

	private void checkBoxISOPageSizes_CheckedChanged(object sender, System.EventArgs e)
	{
		PageSizeFilter("ISO", this.checkBoxISOPageSizes.Checked);
	}

	private void checkBoxArchPageSizes_CheckedChanged(object sender, System.EventArgs e)
	{
		PageSizeFilter("ARCH", this.checkBoxArchPageSizes.Checked);
	}

	private void buttonPageSizesRefresh_Click(object sender, System.EventArgs e)
	{
		LoadMedias();
	}

	private void buttonPageSizesRebuild_Click(object sender, System.EventArgs e)
	{
		Cursor saveCursor = this.Cursor;
		this.Cursor = Cursors.WaitCursor;

		try
		{
			PushbuttonPub pub = new PushbuttonPub();
			// Round-trips a PushbuttonPub instance for the current AutoCAD plugin, then reloads
			// the list from the registry.
			pub.CreateNativeApp(m_sAcadPlugin);
			pub.ReleaseNativeApp();

			LoadMedias();
		}
		catch (Exception f)
		{
			log.Err("FormPbMngr.buttonPageSizesRebuild_Click", null, f);
		}

		this.Cursor = saveCursor;
	}

	private void buttonPageSizesClear_Click(object sender, System.EventArgs e)
	{
		try
		{
			// Deletes the whole Media tree. If the tree is already gone, the exception is logged,
			// and the list is reloaded either way, which leaves it empty.
			Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(@"Software\Mirilix Software\Pushbutton PDF\AutoCAD\Media");
		}
		catch (Exception f)
		{
			log.Err("FormPbMngr.buttonPageSizesClear_Click", null, f);
		}
		LoadMedias();
	}

	private void textBoxPC3Folder_DoubleClick(object sender, System.EventArgs e)
	{
		try
		{
       Process p            = new Process();
			p.StartInfo.FileName = @"Explorer.exe";
			p.StartInfo.Arguments= textBoxPC3Folder.Text;
       p.Start();
    }
    catch (Exception f)
    {
			log.Err("FormPbMngr.buttonLogExplore_Click", null, f);
		}
}

	private void buttonPC3Change_Click(object sender, System.EventArgs e)
	{
		try
		{
			this.folderBrowserDialogPC3.SelectedPath = textBoxPC3Folder.Text;
			// The dialog opens at the current folder. The text changes only when the user picks OK
			// and a different folder.
			if (this.folderBrowserDialogPC3.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
			{
				if (this.folderBrowserDialogPC3.SelectedPath != textBoxPC3Folder.Text)
				{
					// The text box is updated before the copy prompt, so answering No still
					// changes the folder that SaveAndExit will store.
					textBoxPC3Folder.Text = folderBrowserDialogPC3.SelectedPath;
					if (MessageBox.Show(this, "Copy Mirilix PC3 files to '" + textBoxPC3Folder.Text + "' folder?", APP_NAME,
						MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
					{
						AutoCADPlugin.CopyPC3FilesToFolder(textBoxPC3Folder.Text);
					}
				}
			}
		}
		catch (Exception f)
		{
			log.Err("FormPbMngr.buttonPC3Change", null, f);
		}
	}

	private void labelPC3Folder_DoubleClick(object sender, System.EventArgs e)
	{
		if (MessageBox.Show(this, "Would you like to reset to default value", APP_NAME,
			MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
		{
			Microsoft.Win32.RegistryKey reg = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Mirilix Software\Pushbutton PDF\AutoCAD");
			if (reg != null)
			{
				// The stored PC3Path is deleted at once, not on save; false means no exception if
				// it is already absent.
				reg.DeleteValue("PC3Path", false);
				reg.Close();
			}

			// The folder from GetPC3Folder(true) replaces the text box value. If it differs from
			// the startup value, SaveAndExit writes it back as PC3Path.
			textBoxPC3Folder.Text = AutoCADPlugin.GetPC3Folder(true);
		}
	}
}//class
}//namespace
