namespace Mirilix.SDK
{
	using System;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;
	using Mirilix.Brewery;
	using Mirilix.Brewery.PDFMark;


	/// <summary>
	/// Documentation
	/// </summary>
	[GuidAttribute("0BE6E006-640D-42a7-A290-717D5AEABA11")]
	public class PubDoc : IPubDoc
	{	    
	    ///<summary>
        ///Default Public Constructor for PubDoc
        ///</summary>
		public PubDoc()
		{
			try
			{
				PushbuttonPub.log.Begin("SDK.PubDoc.PubDoc()");
                m_oPsDoc	 = new PsDoc();
                m_sErrorDescription = "";

			}
			finally
			{
				PushbuttonPub.log.End();
			}
		}

		#region IPubDoc implementation


		/// <summary>
		/// Add a postscript to the PDF output in sequence.
		/// </summary>
		///
		/// <param name="pFileName"> The file name is the absolute path to the PS file you want to add.</param>
		/// <param name="pWidth"> Set pWidth &lt; 0 and pHeight &lt; 0 to preserve the original page size or set pWidth&gt; 0 and pHeight&gt;0 to adjust page size</param>
		/// <param name="pHeight"> Set pWidth &lt; 0 and pHeight &lt; 0 to preserve the original page size or set pWidth&gt; 0 and pHeight&gt;0 to adjust page size</param>
		/// <param name="pResolution">&nbsp;Page Resolution in dpi. Use -1 to preserve original postscript resolution where possible. If PS resolution not specfied, assume postscript was created at 300dpi.</param>
        /// <param name="pSpecialType">&nbsp;The special Type of PS, such as snapshot or AcadPlotter.Use pbPsFileTypeEnu if possible.</param>
        /// <param name="pJobOptions">&nbsp;OJob Options, Pushbutton PDF can parse some job options from this part.</param>
		/// <returns>pageIndex</returns>
		[DispId(1)]
		public int AddPage(String pFileName, double pWidth, double pHeight, int pResolution, int pSpecialType, String pJobOptions)
		{
			int iPageNo	= 0;
			try
			{
				PushbuttonPub.log.Begin("SDK.PubDoc.AddPsFile()");
                // The -1 casts pass "not specified" for orientation and compression. pSpecialType
                // is cast directly, so callers must pass pbPsFileTypeEnu values.
                iPageNo = this.m_oPsDoc.AddPsFileEx(pFileName, pWidth, pHeight, (pbPsOrientationEnu)(-1), pResolution, (pbCompressionEnu)(-1), pJobOptions, (pbPsFileTypeEnu) pSpecialType);
			}
			finally
			{
				// Logs 0 as the page number if AddPsFileEx threw. The exception itself still
				// propagates to the caller.
				PushbuttonPub.log.End(iPageNo.ToString());
			}
			return iPageNo;
		}

		/// <summary>
		/// Get a temp (TS) file name, which would auto-delete when Pushbutton PDF exit.
		/// </summary>
		///
		/// <returns>TempFileName</returns>
		[DispId(2)]
		public String GetTempPsFileName()
		{
			String sTempFileName = Utilities.GetTempFile();
			PushbuttonPub.log.Debug("SDK.PubDoc.GetTempPsFileName()", sTempFileName);
			return sTempFileName;
		}

		/// <summary>
		/// Add a single-line free text stamp to the page.
		/// </summary>
		///
		/// <param name="pPage">PageIndex</param>
		/// <param name="pX">Stamp x position in 1/72&quot;</param>
		/// <param name="pY">Stamp y position in 1/72&quot;</param>
		/// <param name="pStampText">Free text stamp contents</param>
		/// <param name="pFontName">Font Name</param>
		/// <param name="pFontSize">Font Size in 1/72&quot;</param>
		/// <param name="pFontColor">Font Color in 0xFFRRGGBB</param>
		/// <param name="pAlignment">TextAlign enum</param>
		[DispId(3)]
		public void AddTextStamp(int pPage, double pX, double pY, String pStampText, String pFontName, int pFontSize, int pFontColor, int pAlignment)
		{
			try
			{
				PushbuttonPub.log.Begin("SDK.PubDoc.AddTextStamp()");
				// Exceptions from creating or styling the stamp are only logged. A failed stamp is
				// silently skipped.
				AnnFreeText oStamp = m_oPsDoc.AddFreeText(pPage, pX, pY, pStampText, pFontName, pFontSize);
                // pFontColor is a packed 0xFFRRGGBB integer, e.g. 0xFFFF0000 for red.
                oStamp.SetForeColorRGB(new RGBColor(pFontColor));       //ForeColor
                oStamp.TextAlignment = (pdfTextAlign)pAlignment;        //Align
                // Same flag set as AddAnnotation uses, so stamps and drawn annotations behave
                // alike.
                oStamp.SetFlags(false,false,true,false,false,false,true);             //No Print, No View, but Editable
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err(e);
			}
			finally
			{
				PushbuttonPub.log.End();
			}
		}

		/// <summary>
		/// Add a digital signature form field.
		/// </summary>
		///
		/// <param name="pPage">PageIndex</param>
		/// <param name="pX1">x Coordinator for box lower left corner</param>
		/// <param name="pY1">y Coordinator for box lower left corner</param>
		/// <param name="pX2">x Coordinator for box upper right corner</param>
		/// <param name="pY2">y Coordinator for box upper right corner</param>
		/// <param name="pName">TextField name</param>
		/// <param name="pDescription">Text field value</param>
		[DispId(4)]
		public void AddDigSig(int pPage, double pX1, double pY1, double pX2, double pY2, String pName, String pDescription)
		{
			PushbuttonPub.log.Debug("SDK.PubDoc.AddDigSig()", pName);
			this.m_oPsDoc.AddDigSig(pPage, pX1, pY1, pX2, pY2, pName, pDescription);
		}

		/// <summary>
		/// Add file attachment to the given page at (x, y). If the file does not exist then this call would be ignored.
		/// </summary>
		///
		/// <param name="pPage">PageIndex</param>
		/// <param name="pX">X coordinate in page</param>
		/// <param name="pY">y coordinate in page</param>
		/// <param name="pFileName">Absolute path to the file</param>
		/// <returns>True if the file attachment is added successfully</returns>
		[DispId(5)]
		public bool AddFileAttach(int pPage, double pX, double pY, String pFileName)
		{
			PushbuttonPub.log.Debug("SDK.PubDoc.AddFileAttachment()", pFileName);
			// A null result means the attachment was not added, for example because the file does
			// not exist.
			return m_oPsDoc.AddFileAttach(pPage, pX, pY, pFileName) != null;
		}

		/// <summary>
		/// Add hyper link to the page.
		/// </summary>
		///
		/// <param name="pPage">PageIndex</param>
		/// <param name="pX1"># The hyper link is embeded to the lower-left corner x coordinate in 1/72&quot;.</param>
		/// <param name="pY1"># The hyper link is embeded to the lower-left corner y coordinate in 1/72&quot;.</param>
		/// <param name="pX2"># The hyper link is embeded to the upper-right corner x coordinate in 1/72&quot;.</param>
		/// <param name="pY2"># The hyper link is embeded to the upper-right corner y coordinate in 1/72&quot;.</param>
		/// <param name="pURL"># The full path to your file such as &quot;.\happy.pdf&quot; or &quot;https://www.adobe.com&quot;</param>
		[DispId(6)]
		public void AddHyperLink(int pPage, double pX1, double pY1, double pX2, double pY2, String pURL)
		{
			PushbuttonPub.log.Debug("SDK.PubDoc.AddHyperLink()", pURL);
			m_oPsDoc.AddHyperLink(pPage, pX1, pY1, pX2, pY2, pURL);
		}

		/// <summary>
		/// Add custom information in this pdf file.
		/// </summary>
		///
		/// <param name="pKey"># The key name.</param>
		/// <param name="pValue"># The string value.</param>
		[DispId(7)]
		public void AddCustomInfo(String pKey, String pValue)
		{
			PushbuttonPub.log.Debug("SDK.PubDoc.AddCustomInfo()", pKey + " = " + pValue);
			m_oPsDoc.AddCustomInfo(pKey, pValue);
		}

		/// <summary>
		/// Clear all annotations.
		/// </summary>
		[DispId(8)]
		public void ClearAnnotations()
		{
			PushbuttonPub.log.Debug("SDK.PubDoc.ClearAnnotations()", null);
			m_oPsDoc.Annots.Clear();
		}

		/// <summary>
		/// Show save as dialog to setup the target pdf.
		/// </summary>
		///
		/// <param name="pHWnd">Your main applications window handle</param>
		/// <param name="pFileName">
		/// # The OutputFileName, FileExtention is required for the proper BBMgr setup. 
		/// #File extension should be an empty string if the user is allowed to select flatten. 
		/// #Note that this FileName would be modified when file type changes.
		/// </param>
		/// <param name="pAppName">The desired App Name appears in the save as dialog's title.</param>
        /// <returns>
        /// full path of output file or empty string "" if user canceled.
        /// </returns>
		[DispId(9)]
		public String ShowSaveAs(int pHWnd, String pFileName, String pAppName)
		{
			// eFileType is passed by ref and receives the type the user picked, but it is not
			// returned to the caller.
			pbFileTypeEnu eFileType = (pbFileTypeEnu) 0;
			WinWrapper hWnd = new WinWrapper((IntPtr) pHWnd);
			String sFullFileName = this.m_oPsDoc.Utils.ShowSaveAs(hWnd, pFileName, pAppName, ref eFileType, true);
			PushbuttonPub.log.Debug("SDK.PubDoc.ShowSaveAs()", sFullFileName);
			return sFullFileName;
		}

		/// <summary>
		/// Save the document as a target output file, typically a PDF or TIFF file.
		/// </summary>
		///
		/// <param name="pHWnd">Your main applications window handle</param>
		/// <param name="pFileName">
        /// The FileName is only the name, the path would be determined by the 
        /// registry settings "FolderDestination" and "OverwriteOldFiles". (See REG_KEY_GENERAL)
		/// </param>
        /// <param name="pColorDepth">Reduce color from true color to grayscale or bitonal black and white</param>
		/// <param name="pImageResolution">Target output resolution, -1 to preserve the resolution of input</param>
		/// <param name="pOpenInViewer">If true, Pushbutton PDF would open the file in desired viewer. (See REG_KEY_GENERAL)</param>
		/// <param name="pDeletePS">If true, Pushbutton PDF would delete the INPUT PS file(S) if the conversion is successful.</param>
		/// <param name="pSilent">Silent Mode, No Pushbutton PDF GUI would pops up during the conversion process</param>
		/// <returns>saveReturn</returns>
		[DispId(10)]
		public pbSaveAsResultEnu SaveAs(int pHWnd, String pFileName, pbColorDepthEnu pColorDepth, int pImageResolution, bool pOpenInViewer, bool pDeletePS, bool pSilent)
		{
			// Preset to -9, so a throw before SaveAsEx returns and logs as the malformed-PS
			// result.
			pbSaveAsResultEnu eSaveResult = pbSaveAsResultEnu.ConverterFailed; // All malformed PS

			try
			{
				WinWrapper hWnd = new WinWrapper((IntPtr) pHWnd);
				PushbuttonPub.log.Begin("SDK.PubDoc.SaveAs()");
				
                //Create target folder automatically.
                string sTargetFolder = System.IO.Path.GetDirectoryName(pFileName);
				// GetDirectoryName returns null or "" for a bare name or a root path. In those
				// cases nothing is created.
				if (sTargetFolder != null && sTargetFolder.Length > 0 && !System.IO.Directory.Exists(sTargetFolder)) 
					System.IO.Directory.CreateDirectory(sTargetFolder);

				eSaveResult = (pbSaveAsResultEnu) this.m_oPsDoc.SaveAsEx(hWnd, pFileName,
					102,
                    (pbConverterEnu) 0,
                    (pbFileTypeEnu) 0,      //Deprecat code should be 0 now
					(Mirilix.Brewery.PDFMark.pbColorDepthEnu) pColorDepth, 
					pImageResolution, true,
					pDeletePS, true, pOpenInViewer, pSilent);

				// ErrorDescription is copied only for the -9 result. Other failures leave the
				// previous text in place.
				if (eSaveResult == pbSaveAsResultEnu.ConverterFailed)    // All malformed PS
					this.m_sErrorDescription = this.m_oPsDoc.Utils.Converter.ErrorDescription;
                return eSaveResult;
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err(e);
				this.m_sErrorDescription = e.Message;
                return eSaveResult;
			}
			finally
			{
                PushbuttonPub.log.End(((int)eSaveResult).ToString() + " : " + eSaveResult);
			}
		}

		/// <summary>
		/// Set the document Author, Modification Date... etc in the target file. You don&apos;t need to set it.
		/// All major information are detected automatically.
		/// </summary>
		///
		/// <param name="pTitle"> Document Title in Windows Properties and in PDF Attributes</param>
		/// <param name="pAuthor"> Document Author in Windows Properties and in PDF Attributes</param>
		/// <param name="pModDate"> The modification date in local time.</param>
		/// <param name="pCreateDate"> The create date in local time.</param>
		[DispId(11)]
		public void SetDocInfo(String pTitle, String pAuthor, DateTime pModDate, DateTime pCreateDate)
		{
			PushbuttonPub.log.Debug("SDK.PubDoc.SetDocInfo()", "Title : " + pTitle);
			// The two empty strings pass no extra document info fields.
			m_oPsDoc.SetDocInfo(pTitle, pAuthor, "", "", pModDate, pCreateDate);
		}
		#endregion

		#region Private Members
		private PsDoc		m_oPsDoc;
		private String	m_sErrorDescription;
	#endregion

		#region Public Properties
		[DispId(12)]
		public String ConverterErrorDescription
		{
			get {return m_sErrorDescription;}
		}
		#endregion

        #region Public Properties
        [DispId(13)]
        public int AnnotationCount
        {
            get { return m_oPsDoc.Annots.Count; }
        }
        #endregion


        #region Add an annotation or raw PS to the output

        [DispId(14)]
        public void AddRawPS(string pPostScript)
        {
            // Raw PostScript is attached as a zero-sized annotation on page 0.
            Annotation oAnnot = m_oPsDoc.AddAnnotation(0, 0, 0, 0, 0);
            oAnnot.WriteLine(pPostScript);
        }

        /// <summary>
        /// Start a new annotation
        /// </summary>
        /// <param name="pPage">Page number</param>
        /// <param name="pX">Left</param>
        /// <param name="pY">Bottom</param>
        /// <param name="pWidth">Width</param>
        /// <param name="pHeight">Height</param>
        /// <returns></returns>
        [DispId(15)]
        public PubDocAnnotation AddAnnotation(int pPage, double pX, double pY, double pWidth, double pHeight)
        {
            // The API takes width and height, but PsDoc takes corner coordinates. For example
            // x=10, y=20, w=100, h=50 gives the corners (10,20) and (110,70).
            Annotation oAnnot = m_oPsDoc.AddAnnotation(pPage, pX, pY, pX + pWidth, pY + pHeight);
            oAnnot.SetFlags(false, false, true, false, false, false, true);
            return new PubDocAnnotation(oAnnot);
        }

        /// <summary>
        /// Getting total number of pages.
        /// </summary>
        /// <returns>Number of pages</returns>
        [DispId(16)]
        public int GetPageCount()
        {
            return m_oPsDoc.PsFileCount();
        }

        /// <summary>
        /// Getting page height.
        /// </summary>
        /// <param name="pPage">Page</param>
        /// <returns>Height of page</returns>
        [DispId(17)]
        public double GetPageHeight(int pPage)
        {
            PsFile oPsFile = m_oPsDoc.GetPsFile(pPage);
            if (oPsFile != null)
                return oPsFile.Height;
            return 0;
        }

        /// <summary>
        /// Getting page width
        /// </summary>
        /// <param name="pPage">Page</param>
        /// <returns>Width of page</returns>
        [DispId(18)]
        public double GetPageWidth(int pPage)
        {
            PsFile oPsFile = m_oPsDoc.GetPsFile(pPage);
            if (oPsFile != null)
                return oPsFile.Width;
            return 0;
        }

        /// <summary>
        /// Getting file name of ps file
        /// </summary>
        /// <param name="pPage">Page file on. Use GetPageNumber first or know page number</param>
        /// <returns>PS File name</returns>
        [DispId(19)]
        public string GetPsFileName(int pPage)
        {
            PsFile oPsFile = m_oPsDoc.GetPsFile(pPage);
            if (oPsFile != null)
                return oPsFile.FileName;
            return null;
        }

        /// <summary>
        /// Finding out the page number
        /// </summary>
        /// <param name="pPsFileName"> The file name</param>
        /// <returns>Page the ps file was added. -1 if ps file wasn't added</returns>
        [DispId(20)]
        public int GetPageNumber(string pPsFileName)
        {
            PsFile oPsFile = m_oPsDoc.GetPsFile(pPsFileName);
            if (oPsFile != null)
                return oPsFile.Index;
            return -1;
        }

        [DispId(21)]
        public void SetPageTransparentcy(String pBlendMode, double pAlpha)
        {
            ApBlendModeEnum eApBlendMode = ApBlendModeEnum.NotSet;
            // The match ignores case. An unrecognized name leaves NotSet, and a null name throws.
            switch (pBlendMode.ToLower())
            {
                case "normal":
                    eApBlendMode = ApBlendModeEnum.Normal;
                    break;
                case "multiply":
                    eApBlendMode = ApBlendModeEnum.Multiply;
                    break;
                case "screen":
                    eApBlendMode = ApBlendModeEnum.Screen;
                    break;
                case "overlay":
                    eApBlendMode = ApBlendModeEnum.Overlay;
                    break;
                case "darken":
                    eApBlendMode = ApBlendModeEnum.Darken;
                    break;
                case "lighten":
                    eApBlendMode = ApBlendModeEnum.Lighten;
                    break;
                case "colordodge":
                    eApBlendMode = ApBlendModeEnum.ColorDodge;
                    break;
                case "colorburn":
                    eApBlendMode = ApBlendModeEnum.ColorBurn;
                    break;
                case "hardlight":
                    eApBlendMode = ApBlendModeEnum.HardLight;
                    break;
                case "softlight":
                    eApBlendMode = ApBlendModeEnum.SoftLight;                    
                    break;
                case "difference":
                    eApBlendMode = ApBlendModeEnum.Difference;                    
                    break;
                case "exclusion":
                    eApBlendMode = ApBlendModeEnum.Exclusion;
                    break;
            }

            m_oPsDoc.SetPageTranparentcy(eApBlendMode, pAlpha);
        }

        #endregion
	}
}
