// Stands in for the annotation classes of the maker's PDF engine (Mirilix Brewery): each annotation writes
// itself as pdfmark PostScript for Ghostscript's pdfwrite device.
namespace Mirilix.Brewery.PDFMark
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Text;

	public class RGBColor
	{
		private double m_dRed, m_dGreen, m_dBlue;

		public RGBColor(int pArgb)
		{
			m_dRed = ((pArgb >> 16) & 0xFF) / 255.0;
			m_dGreen = ((pArgb >> 8) & 0xFF) / 255.0;
			m_dBlue = (pArgb & 0xFF) / 255.0;
		}

		public RGBColor(double pRed, double pGreen, double pBlue)
		{
			m_dRed = pRed;
			m_dGreen = pGreen;
			m_dBlue = pBlue;
		}

		public override string ToString()
		{
			return PsDoc.Num(m_dRed) + " " + PsDoc.Num(m_dGreen) + " " + PsDoc.Num(m_dBlue);
		}
	}

	/// <summary>
	/// An annotation with appearance streams drawn by AppearanceStream, plus raw PostScript lines.
	/// </summary>
	public class Annotation
	{
		protected double m_dX1, m_dY1, m_dX2, m_dY2;
		protected int m_iFlags;
		private List<string> m_oLines = new List<string>();
		private List<AppearanceStream> m_oStreams = new List<AppearanceStream>();

		internal Annotation(int pPage, double pX1, double pY1, double pX2, double pY2)
		{
			Page = pPage;
			m_dX1 = pX1;
			m_dY1 = pY1;
			m_dX2 = pX2;
			m_dY2 = pY2;
		}

		public int Page { get; private set; }
		internal int Id;

		public double Width
		{
			get { return m_dX2 - m_dX1; }
		}

		public double Height
		{
			get { return m_dY2 - m_dY1; }
		}

		public void WriteLine(string pPostScript)
		{
			m_oLines.Add(pPostScript);
		}

		public void SetFlags(bool pInvisible, bool pHidden, bool pPrint, bool pNoZoom, bool pNoRotate, bool pNoView, bool pReadOnly)
		{
			bool[] aFlags = { pInvisible, pHidden, pPrint, pNoZoom, pNoRotate, pNoView, pReadOnly };
			m_iFlags = 0;
			for (int i = 0; i < aFlags.Length; i++)
				if (aFlags[i])
					m_iFlags |= 1 << i;
		}

		public AppearanceStream GetAppearanceStream(string pKey, double pX1, double pY1, double pX2, double pY2)
		{
			AppearanceStream oStream = new AppearanceStream(pKey, pX1, pY1, pX2, pY2);
			m_oStreams.Add(oStream);
			return oStream;
		}

		internal virtual void AddPermissions(List<string> pArgs)
		{
		}

		internal virtual void WritePdfMark(StringBuilder pPs, string pPage)
		{
			foreach (string sLine in m_oLines)
				pPs.Append(sLine).Append('\n');
			if (m_oStreams.Count == 0)
				return;
			StringBuilder oAp = new StringBuilder();
			for (int i = 0; i < m_oStreams.Count; i++)
			{
				string sName = "{mx_ap" + Id + "_" + i + "}";
				m_oStreams[i].WritePdfMark(pPs, sName);
				oAp.Append(m_oStreams[i].Key).Append(' ').Append(sName).Append(' ');
			}
			WriteAnn(pPs, pPage, "/Subtype /Stamp /AP << " + oAp + ">>");
		}

		protected void WriteAnn(StringBuilder pPs, string pPage, string pEntries)
		{
			pPs.Append("[ /SrcPg ").Append(pPage).Append(" /Rect [").Append(PsDoc.Num(m_dX1)).Append(' ').Append(PsDoc.Num(m_dY1)).Append(' ')
				.Append(PsDoc.Num(m_dX2)).Append(' ').Append(PsDoc.Num(m_dY2)).Append("] /F ").Append(m_iFlags).Append(' ')
				.Append(pEntries).Append(" /ANN pdfmark\n");
		}
	}

	/// <summary>
	/// A one-line text stamp; its rectangle follows the text width that Ghostscript measures.
	/// </summary>
	public class AnnFreeText : Annotation
	{
		private string m_sText, m_sFontName;
		private int m_iFontSize;
		private RGBColor m_oColor = new RGBColor(0, 0, 0);

		internal AnnFreeText(int pPage, double pX, double pY, string pText, string pFontName, int pFontSize)
			: base(pPage, pX, pY, pX, pY)
		{
			m_sText = pText;
			m_sFontName = pFontName;
			m_iFontSize = pFontSize;
		}

		public pdfTextAlign TextAlignment { get; set; }

		public void SetForeColorRGB(RGBColor pColor)
		{
			m_oColor = pColor;
		}

		internal override void WritePdfMark(StringBuilder pPs, string pPage)
		{
			string sText = PsDoc.PsString(m_sText);
			string sFont = PsDoc.PsString(m_sFontName) + " cvn findfont " + m_iFontSize + " scalefont setfont";
			string sW = "mx_w" + Id, sX = "mx_x" + Id, sAp = "{mx_ap" + Id + "}";
			double dDescent = -0.25 * m_iFontSize;
			pPs.Append(sFont).Append(" /").Append(sW).Append(' ').Append(sText).Append(" stringwidth pop def\n");
			pPs.Append('/').Append(sX).Append(' ').Append(PsDoc.Num(m_dX1)).Append(' ').Append(sW).Append(' ')
				.Append(PsDoc.Num(0.5 * (int)TextAlignment)).Append(" mul sub def\n");
			pPs.Append("[ /_objdef ").Append(sAp).Append(" /BBox [0 ").Append(PsDoc.Num(dDescent)).Append(' ').Append(sW).Append(' ')
				.Append(m_iFontSize).Append("] /BP pdfmark\n");
			pPs.Append(sFont).Append(' ').Append(m_oColor).Append(" setrgbcolor 0 0 moveto ").Append(sText).Append(" show\n[ /EP pdfmark\n");
			pPs.Append("[ /SrcPg ").Append(pPage).Append(" /Rect [").Append(sX).Append(' ').Append(PsDoc.Num(m_dY1 + dDescent)).Append(' ')
				.Append(sX).Append(' ').Append(sW).Append(" add ").Append(PsDoc.Num(m_dY1 + m_iFontSize)).Append("] /F ").Append(m_iFlags)
				.Append(" /Subtype /FreeText /Contents ").Append(PsDoc.PdfString(m_sText)).Append(" /DA (/Helv ").Append(m_iFontSize)
				.Append(" Tf ").Append(m_oColor).Append(" rg) /Q ").Append((int)TextAlignment).Append(" /Border [0 0 0] /AP << /N ")
				.Append(sAp).Append(" >> /ANN pdfmark\n");
		}
	}

	public class AnnLink : Annotation
	{
		private string m_sUrl;

		internal AnnLink(int pPage, double pX1, double pY1, double pX2, double pY2, string pUrl)
			: base(pPage, pX1, pY1, pX2, pY2)
		{
			m_sUrl = pUrl;
		}

		internal override void WritePdfMark(StringBuilder pPs, string pPage)
		{
			string sAction = m_sUrl.Contains(":") && !Path.IsPathRooted(m_sUrl) ? "<< /S /URI /URI " + PsDoc.PsString(m_sUrl) + " >>"
				: "<< /S /Launch /F " + PsDoc.PsString(m_sUrl) + " >>";
			WriteAnn(pPs, pPage, "/Subtype /Link /Border [0 0 0] /A " + sAction);
		}
	}

	public class AnnAttachment : Annotation
	{
		private string m_sFileName;

		internal AnnAttachment(int pPage, double pX, double pY, string pFileName)
			: base(pPage, pX, pY, pX + 16, pY + 24)
		{
			m_sFileName = pFileName;
		}

		internal override void AddPermissions(List<string> pArgs)
		{
			pArgs.Add("--permit-file-read=" + m_sFileName);
		}

		internal override void WritePdfMark(StringBuilder pPs, string pPage)
		{
			string sObj = "{mx_file" + Id + "}", sName = PsDoc.PdfString(Path.GetFileName(m_sFileName));
			pPs.Append("[ /_objdef ").Append(sObj).Append(" /type /stream /OBJ pdfmark\n[ ").Append(sObj)
				.Append(" << /Type /EmbeddedFile >> /PUT pdfmark\n[ ").Append(sObj).Append(' ').Append(PsDoc.PsString(m_sFileName))
				.Append(" (r) file /PUT pdfmark\n");
			WriteAnn(pPs, pPage, "/Subtype /FileAttachment /Name /PushPin /Contents " + sName + " /FS << /Type /Filespec /F " + sName
				+ " /UF " + sName + " /EF << /F " + sObj + " >> >>");
		}
	}

	/// <summary>
	/// An empty signature form field.
	/// </summary>
	public class AnnDigSig : Annotation
	{
		private string m_sName, m_sDescription;

		internal AnnDigSig(int pPage, double pX1, double pY1, double pX2, double pY2, string pName, string pDescription)
			: base(pPage, pX1, pY1, pX2, pY2)
		{
			m_sName = pName;
			m_sDescription = pDescription;
			m_iFlags = 4;
		}

		internal override void WritePdfMark(StringBuilder pPs, string pPage)
		{
			string sObj = "{mx_sig" + Id + "}";
			WriteAnn(pPs, pPage, "/_objdef " + sObj + " /Subtype /Widget /FT /Sig /T " + PsDoc.PdfString(m_sName) + " /TU "
				+ PsDoc.PdfString(m_sDescription));
			pPs.Append("/mx_fields where { pop } { [ /_objdef {mx_fields} /type /array /OBJ pdfmark [ {Catalog} << /AcroForm << /Fields {mx_fields} >> >> /PUT pdfmark /mx_fields true def } ifelse\n");
			pPs.Append("[ {mx_fields} ").Append(sObj).Append(" /APPEND pdfmark\n");
		}
	}
}
