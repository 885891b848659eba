namespace Mirilix.Tests
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using Microsoft.Win32;
    using Xunit;

    using AutoCAD;
    using Mirilix.SDK;
    using Mirilix.ZenroRel;

    /// <summary>
    /// A stand-in drawing with Model and three layouts (file order Plan, Elevation, Details; tab order
    /// Elevation 1, Plan 2, Details 3; Plan active) and two named views.
    /// </summary>
    public static class AcadTestDrawing
    {
        /// <summary>
        /// Each layout line gives the tab position, paper name, size in millimetres and, for Plan,
        /// the active flag; the indented lines below it are that layout's entities. The expected
        /// page sizes in the tests follow from the papers named here.
        /// </summary>
        public const string TEXT =
            "var LOGINNAME \"ann\"\n" +
            "view \"North\" 0,0 100,50\n" +
            "view \"South\" 0,50 100,100\n" +
            "layout Model tab=0 paper=ANSI_A_(8.50_x_11.00_Inches) size=215.9x279.4\n" +
            "  rect 0,0 100,100\n" +
            "layout Plan tab=2 paper=ISO_A3_(420.00_x_297.00_MM) size=420x297 active\n" +
            "  text 20,250 150,265 \"Ground floor plan\" link=https://example.com/plan\n" +
            "  block TITLE 300,20 410,80 attr.DWGNO=A-101\n" +
            "layout Elevation tab=1 paper=ANSI_B_(17.00_x_11.00_Inches) size=431.8x279.4\n" +
            "  line 20,20 400,20\n" +
            "layout Details tab=3 paper=ISO_A4_(210.00_x_297.00_MM) size=210x297\n" +
            "  text 20,250 150,260 \"Details\"\n";

        public static string Create(string pFolder, string pName)
        {
            return Create(pFolder, pName, TEXT);
        }

        /// <summary>
        /// Writes pText as pName.dwg in pFolder, replacing any file of that name, and returns the
        /// full path.
        /// </summary>
        public static string Create(string pFolder, string pName, string pText)
        {
            string sFile = Path.Combine(pFolder, pName + ".dwg");
            File.WriteAllText(sFile, pText);
            return sFile;
        }
    }

    /// <summary>
    /// Puts this class in one xUnit collection with the other registry tests, so they never run in
    /// parallel over the same keys.
    /// </summary>
    [Collection("Registry")]
    public class AcadPluginTests
    {
        /// <summary>
        /// Page sizes in points at 72 per inch: A3 landscape is 420x297 mm, so 420/25.4*72 =
        /// 1190.55 by 841.89. B landscape is 17x11 in = 1224x792, and A4 is 595.28x841.89. LETTER,
        /// 8.5x11 in = 612x792, is the Model layout's ANSI A paper.
        /// </summary>
        private const string A3L = "1190.55x841.89", B_L = "1224x792", A4 = "595.28x841.89", LETTER = "612x792";

        /// <summary>
        /// New for each Load, so no test can pass on a PDF left by an earlier one.
        /// </summary>
        private string m_sWork;
        private PushbuttonPub m_oPub;

        /// <summary>Opens the test drawing in a new stand-in AutoCAD and loads the plug-in with quiet output settings.</summary>
        private AConversionSettings Load(string pDrawingText)
        {
            string sTarget = TestSetup.Target;
            m_sWork = Path.Combine(Path.GetTempPath(), "acad-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_sWork);
            AcadApplication oApp = new AcadApplication();
            oApp.Documents.Open(AcadTestDrawing.Create(m_sWork, "Tower", pDrawingText));
            m_oPub = new PushbuttonPub();
            // Binds the plug-in to this host instance; asserting success here keeps a failed bind
            // from surfacing later as a wrong page list.
            Assert.Equal(pbResult.pbSuccess, m_oPub.SetNativeApp("AutoCAD16", oApp));
            AConversionSettings oSettings = m_oPub.Plugin.GlobalConversionSettings;
            // Zeroing these options gives a known baseline: no file prompt or viewer, output
            // beside the drawing, no layout name in the file name, only the current tab
            // (WhatToPlot 0), no Model, no hyperlinks or attributes, and no line merging.
            foreach (string sKey in new string[] { "PromptForFileName", "OpenInViewer", "UseLastPDFFolder", "AppendLayoutName", "IncludeModel", "WhatToPlot",
                "TransferTextHlinks", "TransferDrawingHlinks", "TransferBlockHlinks", "TransferVPortHlinks", "TransferAttributes", "LineMergeOn" })
                oSettings.Set(sKey, "0");
            return oSettings;
        }

        /// <summary>Runs ConvertToPDF, closing any message box; returns the log lines it wrote.</summary>
        private string Convert()
        {
            // The log's length before the run marks where this run's lines start; the read below
            // seeks to it.
            string sLog = PushbuttonPub.log.FileName;
            long lStart = new FileInfo(sLog).Length;
            // A Windows Forms timer ticks through the message loop that a modal message box pumps.
            // So while ConvertToPDF waits on a box, the next 200 ms tick closes it and the
            // conversion goes on.
            Timer oTimer = new Timer();
            oTimer.Interval = 200;
            oTimer.Tick += delegate
            {
                // OpenForms is copied first because closing a form removes it from that collection
                // during the loop.
                foreach (Form oForm in new ArrayList(Application.OpenForms))
                    if (oForm.GetType().Name == "MessageBoxForm")
                        oForm.Close();
            };
            oTimer.Start();
            try { m_oPub.Plugin.ConvertToPDF(0, 0); }
            finally { oTimer.Stop(); oTimer.Dispose(); }
            // ReadWrite sharing lets the read succeed even while another handle keeps the log open
            // for writing.
            using (FileStream oStream = new FileStream(sLog, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                oStream.Seek(lStart, SeekOrigin.Begin);
                return new StreamReader(oStream).ReadToEnd();
            }
        }

        /// <summary>The page sizes of a PDF in points, "WxH" each, in page order.</summary>
        private static string Pages(string pPdf)
        {
            // Only boxes with a 0 0 origin match. Each hit gives width x height as written, so [0
            // 0 595.28 841.89] becomes 595.28x841.89. Hits are joined by spaces, and a file with
            // none yields an empty string.
            ArrayList aSizes = new ArrayList();
            foreach (Match oMatch in Regex.Matches(File.ReadAllText(pPdf), @"/MediaBox\s*\[\s*0 0 ([\d.]+) ([\d.]+)\s*\]"))
                aSizes.Add(oMatch.Groups[1].Value + "x" + oMatch.Groups[2].Value);
            return String.Join(" ", (string[])aSizes.ToArray(typeof(string)));
        }

        private string Pdf(string pName)
        {
            return Path.Combine(m_sWork, pName);
        }

        [Fact]
        public void ConvertToPdfPlotsAllLayoutsInTabOrderAtTheirPaperSizes()
        {
            // With all layouts and no Model, pages must follow tab order Elevation, Plan, Details
            // (B, A3, A4), not the file order Plan, Elevation, Details.
            Load(AcadTestDrawing.TEXT).Set("WhatToPlot", "1");
            Convert();
            Assert.Equal(B_L + " " + A3L + " " + A4, Pages(Pdf("Tower.pdf")));
        }

        [Fact]
        public void WhatToPlotChoosesCurrentTabAllLayoutsWithOrWithoutModelOrAllViews()
        {
            // Each case is WhatToPlot, IncludeModel and the expected pages. Case 0 gives only the
            // active Plan tab. Case 1 with Model puts Model's letter page first. Case 2 gives one
            // letter page per named view, North and South.
            string[][] aCases = {
                new string[] { "0", "0", A3L },
                new string[] { "1", "1", LETTER + " " + B_L + " " + A3L + " " + A4 },
                new string[] { "2", "0", LETTER + " " + LETTER } };
            foreach (string[] aCase in aCases)
            {
                // A new Load per case gives a fresh folder, so a case cannot pass on the previous
                // case's Tower.pdf.
                AConversionSettings oSettings = Load(AcadTestDrawing.TEXT);
                oSettings.Set("WhatToPlot", aCase[0]);
                oSettings.Set("IncludeModel", aCase[1]);
                Convert();
                Assert.Equal(aCase[2], Pages(Pdf("Tower.pdf")));
            }
        }

        [Fact]
        public void AppendLayoutNameAddsTheCurrentLayoutToTheFileName()
        {
            // Plan is the active layout, so the name must become Tower-Plan.pdf, and the plain
            // name must not appear.
            Load(AcadTestDrawing.TEXT).Set("AppendLayoutName", "1");
            Convert();
            Assert.True(File.Exists(Pdf("Tower-Plan.pdf")));
            Assert.False(File.Exists(Pdf("Tower.pdf")));
        }

        [Fact]
        public void UseLastPdfFolderWritesIntoTheFolderOfTheLastPdf()
        {
            AConversionSettings oSettings = Load(AcadTestDrawing.TEXT);
            // The last-PDF folder is a subfolder of the work folder, so the asserts can tell
            // output there from output beside the drawing.
            string sLast = Path.Combine(m_sWork, "out");
            Directory.CreateDirectory(sLast);
            oSettings.Set("UseLastPDFFolder", "1");
            oSettings.Set("LastPDFFolder", sLast);
            Convert();
            Assert.True(File.Exists(Path.Combine(sLast, "Tower.pdf")));
            Assert.False(File.Exists(Pdf("Tower.pdf")));
        }

        [Fact]
        public void AllViewsWithoutViewsAndALockedTargetStopWithTheirMessage()
        {
            // Prefixing both view lines leaves the drawing without usable named views, so plotting
            // all views must log its failure and write no PDF.
            Load(AcadTestDrawing.TEXT.Replace("view ", "#view ")).Set("WhatToPlot", "2");
            Assert.Contains("MSG_ERR_PLOT_ALL_VIEWS_FAILED", Convert());
            Assert.False(File.Exists(Pdf("Tower.pdf")));

            Load(AcadTestDrawing.TEXT);
            // A folder named Tower.pdf occupies the target path, so the run must log the access
            // error. File.Exists stays false here because the path is a directory.
            Directory.CreateDirectory(Pdf("Tower.pdf"));
            Assert.Contains("MSG_ERR_FILE_ACCESS_ERROR", Convert());
            Assert.False(File.Exists(Pdf("Tower.pdf")));
        }

        [Fact]
        public void TextHyperlinkBecomesAPdfLinkOnlyWhenItsSettingIsOn()
        {
            Load(AcadTestDrawing.TEXT).Set("TransferTextHlinks", "1");
            Convert();
            string sPdf = File.ReadAllText(Pdf("Tower.pdf"));
            Assert.Contains("https://example.com/plan", sPdf);
            // text 20,250 150,265 mm on the paper is 56.69,708.66 425.2,751.18 pt
            Assert.Matches(@"/Rect\s*\[\s*56\.[67]\d*\s+708\.[67]\d*\s+425\.[12]\d*\s+751\.[12]", sPdf);

            // The baseline has TransferTextHlinks at 0, so the same drawing must now give a PDF
            // without the link target.
            Load(AcadTestDrawing.TEXT);
            Convert();
            Assert.DoesNotContain("https://example.com/plan", File.ReadAllText(Pdf("Tower.pdf")));
        }

        [Fact]
        public void PlotOfAMissingLayoutReportsLayoutNotExist()
        {
            Load(AcadTestDrawing.TEXT);
            // Roof is not a layout of the drawing, so the call must report pbLayoutNotExist and
            // add no page to the PubDoc passed by ref.
            PubDoc oPubDoc = new PubDoc();
            Assert.Equal(AddToPubDocResultEnu.pbLayoutNotExist,
                m_oPub.Plugin.GetActiveDoc().PlotLayoutToPubDoc(ref oPubDoc, "Roof", "Standard", 600, true, false));
            Assert.Equal(0, oPubDoc.GetPageCount());
        }

        [Fact]
        public void CreateNativeAppSavesTheMediaOfTheMirilixDevice()
        {
            string sTarget = TestSetup.Target;
            // Deleting the saved media first means the entries read below can only come from
            // CreateNativeApp.
            Registry.CurrentUser.DeleteSubKeyTree(Media.REG_KEY_MEDIA, false);
            PushbuttonPub oPub = new PushbuttonPub();
            Assert.Equal(pbResult.pbSuccess, oPub.CreateNativeApp("AutoCAD16"));
            Assert.Equal(pbResult.pbSuccess, oPub.ReleaseNativeApp());
            // A Media built from a name reads that saved entry. Its local name is the paper name
            // with underscores as spaces, and its sizes are in the paper's own unit: 210 mm for
            // the A4 width and 11 inches for the ANSI A height, compared to 2 decimal places.
            Media oA4 = new Media("ISO_A4_(210.00_x_297.00_MM)");
            Assert.Equal("ISO A4 (210.00 x 297.00 MM)", oA4.LocalName);
            Assert.Equal(210.0, oA4.Width, 2);
            Assert.Equal(11.0, new Media("ANSI_A_(8.50_x_11.00_Inches)").Height, 2);
        }
    }
}
