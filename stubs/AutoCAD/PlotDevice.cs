// Stand-in for AutoCAD's plot devices (.pc3 plotter configurations and the PostScript plot driver): a .pc3
// file of the stand-in is a plain list (driver=, resolution=, then "canonical name|local name|width mm|height mm"
// per paper size), and plotting writes one PostScript page of a layout or named view at the chosen paper size.
namespace AutoCAD
{
    using System;
    using System.Collections;
    using System.Globalization;
    using System.IO;
    using System.Text;

    internal class PaperSize
    {
        internal string CanonicalName;
        internal string LocalName;
        internal double Width;      // mm
        internal double Height;     // mm

        internal PaperSize(string pCanonicalName, string pLocalName, double pWidth, double pHeight)
        {
            CanonicalName = pCanonicalName;
            LocalName = pLocalName;
            Width = pWidth;
            Height = pHeight;
        }
    }

    internal class PlotDevice
    {
        private static readonly CultureInfo INV = CultureInfo.InvariantCulture;
        private const double PT_PER_MM = 72.0 / 25.4;

        internal string Name;
        internal string Driver = "";
        internal int Resolution = 600;
        internal ArrayList Papers = new ArrayList();

        /// <summary>Reads the .pc3 file pName from the PrinterConfigPath folder; a missing file throws.</summary>
        internal static PlotDevice Load(AcadApplication pApp, string pName)
        {
            string sFile = Path.Combine(pApp.Preferences.Files.PrinterConfigPath, pName);
            if (!File.Exists(sFile))
                throw new ArgumentException("Plot device not found: " + sFile);
            PlotDevice oDevice = new PlotDevice();
            oDevice.Name = pName;
            foreach (string sRaw in File.ReadAllLines(sFile))
            {
                string sLine = sRaw.Trim();
                if (sLine.Length == 0 || sLine.StartsWith("#"))
                    continue;
                string[] aParts = sLine.Split('|');
                if (aParts.Length == 4)
                    oDevice.Papers.Add(new PaperSize(aParts[0].Trim(), aParts[1].Trim(), double.Parse(aParts[2], INV), double.Parse(aParts[3], INV)));
                else if (sLine.StartsWith("driver="))
                    oDevice.Driver = sLine.Substring(7).Trim();
                else if (sLine.StartsWith("resolution="))
                    oDevice.Resolution = int.Parse(sLine.Substring(11).Trim(), INV);
            }
            return oDevice;
        }

        internal PaperSize Find(string pCanonicalName)
        {
            foreach (PaperSize oSize in Papers)
                if (oSize.CanonicalName == pCanonicalName)
                    return oSize;
            return null;
        }

        /// <summary>
        /// Writes one PostScript page: a paper layout at 1:1 (millimetres on the paper, origin at its lower
        /// left corner); Model, or a named view when PlotType is acView, scaled to fit and centred.
        /// </summary>
        internal void Plot(AcadDocument pDoc, AcadLayout pLayout, string pFile)
        {
            // The driver is only checked for a file of that name in one of the DriversPath
            // folders, and the page is then always written as PostScript by this class, whatever
            // the driver is; AutoCAD hands the plot to the named driver.
            if (!DriverInstalled(pDoc.App))
                throw new InvalidOperationException("Plot driver " + Driver + " not found in " + pDoc.App.Preferences.Files.DriversPath);
            PaperSize oPaper = Find(pLayout.CanonicalMediaName);
            if (oPaper == null)
                throw new InvalidOperationException("Paper " + pLayout.CanonicalMediaName + " is not a paper size of " + Name);

            double dPageW = oPaper.Width * PT_PER_MM;
            double dPageH = oPaper.Height * PT_PER_MM;
            AcadBlock oSpace = pLayout.Block;
            double dScale = PT_PER_MM, dOffX = 0, dOffY = 0;
            string sClip = "";
            // Only PlotType acView and the Model layout change the mapping here: paper layouts
            // always plot 1:1 on the full sheet and Model always fits its extents. Other PlotType
            // values, plot scale, rotation, plot origin and printable-area margins, all of which
            // AutoCAD applies, are ignored.
            if (pLayout.PlotType == AcPlotType.acView || pLayout.ModelType)
            {
                oSpace = pDoc.ModelSpace;
                double[] aWin = (pLayout.PlotType == AcPlotType.acView) ? ViewWindow(pDoc.Views.Item(pLayout.ViewToPlot)) : Extents(oSpace);
                FitWindow(aWin, dPageW, dPageH, out dScale, out dOffX, out dOffY);
                sClip = N(aWin[0] * dScale + dOffX) + " " + N(aWin[1] * dScale + dOffY) + " " + N((aWin[2] - aWin[0]) * dScale) + " " + N((aWin[3] - aWin[1]) * dScale) + " rectclip\n";
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("%!PS-Adobe-3.0\n");
            sb.Append("%%Creator: AutoCAD stand-in, " + Name + " (" + Driver + ")\n");
            sb.Append("%%Title: " + pDoc.Name + " - " + pLayout.Name + ((pLayout.PlotType == AcPlotType.acView) ? " - " + pLayout.ViewToPlot : "") + "\n");
            sb.Append("%%BoundingBox: 0 0 " + (int)Math.Ceiling(dPageW) + " " + (int)Math.Ceiling(dPageH) + "\n");
            sb.Append("%%HiResBoundingBox: 0 0 " + N(dPageW) + " " + N(dPageH) + "\n");
            sb.Append("%%DocumentMedia: " + oPaper.CanonicalName + " " + N(dPageW) + " " + N(dPageH) + " 0 () ()\n");
            sb.Append("%%Pages: 1\n%%EndComments\n");
            sb.Append("%%BeginSetup\n<< /PageSize [" + N(dPageW) + " " + N(dPageH) + "] /HWResolution [" + Resolution + " " + Resolution + "] >> setpagedevice\n%%EndSetup\n");
            sb.Append("%%Page: 1 1\ngsave\n0 setgray 0.5 setlinewidth 1 setlinecap 1 setlinejoin\n");
            sb.Append(sClip);
            foreach (AcadEntity oEnt in oSpace)
            {
                Draw(sb, oEnt, dScale, dOffX, dOffY);
                if (oEnt.Kind == "viewport" && oSpace != pDoc.ModelSpace)
                    DrawViewport(sb, oEnt, pDoc.ModelSpace, dScale, dOffX, dOffY);
            }
            sb.Append("grestore\nshowpage\n%%EOF\n");
            File.WriteAllText(pFile, sb.ToString(), Encoding.ASCII);
        }

        private bool DriverInstalled(AcadApplication pApp)
        {
            foreach (string sDir in pApp.Preferences.Files.DriversPath.Split(';'))
                if (sDir.Length > 0 && File.Exists(Path.Combine(sDir, Driver)))
                    return true;
            return false;
        }

        internal static double[] ViewWindow(AcadView pView)
        {
            double[] c = (double[])pView.Center;
            return new double[] { c[0] - pView.Width / 2, c[1] - pView.Height / 2, c[0] + pView.Width / 2, c[1] + pView.Height / 2 };
        }

        internal static double[] Extents(AcadBlock pSpace)
        {
            double[] w = { double.MaxValue, double.MaxValue, double.MinValue, double.MinValue };
            foreach (AcadEntity oEnt in pSpace)
            {
                w[0] = Math.Min(w[0], Math.Min(oEnt.X1, oEnt.X2));
                w[1] = Math.Min(w[1], Math.Min(oEnt.Y1, oEnt.Y2));
                w[2] = Math.Max(w[2], Math.Max(oEnt.X1, oEnt.X2));
                w[3] = Math.Max(w[3], Math.Max(oEnt.Y1, oEnt.Y2));
            }
            return (pSpace.Count == 0) ? new double[] { 0, 0, 1, 1 } : w;
        }

        private static void FitWindow(double[] pWin, double pPageW, double pPageH, out double pScale, out double pOffX, out double pOffY)
        {
            double dW = Math.Max(pWin[2] - pWin[0], 1e-9);
            double dH = Math.Max(pWin[3] - pWin[1], 1e-9);
            pScale = Math.Min(pPageW / dW, pPageH / dH);
            pOffX = (pPageW - dW * pScale) / 2 - pWin[0] * pScale;
            pOffY = (pPageH - dH * pScale) / 2 - pWin[1] * pScale;
        }

        /// <summary>Model space scaled to fit the viewport's frame and clipped to it.</summary>
        private static void DrawViewport(StringBuilder sb, AcadEntity pViewport, AcadBlock pModel, double s, double ox, double oy)
        {
            double x1 = Math.Min(pViewport.X1, pViewport.X2) * s + ox, y1 = Math.Min(pViewport.Y1, pViewport.Y2) * s + oy;
            double dW = Math.Abs(pViewport.X2 - pViewport.X1) * s, dH = Math.Abs(pViewport.Y2 - pViewport.Y1) * s;
            double dScale, dOffX, dOffY;
            // Every viewport here shows the extents of all of model space fitted into its frame,
            // whereas an AutoCAD viewport shows its own view centre and scale.
            FitWindow(Extents(pModel), dW, dH, out dScale, out dOffX, out dOffY);
            sb.Append("gsave " + N(x1) + " " + N(y1) + " " + N(dW) + " " + N(dH) + " rectclip\n");
            foreach (AcadEntity oEnt in pModel)
                Draw(sb, oEnt, dScale, dOffX + x1, dOffY + y1);
            sb.Append("grestore\n");
        }

        private static void Draw(StringBuilder sb, AcadEntity pEnt, double s, double ox, double oy)
        {
            double x1 = pEnt.X1 * s + ox, y1 = pEnt.Y1 * s + oy, x2 = pEnt.X2 * s + ox, y2 = pEnt.Y2 * s + oy;
            switch (pEnt.Kind)
            {
                case "line":
                    sb.Append(N(x1) + " " + N(y1) + " moveto " + N(x2) + " " + N(y2) + " lineto stroke\n");
                    break;
                case "circle":
                    sb.Append("newpath " + N((x1 + x2) / 2) + " " + N((y1 + y2) / 2) + " " + N(Math.Abs(x2 - x1) / 2) + " 0 360 arc stroke\n");
                    break;
                case "text":
                    double dHeight = Math.Abs(y2 - y1);
                    // Text always uses Helvetica at the entity's height, and Escape turns any
                    // character outside printable ASCII into '?', whereas AutoCAD plots text in
                    // the font of its text style.
                    sb.Append("/Helvetica findfont " + N(dHeight) + " scalefont setfont " + N(Math.Min(x1, x2)) + " " + N(Math.Min(y1, y2) + dHeight * 0.2)
                        + " moveto (" + Escape(((AcadText)pEnt).TextString) + ") show\n");
                    break;
                default:
                    sb.Append(N(Math.Min(x1, x2)) + " " + N(Math.Min(y1, y2)) + " " + N(Math.Abs(x2 - x1)) + " " + N(Math.Abs(y2 - y1)) + " rectstroke\n");
                    AcadBlockReference oRef = pEnt as AcadBlockReference;
                    if (oRef != null)
                    {
                        // A block reference is drawn as its bounding box labelled with the block
                        // name and one line per attribute, not as the objects in the block
                        // definition, which AutoCAD would plot.
                        double dSize = Math.Min(Math.Abs(y2 - y1) / (oRef.Attributes.Count + 2), 12);
                        double dY = Math.Max(y1, y2) - dSize * 1.2;
                        sb.Append("/Helvetica findfont " + N(dSize) + " scalefont setfont\n");
                        ArrayList aLines = new ArrayList();
                        aLines.Add(oRef.Name);
                        foreach (AcadAttributeReference oAttr in oRef.Attributes)
                            aLines.Add(oAttr.TagString + ": " + oAttr.TextString);
                        foreach (string sText in aLines)
                        {
                            sb.Append(N(Math.Min(x1, x2) + dSize * 0.3) + " " + N(dY) + " moveto (" + Escape(sText) + ") show\n");
                            dY -= dSize * 1.2;
                        }
                    }
                    break;
            }
        }

        private static string Escape(string pText)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in pText)
            {
                if (c == '(' || c == ')' || c == '\\') sb.Append('\\').Append(c);
                else if (c < 32 || c > 126) sb.Append('?');
                else sb.Append(c);
            }
            return sb.ToString();
        }

        private static string N(double pValue) { return pValue.ToString("0.###", INV); }
    }
}
