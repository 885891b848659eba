// Stands in for AppearanceStream of the maker's PDF engine (Mirilix Brewery): the drawing calls become PostScript
// between /BP and /EP pdfmarks, which Ghostscript's pdfwrite turns into the annotation's appearance (a form XObject).
namespace Mirilix.Brewery.PDFMark
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Text;

	public class AppearanceStream
	{
		#region Private Members
		private class State
		{
			public string StrokeColor = "0 setgray", FillColor = "0 setgray", FontName = "Helvetica";
			public double FontSize = 12, CharSpace, WordSpace, HoriScale = 100, Leading, Rise;
			public ApTextRender Render = ApTextRender.Fill;

			public State Copy()
			{
				return (State)MemberwiseClone();
			}
		}

		private string m_sKey;
		private double m_dX1, m_dY1, m_dX2, m_dY2;
		private string m_sMatrix;
		private StringBuilder m_oBody = new StringBuilder();
		private State m_oState = new State();
		private Stack<State> m_oStates = new Stack<State>();
		#endregion

		internal AppearanceStream(string pKey, double pX1, double pY1, double pX2, double pY2)
		{
			m_sKey = pKey;
			SetAPBox(pX1, pY1, pX2, pY2);
		}

		internal string Key
		{
			get { return m_sKey; }
		}

		internal void WritePdfMark(StringBuilder pPs, string pName)
		{
			pPs.Append("[ /_objdef ").Append(pName).Append(" /BBox [").Append(Nums(m_dX1, m_dY1, m_dX2, m_dY2)).Append("] /BP pdfmark\ngsave\n");
			if (m_sMatrix != null)
				pPs.Append(m_sMatrix);
			pPs.Append(m_oBody).Append("grestore\n[ /EP pdfmark\n");
		}

		private void Write(string pPostScript)
		{
			m_oBody.Append(pPostScript).Append('\n');
		}

		private static string Nums(params double[] pValues)
		{
			string[] aValues = new string[pValues.Length];
			for (int i = 0; i < pValues.Length; i++)
				aValues[i] = PsDoc.Num(pValues[i]);
			return String.Join(" ", aValues);
		}

		#region Box and matrices
		public void SetAPBox(double pX1, double pY1, double pX2, double pY2)
		{
			m_dX1 = pX1;
			m_dY1 = pY1;
			m_dX2 = pX2;
			m_dY2 = pY2;
		}

		public void SetAPMatrix(double a, double b, double c, double d, double e, double f)
		{
			m_sMatrix = "[" + Nums(a, b, c, d, e, f) + "] concat\n";
		}

		public void SetCM(double a, double b, double c, double d, double e, double f)
		{
			Write("[" + Nums(a, b, c, d, e, f) + "] concat");
		}

		public void SetTM(double a, double b, double c, double d, double e, double f)
		{
			Write("mx_tm setmatrix [" + Nums(a, b, c, d, e, f) + "] concat /mx_lx 0 def /mx_ly 0 def 0 0 moveto");
		}
		#endregion

		#region Colours and graphics state
		public void SetColorStroke(RGBColor pColor)
		{
			m_oState.StrokeColor = pColor + " setrgbcolor";
		}

		public void SetColorFill(RGBColor pColor)
		{
			m_oState.FillColor = pColor + " setrgbcolor";
		}

		public void SetGrayStroke(double pGray)
		{
			m_oState.StrokeColor = PsDoc.Num(pGray) + " setgray";
		}

		public void SetGrayFill(double pGray)
		{
			m_oState.FillColor = PsDoc.Num(pGray) + " setgray";
		}

		public void SetPenWidth(double pWidth)
		{
			Write(PsDoc.Num(pWidth) + " setlinewidth");
		}

		public void SetLineCap(ApLineCapStyleEnu pStyle)
		{
			Write((int)pStyle + " setlinecap");
		}

		public void SetLineJoin(ApLineJoinStyleEnu pStyle)
		{
			Write((int)pStyle + " setlinejoin");
		}

		public void SetGraphicsState(ApBlendModeEnum pBlendMode, double pPenAlpha, double pBrushAlpha, bool pTextKnockout)
		{
			if (pBlendMode != ApBlendModeEnum.NotSet)
				Write("/" + pBlendMode + " .setblendmode");
			Write(Nums(pPenAlpha) + " .setstrokeconstantalpha " + Nums(pBrushAlpha) + " .setfillconstantalpha " + (pTextKnockout ? "true" : "false") + " .settextknockout");
		}

		public void PushGraphicsState()
		{
			m_oStates.Push(m_oState.Copy());
			Write("gsave");
		}

		public void PopGraphicsState()
		{
			m_oState = m_oStates.Pop();
			Write("grestore");
		}

		public void UserCommand(string pCommand)
		{
			Write(pCommand);
		}
		#endregion

		#region Paths
		public void DrawMoveTo(double x, double y)
		{
			Write(Nums(x, y) + " moveto");
		}

		public void DrawLineTo(double x, double y)
		{
			Write(Nums(x, y) + " lineto");
		}

		public void DrawCurveTo(double x1, double y1, double x2, double y2, double x3, double y3)
		{
			Write(Nums(x1, y1, x2, y2, x3, y3) + " curveto");
		}

		public void DrawCurveToB(double x1, double y1, double x3, double y3)
		{
			Write(Nums(x1, y1, x3, y3, x3, y3) + " curveto");
		}

		public void DrawCurveToE(double x2, double y2, double x3, double y3)
		{
			Write("currentpoint " + Nums(x2, y2, x3, y3) + " curveto");
		}

		public void DrawClosePath()
		{
			Write("closepath");
		}

		public void DrawRect(double x, double y, double pWidth, double pHeight)
		{
			Write(Nums(x, y) + " moveto " + Nums(pWidth) + " 0 rlineto 0 " + Nums(pHeight) + " rlineto " + Nums(-pWidth) + " 0 rlineto closepath");
		}

		public void Stroke(bool pClosePath)
		{
			Write((pClosePath ? "closepath " : "") + m_oState.StrokeColor + " stroke");
		}

		public void Fill(bool pAndStroke, bool pNonZeroWinding)
		{
			string sFill = m_oState.FillColor + (pNonZeroWinding ? " fill" : " eofill");
			Write(pAndStroke ? "gsave " + sFill + " grestore " + m_oState.StrokeColor + " stroke" : sFill);
		}

		public void Clip(bool pNonZeroWinding)
		{
			Write(pNonZeroWinding ? "clip newpath" : "eoclip newpath");
		}
		#endregion

		#region Text
		public void TextBegin(double x, double y, string pFontName, double pFontSize)
		{
			Write("gsave /mx_tm matrix currentmatrix def /mx_lx " + Nums(x) + " def /mx_ly " + Nums(y) + " def mx_lx mx_ly moveto");
			TextFont(pFontName, pFontSize);
		}

		public void TextBeginEx(double x, double y, string pFontName, double pFontSize, double pCharSpace, double pWordSpace, double pHoriScale, double pLeading, ApTextRender pRender, double pRise)
		{
			TextBegin(x, y, pFontName, pFontSize);
			TextFontEx(pFontName, pFontSize, pCharSpace, pWordSpace, pHoriScale, pLeading, pRender, pRise);
		}

		public void TextMoveTo(double x, double y)
		{
			Write("/mx_lx mx_lx " + Nums(x) + " add def /mx_ly mx_ly " + Nums(y) + " add def mx_lx mx_ly moveto");
		}

		public void TextFont(string pFontName, double pFontSize)
		{
			m_oState.FontName = pFontName;
			m_oState.FontSize = pFontSize;
			WriteFont();
		}

		public void TextFontEx(string pFontName, double pFontSize, double pCharSpace, double pWordSpace, double pHoriScale, double pLeading, ApTextRender pRender, double pRise)
		{
			m_oState.CharSpace = pCharSpace;
			m_oState.WordSpace = pWordSpace;
			m_oState.Leading = pLeading;
			m_oState.Rise = pRise;
			m_oState.HoriScale = pHoriScale;
			TextFont(pFontName, pFontSize);
			TextRender(pRender);
		}

		public void TextRender(ApTextRender pRender)
		{
			m_oState.Render = pRender;
			Write((int)pRender + " .settextrenderingmode");
		}

		public void TextWrite(string pText)
		{
			WriteShow(PsDoc.PsString(pText));
		}

		public void TextWrite(string pText, double pLeading)
		{
			m_oState.Leading = pLeading;
			TextWriteNextLn(pText);
		}

		public void TextWriteEx(string pText, double pCharSpace, double pWordSpace, double pHoriScale, double pRise)
		{
			m_oState.CharSpace = pCharSpace;
			m_oState.WordSpace = pWordSpace;
			m_oState.HoriScale = pHoriScale;
			m_oState.Rise = pRise;
			WriteFont();
			TextWrite(pText);
		}

		public void TextWriteNextLn(string pText)
		{
			TextMoveTo(0, -m_oState.Leading);
			TextWrite(pText);
		}

		// The text is already a PostScript string body (escapes such as \( or \251 kept as they are).
		public void TextWriteFormat(string pText)
		{
			WriteShow("(" + pText + ")");
		}

		public void TextWriteLns(string pText)
		{
			string[] aLines = pText.Replace("\r\n", "\n").Split('\n');
			TextWrite(aLines[0]);
			for (int i = 1; i < aLines.Length; i++)
				TextWriteNextLn(aLines[i]);
		}

		public void TextEnd()
		{
			Write("grestore");
		}

		private void WriteFont()
		{
			Write(PsDoc.PsString(m_oState.FontName) + " cvn findfont [" + Nums(m_oState.FontSize * m_oState.HoriScale / 100) + " 0 0 "
				+ Nums(m_oState.FontSize) + " 0 0] makefont setfont");
		}

		private void WriteShow(string pString)
		{
			Write(m_oState.FillColor + " 0 " + Nums(m_oState.Rise) + " rmoveto " + Nums(m_oState.WordSpace) + " 0 32 " + Nums(m_oState.CharSpace)
				+ " 0 " + pString + " awidthshow 0 " + Nums(-m_oState.Rise) + " rmoveto");
		}
		#endregion

		#region Images
		public void PutImageInline(string pFileName)
		{
			PutImage(pFileName);
		}

		// The image fills the unit square of the current user space, as an image XObject does in PDF.
		public void PutImage(string pFileName)
		{
			using (Bitmap oImage = new Bitmap(pFileName))
			{
				StringBuilder oHex = new StringBuilder();
				for (int y = 0; y < oImage.Height; y++)
				{
					for (int x = 0; x < oImage.Width; x++)
					{
						Color oPixel = oImage.GetPixel(x, y);
						oHex.Append(oPixel.R.ToString("X2")).Append(oPixel.G.ToString("X2")).Append(oPixel.B.ToString("X2"));
					}
					oHex.Append('\n');
				}
				Write(oImage.Width + " " + oImage.Height + " 8 [" + oImage.Width + " 0 0 -" + oImage.Height + " 0 " + oImage.Height
					+ "] currentfile /ASCIIHexDecode filter false 3 colorimage\n" + oHex + ">");
			}
		}
		#endregion
	}
}
