/*
 * Connects an AutoCAD session to a PDF publishing layer. It attaches to AutoCAD or starts it,
 * tracks open drawings as native document wrappers, and turns one or more layouts or views of the
 * active drawing into a single PDF. Initialize first restores printer settings left behind by an
 * earlier run. It then records the paper sizes of the plug-in's PC3 device by briefly redirecting
 * AutoCAD's printer configuration path, and only then hooks the document open, new and save
 * events. ConvertToPDF validates the active drawing, works out the target file, plots each
 * selected sheet into one PubDoc and saves it, with BackgroundPlot held at zero and restored
 * afterwards. Registry helpers supply install folders, per-release settings and the PC3
 * configuration name to plot with.
 */
#region  Using Directives

using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Web;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

using Microsoft.Win32;

using AutoCAD;
using Mirilix.SDK;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI;

#endregion

namespace Mirilix.ZenroRel
{
    /// <summary>
    /// Host-specific plug-in for AutoCAD. m_oNativeApp, m_oNativeDocs, m_oGlobalConversionSettings,
    /// m_oSubActiveDoc and Hwnd come from APlugin, and the methods here fill and read them.
    /// </summary>
    public class AcadPlugin : APlugin
    {
        /// <summary>
        /// Prefix for log entries, joined with the method name, e.g. CLASS_NAME + "Initialize()".
        /// </summary>
        private const string CLASS_NAME = "ZenroRel.AcadPlugin.";

        /// <summary>
        /// Machine-wide and per-user key for this host's settings. The per-user form is extended
        /// with GetCurVerPath, so each AutoCAD release keeps its own saved profile and printer
        /// path.
        /// </summary>
        public const string APP_REG_KEY = @"Software\Mirilix Software\Pushbutton PDF\AutoCAD";
        public const string PBPDF_REG_KEY = @"Software\Mirilix Software\Pushbutton PDF";

        #region  Member Vars

        /// <summary>
        /// Typed view of m_oNativeApp. It is null after InitializeNoApp, and ValidateActiveDoc
        /// checks it before any conversion.
        /// </summary>
        private AcadApplication m_oAcadApp;

        /// <summary>
        /// Static, so all instances share the message helper created by the most recent
        /// constructor.
        /// </summary>
        private static BBMsgBox bbMsgBox;
        /// <summary>
        /// BackgroundPlot value saved by SetBatchEnabled and put back by ResetBatchEnabled; -1
        /// marks that no value was read.
        /// </summary>
        private short m_iBackgroundPlotOld = 0;

        #endregion

        #region  Class methods

        /// <summary>
        /// Shows resource message pErrorId parented to the window in Hwnd, which ConvertToPDF sets
        /// from the caller's handle. The caller acts on the returned button.
        /// </summary>
        public DialogResult MsgBox(string pErrorId)
        {
            return bbMsgBox.MsgBox(new WinWrapper(this.Hwnd), pErrorId, "");
        }

        /// <summary>
        /// Same as the one-argument form, with pParam passed into the message text, e.g. the locked
        /// PDF path or the PDF file extension.
        /// </summary>
        public DialogResult MsgBox(string pErrorId, string pParam)
        {
            return bbMsgBox.MsgBox(new WinWrapper(this.Hwnd), pErrorId, pParam);
        }

        #endregion

        #region  Constructor

        /// <summary>
        /// The log is opened before anything else runs, because the message helper built next is
        /// handed the same log.
        /// </summary>
        public AcadPlugin()
        {
            PushbuttonPub.log.Open("PbPdfAcad16.log", "AutoCAD 16 v" + PushbuttonPub.GetVersion() + " dll:" + this.Version(), PushbuttonPub.SerialNumber);
            bbMsgBox = new BBMsgBox("Mirilix.ZenroRel.AcadResource", Assembly.GetExecutingAssembly(), this.GetHelpFile(), "Mirilix Pushbutton PDF", PushbuttonPub.log);
        }

        #endregion

        #region  Virtual Method Handlers

        /// <summary>
        /// NewDrawing handler: treats the new active drawing like an opened one by passing its name
        /// to OnDocOpenStub. Errors are only logged, so the AutoCAD event is not interrupted.
        /// </summary>
        internal void OnDocNewX()
        {
            try
            {
                ANativeDoc oDoc = GetActiveDoc();
                OnDocOpenStub(oDoc.FullName);
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "OnDocOpenX", null, oEx);
            }
        }

        /// <summary>
        /// EndOpen handler: forwards only when the opened file is the active drawing. Calling
        /// GetActiveDoc also registers a wrapper for that drawing if none exists.
        /// </summary>
        internal void OnDocOpenX(string pFileName)
        {
            try
            {
                ANativeDoc oDoc = GetActiveDoc();
                if (oDoc.FullName == pFileName)
                {
                    OnDocOpenStub(pFileName);
                }
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "OnDocOpenX", null, oEx);
            }
        }

        /// <summary>
        /// BeginSave handler; exceptions from OnDocSaveStub are not caught here.
        /// </summary>
        internal void OnDocBeginSave(string FileName)
        {
            OnDocSaveStub(FileName);
        }

        #endregion

        #region  Interface implementation

        /// <summary>
        /// Returns false, after logging, if any step throws. The event handlers are attached only
        /// when every earlier step succeeded.
        /// </summary>
        [DispId(1)]
        public override bool Initialize(object pNativeApp)
        {
            bool bRet = true;
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "Initialize()");

                // Without a host application the plug-in starts AutoCAD itself; QuitApp ends it.
                m_oNativeApp = (pNativeApp != null) ? pNativeApp : new AcadApplication();
                m_oAcadApp = (AcadApplication)m_oNativeApp;
                // Fresh conversion settings and an empty wrapper list on each call, so a second
                // Initialize keeps no documents from an earlier session.
                m_oGlobalConversionSettings = new AcadConversionSettings();
                m_oNativeDocs.Clear();

                // Preferences still set by a run that did not end are put back first.
                AcadResetPrefs();
                // SaveMedias runs before the event handlers are attached, so the temporary drawing
                // it adds and closes never reaches OnDocNewX.
                SaveMedias();

                // EndOpen passes the file name, which OnDocOpenX compares with the active
                // drawing's full name.
                m_oAcadApp.EndOpen += new _DAcadApplicationEvents_EndOpenEventHandler(OnDocOpenX);
                m_oAcadApp.NewDrawing += new _DAcadApplicationEvents_NewDrawingEventHandler(OnDocNewX);
                m_oAcadApp.BeginSave += new _DAcadApplicationEvents_BeginSaveEventHandler(OnDocBeginSave);
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "Initialize()", null, oEx);
                bRet = false;
            }
            finally
            {
                PushbuttonPub.log.End(bRet.ToString());
            }
            return bRet;
        }

        /// <summary>
        /// Prepares settings without an AutoCAD instance. m_oAcadApp stays null, so
        /// ValidateActiveDoc rejects any later conversion. The result is true on every path that
        /// returns.
        /// </summary>
        [DispId(2)]
        public override bool InitializeNoApp()
        {
            bool bRet = true;
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "InitializeNoApp()");

                m_oGlobalConversionSettings = new AcadConversionSettings();
                m_oAcadApp = null;

                m_oNativeDocs.Clear();
            }
            finally
            {
                PushbuttonPub.log.End(bRet.ToString());
            }
            return true;

        }

        /// <summary>
        /// Button entry point: reads the three user options and converts with no XML report and no
        /// fixed output folder. The file therefore goes next to the drawing or to the last PDF
        /// folder.
        /// </summary>
        [DispId(3)]
        public override void ConvertToPDF(int pHwnd, int pRegCode)
        {
            bool bOpenInViewer = m_oGlobalConversionSettings.GetBool("OpenInViewer");
            bool bPromptForFileName = m_oGlobalConversionSettings.GetBool("PromptForFileName");
            bool bDeletePsFile = m_oGlobalConversionSettings.GetBool("DeletePs");

            ConvertToPDF(pHwnd, pRegCode, null, null, bPromptForFileName, bOpenInViewer, bDeletePsFile);
        }


        /// <summary>
        /// Converts the active drawing. Every early return still passes through finally, which
        /// restores BackgroundPlot if it was read. When pXw is given it receives one DrawingInfo
        /// element per plotted sheet, and a non-empty pOutputPath replaces the drawing's folder.
        /// </summary>
        [DispId(19)]
        public override void ConvertToPDF(int pHwnd, int pRegCode, XmlTextWriter pXw, string pOutputPath, bool pPromtFileName, bool pOpenInViewer, bool pDeletePsFile)
        {
            // -1 means BackgroundPlot was never read, so finally leaves the variable alone.
            short iBackgroundPlotOld = -1;
            AcadDocument oDoc = null;
            try
            {
                PushbuttonPub.log.Log("", "");
                PushbuttonPub.log.Begin(CLASS_NAME + "ConvertToPDF");
                PushbuttonPub.log.Log(null, "------------------------------");
                PushbuttonPub.log.Log(null, "-- Begin PDF Creation       --");
                PushbuttonPub.log.Log(null, "------------------------------");

                // Stored for MsgBox, which parents its dialogs to this handle.
                Hwnd = new IntPtr(pHwnd);

                // False when the application, the drawing wrapper or the active layout is missing.
                // The run then ends with only a log entry and no message.
                if (ValidateActiveDoc())
                {
                    AcadNativeDoc oNDoc = (AcadNativeDoc)GetActiveDoc();
                    oDoc = oNDoc.AcadDoc;

                    try
                    {
                        // Background plotting is switched off for the run and the previous value
                        // is restored when the run ends. Failures here are ignored so a document
                        // without the variable can still be converted.
                        iBackgroundPlotOld = (short)oDoc.GetVariable("BackgroundPlot");
                        short iBackgroundPlot = 0;
                        oDoc.SetVariable("BackgroundPlot", iBackgroundPlot);
                    }
                    catch (Exception)
                    {
                    }

                    // Collects every plotted sheet. It is saved once after the loop, so all sheets
                    // end up in one PDF.
                    PubDoc oDest = new PubDoc();

                    //Check for plotting all views and no views in drawing
                    if (m_oGlobalConversionSettings.GetInt("WhatToPlot") == 2 && oDoc.Views.Count == 0)
                    {
                        // WhatToPlot 2 plots named views, which GetPlotLayoutList reads from
                        // oDoc.Views; with no views there would be nothing to plot.
                        PushbuttonPub.log.Err(null, "Can not plot all views, Active Document view count is zero.", null);
                        MsgBox("MSG_ERR_PLOT_ALL_VIEWS_FAILED");
                        return;
                    }

                    // Suffix added to the PDF name only for single-layout runs (WhatToPlot 0).
                    // Backslashes become underscores so the layout name cannot add a folder level,
                    // e.g. layout "A\B" gives "-A_B".
                    string strLayoutExtend = "";
                    //append the layout name if requested
                    if (m_oGlobalConversionSettings.GetInt("WhatToPlot") == 0 && m_oGlobalConversionSettings.GetBool("AppendLayoutName"))
                    {
                       strLayoutExtend = "-" + oNDoc.CurrentSheetName.Replace('\\', '_');
                    }

                    //Get the AutoCAD filename
                    string strFileName = oNDoc.FullName;

                    //Create Output PDF filename
                    string strPdfFile = Path.GetDirectoryName(strFileName) + @"\" + Path.GetFileNameWithoutExtension(strFileName) + strLayoutExtend + ".pdf";

                    // Worked path: drawing C:\dwg\plan.dwg with suffix -A_B gives
                    // C:\dwg\plan-A_B.pdf, and with pOutputPath D:\out it becomes
                    // D:\out\plan-A_B.pdf. A non-empty pOutputPath takes precedence over the
                    // last-folder setting.
                    if (pOutputPath != null && pOutputPath.Length > 0)
                    {
                        strPdfFile = pOutputPath + @"\" + Path.GetFileNameWithoutExtension(strPdfFile) + ".pdf";
                    }
                    //The Last Save Folder feature is only used if the outfile name and path are not specified.
                    else if (m_oGlobalConversionSettings.GetBool("UseLastPDFFolder"))
                    {
                        // LastPDFFolder is written after each successful save. An empty value
                        // means none has been stored yet, and the drawing's folder is kept.
                        String strLastPDFFolder = m_oGlobalConversionSettings.GetString("LastPDFFolder");
                        if (strLastPDFFolder.Length > 0)
                        {
                            strPdfFile = strLastPDFFolder + @"\" + Path.GetFileNameWithoutExtension(strPdfFile) + ".pdf";
                        }
                    }

                    // An empty drawing name ends the run before any dialog is shown or any file is
                    // touched.
                    if (strFileName == "")
                    {
                        PushbuttonPub.log.Err(null, "File name could not be found!", null);
                        return;
                    }

                    // A drawing name with no folder part is treated like a prompt request, so the
                    // user picks the target in the save dialog seeded with the computed path.
                    if (pPromtFileName || Path.GetDirectoryName(strFileName).Length == 0)
                    {
                        strPdfFile = oDest.ShowSaveAs(oDoc.HWND, strPdfFile, "AutoCAD");
                    }
                    else
                    {
                        try
                        {
                            // Write check: creating and then deleting the target fails when the
                            // folder is not writable or the file is held open. A failure shows the
                            // path and ends the run.
                            FileInfo oTestFile;
                            FileStream oTestStream;
                            oTestFile = new FileInfo(strPdfFile);
                            oTestStream = oTestFile.Create();
                            oTestStream.Close();
                            File.Delete(strPdfFile);
                        }
                        catch (Exception oEx)
                        {
                            MsgBox("MSG_ERR_FILE_ACCESS_ERROR", strPdfFile);
                            PushbuttonPub.log.Err(null, "File name was locked!", oEx);
                            return;
                        }                      
                    }

                    // An empty target path ends the run before any sheet is plotted.
                    if (strPdfFile == "")
                    {
                        PushbuttonPub.log.Err(null, "File name was blank!", null);
                        return;
                    }

                    PushbuttonPub.log.Log(null, "PLUGIN STARTING PDF FILE: " + strPdfFile);

                    int iLineQuality = 0;
                    // LineQuality 0 selects 1200, anything else 600. GetMirilixPrinter maps
                    // exactly 1200 to the HighRes configuration.
                    if (m_oGlobalConversionSettings.GetInt("LineQuality") == 0)
                    {
                        iLineQuality = 1200;
                    }
                    else
                    {
                        iLineQuality = 600;
                    }
                    
                    // Sheet names in plot order. For an unknown WhatToPlot value the list is
                    // empty, the loop is skipped and the run goes straight to saving.
                    ArrayList aSheetList = GetPlotLayoutList(oDoc);

                    // Remembered so the code after the loop can make it active again if the active
                    // layout's name has changed.
                    AcadLayout oActiveLayout = oDoc.ActiveLayout;
                    bool bPlotAllViews = (m_oGlobalConversionSettings.GetInt("WhatToPlot") == 2);
                    long iFinalResult = 0;
                    // Each sheet is plotted into the same oDest (passed by ref) with the job
                    // options file, the line quality and the all-views flag. The first negative
                    // result stops the run.
                    foreach (string strSheet in aSheetList)
                    {
                        if (pXw != null)
                        {
                            // FileName holds the URL-encoded PDF name, e.g. "plan A.pdf" becomes
                            // "plan+A.pdf". pXw is also handed to PlotLayoutToPubDoc before
                            // DrawingInfo is closed.
                            pXw.WriteStartElement("DrawingInfo");
                            pXw.WriteStartElement("FileName");
                            pXw.WriteString(HttpUtility.UrlEncode(Path.GetFileName(strPdfFile)));
                            pXw.WriteEndElement();
                        }
                        iFinalResult = (int)oNDoc.PlotLayoutToPubDoc(ref oDest, strSheet,
                                                        m_oGlobalConversionSettings.GetString("JobOptionsFile"), iLineQuality, false,
                                                        bPlotAllViews, pXw);
                        if (pXw != null)
                        {
                            pXw.WriteEndElement(); // closing DrawingInfo
                        }
                        // DrawingInfo is already closed at this point, so the XML stays balanced
                        // even when the run stops here.
                        if (iFinalResult < 0)
                        {
                            // Returning here skips the regen below.
                            PushbuttonPub.log.Err(null, "PlotLayoutToPubDoc failed returning " + iFinalResult, null);
                            return;
                        }
                    }

                    //Reset to initial layout
                    if (oDoc.ActiveLayout.Name != oActiveLayout.Name)
                        oDoc.ActiveLayout = oActiveLayout;

                    // LOGINNAME supplies the user for the document info. If reading it fails, the
                    // user stays empty and the run continues.
                    String strUser = "";
                    try
                    {
                        strUser = (string)oDoc.GetVariable("LOGINNAME");
                    }
                    catch (Exception oEx)
                    {
                        PushbuttonPub.log.Err(null, "Error Accessing LoginName!", oEx);
                    }
                    // The drawing path, the user and the current time, passed twice, are handed to
                    // SetDocInfo.
                    oDest.SetDocInfo(strFileName, strUser, DateTime.Now, DateTime.Now);
                    oDest.AddCustomInfo("Creator", "Mirilix Pushbutton PDF " + this.Version());


                    // Optional page transparency: the blend mode and alpha come from settings as
                    // strings. An alpha that does not parse with PushbuttonPub.NFI leaves 1, e.g.
                    // "0.5" gives 0.5 and "abc" gives 1.
                    if (m_oGlobalConversionSettings.GetBool("LineMergeOn"))
                    {
                        String strTransOption = m_oGlobalConversionSettings.GetString("LineMergeBlendMode");
                        String strTransPercent = m_oGlobalConversionSettings.GetString("LineMergeAlpha");
                        double dbTransAlpha = 1;
                        try
                        {
                            dbTransAlpha = double.Parse(strTransPercent, PushbuttonPub.NFI);
                        }
                        catch (Exception)
                        {

                        }
                        oDest.SetPageTransparentcy(strTransOption, dbTransAlpha);
                    }

                    // One save of all plotted sheets, with 24-bit colour and 72 as the resolution
                    // argument. pOpenInViewer and pDeletePsFile pass straight through.
                    pbSaveAsResultEnu iResult = oDest.SaveAs(oDoc.HWND, strPdfFile, pbColorDepthEnu.c24BitColor, 72, pOpenInViewer, pDeletePsFile, false);

                    // UserCancel is neither reported nor remembered. ViewerNotInstalled is tested
                    // before the negative-result check, so it gets its own message.
                    if (iResult != pbSaveAsResultEnu.UserCancel)
                    {
                        if (iResult == pbSaveAsResultEnu.ViewerNotInstalled)
                        {
                            PushbuttonPub.log.Err(null, "ERROR: READER NOT INSTALLED", null);
                            MsgBox("MSG_ERR_READER_NOT_INSTALLED", Path.GetExtension(strPdfFile));
                        }
                        else if (iResult < 0)
                        {
                            PushbuttonPub.log.Err(null, "ERROR SAVING PDF FILE: " + ((int)iResult).ToString() + " : " + iResult.ToString() + ", " + oDest.ConverterErrorDescription, null);
                            if (MsgBox("MSG_ERR_UNKNOWN_ERROR") == DialogResult.Yes)
                            {
                                PushbuttonPub.log.Show("");
                            }
                                
                        }
                        else
                        {
                            // Only a successful save runs the after-create hook and stores the
                            // folder, which later runs may reuse through UseLastPDFFolder.
                            OnAfterCreatePDFStub(strPdfFile);
                            m_oGlobalConversionSettings.SetString("LastPDFFolder", Path.GetDirectoryName(strPdfFile));
                            PushbuttonPub.log.Log(null, "PDF FILE SAVED");
                        }
                    }

                    //Safety refresh
                    oDoc.Regen(AcRegenType.acAllViewports);
                }
            }
            catch (Exception oEx)
            {
                // Any unexpected error is only logged; this catch shows the user no message.
                PushbuttonPub.log.Err(null, null, oEx);
            }
            finally
            {
                try
                {
                    // Restores the value read at the start. An error here is ignored so the
                    // closing log lines are still written.
                    if (iBackgroundPlotOld != -1)
                    {
                        oDoc.SetVariable("BackgroundPlot", iBackgroundPlotOld);
                    }
                }
                catch (Exception)
                {
                }

                PushbuttonPub.log.Log(null, "------------------------------");
                PushbuttonPub.log.Log(null, "-- End PDF Creation         --");
                PushbuttonPub.log.Log(null, "------------------------------");

                PushbuttonPub.log.End(null);
                PushbuttonPub.log.Log("", "");
            }

        }


        [DispId(4)]
        public override string Version()
        {
            string strRet = "No Version";

            try
            {
                Assembly oAssembly = Assembly.GetExecutingAssembly();
                strRet = oAssembly.GetName().Version.ToString();
            }
            catch (Exception)
            {
            }

            return strRet;
        }

        /// <summary>
        /// Closes every tracked drawing without saving, then quits AutoCAD. An error while closing
        /// is logged and Quit still runs. Does nothing when no application is attached.
        /// </summary>
        [DispId(5)]
        public override void QuitApp()
        {
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "QuitApp");
                
                if (m_oAcadApp != null)
                {

                    try
                    {
                        // The loop walks a copy, so the enumeration stays valid if m_oNativeDocs
                        // changes while documents close.
                        ArrayList aNativeDocs = new ArrayList(m_oNativeDocs);
                        foreach (AcadNativeDoc oNativeDoc in aNativeDocs)
                        {
                            oNativeDoc.CloseDoc(false);
                        }
                    }
                    catch(Exception oEx)
                    {
                        PushbuttonPub.log.Err(null, null, oEx);
                    }

                    m_oAcadApp.Quit();
                }
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(null, null, oEx);
            }
            finally
            {
                PushbuttonPub.log.End(null);
            }
        }

        #endregion

        /// <summary>
        /// Factory used by GetActiveDoc when the active drawing has no wrapper yet.
        /// </summary>
        protected override ANativeDoc CreateNativeDoc()
        {
            return new AcadNativeDoc(this);
        }
        /// <summary>
        /// Returns the override m_oSubActiveDoc when it is set. Otherwise it finds the wrapper of
        /// AutoCAD's active drawing by name, or builds one and puts it at the front of
        /// m_oNativeDocs. Returns null when AutoCAD has no active drawing.
        /// </summary>
        [DispId(9)]
        public override ANativeDoc GetActiveDoc()
        {
            if(m_oSubActiveDoc != null)
            {
                return m_oSubActiveDoc;
            }
            ANativeDoc oNativeDoc = null;

            AcadDocument oDoc = m_oAcadApp.ActiveDocument;
            if (oDoc != null)
            {
                String strDocName = AcadNativeDoc.GetTheDocName(oDoc);

                oNativeDoc = GetDocByName(strDocName);

                if (oNativeDoc == null)
                {
                    // A pending wrapper in InternalActiveAcadNativeDoc is used once and then
                    // cleared, so the next unknown drawing gets a fresh wrapper from
                    // CreateNativeDoc.
                    if (AcadNativeDoc.InternalActiveAcadNativeDoc != null)
                    {
                        oNativeDoc = AcadNativeDoc.InternalActiveAcadNativeDoc;
                        AcadNativeDoc.InternalActiveAcadNativeDoc = null;
                    }
                    else
                    {
                        oNativeDoc = this.CreateNativeDoc();
                    }
                    oNativeDoc.Initialize(oDoc);

                    m_oNativeDocs.Insert(0, oNativeDoc);
                }
            }
            return oNativeDoc;
        }

        /// <summary>
        /// Help file path from the machine-wide key. It is "" when the key is absent and null when
        /// the key exists without a HelpFile value.
        /// </summary>
        [DispId(15)]
        public override string GetHelpFile()
        {
            string strHelpFile = "";

            RegistryKey oKey = Registry.LocalMachine.OpenSubKey(APP_REG_KEY);
            if (oKey != null)
            {
                strHelpFile = (string)oKey.GetValue("HelpFile");
                oKey.Close();
            }

            return strHelpFile;
        }

        /// <summary>
        /// Prepares batch runs: saves and zeroes BackgroundPlot on the active drawing, then
        /// requires multi-document mode. In single-document mode it asks the user, tries to switch
        /// and reports the outcome. The result is true only when multi-document mode is on at the
        /// end.
        /// </summary>
        [DispId(16)]
        public override bool SetBatchEnabled()
        {
            try
            {
                AcadNativeDoc oNDoc = (AcadNativeDoc)GetActiveDoc();
                AcadDocument oDoc = oNDoc.AcadDoc;

                // Set to -1 first, so a failed read leaves the marker that ResetBatchEnabled
                // checks.
                m_iBackgroundPlotOld = -1;
                m_iBackgroundPlotOld = (short)oDoc.GetVariable("BackgroundPlot");

                short iBackgroundPlot = 0;
                oDoc.SetVariable("BackgroundPlot", iBackgroundPlot);
            }
            catch (Exception)
            {
            }

            if (m_oAcadApp.Preferences.System.SingleDocumentMode == false)
            {
                return true;
            }

            // Only an OK answer tries the switch; any other answer leads to false below.
            if (MsgBox("MSG_ERR_SDI_PROBLEM") == DialogResult.OK)
            {
                try
                {
                    m_oAcadApp.Preferences.System.SingleDocumentMode = false;
                }
                catch (Exception)
                {
                }
                if (m_oAcadApp.Preferences.System.SingleDocumentMode == true)
                {
                    MsgBox("MSG_ERR_SDI_SWITCH_FAILED");
                }
            }
            // Re-reads the preference, so a switch that did not take effect also yields false.
            return m_oAcadApp.Preferences.System.SingleDocumentMode == false;
        }

        /// <summary>
        /// Puts back the BackgroundPlot value saved by SetBatchEnabled, on whichever drawing is
        /// active now. Always reports true, even when the restore throws.
        /// </summary>
        [DispId(17)]
        public override bool ResetBatchEnabled()
        {
            try
            {
                if (m_iBackgroundPlotOld != -1)
                {
                    AcadNativeDoc oNDoc = (AcadNativeDoc)GetActiveDoc();
                    AcadDocument oDoc = oNDoc.AcadDoc;
                    oDoc.SetVariable("BackgroundPlot", m_iBackgroundPlotOld);
                }
                return true;
            }
            catch (Exception)
            {
                return true;
            }
        }

        #region Helper functions

        /// <summary>
        /// Drops a wrapper from the tracked list. GetActiveDoc builds a new one if that drawing
        /// becomes active again.
        /// </summary>
        internal void ReleaseDoc(AcadNativeDoc pDoc)
        {
            m_oNativeDocs.Remove(pDoc);
        }

        /// <summary>
        /// Checks the application, the active drawing wrapper and the active layout, in that order,
        /// and logs which check failed. Calling GetActiveDoc here also registers a wrapper for the
        /// active drawing. Exceptions count as failure.
        /// </summary>
        private bool ValidateActiveDoc()
        {
            bool bRet = true;
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "ValidateActiveDoc()");

                if (m_oNativeApp == null || m_oAcadApp == null)
                {
                    PushbuttonPub.log.Err(null, "VALIDATION ERROR: Could Not Validate AutoCAD ActiveX Application object.", null);
                    return false;
                }

                AcadNativeDoc oNDoc = (AcadNativeDoc)GetActiveDoc();
                if (oNDoc == null || oNDoc.AcadDoc == null)
                {
                    PushbuttonPub.log.Err(null, "VALIDATION ERROR: Could Not Validate AutoCAD ActiveX ActiveDrawing object.", null);
                    return false;
                }

                AcadLayout oActiveLayout = oNDoc.AcadDoc.ActiveLayout;

                if (oActiveLayout == null)
                {
                    PushbuttonPub.log.Err(null, "VALIDATION ERROR: Could Not Validate AutoCAD ActiveX ActiveLayout object.", null);
                    return false;
                }
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "ValidateActiveDoc()", null, oEx);
                bRet = false;
            }
            finally
            {
                PushbuttonPub.log.End(bRet.ToString());
            }
            return bRet;
        }

        /// <summary>
        /// Saves a Media entry for every paper size of the Mirilix PC3 device, read through a new drawing;
        /// the Display choice of an entry already saved is kept.
        /// </summary>
        private void SaveMedias()
        {
            // The user's drawing is reactivated in finally, after the temporary drawing is closed.
            AcadDocument oActive = m_oAcadApp.ActiveDocument;
            AcadDocument oTmpDoc = null;
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "SaveMedias()");
                // The PC3 folder must be the printer configuration path for the device name below
                // to resolve. If the path cannot be set no sizes are read, but finally still runs
                // AcadResetPrefs.
                if (!AcadSetPrefs())
                {
                    return;
                }
                oTmpDoc = m_oAcadApp.Documents.Add();
                AcadLayout oLayout = oTmpDoc.ActiveLayout;
                // The 600 (MidRes) configuration is used to list paper sizes;
                // RefreshPlotDeviceInfo reloads the device so its media list matches.
                oLayout.ConfigName = GetMirilixPrinter(600);
                oLayout.RefreshPlotDeviceInfo();
                foreach (string strName in (string[])oLayout.GetCanonicalMediaNames())
                {
                    oLayout.CanonicalMediaName = strName;
                    double dWidth, dHeight;
                    oLayout.GetPaperSize(out dWidth, out dHeight);
                    string strLocalName = oLayout.GetLocaleMediaName(strName);
                    // GetPaperSize reports millimetres. For media whose local name mentions Inches
                    // the sizes are converted, e.g. 215.9 x 279.4 becomes 8.5 x 11.
                    if (strLocalName.IndexOf("Inches") > -1)
                    {
                        dWidth /= 25.4;
                        dHeight /= 25.4;
                    }
                    // A Media built from the name alone holds what was saved before. A null
                    // LocalName means nothing was saved, so the new entry is displayed; otherwise
                    // the earlier Display choice carries over.
                    Media oSaved = new Media(strName);
                    new Media(strName, strLocalName, dWidth, dHeight, oSaved.LocalName == null || oSaved.Display).Save();
                }
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "SaveMedias()", null, oEx);
            }
            finally
            {
                // Closed without saving, then the original drawing is activated and the printer
                // path restored, even after an error.
                if (oTmpDoc != null)
                {
                    oTmpDoc.Close(false, null);
                }
                if (oActive != null)
                {
                    oActive.Activate();
                }
                AcadResetPrefs();
                PushbuttonPub.log.End(null);
            }
        }

        /// <summary>
        /// WhatToPlot 0 gives the active layout, 1 all layouts in tab order and 2 all named views.
        /// Any other value gives an empty list.
        /// </summary>
        private ArrayList GetPlotLayoutList(AcadDocument pAcadDoc)
        {
            ArrayList aSheetList = new ArrayList();

            int iWhat = m_oGlobalConversionSettings.GetInt("WhatToPlot");
            if (iWhat == 0)
            {
                aSheetList.Add(pAcadDoc.ActiveLayout.Name);

            }
            else if(iWhat == 1)
            {
                bool bIncludeModel = m_oGlobalConversionSettings.GetBool("IncludeModel");
                // Layouts are placed by TabOrder. When model space is excluded, tab 0 is skipped
                // and the indices shift down by one. E.g. tabs Model=0, A=1, B=2 without
                // IncludeModel give a two-entry array A, B; with IncludeModel they give Model, A,
                // B.
                String[] oSheets = new String[pAcadDoc.Layouts.Count + (bIncludeModel? 0 : -1)];
                foreach (AcadLayout oLayout in pAcadDoc.Layouts)
                {
                    int iIndex = oLayout.TabOrder;
                    if (iIndex != 0 || bIncludeModel)
                    {
                        oSheets[iIndex + (bIncludeModel ? 0 : -1)] = oLayout.Name;
                    }
                }
                aSheetList.AddRange(oSheets);
            }
            else if (iWhat == 2)
            {
                foreach (AcadView oView in pAcadDoc.Views)
                {
                    aSheetList.Add(oView.Name);
                }
            }
            return aSheetList;
        }
        /// <summary>
        /// True when any folder in AutoCAD's semicolon-separated drivers path holds one of the ps6,
        /// ps7 or ps8 HDI driver files.
        /// </summary>
        internal bool VerifyPsPrinter()
        {

            AcadPreferences oPrefs = m_oAcadApp.Preferences;

            String strDriversPath;
            strDriversPath = oPrefs.Files.DriversPath;

            char[] chSplitChars = { ';' };

            String[] oDPathArray = strDriversPath.Split(chSplitChars);
            foreach (String strDPath in oDPathArray)
            {
                if (File.Exists(strDPath + @"\ps6.hdi") ||
                    File.Exists(strDPath + @"\ps7.hdi") ||
                    File.Exists(strDPath + @"\ps8.hdi"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Process-wide cache of the parsed AutoCAD version; -1 means not yet read. Because it is
        /// static, the first application that is queried sets it for every instance.
        /// </summary>
        private static double cache_Version = -1;

        /// <summary>
        /// Keeps the digits of the version string and turns only the first punctuation mark into
        /// the current culture's decimal separator before parsing. E.g. "16.2s" gives 16.2 and
        /// "16.2.1" gives 16.21. If parsing fails, the value falls back to 15.
        /// </summary>
        public double GetAutocadVersion()
        {
            if (cache_Version == -1)
            {

                String strVersion = m_oAcadApp.Version;

                StringBuilder oVersionBuilder = new StringBuilder();
                PushbuttonPub.log.Log(CLASS_NAME + "GetAutocadVersion()",
                    "AutoCAD Version Number : " + strVersion);
                bool bDecimal = true;
                foreach (char ch in strVersion)
                {
                    if (Char.IsDigit(ch))
                    {
                        oVersionBuilder.Append(ch);
                    }
                    else if (Char.IsPunctuation(ch))
                    {
                        if (bDecimal)
                        {
                            oVersionBuilder.Append(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                            bDecimal = false;
                        }
                    }
                }
                try
                {
                    PushbuttonPub.log.Debug(CLASS_NAME + "GetAutocadVersion()",
                        "Filter Version : " + oVersionBuilder.ToString());
                    cache_Version = Double.Parse(oVersionBuilder.ToString());
                }
                catch (Exception ex)
                {
                    PushbuttonPub.log.Err(CLASS_NAME + "GetAutocadVersion()", null, ex);
                    cache_Version = 15;
                }

                PushbuttonPub.log.Log(CLASS_NAME + "GetAutocadVersion()",
                    "AutoCAD vCached Number : " + cache_Version.ToString());

            }

            return cache_Version;
        }



        private static string cache_GetCurVerPath = null;

        /// <summary>
        /// Builds "\&lt;CurVer&gt;\&lt;nested CurVer&gt;" from AutoCAD's registry key, reading the
        /// user hive for release 16 and the machine hive otherwise. The result is cached after the
        /// first success. On an error it logs and returns null, and the next call tries again.
        /// </summary>
        private string GetCurVerPath()
        {
            try
            {
                if (cache_GetCurVerPath == null)
                {
                    String strCurVer;
                    String strVerPath;
                    RegistryKey oKey;
                    if ((int)this.GetAutocadVersion() == 16)
                    {
                        oKey = Registry.CurrentUser.OpenSubKey(@"Software\Autodesk\AutoCAD");
                        strCurVer = (string)oKey.GetValue("CurVer");
                        oKey.Close();
                        oKey = Registry.CurrentUser.OpenSubKey(@"Software\Autodesk\AutoCAD\" + strCurVer);
                        strVerPath = (string)oKey.GetValue("CurVer");
                        oKey.Close();
                    }
                    else
                    {
                        oKey = Registry.LocalMachine.OpenSubKey(@"Software\Autodesk\AutoCAD");
                        strCurVer = (string)oKey.GetValue("CurVer");
                        oKey.Close();
                        oKey = Registry.LocalMachine.OpenSubKey(@"Software\Autodesk\AutoCAD\" + strCurVer);
                        strVerPath = (string)oKey.GetValue("CurVer");
                        oKey.Close();
                    }
                    cache_GetCurVerPath = @"\" + strCurVer + @"\" + strVerPath;
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "GetCurVerPath()", null, ex);
            }

            return cache_GetCurVerPath;
        }


        /// <summary>
        /// Reads Name from the per-user key of the current AutoCAD release, or returns "" when the
        /// key is missing. If GetCurVerPath returns null, the concatenation yields the bare
        /// APP_REG_KEY.
        /// </summary>
        public string GetCurVerSetting(string Name)
        {
            string Value = "";
            string strRegKey = APP_REG_KEY + GetCurVerPath();
            RegistryKey oKey = Registry.CurrentUser.OpenSubKey(strRegKey);
            if (oKey != null)
            {
                Value = (string)oKey.GetValue(Name);
                oKey.Close();
            }

            return Value;
        }

        /// <summary>
        /// Counterpart of GetCurVerSetting that creates the key when it is missing. AcadSetPrefs
        /// and AcadResetPrefs keep the saved profile and printer path here.
        /// </summary>
        public void SetCurVerSetting(string Name, string Value)
        {
            string strRegKey = APP_REG_KEY + GetCurVerPath();
            RegistryKey oKey = Registry.CurrentUser.CreateSubKey(strRegKey);
            if (oKey != null)
            {
                oKey.SetValue(Name, Value);
                oKey.Close();
            }
        }


        /// <summary>
        /// Install folder from the machine-wide key; GetPC3Folder builds the default PC3 folder
        /// from it.
        /// </summary>
        public string GetAppFolder()
        {
            string RegValue = "";
            RegistryKey oKey = Registry.LocalMachine.OpenSubKey(APP_REG_KEY);
            if (oKey != null)
            {
                RegValue = (string)oKey.GetValue("InstallFolder");
                oKey.Close();
            }

            return RegValue;
        }

        /// <summary>
        /// Same lookup as GetAppFolder, for the SettingsFolder value.
        /// </summary>
        public string GetSettingsFolder()
        {
            string RegValue = "";
            RegistryKey oKey = Registry.LocalMachine.OpenSubKey(APP_REG_KEY);
            if (oKey != null)
            {
                RegValue = (string)oKey.GetValue("SettingsFolder");
                oKey.Close();
            }

            return RegValue;
        }

        /// <summary>
        /// RoamableRootFolder of the current release, read from the user hive. AcadResetPrefs
        /// appends "Plotters" to it for a fallback printer path.
        /// </summary>
        public string GetAutoCadRoamableRoot()
        {
            string RegValue = "";
            string strRegKey = @"Software\Autodesk\AutoCAD\" + GetCurVerPath();
            RegistryKey oKey = Registry.CurrentUser.OpenSubKey(strRegKey);
            if (oKey != null)
            {
                RegValue = (string)oKey.GetValue("RoamableRootFolder");
                oKey.Close();
            }

            return RegValue;
        }



        /// <summary>
        /// Reads from the machine hive under the current release key and returns "" when the key is
        /// missing; GetProductName below works the same way.
        /// </summary>
        public string GetAutoCadLocation()
        {
            string RegValue = "";
            string strRegKey = @"Software\Autodesk\AutoCAD\" + GetCurVerPath();
            RegistryKey oKey = Registry.LocalMachine.OpenSubKey(strRegKey);
            if (oKey != null)
            {
                RegValue = (string)oKey.GetValue("AcadLocation");
                oKey.Close();
            }

            return RegValue;
        }



        public string GetProductName()
        {
            string RegValue = "";
            string strRegKey = @"Software\Autodesk\AutoCAD\" + GetCurVerPath();
            RegistryKey oKey = Registry.LocalMachine.OpenSubKey(strRegKey);
            if (oKey != null)
            {
                RegValue = (string)oKey.GetValue("ProductName");
                oKey.Close();
            }

            return RegValue;
        }

        /// <summary>
        /// Returns the newest last-write time, in ticks, of the PMP file found in the default PC3
        /// folder, the configured PC3 folder and AutoCAD's printer description path. Returns 0 if
        /// none exists and -1 on an error. An unreadable description path only drops the third
        /// candidate.
        /// </summary>
        internal long PmpTicks()
        {
            try
            {
                string strPmpFile1 = GetPC3Folder(true) + @"\Mirilix.pmp";
                string strPmpFile2 = GetPC3Folder(false) + @"\Mirilix.pmp";
                string strPmpFile3 = "";
                long iTicks1 = 0;
                long iTicks2 = 0;
                long iTicks3 = 0;

                try
                {
                    strPmpFile3 = m_oAcadApp.Preferences.Files.PrinterDescPath + @"\Mirilix.pmp";
                }
                catch (Exception oEx)
                {
                    PushbuttonPub.log.Err(CLASS_NAME + "PmpTicks", "StrBbFile3", oEx);
                }

                long iRet = 0;
                if (File.Exists(strPmpFile1))
                {
                    iTicks1 = File.GetLastWriteTime(strPmpFile1).Ticks;
                }

                if (File.Exists(strPmpFile2))
                {
                    iTicks2 = File.GetLastWriteTime(strPmpFile2).Ticks;
                }

                if (File.Exists(strPmpFile3))
                {
                    iTicks3 = File.GetLastWriteTime(strPmpFile3).Ticks;
                }

                iRet = iTicks1;
                if (iTicks2 > iRet)
                {
                    iRet = iTicks2;
                }

                if (iTicks3 > iRet)
                {
                    iRet = iTicks3;
                }

                return iRet;
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "PmpTicks", null, ex);
                return -1;
            }
        }
        /// <summary>
        /// Points AutoCAD's printer configuration path at the PC3 folder, after saving the active
        /// profile name and the current path under the per-release key so AcadResetPrefs can
        /// restore them. If the configured folder is rejected it falls back to the default PC3
        /// folder. Returns false when the configured folder is missing or both attempts fail.
        /// </summary>
        internal bool AcadSetPrefs()
        {
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "AcadSetPrefs()");
                AcadPreferences oPrefs = m_oAcadApp.Preferences;
                
                String strCurProfile = oPrefs.Profiles.ActiveProfile;
                PushbuttonPub.log.Log(null, "Original Profile Name: " + strCurProfile);
                // Saved before any change, so even a false return leaves a value that
                // AcadResetPrefs will restore and clear.
                this.SetCurVerSetting("Profile", strCurProfile);

                String strCurPath = oPrefs.Files.PrinterConfigPath;
                PushbuttonPub.log.Log(null, "Original PrinterConfigPath: " + strCurPath);
                this.SetCurVerSetting("PrinterConfigPath", strCurPath);

                String strNewPath = GetPC3Folder(false);
                PushbuttonPub.log.Log(null, "Set PrinterConfigPath To: " + strNewPath);

                if (Directory.Exists(strNewPath))
                {
                    try
                    {
                        m_oAcadApp.Preferences.Files.PrinterConfigPath = strNewPath;
                    }
                    catch (Exception oEx)
                    {
                        PushbuttonPub.log.Err(null, "ERROR: Could not set Plotter Path. Retry Default!", oEx);
                        try
                        {
                            strNewPath = GetPC3Folder(true);
                            m_oAcadApp.Preferences.Files.PrinterConfigPath = strNewPath;
                        }
                        catch (Exception oEx2)
                        {
                            PushbuttonPub.log.Err(null, "ERROR: Could not set Plotter Path.", oEx2);
                            return false;
                        }
                    }
                }
                else
                {
                    PushbuttonPub.log.Err(null, "ERROR: Plotter Folder does not exist.", null);
                    return false;
                }
            }
            finally
            {
                PushbuttonPub.log.End(null);
            }
            return true;
        }


        /// <summary>
        /// Restores the printer path saved by AcadSetPrefs, then clears both saved values, so a
        /// second call finds "" and returns false. Returns true once a path has been set. It also
        /// returns true when the saved path raises ArgumentException, and in that case the saved
        /// values stay as they are.
        /// </summary>
        internal bool AcadResetPrefs()
        {
            //Get Original profile path Name.
            string strRegValue = GetCurVerSetting("PrinterConfigPath");
            bool bNeedNotReset = false;
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "AcadResetPrefs()");
                if (strRegValue != "")
                {
                    try
                    {
                        PushbuttonPub.log.Log("Reset PrinterConfigPath To: " + strRegValue);
                        if (m_oAcadApp.Preferences.Files.PrinterConfigPath != strRegValue)
                        {
                            m_oAcadApp.Preferences.Files.PrinterConfigPath = strRegValue;
                        }
                        bNeedNotReset = true;
                    }
                    catch (ArgumentException aex)
                    {
                        PushbuttonPub.log.Err(null, "Ignore error!", aex);
                        // If the path is wrong, don't set it back!
                        return true;
                    }
                    catch (Exception oEx)
                    {
                        // If the path already equals the saved one despite the error, the reset
                        // counts as done. Otherwise the release's roamable Plotters folder is
                        // tried.
                        if (m_oAcadApp.Preferences.Files.PrinterConfigPath != strRegValue)
                        {
                            PushbuttonPub.log.Err(null, "Could not reset PrinterConfigPath, try default AutoCAD PrinterConfigPath.", oEx);
                            String strStdNewPath = GetAutoCadRoamableRoot() + "Plotters";
                            PushbuttonPub.log.Log(null, "Reset Plotter Path To: " + strStdNewPath);

                            try
                            {
                                m_oAcadApp.Preferences.Files.PrinterConfigPath = strStdNewPath;
                                bNeedNotReset = true;
                            }
                            catch (Exception oEx2)
                            {
                                // A failed fallback is still accepted when the path reads back as
                                // the fallback. Otherwise false is returned and the saved values
                                // stay in place.
                                if (m_oAcadApp.Preferences.Files.PrinterConfigPath != strStdNewPath)
                                {
                                    PushbuttonPub.log.Err(null, "ERROR: Could not reset PrinterConfigPath.", oEx2);
                                    return false;
                                }
                                bNeedNotReset = true;
                            }
                        }
                        else
                        {
                            bNeedNotReset = true;
                        }
                    }
                    // Reached after every successful path reset. Clearing these values is what
                    // tells a later AcadResetPrefs, such as the one in Initialize, that nothing is
                    // left to restore.
                    SetCurVerSetting("PrinterConfigPath", "");
                    SetCurVerSetting("Profile", "");
                }
                else
                {
                    PushbuttonPub.log.Log(null, "OK: Plotter Already Reset");
                    bNeedNotReset = false;
                }
            }
            finally
            {
                PushbuttonPub.log.End(bNeedNotReset.ToString());
            }
            return bNeedNotReset;
        }

        /// <summary>
        /// With pDefault true it returns the install folder plus \PC3. Otherwise it returns the
        /// user's PC3Path override, falling back to that default when the key or the value is
        /// absent.
        /// </summary>
        private string GetPC3Folder(bool pDefault)
        {

            string path = GetAppFolder() + @"\PC3";

            if (pDefault == false)
            {
                RegistryKey oKey = Registry.CurrentUser.OpenSubKey(APP_REG_KEY);
                if (oKey != null)
                {
                    path = (string)oKey.GetValue("PC3Path", path);
                    oKey.Close();
                }
            }

            return path;
        }

        /// <summary>
        /// Chooses the PC3 file by AutoCAD version and resolution: exactly 15 gives PS6, above 15
        /// and below 16 gives PS7, and 16 up to but not including 17 gives PS8. Any other version
        /// gives an empty name. Only 1200 selects HighRes, e.g. version 16.2 at 600 gives the PS8
        /// MidRes file.
        /// </summary>
        public string GetMirilixPrinter(int Resolution)
        {
            double dAcVer = GetAutocadVersion();
            if (dAcVer == 15)
            {
                return (Resolution != 1200) ? "Mirilix PS6 MidRes.pc3" : "Mirilix PS6 HighRes.pc3";
            }
            else if (dAcVer > 15 && dAcVer < 16)
            {
                return (Resolution != 1200) ? "Mirilix PS7 MidRes.pc3" : "Mirilix PS7 HighRes.pc3";
            }
            else if (dAcVer >= 16 && dAcVer < 17)
            {
                return (Resolution != 1200) ? "Mirilix PS8 MidRes.pc3" : "Mirilix PS8 HighRes.pc3";
            }
            else
            {
                return "";
            }
        }
        #endregion

    }
}
