// Stands in for PsDoc and PsFile of the maker's PDF engine (Mirilix Brewery): a document of PostScript pages
// that SaveAsEx hands to Ghostscript (pdfwrite), with annotations and document info as pdfmark.
namespace Mirilix.Brewery.PDFMark
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Globalization;
	using System.IO;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Windows.Forms;
	using Microsoft.Win32;
	using Mirilix.Brewery.Tools;

	public class PsFile
	{
		internal PsFile(int pIndex, string pFileName, double pWidth, double pHeight, int pResolution, string pJobOptions)
		{
			Index = pIndex;
			FileName = pFileName;
			Width = pWidth;
			Height = pHeight;
			Resolution = pResolution;
			JobOptions = pJobOptions;
		}

		public int Index { get; private set; }
		public string FileName { get; private set; }
		public double Width { get; internal set; }
		public double Height { get; internal set; }
		internal bool FixedSize;
		internal int Resolution;
		internal string JobOptions;
	}

	public class PsDoc
	{
		#region Constants
		private const string PBPDF_REG_KEY = @"Software\Mirilix Software\Pushbutton PDF";
		private const string JOB_OPTIONS_EXT = ".JobOptions";
		#endregion

		#region Private Members
		private List<PsFile> m_oPsFiles = new List<PsFile>();
		private List<Annotation> m_oAnnots = new List<Annotation>();
		private List<string> m_oDocInfo = new List<string>();
		private Utils m_oUtils = new Utils();
		private ApBlendModeEnum m_eBlendMode = ApBlendModeEnum.NotSet;
		private double m_dAlpha = 1;
		#endregion

		#region Pages
		public int AddPsFileEx(string pFileName, double pWidth, double pHeight, pbPsOrientationEnu pOrientation, int pResolution, pbCompressionEnu pCompression, string pJobOptions, pbPsFileTypeEnu pType)
		{
			PsFile oFile = new PsFile(m_oPsFiles.Count, pFileName, pWidth, pHeight, pResolution, ReadJobOptions(pJobOptions));
			oFile.FixedSize = pWidth > 0 && pHeight > 0;
			if (!oFile.FixedSize && File.Exists(pFileName))
				ReadPageSize(oFile);
			m_oPsFiles.Add(oFile);
			return oFile.Index;
		}

		public int PsFileCount()
		{
			return m_oPsFiles.Count;
		}

		public PsFile GetPsFile(int pIndex)
		{
			if (pIndex < 0 || pIndex >= m_oPsFiles.Count)
				return null;
			return m_oPsFiles[pIndex];
		}

		public PsFile GetPsFile(string pFileName)
		{
			foreach (PsFile oFile in m_oPsFiles)
				if (String.Compare(Path.GetFullPath(oFile.FileName), Path.GetFullPath(pFileName), StringComparison.OrdinalIgnoreCase) == 0)
					return oFile;
			return null;
		}

		// The file's own size: setpagedevice PageSize, else %%DocumentMedia, else %%BoundingBox.
		private static void ReadPageSize(PsFile pFile)
		{
			string sText = File.ReadAllText(pFile.FileName, Encoding.GetEncoding(28591));
			Match oMatch = Regex.Match(sText, @"/PageSize\s*\[\s*([\d.]+)\s+([\d.]+)\s*\]");
			if (!oMatch.Success)
				oMatch = Regex.Match(sText, @"%%DocumentMedia:\s*\S+\s+([\d.]+)\s+([\d.]+)");
			if (oMatch.Success)
			{
				pFile.Width = Num(oMatch.Groups[1].Value);
				pFile.Height = Num(oMatch.Groups[2].Value);
				return;
			}
			oMatch = Regex.Match(sText, @"%%BoundingBox:\s*(-?[\d.]+)\s+(-?[\d.]+)\s+(-?[\d.]+)\s+(-?[\d.]+)");
			if (oMatch.Success)
			{
				pFile.Width = Num(oMatch.Groups[3].Value) - Num(oMatch.Groups[1].Value);
				pFile.Height = Num(oMatch.Groups[4].Value) - Num(oMatch.Groups[2].Value);
			}
		}

		// A job options text is distiller parameters "<< ... >>", or the name of a .JobOptions file
		// (full path, or a name in the Pushbutton PDF settings folder) holding them.
		private static string ReadJobOptions(string pJobOptions)
		{
			if (pJobOptions == null || pJobOptions.Trim().Length == 0)
				return null;
			if (pJobOptions.TrimStart().StartsWith("<<"))
				return pJobOptions;
			string sFile = pJobOptions;
			if (!File.Exists(sFile))
			{
				string sSettings = null;
				using (RegistryKey oKey = Registry.LocalMachine.OpenSubKey(PBPDF_REG_KEY))
					if (oKey != null)
						sSettings = (string)oKey.GetValue("SettingsFolder");
				if (sSettings == null)
					return null;
				sFile = Path.Combine(sSettings, pJobOptions.EndsWith(JOB_OPTIONS_EXT, StringComparison.OrdinalIgnoreCase) ? pJobOptions : pJobOptions + JOB_OPTIONS_EXT);
				if (!File.Exists(sFile))
					return null;
			}
			return File.ReadAllText(sFile);
		}
		#endregion

		#region Annotations
		public List<Annotation> Annots
		{
			get { return m_oAnnots; }
		}

		public Annotation AddAnnotation(int pPage, double pX1, double pY1, double pX2, double pY2)
		{
			return Add(new Annotation(pPage, pX1, pY1, pX2, pY2));
		}

		public AnnFreeText AddFreeText(int pPage, double pX, double pY, string pText, string pFontName, int pFontSize)
		{
			return (AnnFreeText)Add(new AnnFreeText(pPage, pX, pY, pText, pFontName, pFontSize));
		}

		public Annotation AddHyperLink(int pPage, double pX1, double pY1, double pX2, double pY2, string pURL)
		{
			return Add(new AnnLink(pPage, pX1, pY1, pX2, pY2, pURL));
		}

		public AnnAttachment AddFileAttach(int pPage, double pX, double pY, string pFileName)
		{
			if (!File.Exists(pFileName))
				return null;
			return (AnnAttachment)Add(new AnnAttachment(pPage, pX, pY, Path.GetFullPath(pFileName)));
		}

		public Annotation AddDigSig(int pPage, double pX1, double pY1, double pX2, double pY2, string pName, string pDescription)
		{
			return Add(new AnnDigSig(pPage, pX1, pY1, pX2, pY2, pName, pDescription));
		}

		private Annotation Add(Annotation pAnnot)
		{
			pAnnot.Id = m_oAnnots.Count == 0 ? 0 : m_oAnnots[m_oAnnots.Count - 1].Id + 1;
			m_oAnnots.Add(pAnnot);
			return pAnnot;
		}
		#endregion

		#region Document
		public void SetDocInfo(string pTitle, string pAuthor, string pSubject, string pKeywords, DateTime pModDate, DateTime pCreateDate)
		{
			AddCustomInfo("Title", pTitle);
			AddCustomInfo("Author", pAuthor);
			AddCustomInfo("Subject", pSubject);
			AddCustomInfo("Keywords", pKeywords);
			m_oDocInfo.Add("/ModDate " + PdfDate(pModDate));
			m_oDocInfo.Add("/CreationDate " + PdfDate(pCreateDate));
		}

		public void AddCustomInfo(string pKey, string pValue)
		{
			if (pValue != null && pValue.Length > 0)
				m_oDocInfo.Add("/" + PsName(pKey) + " " + PdfString(pValue));
		}

		public void SetPageTranparentcy(ApBlendModeEnum pBlendMode, double pAlpha)
		{
			m_eBlendMode = pBlendMode;
			m_dAlpha = pAlpha;
		}

		public Utils Utils
		{
			get { return m_oUtils; }
		}
		#endregion

		#region SaveAs
		public pbSaveAsResultEnu SaveAsEx(IWin32Window pOwner, string pFileName, int pOptions, pbConverterEnu pConverter, pbFileTypeEnu pFileType,
			pbColorDepthEnu pColorDepth, int pImageResolution, bool pOverwrite, bool pDeletePs, bool pShowErrors, bool pOpenInViewer, bool pSilent)
		{
			if (pFileName == null || pFileName.Trim().Length == 0)
				return pbSaveAsResultEnu.BlankTargetFileName;
			if (m_oPsFiles.Count == 0)
				return pbSaveAsResultEnu.NoPsFiles;
			if (!m_oUtils.Converter.IsAvailable)
				return pbSaveAsResultEnu.ConverterNotAvail;

			string sControl = Utilities.GetTempFile();
			string sTempPdf = Path.ChangeExtension(sControl, ".pdf");
			try
			{
				List<string> oArgs = new List<string>();
				foreach (PsFile oFile in m_oPsFiles)
					oArgs.Add("--permit-file-read=" + Path.GetFullPath(oFile.FileName));
				foreach (Annotation oAnnot in m_oAnnots)
					oAnnot.AddPermissions(oArgs);
				if (pColorDepth == pbColorDepthEnu.cGrayScale || pColorDepth == pbColorDepthEnu.cMonochrome)
				{
					oArgs.Add("-sColorConversionStrategy=Gray");
					oArgs.Add("-sProcessColorModel=DeviceGray");
				}
				if (pImageResolution > 0)
					foreach (string sKind in new string[] { "Color", "Gray", "Mono" })
					{
						oArgs.Add("-dDownsample" + sKind + "Images=true");
						oArgs.Add("-d" + sKind + "ImageResolution=" + pImageResolution);
					}

				File.WriteAllText(sControl, WriteControl(pColorDepth), Encoding.GetEncoding(28591));
				oArgs.Add(sControl);

				if (!m_oUtils.Converter.Convert(sTempPdf, oArgs))
					return pbSaveAsResultEnu.ConverterFailed;

				try
				{
					if (File.Exists(pFileName))
						File.Delete(pFileName);
				}
				catch (Exception)
				{
					return pbSaveAsResultEnu.DeleteExistingTargetFailed;
				}
				try
				{
					File.Move(sTempPdf, pFileName);
				}
				catch (Exception)
				{
					return pbSaveAsResultEnu.MoveToTargetFailed;
				}

				if (pDeletePs)
					foreach (PsFile oFile in m_oPsFiles)
						File.Delete(oFile.FileName);

				if (pOpenInViewer && !OpenInViewer(pFileName))
					return pbSaveAsResultEnu.ViewerNotInstalled;
				return pbSaveAsResultEnu.SaveAsSuccessful;
			}
			finally
			{
				File.Delete(sControl);
				File.Delete(sTempPdf);
			}
		}

		// The PostScript program Ghostscript runs: page set-up and each page file in turn, then the
		// pdfmarks for annotations and document info.
		private string WriteControl(pbColorDepthEnu pColorDepth)
		{
			StringBuilder oPs = new StringBuilder("%!PS\n");
			if (pColorDepth == pbColorDepthEnu.cMonochrome)
				oPs.Append("<< /TransferFunctionInfo /Apply >> setdistillerparams {0.5 ge {1} {0} ifelse} settransfer\n");
			if (m_eBlendMode != ApBlendModeEnum.NotSet)
				oPs.AppendFormat(CultureInfo.InvariantCulture, "<< /BeginPage {{ pop /{0} .setblendmode {1} .setfillconstantalpha {1} .setstrokeconstantalpha }} >> setpagedevice\n", m_eBlendMode, m_dAlpha);
			oPs.Append("/mx_spd { dup /PageSize known { dup length dict copy dup /PageSize undef } if systemdict /setpagedevice get exec } bind def\n");
			foreach (PsFile oFile in m_oPsFiles)
			{
				oPs.AppendFormat("/mx_pg{0} currentpagedevice /PageCount get 1 add def\n", oFile.Index);
				if (oFile.JobOptions != null)
					oPs.Append(oFile.JobOptions.Trim()).Append(" setdistillerparams\n");
				if (oFile.Resolution > 0)
					oPs.AppendFormat("<< /HWResolution [{0} {0}] >> setpagedevice\n", oFile.Resolution);
				if (oFile.FixedSize)
					oPs.AppendFormat("<< /PageSize [{0} {1}] >> setpagedevice userdict /setpagedevice /mx_spd load put\n", Num(oFile.Width), Num(oFile.Height));
				oPs.Append(PsString(Path.GetFullPath(oFile.FileName))).Append(" run\n");
				if (oFile.FixedSize)
					oPs.Append("userdict /setpagedevice undef\n");
			}
			oPs.Append("<< /EndPage { exch pop 2 ne } >> setpagedevice\n");
			if (m_eBlendMode != ApBlendModeEnum.NotSet)
				oPs.Append("/Normal .setblendmode 1 .setfillconstantalpha 1 .setstrokeconstantalpha\n");
			foreach (Annotation oAnnot in m_oAnnots)
				oAnnot.WritePdfMark(oPs, "mx_pg" + oAnnot.Page);
			if (m_oDocInfo.Count > 0)
				oPs.Append("[ ").Append(String.Join(" ", m_oDocInfo.ToArray())).Append(" /DOCINFO pdfmark\n");
			return oPs.ToString();
		}

		private static bool OpenInViewer(string pFileName)
		{
			try
			{
				using (Process oViewer = Process.Start(new ProcessStartInfo("xdg-open", "\"" + pFileName.Replace('\\', '/') + "\"") { UseShellExecute = false }))
					return !oViewer.WaitForExit(5000) || oViewer.ExitCode == 0;
			}
			catch (Exception)
			{
				return false;
			}
		}
		#endregion

		#region PostScript text
		internal static string Num(double pValue)
		{
			return Math.Round(pValue, 4).ToString(CultureInfo.InvariantCulture);
		}

		internal static double Num(string pValue)
		{
			return Double.Parse(pValue, CultureInfo.InvariantCulture);
		}

		// A PostScript string literal of Latin-1 text.
		internal static string PsString(string pText)
		{
			StringBuilder oStr = new StringBuilder("(");
			foreach (char c in pText)
			{
				if (c == '(' || c == ')' || c == '\\')
					oStr.Append('\\').Append(c);
				else if (c < 32 || c > 126)
					oStr.Append('\\').Append(Convert.ToString(c > 255 ? '?' : c, 8).PadLeft(3, '0'));
				else
					oStr.Append(c);
			}
			return oStr.Append(')').ToString();
		}

		// A PDF text string: plain when ASCII, else UTF-16BE with byte order mark.
		internal static string PdfString(string pText)
		{
			foreach (char c in pText)
				if (c > 126)
				{
					StringBuilder oHex = new StringBuilder("<FEFF");
					foreach (char u in pText)
						oHex.Append(((int)u).ToString("X4"));
					return oHex.Append('>').ToString();
				}
			return PsString(pText);
		}

		internal static string PsName(string pName)
		{
			return Regex.Replace(pName, @"[^A-Za-z0-9_.\-]", m => "#" + ((int)m.Value[0]).ToString("X2"));
		}

		private static string PdfDate(DateTime pDate)
		{
			TimeSpan oOffset = TimeZoneInfo.Local.GetUtcOffset(pDate);
			return "(D:" + pDate.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + (oOffset < TimeSpan.Zero ? "-" : "+")
				+ Math.Abs(oOffset.Hours).ToString("00") + "'" + Math.Abs(oOffset.Minutes).ToString("00") + "')";
		}
		#endregion
	}
}
