// Stand-in for AutoCAD's drawing (.dwg) reader and writer: drawings of the AutoCAD stand-in are plain text
// files, one record per line (format in README, "AutoCAD stand-in drawings").
namespace AutoCAD
{
    using System;
    using System.Collections;
    using System.Globalization;
    using System.IO;
    using System.Text;

    internal static class DrawingFile
    {
        private static readonly CultureInfo INV = CultureInfo.InvariantCulture;

        internal static AcadDocument New(AcadApplication pApp, string pName)
        {
            AcadDocument oDoc = new AcadDocument(pApp, "", pName);
            // A new drawing here gets only a Model layout and Layout1, both on a fixed ANSI A
            // sheet, rather than the contents of a drawing template as a new drawing in AutoCAD
            // does.
            AddLayout(oDoc, "Model", 0, "ANSI_A_(8.50_x_11.00_Inches)", 215.9, 279.4);
            AddLayout(oDoc, "Layout1", 1, "ANSI_A_(8.50_x_11.00_Inches)", 215.9, 279.4);
            SetDefaults(oDoc);
            oDoc.ActiveLayout = oDoc.Layouts.Item("Model");
            return oDoc;
        }

        internal static AcadDocument Load(AcadApplication pApp, string pFullName)
        {
            AcadDocument oDoc = new AcadDocument(pApp, pFullName, Path.GetFileName(pFullName));
            AcadLayout oCurrent = null;
            AcadLayout oActive = null;
            int iLine = 0;
            foreach (string sRaw in File.ReadAllLines(pFullName))
            {
                iLine++;
                string sLine = sRaw.Trim();
                if (sLine.Length == 0 || sLine.StartsWith("#"))
                    continue;
                ArrayList aPos = new ArrayList();
                Hashtable hOpt = new Hashtable(StringComparer.OrdinalIgnoreCase);
                ArrayList aAttr = new ArrayList();
                string sKind = Tokenize(sLine, aPos, hOpt, aAttr);
                try
                {
                    switch (sKind)
                    {
                        case "var":
                            oDoc.SetVariable((string)aPos[0], ParseValue((string)aPos[1]));
                            break;
                        case "custom":
                            oDoc.SummaryInfo.AddCustomInfo((string)aPos[0], (string)aPos[1]);
                            break;
                        case "layout":
                            double[] aSize = ParseNumbers((string)hOpt["size"], 'x');
                            oCurrent = AddLayout(oDoc, (string)aPos[0], int.Parse((string)hOpt["tab"], INV), (string)hOpt["paper"], aSize[0], aSize[1]);
                            if (hOpt.ContainsKey("device"))
                                oCurrent.ConfigName = (string)hOpt["device"];
                            if (hOpt.ContainsKey("active"))
                                oActive = oCurrent;
                            break;
                        case "view":
                            double[] p1 = ParseNumbers((string)aPos[1], ',');
                            double[] p2 = ParseNumbers((string)aPos[2], ',');
                            oDoc.Views.List.Add(new AcadView((string)aPos[0],
                                new double[] { (p1[0] + p2[0]) / 2, (p1[1] + p2[1]) / 2, 0 }, Math.Abs(p2[0] - p1[0]), Math.Abs(p2[1] - p1[1])));
                            break;
                        default:
                            if (oCurrent == null)
                                throw new FormatException("entity before the first layout");
                            oCurrent.Block.List.Add(ParseEntity(sKind, aPos, hOpt, aAttr));
                            break;
                    }
                }
                catch (Exception oEx)
                {
                    throw new FormatException(pFullName + " line " + iLine + ": " + oEx.Message, oEx);
                }
            }
            oDoc.Layouts.Item("Model");
            SetDefaults(oDoc);
            oDoc.ActiveLayout = (oActive != null) ? oActive : oDoc.Layouts.Item("Model");
            return oDoc;
        }

        internal static void Save(AcadDocument pDoc, string pFullName)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("# AutoCAD stand-in drawing");
            foreach (DictionaryEntry oVar in pDoc.Variables)
                sb.AppendLine("var " + Quote((string)oVar.Key) + " " + Quote(Convert.ToString(oVar.Value, INV)));
            foreach (DictionaryEntry oCustom in pDoc.SummaryInfo.Custom)
                sb.AppendLine("custom " + Quote((string)oCustom.Key) + " " + Quote((string)oCustom.Value));
            foreach (AcadView oView in pDoc.Views)
            {
                double[] c = (double[])oView.Center;
                sb.AppendLine("view " + Quote(oView.Name) + " " + Pt(c[0] - oView.Width / 2, c[1] - oView.Height / 2) + " " + Pt(c[0] + oView.Width / 2, c[1] + oView.Height / 2));
            }
            foreach (AcadLayout oLayout in pDoc.Layouts.InTabOrder())
            {
                sb.Append("layout " + Quote(oLayout.Name) + " tab=" + oLayout.TabOrder + " paper=" + Quote(oLayout.CanonicalMediaName)
                    + " size=" + Num(oLayout.PaperWidth) + "x" + Num(oLayout.PaperHeight));
                if (oLayout.ConfigName != "None")
                    sb.Append(" device=" + Quote(oLayout.ConfigName));
                sb.AppendLine(pDoc.ActiveLayout == oLayout ? " active" : "");
                foreach (AcadEntity oEnt in oLayout.Block)
                    sb.AppendLine("  " + FormatEntity(oEnt));
            }
            File.WriteAllText(pFullName, sb.ToString());
        }

        private static AcadLayout AddLayout(AcadDocument pDoc, string pName, int pTab, string pPaper, double pWidth, double pHeight)
        {
            AcadLayout oLayout = new AcadLayout(pDoc, pName);
            oLayout.TabOrder = pTab;
            oLayout.CanonicalMediaName = pPaper;
            oLayout.PaperWidth = pWidth;
            oLayout.PaperHeight = pHeight;
            pDoc.Layouts.List.Add(oLayout);
            return oLayout;
        }

        private static void SetDefaults(AcadDocument pDoc)
        {
            // LOGINNAME is stored here as a per-document variable, so Save writes it to the
            // drawing and Load reads it back; in AutoCAD it is a read-only variable that reflects
            // the current login and is not saved in the drawing.
            if (!pDoc.Variables.Contains("LOGINNAME"))
                pDoc.SetVariable("LOGINNAME", Environment.UserName);
            if (!pDoc.Variables.Contains("BackgroundPlot"))
                pDoc.SetVariable("BackgroundPlot", (short)2);
        }

        /// <summary>
        /// Only the line, rect, circle, text, block, xref and viewport kinds exist, and each entity
        /// is reduced to two corner points plus its text, name, path, attributes and one hyperlink;
        /// other record kinds throw, and properties AutoCAD keeps for every entity, such as layer
        /// and colour, are not stored.
        /// </summary>
        private static AcadEntity ParseEntity(string pKind, ArrayList pPos, Hashtable pOpt, ArrayList pAttr)
        {
            AcadEntity oEnt;
            int iPoint = 0;
            switch (pKind)
            {
                case "text":
                    oEnt = new AcadText();
                    ((AcadText)oEnt).TextString = (string)pPos[2];
                    break;
                case "block":
                case "xref":
                    AcadBlockReference oRef = (pKind == "xref") ? new AcadExternalReference() : new AcadBlockReference();
                    oRef.Name = (string)pPos[0];
                    if (pKind == "xref")
                        ((AcadExternalReference)oRef).Path = (string)pOpt["path"];
                    foreach (string[] aTagValue in pAttr)
                    {
                        AcadAttributeReference oAttr = new AcadAttributeReference();
                        oAttr.TagString = aTagValue[0];
                        oAttr.TextString = aTagValue[1];
                        oRef.Attributes.Add(oAttr);
                    }
                    oEnt = oRef;
                    iPoint = 1;
                    break;
                case "viewport":
                    oEnt = new AcadPViewport();
                    break;
                case "line":
                case "rect":
                case "circle":
                    oEnt = new AcadEntity();
                    break;
                default:
                    throw new FormatException("unknown record '" + pKind + "'");
            }
            oEnt.Kind = pKind;
            double[] p1 = ParseNumbers((string)pPos[iPoint], ',');
            double[] p2 = ParseNumbers((string)pPos[iPoint + 1], ',');
            oEnt.X1 = p1[0]; oEnt.Y1 = p1[1]; oEnt.X2 = p2[0]; oEnt.Y2 = p2[1];
            if (pOpt.ContainsKey("link"))
            {
                AcadHyperlink oLink = oEnt.Hyperlinks.Add((string)pOpt["link"]);
                oLink.URLDescription = (string)pOpt["desc"];
                oLink.URLNamedLocation = (string)pOpt["location"];
            }
            return oEnt;
        }

        private static string FormatEntity(AcadEntity pEnt)
        {
            StringBuilder sb = new StringBuilder(pEnt.Kind);
            AcadBlockReference oRef = pEnt as AcadBlockReference;
            if (oRef != null)
                sb.Append(" " + Quote(oRef.Name));
            sb.Append(" " + Pt(pEnt.X1, pEnt.Y1) + " " + Pt(pEnt.X2, pEnt.Y2));
            if (pEnt is AcadText)
                sb.Append(" " + Quote(((AcadText)pEnt).TextString));
            if (pEnt is AcadExternalReference)
                sb.Append(" path=" + Quote(((AcadExternalReference)pEnt).Path));
            if (oRef != null)
                foreach (AcadAttributeReference oAttr in oRef.Attributes)
                    sb.Append(" attr." + oAttr.TagString + "=" + Quote(oAttr.TextString));
            if (pEnt.Hyperlinks.Count > 0)
            {
                AcadHyperlink oLink = pEnt.Hyperlinks.Item(0);
                sb.Append(" link=" + Quote(oLink.URL));
                if (oLink.URLDescription != null) sb.Append(" desc=" + Quote(oLink.URLDescription));
                if (oLink.URLNamedLocation != null) sb.Append(" location=" + Quote(oLink.URLNamedLocation));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Splits a record into its kind, positional fields, key=value options and attr.TAG=VALUE pairs. "..." groups
        /// spaces; a token that starts with a quote is always positional. Bare words after a layout's name are flags.
        /// </summary>
        private static string Tokenize(string pLine, ArrayList pPos, Hashtable pOpt, ArrayList pAttr)
        {
            ArrayList aTokens = new ArrayList();
            StringBuilder sb = null;
            bool bQuoted = false;
            bool bStartQuoted = false;
            foreach (char c in pLine + " ")
            {
                if (c == '"')
                {
                    if (sb == null) { sb = new StringBuilder(); bStartQuoted = true; }
                    bQuoted = !bQuoted;
                }
                else if (char.IsWhiteSpace(c) && !bQuoted)
                {
                    if (sb != null) aTokens.Add(new object[] { sb.ToString(), bStartQuoted });
                    sb = null;
                    bStartQuoted = false;
                }
                else
                {
                    if (sb == null) sb = new StringBuilder();
                    sb.Append(c);
                }
            }

            string sKind = ((string)((object[])aTokens[0])[0]).ToLowerInvariant();
            for (int i = 1; i < aTokens.Count; i++)
            {
                string sToken = (string)((object[])aTokens[i])[0];
                int iEq = (bool)((object[])aTokens[i])[1] ? -1 : sToken.IndexOf('=');
                if (iEq <= 0)
                {
                    if (sKind == "layout" && pPos.Count > 0)
                        pOpt[sToken] = "";
                    else
                        pPos.Add(sToken);
                }
                else if (sToken.StartsWith("attr.", StringComparison.OrdinalIgnoreCase))
                    pAttr.Add(new string[] { sToken.Substring(5, iEq - 5), sToken.Substring(iEq + 1) });
                else
                    pOpt[sToken.Substring(0, iEq)] = sToken.Substring(iEq + 1);
            }
            return sKind;
        }

        private static object ParseValue(string pValue)
        {
            short iShort;
            double dValue;
            if (short.TryParse(pValue, NumberStyles.Integer, INV, out iShort))
                return iShort;
            if (double.TryParse(pValue, NumberStyles.Float, INV, out dValue))
                return dValue;
            return pValue;
        }

        internal static double[] ParseNumbers(string pText, char pSeparator)
        {
            string[] aParts = pText.Split(pSeparator);
            double[] aNumbers = new double[aParts.Length];
            for (int i = 0; i < aParts.Length; i++)
                aNumbers[i] = double.Parse(aParts[i].Trim(), INV);
            return aNumbers;
        }

        private static string Num(double pValue) { return pValue.ToString("0.###", INV); }
        private static string Pt(double pX, double pY) { return Num(pX) + "," + Num(pY); }
        private static string Quote(string pText) { return "\"" + pText + "\""; }
    }
}
