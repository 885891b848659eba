/*
 * Binds one AutoCAD document to the plug-in and turns its sheets into pages of a PubDoc.
 * Initialize and OpenDoc attach the AcadDocument along with a BeginClose handler, which ReleaseDoc
 * removes. PlotLayoutToPubDoc switches a layout to the Mirilix device, a matched media and the
 * wanted plot type. It then plots to a temp PostScript file, adds that file as a page and restores
 * the layout's own settings. TransferLinks uses TranslateCoordinates to place paper-space
 * hyperlinks on the page. Per-layout media choices live as "layout=media" entries in one custom
 * summary property of the drawing.
 */
#region  Using Directives

using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using Microsoft.Win32;

using AutoCAD;
using Mirilix.SDK;

#endregion

namespace Mirilix.ZenroRel
{
    /// <summary>
    /// One AutoCAD drawing for Pushbutton PDF: plots its layouts and named views into a PubDoc.
    /// </summary>
    public class AcadNativeDoc : ANativeDoc
    {
        /// <summary>
        /// Prefix of the names this class writes to the log for its blocks and errors.
        /// </summary>
        private const string CLASS_NAME = "ZenroRel.AcadNativeDoc.";

        private const string PLOTS_KEY = "Plots";
        /// <summary>
        /// PLOTS_KEY is the only key the native-data methods accept; PLOTS_CUSTOM_INFO names the
        /// drawing's custom summary property that holds the entries.
        /// </summary>
        private const string PLOTS_CUSTOM_INFO = "PbPdfPlots";

        #region  Member Vars

        /// <summary>
        /// Null until Initialize and again after ReleaseDoc; most members dereference it without a
        /// check, so they need a bound document.
        /// </summary>
        private AcadDocument m_oAcadDoc;

        /// <summary>
        /// The wrapper OpenDoc is opening; GetActiveDoc takes it for the document the open makes active.
        /// </summary>
        internal static AcadNativeDoc InternalActiveAcadNativeDoc = null;

        #endregion

        #region  Constructor

        public AcadNativeDoc(AcadPlugin pPlugin) : base(pPlugin)
        {
            m_oAcadDoc = null;
            // The base page-setup field holds an AcadPageSetup, which PlotLayoutToPubDoc casts
            // back to read its SheetName.
            m_oPageSetup = new AcadPageSetup();
        }

        #endregion

        #region  Properties

        public AcadDocument AcadDoc
        {
            get { return m_oAcadDoc; }
        }

        private AcadPlugin Plugin
        {
            get { return (AcadPlugin)m_oPlugin; }
        }

        /// <summary>
        /// The full path of a saved drawing; a drawing never saved has no path, so its name is used.
        /// </summary>
        public static string GetTheDocName(AcadDocument pDoc)
        {
            string strName = pDoc.FullName;
            if (strName == null || strName.Length == 0)
            {
                strName = pDoc.Name;
            }
            return strName;
        }

        #endregion

        #region  ANativeDoc implementation

        public override bool Initialize(object pCadDoc)
        {
            m_oAcadDoc = (AcadDocument)pCadDoc;
            // Each Initialize call adds this handler, and ReleaseDoc removes it.
            m_oAcadDoc.BeginClose += new _DAcadDocumentEvents_BeginCloseEventHandler(OnBeginClose);
            return true;
        }

        public override bool OpenDoc(ref object pNativeApp, string pFileName)
        {
            bool bRet = false;
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "OpenDoc()");
                // The open raises EndOpen, and the plug-in's handler takes this wrapper for the new document.
                InternalActiveAcadNativeDoc = this;
                AcadDocument oDoc = ((AcadApplication)pNativeApp).Documents.Open(pFileName);
                // A field still pointing here means nothing claimed the wrapper during the open.
                // The wrapper then binds itself, unless the plug-in already has a document of that
                // name, and goes to the front of the plug-in's list, which must be an ArrayList.
                if (InternalActiveAcadNativeDoc == this)
                {
                    InternalActiveAcadNativeDoc = null;
                    if (m_oPlugin.GetDocByName(GetTheDocName(oDoc)) == null)
                    {
                        Initialize(oDoc);
                        ((ArrayList)m_oPlugin.NativeDocList).Insert(0, this);
                    }
                }
                // True only when this wrapper now holds a document; when the plug-in already had
                // one of that name and nothing else bound this wrapper, it stays unbound and false
                // is returned.
                bRet = (m_oAcadDoc != null);
            }
            catch (Exception oEx)
            {
                // Cleared on failure so that a later open does not find this wrapper waiting.
                InternalActiveAcadNativeDoc = null;
                PushbuttonPub.log.Err(CLASS_NAME + "OpenDoc()", pFileName, oEx);
            }
            finally
            {
                PushbuttonPub.log.End(bRet.ToString());
            }
            return bRet;
        }

        public override bool GetDoc(ref object pNativeApp, ref object pDoc)
        {
            // Binds to a document that is already open, passed in pDoc.
            return Initialize(pDoc);
        }

        public override AddToPubDocResultEnu PlotLayoutToPubDoc(ref PubDoc pubDoc, string pSheetName, string JobOptionsFile, int Resolution, bool Silent, bool PlotByView)
        {
            // No XML writer is passed, so no sheet details are written.
            return PlotLayoutToPubDoc(ref pubDoc, pSheetName, JobOptionsFile, Resolution, Silent, PlotByView, null);
        }

        /// <summary>
        /// Plots the layout pSheetName (with PlotByView the model-space view pSheetName) through the Mirilix
        /// PC3 device into a temp PostScript file and adds it to pubDoc as one page, with the hyperlinks and
        /// attributes the settings ask for and the sheet's details in pXw.
        /// </summary>
        public override AddToPubDocResultEnu PlotLayoutToPubDoc(ref PubDoc pubDoc, string pSheetName, string JobOptionsFile, int Resolution, bool Silent, bool PlotByView, XmlTextWriter pXw)
        {
            AddToPubDocResultEnu eResult = AddToPubDocResultEnu.pbAddToPubDocSuccessful;
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "PlotLayoutToPubDoc(" + pSheetName + ")");

                // A view plot uses the Model layout and needs a named view of that name; a missing
                // layout or view fails with pbLayoutNotExist.
                AcadLayout oLayout = FindLayout(PlotByView ? "Model" : pSheetName);
                if (oLayout == null || (PlotByView && !HasView(pSheetName)))
                {
                    return Fail(AddToPubDocResultEnu.pbLayoutNotExist, "MSG_ERR_LAYOUT_NOT_EXIST", pSheetName, Silent, null);
                }
                if (!Plugin.VerifyPsPrinter())
                {
                    return Fail(AddToPubDocResultEnu.pbAcadPsPrinterDriverNotAvail, "MSG_ERR_PS_DRIVER_NOT_AVAIL", Plugin.GetMirilixPrinter(Resolution), Silent, null);
                }

                m_oAcadDoc.ActiveLayout = oLayout;
                // The page setup is rebuilt only when the cached one belongs to another layout or
                // was never built.
                if (((AcadPageSetup)m_oPageSetup).SheetName != oLayout.Name || !m_oPageSetup.IsInitiallized)
                {
                    m_oPageSetup.Initialize(this, SelectedPageSetup);
                }
                double dPaperW, dPaperH;
                // The layout's current paper size, treated as millimetres, is what the media is
                // matched against when the page setup names none that exists.
                oLayout.GetPaperSize(out dPaperW, out dPaperH);

                Media oMedia = GetPlotMedia(m_oPageSetup.GetString(AcadPageSetup.MEDIA), dPaperW, dPaperH, Silent);
                if (oMedia == null)
                {
                    // GetPlotMedia returns null only when the user cancels the pick, so this fails
                    // silently with pbUserCancelled.
                    return Fail(AddToPubDocResultEnu.pbUserCancelled, null, null, true, null);
                }

                // Preferences are set before any layout change; the paired AcadResetPrefs sits in
                // the finally below, so it runs only after a successful set.
                if (!Plugin.AcadSetPrefs())
                {
                    return Fail(AddToPubDocResultEnu.pbAcadSetPlotterSearchFolderFailed, "MSG_ERR_PLOTTER_FOLDER", null, Silent, null);
                }
                // The layout's own device, media, plot type and view, which RestoreLayout puts
                // back in the finally whatever the outcome, Fail returns included.
                string strOldConfig = oLayout.ConfigName;
                string strOldMedia = oLayout.CanonicalMediaName;
                AcPlotType eOldPlotType = oLayout.PlotType;
                string strOldView = oLayout.ViewToPlot;
                try
                {
                    string strDevice = Plugin.GetMirilixPrinter(Resolution);
                    try
                    {
                        oLayout.ConfigName = strDevice;
                        // The device info is refreshed before the media is set, so the media names
                        // offered are those of the new device.
                        oLayout.RefreshPlotDeviceInfo();
                    }
                    catch (Exception oEx)
                    {
                        return Fail(AddToPubDocResultEnu.pbAcadSetPlotterFailed, "MSG_ERR_SET_PLOTTER", strDevice, Silent, oEx);
                    }
                    try
                    {
                        // DeviceMediaName maps the registry's spelling to the device's, since
                        // media names are matched without regard to case.
                        oLayout.CanonicalMediaName = DeviceMediaName(oLayout, oMedia.MediaName);
                    }
                    catch (Exception oEx)
                    {
                        return Fail(AddToPubDocResultEnu.pbAcadSetMediaFailed, "MSG_ERR_SET_MEDIA", oMedia.LocalName, Silent, oEx);
                    }
                    try
                    {
                        if (PlotByView)
                        {
                            oLayout.PlotType = AcPlotType.acView;
                            oLayout.ViewToPlot = pSheetName;
                        }
                        else
                        {
                            oLayout.PlotType = AcPlotType.acLayout;
                        }
                    }
                    catch (Exception oEx)
                    {
                        return Fail(AddToPubDocResultEnu.pbAcadSetViewFailed, "MSG_ERR_SET_VIEW", pSheetName, Silent, oEx);
                    }

                    string strPsFile = pubDoc.GetTempPsFileName();
                    double dWidth, dHeight;
                    int iPage;
                    try
                    {
                        // PlotToFile returning false and an exception thrown during the plot or
                        // AddPage both give pbAddPstoPubDocFailed.
                        if (!m_oAcadDoc.Plot.PlotToFile(strPsFile, strDevice))
                        {
                            return Fail(AddToPubDocResultEnu.pbAddPstoPubDocFailed, "MSG_ERR_PLOT_FAILED", pSheetName, Silent, null);
                        }
                        // The paper size is read again after the device and media change, and the
                        // page is sized from it in points; AddPage's returned index appears plus
                        // one in the XML.
                        oLayout.GetPaperSize(out dWidth, out dHeight);
                        iPage = pubDoc.AddPage(strPsFile, MmToPoints(dWidth), MmToPoints(dHeight), Resolution,
                            (int)Mirilix.Brewery.PDFMark.pbPsFileTypeEnu.AcadPlotter, JobOptionsFile);
                    }
                    catch (Exception oEx)
                    {
                        return Fail(AddToPubDocResultEnu.pbAddPstoPubDocFailed, "MSG_ERR_PLOT_FAILED", pSheetName, Silent, oEx);
                    }

                    // Links are placed only for paper-space layout plots; TranslateCoordinates
                    // works on the active layout, which was set to oLayout above.
                    if (!PlotByView && !oLayout.ModelType)
                    {
                        TransferLinks(pubDoc, iPage, oLayout);
                    }

                    if (pXw != null)
                    {
                        // Sizes are written in inches, so a 210 mm width becomes 8.2677… before
                        // PushbuttonPub.DOUBLE_FORMAT is applied.
                        Units oUnits = new Units(Units.BbUnits.Millimeters);
                        pXw.WriteElementString("SheetName", pSheetName);
                        pXw.WriteElementString("PageNumber", (iPage + 1).ToString());
                        pXw.WriteElementString("PaperSize", oMedia.LocalName);
                        pXw.WriteElementString("Width", oUnits.Convert(dWidth, Units.BbUnits.Millimeters, Units.BbUnits.Inches).ToString(PushbuttonPub.DOUBLE_FORMAT, PushbuttonPub.NFI));
                        pXw.WriteElementString("Height", oUnits.Convert(dHeight, Units.BbUnits.Millimeters, Units.BbUnits.Inches).ToString(PushbuttonPub.DOUBLE_FORMAT, PushbuttonPub.NFI));
                        pXw.WriteElementString("Units", "Inches");
                    }

                    // The plug-in hears of the page once it is in pubDoc, before the layout is
                    // restored.
                    m_oPlugin.OnBeforeCreatePDFStub(pubDoc, pSheetName);
                }
                finally
                {
                    // Preferences are reset first, then the layout settings are restored.
                    Plugin.AcadResetPrefs();
                    RestoreLayout(oLayout, strOldConfig, strOldMedia, eOldPlotType, strOldView);
                }
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "PlotLayoutToPubDoc()", pSheetName, oEx);
                // Anything thrown outside the handled steps is logged and returned as
                // pbRuntimeError.
                eResult = AddToPubDocResultEnu.pbRuntimeError;
            }
            finally
            {
                PushbuttonPub.log.End(eResult.ToString());
            }
            return eResult;
        }

        public override bool CloseDoc(bool pSave)
        {
            bool bRet = true;
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "CloseDoc()");
                // The wrapper is released only when Close succeeds; on failure it stays bound and
                // false is returned.
                m_oAcadDoc.Close(pSave, null);
                ReleaseDoc();
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "CloseDoc()", null, oEx);
                bRet = false;
            }
            finally
            {
                PushbuttonPub.log.End(bRet.ToString());
            }
            return bRet;
        }

        public override bool ReleaseDoc()
        {
            // The plug-in drops the wrapper first; a new delegate for the same method and target
            // matches the one added in Initialize, so the handler is removed.
            Plugin.ReleaseDoc(this);
            if (m_oAcadDoc != null)
            {
                m_oAcadDoc.BeginClose -= new _DAcadDocumentEvents_BeginCloseEventHandler(OnBeginClose);
            }
            m_oAcadDoc = null;
            return true;
        }

        /// <summary>
        /// AUDIT with pArgs "TRUE" fixes the errors found, "FALSE" only reports them.
        /// </summary>
        public override bool ExeCmd(string pCmd, string pArgs)
        {
            bool bRet = true;
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "ExeCmd(" + pCmd + " " + pArgs + ")");
                // Command and argument are compared without regard to case. Any other command
                // returns false, and so does a null pArgs, through the caught exception.
                if (pCmd.ToUpper() == "AUDIT")
                {
                    int iErrors = m_oAcadDoc.AuditInfo(pArgs.ToUpper() == "TRUE");
                    PushbuttonPub.log.Log(null, "AUDIT: " + iErrors + " errors found");
                }
                else
                {
                    bRet = false;
                }
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "ExeCmd()", pCmd, oEx);
                bRet = false;
            }
            finally
            {
                PushbuttonPub.log.End(bRet.ToString());
            }
            return bRet;
        }

        public override int SheetCount
        {
            // Counts every layout, Model included.
            get { return m_oAcadDoc.Layouts.Count; }
        }

        /// <summary>
        /// The sheet pSheetNum in tab order; 0 is Model.
        /// </summary>
        public override string GetSheetName(int pSheetNum)
        {
            // Matched by TabOrder, not by position in the collection; null when no layout has that
            // tab order.
            foreach (AcadLayout oLayout in m_oAcadDoc.Layouts)
            {
                if (oLayout.TabOrder == pSheetNum)
                {
                    return oLayout.Name;
                }
            }
            return null;
        }

        public override string CurrentSheetName
        {
            get { return m_oAcadDoc.ActiveLayout.Name; }
            set { m_oAcadDoc.ActiveLayout = m_oAcadDoc.Layouts.Item(value); }
        }

        /// <summary>
        /// The paper of the current layout, by its local name.
        /// </summary>
        public override string CurrentPageType
        {
            get
            {
                AcadLayout oLayout = m_oAcadDoc.ActiveLayout;
                return oLayout.GetLocaleMediaName(oLayout.CanonicalMediaName);
            }
        }

        public override PbWindowStateEnu WindowState
        {
            get
            {
                // Converted through int, so the two enums must share numeric values; reading also
                // refreshes the cached m_eWindowState.
                m_eWindowState = (PbWindowStateEnu)(int)m_oAcadDoc.WindowState;
                return m_eWindowState;
            }
            set
            {
                m_oAcadDoc.WindowState = (AcWindowState)(int)value;
                m_eWindowState = value;
            }
        }

        public override string FullName
        {
            get { return GetTheDocName(m_oAcadDoc); }
        }

        public override string Name
        {
            get { return m_oAcadDoc.Name; }
        }

        public override bool IsActive
        {
            get { return m_oAcadDoc.Active; }
        }

        public override bool Refresh()
        {
            m_oAcadDoc.Regen(AcRegenType.acAllViewports);
            return true;
        }

        public override bool GetPoint(out double pXpos, out double pYpos)
        {
            pXpos = 0;
            pYpos = 0;
            try
            {
                // Any exception from the pick is logged and gives false, with both outputs left at
                // 0.
                double[] aPoint = (double[])m_oAcadDoc.Utility.GetPoint(Type.Missing, "Pick a point: ");
                pXpos = aPoint[0];
                pYpos = aPoint[1];
                return true;
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "GetPoint()", null, oEx);
                return false;
            }
        }

        public override bool GetRectangle(out double pX1, out double pY1, out double pX2, out double pY2)
        {
            pX2 = 0;
            pY2 = 0;
            // The second corner is picked from the first point as base, at z = 0; when the first
            // pick fails, no second corner is asked for and its outputs stay 0.
            if (!GetPoint(out pX1, out pY1))
            {
                return false;
            }
            try
            {
                double[] aCorner = (double[])m_oAcadDoc.Utility.GetCorner(new double[] { pX1, pY1, 0 }, "Pick the opposite corner: ");
                pX2 = aCorner[0];
                pY2 = aCorner[1];
                return true;
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "GetRectangle()", null, oEx);
                return false;
            }
        }

        /// <summary>
        /// "Plots": the custom page setup of the drawing, one "layout=media" entry per layout.
        /// </summary>
        public override string[] GetNativeData(string pKey)
        {
            if (pKey != PLOTS_KEY)
            {
                return null;
            }
            string strValue = "";
            try
            {
                m_oAcadDoc.SummaryInfo.GetCustomByKey(PLOTS_CUSTOM_INFO, out strValue);
            }
            catch (Exception)
            {
                // No custom page setup stored in the drawing yet.
            }
            // Entries are split on ';', so "Layout1=A4;Layout2=A3" gives two; no stored value
            // gives an empty array.
            return (strValue.Length == 0) ? new string[0] : strValue.Split(';');
        }

        public override bool SetNativeData(string pKey, string[] pData)
        {
            if (pKey != PLOTS_KEY)
            {
                return false;
            }
            string strValue = String.Join(";", pData);
            try
            {
                // SetCustomByKey throws when the property does not exist yet, and the catch
                // creates it; true is returned whenever no exception escapes.
                m_oAcadDoc.SummaryInfo.SetCustomByKey(PLOTS_CUSTOM_INFO, strValue);
            }
            catch (Exception)
            {
                m_oAcadDoc.SummaryInfo.AddCustomInfo(PLOTS_CUSTOM_INFO, strValue);
            }
            return true;
        }

        /// <summary>
        /// The media of the custom page setup for the layout pSheetName, null when it has none.
        /// </summary>
        internal string GetCustomMedia(string pSheetName)
        {
            foreach (string strEntry in GetNativeData(PLOTS_KEY))
            {
                // The first entry with the prefix "name=" wins, so for "Layout1" the entry
                // "Layout1=A4" returns "A4"; names are compared case-sensitively.
                if (strEntry.StartsWith(pSheetName + "="))
                {
                    return strEntry.Substring(pSheetName.Length + 1);
                }
            }
            return null;
        }

        internal void SetCustomMedia(string pSheetName, string pMedia)
        {
            ArrayList aEntries = new ArrayList();
            foreach (string strEntry in GetNativeData(PLOTS_KEY))
            {
                // Any old entry of the layout is dropped and the new one appended, so each layout
                // keeps a single entry, now at the end.
                if (!strEntry.StartsWith(pSheetName + "="))
                {
                    aEntries.Add(strEntry);
                }
            }
            aEntries.Add(pSheetName + "=" + pMedia);
            SetNativeData(PLOTS_KEY, (string[])aEntries.ToArray(typeof(string)));
        }

        /// <summary>
        /// Drawing coordinates of the current layout to PDF points of its plot: paper layouts plot at 1:1
        /// from the paper's lower left corner, Model and views are scaled to fit the paper and centred.
        /// </summary>
        public override bool TranslateCoordinates(double pXpos, double pYpos, out double pX, out double pY)
        {
            pX = 0;
            pY = 0;
            try
            {
                AcadLayout oLayout = m_oAcadDoc.ActiveLayout;
                // Paper coordinates are taken as millimetres.
                if (!oLayout.ModelType && oLayout.PlotType != AcPlotType.acView)
                {
                    pX = MmToPoints(pXpos);
                    pY = MmToPoints(pYpos);
                    return true;
                }
                double[] aMin, aMax;
                // The area plotted is the view's rectangle around its centre, or the drawing
                // extents for Model.
                if (oLayout.PlotType == AcPlotType.acView)
                {
                    AcadView oView = m_oAcadDoc.Views.Item(oLayout.ViewToPlot);
                    double[] aCenter = (double[])oView.Center;
                    aMin = new double[] { aCenter[0] - oView.Width / 2, aCenter[1] - oView.Height / 2 };
                    aMax = new double[] { aCenter[0] + oView.Width / 2, aCenter[1] + oView.Height / 2 };
                }
                else
                {
                    aMin = (double[])m_oAcadDoc.GetVariable("EXTMIN");
                    aMax = (double[])m_oAcadDoc.GetVariable("EXTMAX");
                }
                double dPaperW, dPaperH;
                oLayout.GetPaperSize(out dPaperW, out dPaperH);
                dPaperW = MmToPoints(dPaperW);
                dPaperH = MmToPoints(dPaperH);
                // Width and height are kept above zero, so an empty or flat extent does not divide
                // by zero.
                double dW = Math.Max(aMax[0] - aMin[0], 1e-9);
                double dH = Math.Max(aMax[1] - aMin[1], 1e-9);
                // Worked example: a paper of 800 × 600 points and extents 0..400 by 0..100 give
                // scale min(2, 6) = 2. The image is then 800 × 200, centred with 100 points below
                // it, so (100, 50) maps to (200, 200).
                double dScale = Math.Min(dPaperW / dW, dPaperH / dH);
                pX = (dPaperW - dW * dScale) / 2 + (pXpos - aMin[0]) * dScale;
                pY = (dPaperH - dH * dScale) / 2 + (pYpos - aMin[1]) * dScale;
                return true;
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "TranslateCoordinates()", null, oEx);
                return false;
            }
        }

        #endregion

        #region  Helper functions

        private void OnBeginClose()
        {
            // Tells the plug-in, by the document's full name, that the document is closing.
            m_oPlugin.OnDocCloseStub(FullName);
        }

        private AddToPubDocResultEnu Fail(AddToPubDocResultEnu pResult, string pMsgId, string pParam, bool pSilent, Exception pEx)
        {
            PushbuttonPub.log.Err(CLASS_NAME + "PlotLayoutToPubDoc()", pResult.ToString() + " " + pParam, pEx);
            // Every failure is logged, but a message box appears only when not silent and an id is
            // given, so pbUserCancelled shows none.
            if (!pSilent && pMsgId != null)
            {
                Plugin.MsgBox(pMsgId, pParam);
            }
            return pResult;
        }

        private AcadLayout FindLayout(string pName)
        {
            // Exact, case-sensitive name match; HasView below matches views the same way.
            foreach (AcadLayout oLayout in m_oAcadDoc.Layouts)
            {
                if (oLayout.Name == pName)
                {
                    return oLayout;
                }
            }
            return null;
        }

        private bool HasView(string pName)
        {
            foreach (AcadView oView in m_oAcadDoc.Views)
            {
                if (oView.Name == pName)
                {
                    return true;
                }
            }
            return false;
        }

        private static double MmToPoints(double pMm)
        {
            return new Units(Units.BbUnits.Millimeters).Convert(pMm, Units.BbUnits.Millimeters, Units.BbUnits.Pixels);
        }

        /// <summary>
        /// Size of a media entry in millimetres; entries named in inches hold inches.
        /// </summary>
        internal static double MediaToMm(Media pMedia, double pValue)
        {
            // 8.5 in becomes 215.9 mm; entries in other units pass through unchanged.
            return (pMedia.Units == MediaUnits.Inches) ? pValue * 25.4 : pValue;
        }

        /// <summary>
        /// The Mirilix media to plot on: the page setup's media, else the media of the same size as the
        /// layout's paper, else (not silent) the one the user picks. Null when the user cancels.
        /// </summary>
        private Media GetPlotMedia(string pMediaName, double pPaperW, double pPaperH, bool pSilent)
        {
            ArrayList aMedias = new ArrayList();
            // Each subkey under the HKCU media key becomes one Media, built from the subkey's
            // name.
            RegistryKey oKey = Registry.CurrentUser.OpenSubKey(Media.REG_KEY_MEDIA);
            if (oKey != null)
            {
                foreach (string strName in oKey.GetSubKeyNames())
                {
                    aMedias.Add(new Media(strName));
                }
                oKey.Close();
            }
            foreach (Media oMedia in aMedias)
            {
                // Three tries in order: the page setup's media by name, ignoring case; then a
                // media within 0.5 mm of the paper in both width and height; last the user's pick.
                // Width is compared to width, so a 297 × 210 paper does not match a 210 × 297
                // entry.
                if (String.Compare(oMedia.MediaName, pMediaName, true) == 0)
                {
                    return oMedia;
                }
            }
            foreach (Media oMedia in aMedias)
            {
                if (Math.Abs(MediaToMm(oMedia, oMedia.Width) - pPaperW) < 0.5 && Math.Abs(MediaToMm(oMedia, oMedia.Height) - pPaperH) < 0.5)
                {
                    return oMedia;
                }
            }

            ArrayList aShown = new ArrayList();
            foreach (Media oMedia in aMedias)
            {
                // Only media marked Display are offered, sorted by Media's own comparison.
                if (oMedia.Display)
                {
                    aShown.Add(oMedia);
                }
            }
            aShown.Sort();
            if (pSilent || aShown.Count == 0)
            {
                // No page size to pick from; setting this name on the Mirilix device fails.
                return new Media(pMediaName, pMediaName, pPaperW, pPaperH, false);
            }
            SelectionForm oForm = new SelectionForm(aShown, SelectionTypeEnu.pbPageSize);
            // The dialog is owned by the plug-in's window, and any result but OK counts as a
            // cancel.
            if (oForm.ShowDialog(new WinWrapper(m_oPlugin.Hwnd)) != DialogResult.OK)
            {
                return null;
            }
            return (Media)oForm.SelectedObject;
        }

        /// <summary>
        /// The device's spelling of a media name: the registry keeps media entry names in any case.
        /// </summary>
        private static string DeviceMediaName(AcadLayout pLayout, string pMediaName)
        {
            foreach (string strName in (string[])pLayout.GetCanonicalMediaNames())
            {
                if (String.Compare(strName, pMediaName, true) == 0)
                {
                    return strName;
                }
            }
            // When no device name matches, the given name is used as is.
            return pMediaName;
        }

        private void RestoreLayout(AcadLayout pLayout, string pConfig, string pMedia, AcPlotType pPlotType, string pView)
        {
            try
            {
                pLayout.ConfigName = pConfig;
                pLayout.CanonicalMediaName = pMedia;
                pLayout.PlotType = pPlotType;
                // The view is set back only when the layout had one.
                if (pView.Length > 0)
                {
                    pLayout.ViewToPlot = pView;
                }
            }
            catch (Exception oEx)
            {
                // Failures are logged and swallowed, so restoring does not replace the plot's
                // result.
                PushbuttonPub.log.Err(CLASS_NAME + "RestoreLayout()", pLayout.Name, oEx);
            }
        }

        /// <summary>
        /// Puts the hyperlinks of the layout's paper-space entities on the page as links at the entities'
        /// places, and the attributes of its blocks into the PDF's document info, as the settings say.
        /// </summary>
        private void TransferLinks(PubDoc pPubDoc, int pPage, AcadLayout pLayout)
        {
            AConversionSettings oSettings = m_oPlugin.GlobalConversionSettings;
            // The five switches are read from the global settings on each call.
            bool bText = oSettings.GetBool(AcadConversionSettings.TRANS_TEXT_HLINKS);
            bool bDrawing = oSettings.GetBool(AcadConversionSettings.TRANS_DRAW_HLINKS);
            bool bBlock = oSettings.GetBool(AcadConversionSettings.TRANS_BLOCK_HLINKS);
            bool bVPort = oSettings.GetBool(AcadConversionSettings.TRANS_VPORT_HLINKS);
            bool bAttributes = oSettings.GetBool(AcadConversionSettings.TRANS_ATTRIBUTES);

            foreach (AcadEntity oEntity in pLayout.Block)
            {
                bool bTransfer;
                if (oEntity is AcadText)
                {
                    bTransfer = bText;
                }
                else if (oEntity is AcadBlockReference)
                {
                    bTransfer = bBlock;
                    // When enabled, attributes are collected from every block reference, whatever
                    // the block hyperlink switch says; the keys read "block name.tag".
                    if (bAttributes)
                    {
                        AcadBlockReference oBlock = (AcadBlockReference)oEntity;
                        foreach (AcadAttributeReference oAttr in (AcadAttributeReference[])oBlock.GetAttributes())
                        {
                            pPubDoc.AddCustomInfo(oBlock.Name + "." + oAttr.TagString, oAttr.TextString);
                        }
                    }
                }
                else if (oEntity is AcadPViewport)
                {
                    bTransfer = bVPort;
                }
                else
                {
                    // Every other entity type follows the drawing hyperlink switch.
                    bTransfer = bDrawing;
                }
                if (!bTransfer || oEntity.Hyperlinks.Count == 0)
                {
                    continue;
                }

                object oMin, oMax;
                // The bounding box corners are turned into page points, and each hyperlink of the
                // entity gets that same rectangle.
                oEntity.GetBoundingBox(out oMin, out oMax);
                double dX1, dY1, dX2, dY2;
                TranslateCoordinates(((double[])oMin)[0], ((double[])oMin)[1], out dX1, out dY1);
                TranslateCoordinates(((double[])oMax)[0], ((double[])oMax)[1], out dX2, out dY2);
                foreach (AcadHyperlink oLink in oEntity.Hyperlinks)
                {
                    string strURL = oLink.URL;
                    if (oLink.URLNamedLocation != null && oLink.URLNamedLocation.Length > 0)
                    {
                        // A named location is appended as a fragment, so "doc.pdf" and "p2" give
                        // "doc.pdf#p2".
                        strURL += "#" + oLink.URLNamedLocation;
                    }
                    pPubDoc.AddHyperLink(pPage, dX1, dY1, dX2, dY2, strURL);
                }
            }
        }

        #endregion
    }
}
