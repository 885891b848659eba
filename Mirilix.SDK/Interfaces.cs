/*
 * Declares the COM-facing contracts of the SDK: conversion settings, a tabbed GUI, a wrapper
 * around a native CAD document, its page setup, a plugin bound to a native application, a
 * publishing document with its annotation drawing surface, and a top-level entry interface. The
 * entry interface exposes the plugin, the GUI and the batch manager, so callers reach the rest
 * through it. Every interface and enum carries a fixed Guid, and most members carry DispIds, so
 * late-bound clients dispatch by those numbers rather than by name. The enums give numeric codes
 * that cross the COM boundary, and the delegates define the callback signatures for units,
 * document and PDF-creation events.
 */
namespace Mirilix.SDK
{
    using System;
    using System.Runtime.InteropServices;


    /// <summary>
    /// Update reports its outcome only as an int, while Restore returns nothing, so a caller cannot
    /// learn from Restore whether anything was undone.
    /// </summary>
    [Guid("0F447D8A-EEBB-4297-8109-68FC5AFDFCE3")]
    public interface IConversionSettings
    {
        [DispId(1)]
        int Update();

        [DispId(2)]
        void Restore();
    }


    /// <summary>
    /// Window owners are passed as int handles (32-bit HWNDs), and the two tab-showing methods also
    /// take a registration code and return an int result.
    /// </summary>
    [Guid("7AC3C529-7A5E-4cb7-8D56-A58BAB22DFF0")]
    public interface IGUITap
    {

        [DispId(1)]
        int ShowAllTabs(int Hwnd, int pRegCode);



        [DispId(2)]
        int ShowSingleTab(int Hwnd, string pName, int pRegCode);



        [DispId(3)]
        void ShowLog();



        [DispId(4)]
        void ShowHelp();


        [DispId(5)]
        void ShowAbout(int Hwnd);
    }


    //------------------------------------------------------------------------------------
    // INativeDoc Interface
    //------------------------------------------------------------------------------------
    [Guid("5ED4A8F3-1935-4c2e-8E8C-8ED4040BC3E3")]
    public interface INativeDoc
    {

        /// <summary>
        /// The CAD document is typed as object so that any COM document can be handed across
        /// without a shared type library.
        /// </summary>
        [DispId(1)]
        bool Initialize(object pCadDoc);

        /// <summary>
        /// The application is passed by ref, so the callee can fill in or replace the caller's
        /// application reference while opening the file.
        /// </summary>
        [DispId(2)]
        bool OpenDoc(ref object pNativeApp, string pFileName);

        [DispId(3)]
        bool GetDoc(ref object pNativeApp, ref object pDoc);


        /// <summary>
        /// This overload and the one below share a name, so they carry distinct DispIds (4 and 24)
        /// for late-bound callers to tell them apart; the second one adds an XmlTextWriter
        /// argument.
        /// </summary>
        [DispId(4)]
        AddToPubDocResultEnu PlotLayoutToPubDoc(ref PubDoc pubDoc, string pSheetName, string JobOptionsFile, int Resolution, bool Silent, bool PlotByView);

        [DispId(24)]
        AddToPubDocResultEnu PlotLayoutToPubDoc(ref PubDoc pubDoc, string pSheetName, string JobOptionsFile, int Resolution, bool Silent, bool PlotByView, System.Xml.XmlTextWriter pXw);

        /// <summary>
        /// pSave chooses whether the document is saved before it is closed.
        /// </summary>
        [DispId(5)]
        bool CloseDoc(bool pSave);

        [DispId(6)]
        bool ReleaseDoc();

        [DispId(7)]
        bool ExeCmd(string pCmd, string pArgs);

        [DispId(8)]
        int SheetCount
        {
            get;
        }


        [DispId(9)]
        string GetSheetName(int pSheetNum);

        /// <summary>
        /// This property is writable, unlike SheetCount, so a caller can switch the active sheet by
        /// name.
        /// </summary>
        [DispId(10)]
        string CurrentSheetName
        {
            get; set;
        }

        [DispId(11)]
        string CurrentPageType
        {
            get;
        }

        [DispId(12)]
        APageSetup PageSetup
        {
            get;
        }

        /// <summary>
        /// PbWindowStateEnu starts at 1, so a default-initialised value of 0 matches no named
        /// window state.
        /// </summary>
        [DispId(13)]
        PbWindowStateEnu WindowState
        {
            get; set;
        }

        [DispId(14)]
        string FullName
        {
            get;
        }

        [DispId(15)]
        string Name
        {
            get;
        }

        [DispId(16)]
        bool IsActive
        {
            get;
        }

        [DispId(17)]
        bool Refresh();

        //--------------------------------------------------------------------
        // NATIVE SDK HELP: Selected Page Setup to use for Publishing
        //--------------------------------------------------------------------
        [DispId(18)]
        pbPageSetupTypeEnu SelectedPageSetup
        {
            get; set;
        }

        //--------------------------------------------------------------------
        // NATIVE SDK HELP: Get a Point
        //--------------------------------------------------------------------
        [DispId(19)]
        bool GetPoint(out double pXpos, out double pYpos);

        //--------------------------------------------------------------------
        // NATIVE SDK HELP: Get a Rectangle
        //--------------------------------------------------------------------
        [DispId(20)]
        bool GetRectangle(out double pX1, out double pY1, out double pX2, out double pY2);

        /// <summary>
        /// Native data is keyed by string and read and written as string arrays through this method
        /// and SetNativeData.
        /// </summary>
        [DispId(21)]
        string[] GetNativeData(string pKey);

        [DispId(22)]
        bool SetNativeData(string pKey, string[] pData);

        /// <summary>
        /// Takes one point and returns the translated X and Y through out parameters, with a bool
        /// as the success flag.
        /// </summary>
        [DispId(23)]
        bool TranslateCoordinates(double pXpos, double pYpos, out double pX, out double pY);
    }

    [Guid("39639ECB-1DA8-4d34-9F89-ECC29CBAEB95")]
    public interface IPageSetup
    {
        /// <summary>
        /// Both Initialize overloads take the native document; the second one also takes an
        /// explicit page setup type, which the first leaves out.
        /// </summary>
        [DispId(1)]
        bool Initialize(ANativeDoc pNativeDoc);

        [DispId(2)]
        bool Initialize(ANativeDoc pNativeDoc, pbPageSetupTypeEnu pPageSetupType);

        [DispId(3)]
        bool Update(ANativeDoc pNativeDoc);

        [DispId(4)]
        void Restore();

        [DispId(5)]
        void SetMedia(Media pMedia);

        [DispId(6)]
        pbPageSetupTypeEnu PageSetupType
        {
            get; set;
        }

        /// <summary>
        /// Read-only, so initialisation state changes only through the Initialize calls.
        /// </summary>
        [DispId(7)]
        bool IsInitiallized
        {
            get;
        }
    }

    [Guid("99C6E2C6-0D6B-47c8-B445-CF5AC8190D2D")]
    public interface IPlugin
    {
        /// <summary>
        /// Initialize binds the plugin to an existing native application object, while
        /// InitializeNoApp takes no application.
        /// </summary>
        [DispId(1)]
        bool Initialize(object pNativeApp);

        [DispId(2)]
        bool InitializeNoApp();

        [DispId(3)]
        void ConvertToPDF(int pHwnd, int pRegCode);

        /// <summary>
        /// Extended overload of ConvertToPDF under its own DispId, 19, adding an XML writer, an
        /// output path and flags for prompting for a file name, opening in a viewer and deleting
        /// the PostScript file.
        /// </summary>
        [DispId(19)]
        void ConvertToPDF(int pHwnd, int pRegCode, System.Xml.XmlTextWriter pXw, string pOutputPath, bool pPromtFileName, bool pOpenInViewer, bool pDeletePsFile);

        [DispId(20)]
        void BluePrintPDF(int pHwnd, int pRegCode);

        [DispId(4)]
        string Version();

        [DispId(5)]
        void QuitApp();

        [DispId(6)]
        ANativeDoc OpenDoc(string pFileName);

        [DispId(7)]
        ANativeDoc GetDoc(ref object Doc);

        [DispId(8)]
        ANativeDoc GetDocByName(string pFileName);

        [DispId(9)]
        ANativeDoc GetActiveDoc();

        [DispId(10)]
        void SetSubActiveDoc(ANativeDoc pNativeDoc);

        /// <summary>
        /// The comment below marks that this property returns the concrete AConversionSettings type
        /// rather than the IConversionSettings interface.
        /// </summary>
        [DispId(11)]
        // returns an AConversionSettings class instead of the global interface
        AConversionSettings GlobalConversionSettings
        {
            get;
        }

        [DispId(13)]
        object NativeApp
        {
            get;
        }

        [DispId(14)]
        object NativeDocList
        {
            get;
        }
        [DispId(15)]
        string GetHelpFile();

        /// <summary>
        /// Pairs with ResetBatchEnabled; both report success as a bool.
        /// </summary>
        [DispId(16)]
        bool SetBatchEnabled();

        [DispId(17)]
        bool ResetBatchEnabled();

        // Maybe used by the Plugin: provide a WIN-HWND
        [DispId(18)]
        IntPtr Hwnd
        {
            // Typed IntPtr, whereas the other members of this file pass window handles as int.
            get; set;
        }
    }



    [Guid("03CEF044-FD99-4498-8949-48FC6A66F8B8")]
    public interface IPubDoc
    {

        /// <summary>
        /// A page is added from a PostScript file together with its width, height, resolution,
        /// special type and job options, and the call returns an int.
        /// </summary>
        [DispId(1)]
        int AddPage(string pPsFileName, double pWidth, double pHeight, int pResolution, int pSpecialType, string pJobOptions);

        [DispId(2)]
        string GetTempPsFileName();

        [DispId(3)]
        void AddTextStamp(int pPage, double pX, double pY, string pStampText, string pFontName, int pFontSize, int pFontColor, int pAlignment);

        [DispId(4)]
        void AddDigSig(int pPage, double pX1, double pY1, double pX2, double pY2, string pName, string pDescription);

        [DispId(5)]
        bool AddFileAttach(int pPage, double pX, double pY, string pFileName);

        [DispId(6)]
        void AddHyperLink(int pPage, double pX1, double pY1, double pX2, double pY2, string pURL);

        [DispId(7)]
        void AddCustomInfo(string pKey, string pValue);

        [DispId(8)]
        void ClearAnnotations();

        //*********************************************************************
        // SaveAs PDF Wrapper for PubDoc Class 
        // pHwnd = Owner Window, no owner if pHwnd = 0
        // pFileName != null abd pFileName != "" :no FileName Formdialog
        // pFileName = null or pFileName == "" : uses system.savetoFiledialog
        // pOpenInViewer = true : tries to start adobereader or acrobat with the new PDF
        // pSilent = true : PreflightReport dialog is disabled
        //*********************************************************************
        [DispId(9)]
        string ShowSaveAs(int pHWnd, string pFileName, string pAppName);//pHWnd is a 32bit HWND necessary for the save as dialog

        /// <summary>
        /// The result is a pbSaveAsResultEnu, where SaveAsSuccessful is 0 and every failure code is
        /// negative.
        /// </summary>
        [DispId(10)]
        pbSaveAsResultEnu SaveAs(int pHWnd, string pFileName, pbColorDepthEnu pColorDepth, int pImageResolution, bool pOpenInViewer, bool pDeletePS, bool pSilent);//pHWnd is a 32bit HWND necessary for the save as dialog



        [DispId(11)]
        void SetDocInfo(string pTitle, string pAuthor, DateTime pModDate, DateTime pCreateDate);

        [DispId(12)]
        string ConverterErrorDescription
        {
            get;
        }

        [DispId(13)]
        int AnnotationCount
        {
            get;
        }

        [DispId(14)]
        void AddRawPS(string pPostScript);

        /// <summary>
        /// Returns a PubDocAnnotation placed on the given page at the given box, whose drawing
        /// calls then fill in the annotation's content.
        /// </summary>
        [DispId(15)]
        PubDocAnnotation AddAnnotation(int pPage, double pX, double pY, double pWidth, double pHeight);

        // get MetaData
        [DispId(16)]
        int GetPageCount();

        [DispId(17)]
        double GetPageHeight(int pPage);

        [DispId(18)]
        double GetPageWidth(int pPage);

        [DispId(19)]
        string GetPsFileName(int pPage);

        /// <summary>
        /// Reverse lookup of GetPsFileName, mapping a PostScript file name back to its page number.
        /// </summary>
        [DispId(20)]
        int GetPageNumber(string pPsFileName);

        /// <summary>
        /// Blend mode is passed as a string and opacity as a double alpha.
        /// </summary>
        [DispId(21)]
        void SetPageTransparentcy(string pBlendMode, double pAlpha);
    }

    // PubDoc AnnotationHandler
    [Guid("09AD84B9-B2CF-46aa-842F-9846DD542AC8")]
    public interface IPubDocAnnotation
    {

        /// <summary>
        /// Unlike the other interfaces here, this one declares no DispIds, so late-bound callers
        /// get no fixed dispatch numbers for its members.
        /// </summary>
        void SetAPBox(double x, double y, double width, double height);

        /// <summary>
        /// The six-number setters (SetAPMatrix, SetCM, SetTM) take the a to f entries of a 2D
        /// affine matrix in PDF/PostScript order.
        /// </summary>
        void SetAPMatrix(double a, double b, double c, double d, double e, double f);

        void SetCM(double a, double b, double c, double d, double e, double f);

        void SetTM(double a, double b, double c, double d, double e, double f);

        void SetColorStroke(double red, double green, double blue);

        void SetColorFill(double red, double green, double blue);

        void SetGrayStroke(double gray);

        void SetGrayFill(double gray);

        void SetPenWidth(double width);

        void SetLineCap(int lineStyle);

        void SetLineJoin(int lineJoin);

        /// <summary>
        /// Blend mode is an int here, while SetPageTransparentcy takes it as a string.
        /// </summary>
        void SetGraphicsState(int blendMode, double penAlpha, double brushAlpha, bool textKnockout);

        void DrawMoveTo(double x, double y);

        void DrawLineTo(double x, double y);

        void DrawCurveTo(double x1, double y1, double x2, double y2, double x3, double y3);

        /// <summary>
        /// DrawCurveToB leaves out the second control point and DrawCurveToE leaves out the first,
        /// so each takes four coordinates instead of six.
        /// </summary>
        void DrawCurveToB(double x1, double y1, double x3, double y3);

        void DrawCurveToE(double x2, double y2, double x3, double y3);

        void DrawClosePath();

        void DrawRect(double x, double y, double width, double height);

        void Stroke(bool closePath);

        /// <summary>
        /// nonZeroWidening selects the fill rule, and andStroke also strokes the path after filling
        /// it.
        /// </summary>
        void Fill(bool andStroke, bool nonZeroWidening);

        void Clip(bool nonZeroWidening);

        /// <summary>
        /// TextBegin or TextBeginEx opens a text block that the TextWrite calls write into and
        /// TextEnd closes.
        /// </summary>
        void TextBegin(double x, double y, string fontName, double fontSize);

        void TextBeginEx(double x, double y, string fontName, double fontSize, double charSpace,
             double wordSpace, double horiScale, double leading, Int32 render, double rise);

        void TextMoveTo(double x, double y);

        void TextFont(string fontName, double fontSize);

        void TextFontEx(string fontName, double fontSize, double charSpace,
            double wordSpace, double horiScale, double leading, Int32 render, double rise);

        void TextRender(Int32 render);

        void TextWrite(string text);

        void TextWrite(string text, double leading);

        void TextWriteEx(string text, double charSpace, double wordSpace, double horiScale, double rise);

        void TextWriteNextLn(string text);

        void TextWriteFormat(string text);

        void TextWriteLns(string text);

        void TextEnd();

        void PutImageInline(string fileName);

        void PutImage(string fileName);

        void UserCommand(string command);
    }

    [Guid("AF734805-D6FD-4405-9758-4D5E05A2D0BA")]
    public interface IPushbuttonPub
    {
        /// <summary>
        /// The application object is marshalled as IDispatch, so any late-bound automation object
        /// can be passed in.
        /// </summary>
        [DispId(1)]
        pbResult SetNativeApp(string pAppKey, [In(), MarshalAs(UnmanagedType.IDispatch)] object pNativeApp);

        /// <summary>
        /// All four app methods return pbResult, where pbSuccess is 0 and each failure is negative.
        /// </summary>
        [DispId(2)]
        pbResult CreateNativeApp(string pAppKey);

        [DispId(3)]
        pbResult CreateNoApp(string pAppKey);

        [DispId(4)]
        pbResult ReleaseNativeApp();

        [DispId(5)]
        APlugin Plugin
        {
            get;
        }

        [DispId(6)]
        GUITap GUI
        {
            get;
        }

        [DispId(7)]
        string Version
        {
            get;
        }

        /// <summary>
        /// Gives access to the batch command manager from the same root object as the plugin and
        /// GUI.
        /// </summary>
        [DispId(8)]
        Batch.BatchCommandManager Batch { get; }

    }

    #region Enums

    [Guid("D3DAA80C-5DD2-4815-865E-A78CF1319981")]
    public enum MediaUnits
    {
        /// <summary>
        /// -1 marks an unknown unit, while the real units keep the same values as pbUnitsEnu.
        /// </summary>
        Unknown = -1,
        Inches = 0,
        Millimeters = 1,
    }


    [Guid("E53F4797-BBB2-447e-A8F7-0B076146BA9C")]
    public enum PbWindowStateEnu
    {
        pbNorm = 1,
        pbMin = 2,
        pbMax = 3
    }

    [Guid("D3DAA80C-5DD2-4815-865E-678CF1319003")]
    public enum SelectionTypeEnu
    {
        pbPageSize = 0,
        pbPlotStyle = 1,
        pbJobOpts = 2,
    }

    [Guid("D3DAA80C-5DD2-4815-865E-678CF1319001")]
    public enum TabinPointSelectEnum
    {
        pbNone = -1,
        pbPoint = 0,
        pbRectangle = 1,
    }

    [Guid("76A50544-71C3-49fb-8CB5-E8BCFE0BAA70")]
    //Battlecontrol, flags and modes used by Batchtools and SE/Rev
    public enum epbPluginMode
    {
        /// <summary>
        /// NORMAL is implicitly 0 and BATCH is 1.
        /// </summary>
        NORMAL,
        BATCH
    }



    [Guid("E79A3690-9F5F-4951-9891-83FC9E52A138")]
    public enum pbColorDepthEnu
    {
        /// <summary>
        /// Values run 0 to 4 in order of increasing colour depth.
        /// </summary>
        cMonochrome = 0,
        cGrayScale = 1,
        c16Color = 2,
        c256Color = 3,
        c24BitColor = 4
    }

    [Guid("76A50544-71C3-49fb-8CB4-E8BCFE0BEF69")]
    public enum pbOptimize
    {
        pbPdfSize,
        pbPdfQuality
    }


    [Guid("309010B7-0946-4db4-A7EB-A17F40105551")]
    public enum pbPageSetupTypeEnu
    {
        pbNativePageSetup = 0,
        /// <summary>
        /// Implicitly 1, which makes pbGlobalPageSetup 2.
        /// </summary>
        pbCustomPageSetup,
        pbGlobalPageSetup
    }


    [Guid("D3DAA80C-5DD2-4815-865E-558CF1319BE6")]
    public enum pbResult
    {
        pbSuccess = 0,
        pbNativeAppTypeUnknown = -1,
        pbCreateNativeAppPluginFailed = -2,
        pbCreateNativeAppFailed = -3
    }

    [Guid("BC148187-7033-40e4-86DE-E3E13422A234")]
    public enum pbSaveAsResultEnu
    {
        /// <summary>
        /// The only positive member, so it differs from success (0) and from every failure code.
        /// </summary>
        StartValue = +1,
        SaveAsSuccessful = 0,
        NoPsFiles = -1,
        ConverterNotAvail = -3,
        FileTypeNotAvail = -4,
        CreateTempTargetPsFailed = -5,
        AddingJobOptionsFailed = -6,
        AddingPsFileFailed = -7,
        AddingPdfMarksFailed = -8,
        ConverterFailed = -9,
        DeleteExistingTargetFailed = -10,
        MoveToTargetFailed = -11,
        ViewerNotInstalled = -12,
        NotRegisteredFailed = -13,
        BlankTargetFileName = -14,
        RegSettingsNotFound = -15,
        UserCancel = -16
    }

    [Guid("34DFE994-4213-4a5b-8BED-7F49A58A9F9E")]
    public enum pbUnitsEnu
    {
        pbInches = 0,
        pbMillimeters = 1,
    }

    /// <summary>
    /// what to plot (CurrentPage, AllPages)
    /// </summary>
    [Guid("3558841F-F1C1-4ab8-A5A1-1D4CA079596D")]
    public enum pbWhatToPlot
    {
        /// <summary>
        /// current tab odr page
        /// </summary>
        pbCurrentTab = 0,
        /// <summary>
        /// all pages or selection
        /// </summary>
        pbPdfAllTabs
    }
    #endregion

    #region Delegates

    /// <summary>
    /// Called with the newly selected unit.
    /// </summary>
    public delegate void OnUnitsChangedDelegate(Units.BbUnits pNewUnit);

    /// <summary>
    /// Receives only the file name of the document involved.
    /// </summary>
    public delegate void OnDocEventDelegate(string pFileName);

    public delegate void OnAfterCreatePDFDelegate(string pPdfFileName);

    /// <summary>
    /// Gets the publishing document and sheet name before a PDF is made, so a handler can add to
    /// the document first.
    /// </summary>
    public delegate void OnBeforeCreatePDFDelegate(PubDoc pPubDoc, string pSheetName);

    #endregion
}
