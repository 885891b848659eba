/*
 * Exposes drawing on one PDF annotation's normal appearance stream. The constructor takes an
 * Annotation and opens its "/N" stream once, and every later call forwards to that same stream in
 * the order it is made, so the caller controls the order of path, text and state operations.
 * Integer codes for line cap, line join, blend mode and text render are cast to the library enums.
 * The one size given as width and height for the box is turned into corner coordinates before it
 * is passed on.
 */
namespace Mirilix.SDK
{
	using System;
	using Mirilix.Brewery;
	using Mirilix.Brewery.PDFMark;	
	using System.Runtime.InteropServices;

	/// <summary>
	/// Summary description for PubDocAnnotation.
	/// </summary>
    [GuidAttribute("F3223FD1-669E-4017-9342-522105C3F491")]
    public class PubDocAnnotation : IPubDocAnnotation
	{


        #region Private properties

        /// <summary>
        /// The wrapped annotation; only the constructor uses it, to build the stream below.
        /// </summary>
        private Annotation m_oAnnotation;

        /// <summary>
        /// The one stream every public method writes to; it is set once and never replaced.
        /// </summary>
        private AppearanceStream m_oApStream;

        #endregion

        #region internal Constructor

        /// <summary>
        /// Internal, so callers get instances from the library side; the stream box starts at 0,0
        /// and takes the annotation's width and height rather than its page position.
        /// </summary>
        internal PubDocAnnotation(Annotation pAnnotation)
        {
            m_oAnnotation = pAnnotation;

            // Building a dummy stream. The annotation will have to use InsertAppearanceStream later
            // when full controll is needed.
            m_oApStream = m_oAnnotation.GetAppearanceStream("/N", 0, 0, pAnnotation.Width, pAnnotation.Height);
        }
        #endregion

        #region IPubDocAnnotation Members

        #region Comments
        public void SetAPBox(double x, double y, double width, double height)
        {
            // Width and height become the upper-right corner: (10, 20, 100, 50) sets the box from
            // (10, 20) to (110, 70).
            m_oApStream.SetAPBox(x, y, x + width, y + height);
        }

        /// <summary>
        /// SetAPMatrix, SetCM and SetTM all take the six numbers a to f in the same order and pass
        /// them on without checks.
        /// </summary>
        public void SetAPMatrix(double a, double b, double c, double d, double e, double f)
        {
            m_oApStream.SetAPMatrix(a, b, c, d, e, f);
        }

        public void SetCM(double a, double b, double c, double d, double e, double f)
        {
            m_oApStream.SetCM(a, b, c, d, e, f);
        }

        public void SetTM(double a, double b, double c, double d, double e, double f)
        {
            m_oApStream.SetTM(a, b, c, d, e, f);
        }

        public void SetColorStroke(double red, double green, double blue)
        {

            // The three components go to RGBColor as given; no range check or scaling happens
            // here.
            RGBColor oColor = new RGBColor(red, green, blue);
            m_oApStream.SetColorStroke(oColor);
        }

        public void SetColorFill(double red, double green, double blue)
        {
            RGBColor oColor = new RGBColor(red, green, blue);
            m_oApStream.SetColorFill(oColor);
        }

        public void SetGrayStroke(double gray)
        {
            m_oApStream.SetGrayStroke(gray);
        }

        public void SetGrayFill(double gray)
        {
            m_oApStream.SetGrayFill(gray);
        }

        public void SetPenWidth(double width)
        {
            m_oApStream.SetPenWidth(width);
        }

        public void SetLineCap(int lineStyle)
        {
            // Butt is only the starting value: a cast from int to an enum does not check range, so
            // any lineStyle, even one outside the named values, replaces it unchanged.
            ApLineCapStyleEnu eApLineCapStyleEnu = ApLineCapStyleEnu.Butt;
            try
            {
                eApLineCapStyleEnu = (ApLineCapStyleEnu)lineStyle;
            }
            catch (Exception)
            {
            }
            m_oApStream.SetLineCap(eApLineCapStyleEnu);
        }

        public void SetLineJoin(int lineJoin)
        {
            ApLineJoinStyleEnu eApLineJoinStyleEnu = ApLineJoinStyleEnu.Bevel;
            try
            {
                eApLineJoinStyleEnu = (ApLineJoinStyleEnu)lineJoin;
            }
            catch (Exception)
            {
            }
            m_oApStream.SetLineJoin(eApLineJoinStyleEnu);
        }

        /// <summary>
        /// blendMode is a numeric enum code here, unlike the page-level call in PubDoc that takes a
        /// name string; penAlpha and brushAlpha are passed on unchanged.
        /// </summary>
        public void SetGraphicsState(int blendMode, double penAlpha, double brushAlpha, bool textKnockout)
        {
            ApBlendModeEnum eApBlendMode = ApBlendModeEnum.Normal;

            try
            {
                eApBlendMode = (ApBlendModeEnum)blendMode;
            }
            catch (Exception)
            {
            }

            m_oApStream.SetGraphicsState(eApBlendMode, penAlpha, brushAlpha, textKnockout);
        }

        public void DrawMoveTo(double x, double y)
        {
            m_oApStream.DrawMoveTo(x, y);
        }

        public void DrawLineTo(double x, double y)
        {
            m_oApStream.DrawLineTo(x, y);
        }

        public void DrawCurveTo(double x1, double y1, double x2, double y2, double x3, double y3)
        {
            m_oApStream.DrawCurveTo(x1, y1, x2, y2, x3, y3);
        }

        /// <summary>
        /// Takes one control point plus the end point; its x1, y1 match the first control point of
        /// DrawCurveTo.
        /// </summary>
        public void DrawCurveToB(double x1, double y1, double x3, double y3)
        {
            m_oApStream.DrawCurveToB(x1, y1, x3, y3);
        }

        /// <summary>
        /// Here the given control point matches the second one of DrawCurveTo.
        /// </summary>
        public void DrawCurveToE(double x2, double y2, double x3, double y3)
        {
            m_oApStream.DrawCurveToE(x2, y2, x3, y3);
        }

        public void DrawClosePath()
        {
            m_oApStream.DrawClosePath();
        }

        /// <summary>
        /// Unlike SetAPBox, width and height are passed through as they are, not converted to a
        /// corner.
        /// </summary>
        public void DrawRect(double x, double y, double width, double height)
        {
            m_oApStream.DrawRect(x, y, width, height);
        }

        public void Stroke(bool closePath)
        {
            m_oApStream.Stroke(closePath);
        }

        public void Fill(bool andStroke, bool nonZeroWidening)
        {
            m_oApStream.Fill(andStroke, nonZeroWidening);
        }

        public void Clip(bool nonZeroWidening)
        {
            m_oApStream.Clip(nonZeroWidening);
        }

        public void TextBegin(double x, double y, string fontName, double fontSize)
        {
            m_oApStream.TextBegin(x, y, fontName, fontSize);
        }

        /// <summary>
        /// render goes through the same unchecked enum cast as in TextRender and TextFontEx; the
        /// spacing, scale, leading and rise values are forwarded unchanged.
        /// </summary>
        public void TextBeginEx(double x, double y, string fontName, double fontSize, double charSpace, double wordSpace, double horiScale, double leading, int render, double rise)
        {
            ApTextRender eRender = ApTextRender.Fill;
            try
            {
                eRender = (ApTextRender)render;
            }
            catch (Exception)
            {
            }

            m_oApStream.TextBeginEx(x, y, fontName, fontSize, charSpace, wordSpace, horiScale, leading, eRender, rise);
        }

        public void TextMoveTo(double x, double y)
        {
            m_oApStream.TextMoveTo(x, y);
        }

        public void TextFont(string fontName, double fontSize)
        {
            m_oApStream.TextFont(fontName, fontSize);
        }

        public void TextFontEx(string fontName, double fontSize, double charSpace, double wordSpace, double horiScale, double leading, int render, double rise)
        {
            ApTextRender eRender = ApTextRender.Fill;
            try
            {
                eRender = (ApTextRender)render;
            }
            catch (Exception)
            {
            }

            m_oApStream.TextFontEx(fontName, fontSize, charSpace, wordSpace, horiScale, leading, eRender, rise);
        }

        public void TextRender(int render)
        {
            ApTextRender eRender = ApTextRender.Fill;
            try
            {
                eRender = (ApTextRender)render;
            }
            catch (Exception)
            {
            }

            m_oApStream.TextRender(eRender);
        }

        public void TextWrite(string text)
        {
            m_oApStream.TextWrite(text);
        }

        /// <summary>
        /// Overload that also passes a leading value with the text.
        /// </summary>
        public void TextWrite(string text, double leading)
        {
            m_oApStream.TextWrite(text, leading);
        }

        public void TextWriteEx(string text, double charSpace, double wordSpace, double horiScale, double rise)
        {
            m_oApStream.TextWriteEx(text, charSpace, wordSpace, horiScale, rise);
        }

        public void TextWriteNextLn(string text)
        {
            m_oApStream.TextWriteNextLn(text);
        }

        public void TextWriteFormat(string text)
        {
            m_oApStream.TextWriteFormat(text);
        }

        public void TextWriteLns(string text)
        {
            m_oApStream.TextWriteLns(text);
        }

        public void TextEnd()
        {
            m_oApStream.TextEnd();
        }

        /// <summary>
        /// PutImageInline and PutImage both take only a file path; whether the file exists is not
        /// checked here.
        /// </summary>
        public void PutImageInline(string fileName)
        {
            m_oApStream.PutImageInline(fileName);
        }

        public void PutImage(string fileName)
        {
            m_oApStream.PutImage(fileName);
        }

        /// <summary>
        /// Calls go straight through, so a push is matched with a pop only if the caller makes both
        /// calls.
        /// </summary>
        public void PushGraphicsState()
        {
            m_oApStream.PushGraphicsState();
        }

        public void PopGraphicsState()
        {
            m_oApStream.PopGraphicsState();
        }

        /// <summary>
        /// Forwards the command text as given, without validation.
        /// </summary>
        public void UserCommand(string command)
        {
            m_oApStream.UserCommand(command);
        }
        #endregion

        #endregion
    }
}
