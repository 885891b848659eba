/*
 * Drives the batch command manager end to end. Each test calls Load to write silent batch options
 * to the per-user registry, open one drawing in a fresh work folder and attach the publisher to
 * the application object. It then queues PlotDoc and SaveAsPDF commands in numbered pairs and runs
 * them with ProcessCommands. Afterwards it checks each command's final state and the page sizes
 * found in the written PDF, compared as point strings so that a wrong size shows as a differing
 * string. The last test checks the progress dialog layout without any batch run.
 */
namespace Mirilix.Tests
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Text.RegularExpressions;
    using Microsoft.Win32;
    using Xunit;

    using AutoCAD;
    using Mirilix.SDK;
    using Mirilix.SDK.Batch;

    /// <summary>
    /// The batch run through PushbuttonPub.Batch, the AutoCAD plug-in and the stand-ins.
    /// </summary>
    [Collection("Registry")]
    public class BatchTests
    {
        /// <summary>
        /// Expected MediaBox sizes in points, written exactly as Pages extracts them from the PDF
        /// text, width before height.
        /// </summary>
        private const string A3L = "1190.55x841.89", B_L = "1224x792", A4 = "595.28x841.89", LETTER = "612x792";

        /// <summary>
        /// Per-test work folder set by Load; each test gets a new Guid-named folder, so tests do
        /// not share drawings or PDFs.
        /// </summary>
        private string m_sWork;
        private AcadApplication m_oApp;
        private PushbuttonPub m_oPub;

        /// <summary>A stand-in AutoCAD with the drawing "Open" open and active, Pushbutton PDF loaded, silent batch options.</summary>
        private BatchCommandManager Load()
        {
            // Reading Target runs the one-time setup before the publisher is created; the value
            // itself is not needed here.
            string sTarget = TestSetup.Target;
            // These per-user values are the silent batch options; writing this shared key is why
            // the class joins the Registry collection.
            RegistryKey oKey = Registry.CurrentUser.CreateSubKey(@"Software\Mirilix Software\Pushbutton PDF\Batch");
            oKey.SetValue("SilentPlot", "1");
            oKey.SetValue("OpenInViewer", "0");
            oKey.Close();
            m_sWork = Path.Combine(Path.GetTempPath(), "batch-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_sWork);
            m_oApp = new AcadApplication();
            // Opening this drawing before SetNativeApp makes it the active document the plug-in
            // finds, and the tests rely on it already being open.
            m_oApp.Documents.Open(Drawing("Open"));
            m_oPub = new PushbuttonPub();
            Assert.Equal(pbResult.pbSuccess, m_oPub.SetNativeApp("AutoCAD16", m_oApp));
            // Set only after SetNativeApp, since the settings object is reached through the
            // attached plug-in.
            m_oPub.Plugin.GlobalConversionSettings.Set("LineMergeOn", "0");
            return m_oPub.Batch;
        }

        private string Drawing(string pName)
        {
            return AcadTestDrawing.Create(m_sWork, pName);
        }

        private string Pdf(string pName)
        {
            return Path.Combine(m_sWork, pName + ".pdf");
        }

        /// <summary>The page sizes of a PDF in points, "WxH" each, in page order.</summary>
        private static string Pages(string pPdf)
        {
            ArrayList aSizes = new ArrayList();
            // Matches only boxes whose origin is 0 0; width and height keep the exact digits
            // written in the file, so 612 and 612.0 would not compare equal.
            foreach (Match oMatch in Regex.Matches(File.ReadAllText(pPdf), @"/MediaBox\s*\[\s*0 0 ([\d.]+) ([\d.]+)\s*\]"))
                aSizes.Add(oMatch.Groups[1].Value + "x" + oMatch.Groups[2].Value);
            return String.Join(" ", (string[])aSizes.ToArray(typeof(string)));
        }

        private static void AssertStates(BatchCommand[] pCmds, params BatchCommandState[] pStates)
        {
            // Collecting every state before one comparison makes a failure show all commands'
            // states, not only the first mismatch.
            BatchCommandState[] aStates = new BatchCommandState[pCmds.Length];
            for (int i = 0; i < pCmds.Length; i++)
                aStates[i] = pCmds[i].CommandState;
            Assert.Equal(pStates, aStates);
        }

        [Fact]
        public void BatchPlotsAnOpenAndAClosedDrawingIntoOnePdfEach()
        {
            BatchCommandManager oBatch = Load();
            string sClosed = Drawing("Closed");
            // The first argument pairs each SaveAsPDF with its PlotDoc; the current tab of the
            // open drawing gives one page, while All Layouts on the closed drawing gives three.
            BatchCommand[] aCmds = {
                oBatch.PlotDoc(1, Drawing("Open"), "*Current Tab*", "Default", null),
                oBatch.SaveAsPDF(1, Pdf("Open")),
                oBatch.PlotDoc(2, sClosed, "All Layouts", "Default", null),
                oBatch.SaveAsPDF(2, Pdf("Closed")) };

            oBatch.ProcessCommands(-1, false);

            AssertStates(aCmds, BatchCommandState.CMD_FINISH, BatchCommandState.CMD_FINISH, BatchCommandState.CMD_FINISH, BatchCommandState.CMD_FINISH);
            Assert.Equal(A3L, Pages(Pdf("Open")));
            Assert.Equal(B_L + " " + A3L + " " + A4, Pages(Pdf("Closed")));
            // The batch leaves a drawing that was already open still open, and closes the one it
            // had to open itself.
            Assert.NotNull(oBatch.GetOpenDoc(Drawing("Open")));
            Assert.Null(oBatch.GetOpenDoc(sClosed));
        }

        [Fact]
        public void MissingDrawingEndsInErrorAndTheNextCommandStillRuns()
        {
            BatchCommandManager oBatch = Load();
            // Missing.dwg is never created, so group 1 cannot open its drawing.
            BatchCommand[] aCmds = {
                oBatch.PlotDoc(1, Path.Combine(m_sWork, "Missing.dwg"), "Model", "Default", null),
                oBatch.SaveAsPDF(1, Pdf("Missing")),
                oBatch.PlotDoc(2, Drawing("Next"), "Model", "Default", null),
                oBatch.SaveAsPDF(2, Pdf("Next")) };

            oBatch.ProcessCommands(-1, false);

            // Both commands of group 1 end in CMD_ERROR, yet group 2 still runs and finishes.
            AssertStates(aCmds, BatchCommandState.CMD_ERROR, BatchCommandState.CMD_ERROR, BatchCommandState.CMD_FINISH, BatchCommandState.CMD_FINISH);
            Assert.False(File.Exists(Pdf("Missing")));
            Assert.Equal(LETTER, Pages(Pdf("Next")));
        }

        [Fact]
        public void AuditOfOneFileIsQueuedOnce()
        {
            BatchCommandManager oBatch = Load();
            string sFile = Drawing("Audit");
            // The second request for the same file returns null instead of queuing a duplicate;
            // only the first command runs.
            BatchCommand oAudit = oBatch.AuditDoc(sFile, false);

            Assert.Null(oBatch.AuditDoc(sFile, true));
            oBatch.ProcessCommands(-1, false);

            Assert.Equal(BatchCommandState.CMD_FINISH, oAudit.CommandState);
            // The audited file was not open before the run, so it is closed again afterwards.
            Assert.Null(oBatch.GetOpenDoc(sFile));
        }

        [Fact]
        public void CustomPageSetupIsRestoredAfterThePlot()
        {
            BatchCommandManager oBatch = Load();
            ANativeDoc oDoc = m_oPub.Plugin.GetActiveDoc();
            // Plots holds layout=paper entries; Plan starts on A3 and the command asks for A4 only
            // for this plot.
            oDoc.SetNativeData("Plots", new string[] { "Plan=ISO_A3_(420.00_x_297.00_MM)" });
            oDoc.SelectedPageSetup = pbPageSetupTypeEnu.pbCustomPageSetup;
            BatchCommand[] aCmds = {
                oBatch.PlotDoc(1, oDoc.FullName, "Plan", "Custom", new string[] { "Plan=ISO_A4_(210.00_x_297.00_MM)" }),
                oBatch.SaveAsPDF(1, Pdf("Custom")) };

            oBatch.ProcessCommands(-1, false);

            AssertStates(aCmds, BatchCommandState.CMD_FINISH, BatchCommandState.CMD_FINISH);
            Assert.Equal(A4, Pages(Pdf("Custom")));
            // After the plot the stored entries and the custom page-setup type are back to their
            // values from before the run.
            Assert.Equal(new string[] { "Plan=ISO_A3_(420.00_x_297.00_MM)" }, oDoc.GetNativeData("Plots"));
            Assert.Equal(pbPageSetupTypeEnu.pbCustomPageSetup, oDoc.PageSetup.PageSetupType);
        }

        [Fact]
        public void PageSetupOfEveryLayoutIsRestoredAfterAnAllLayoutsPlot()
        {
            BatchCommandManager oBatch = Load();
            ANativeDoc oDoc = m_oPub.Plugin.GetActiveDoc();
            string[] aPlots = { "Plan=ISO_A3_(420.00_x_297.00_MM)", "Details=ISO_A4_(210.00_x_297.00_MM)" };
            oDoc.SetNativeData("Plots", aPlots);
            oDoc.SelectedPageSetup = pbPageSetupTypeEnu.pbCustomPageSetup;
            BatchCommand[] aCmds = {
                oBatch.PlotDoc(1, oDoc.FullName, "All Layouts", "Custom", new string[] { "Plan=ISO_A4_(210.00_x_297.00_MM)" }),
                oBatch.SaveAsPDF(1, Pdf("All")) };

            oBatch.ProcessCommands(-1, false);

            AssertStates(aCmds, BatchCommandState.CMD_FINISH, BatchCommandState.CMD_FINISH);
            // Only Plan is overridden: two pages come out A4 and one keeps B_L, while both stored
            // entries return to aPlots.
            Assert.Equal(B_L + " " + A4 + " " + A4, Pages(Pdf("All")));
            Assert.Equal(aPlots, oDoc.GetNativeData("Plots"));
        }

        [Fact]
        public void ProgressDialogShowsEveryControlWhole()
        {
            using (BatchProcessForm oForm = new BatchProcessForm())
            {
                // An empty queue lays the dialog out with no commands; each control's bounds must
                // lie fully inside the client area, and the message names the control and both
                // rectangles.
                oForm.ShowStatus(new Queue());
                foreach (System.Windows.Forms.Control oControl in oForm.Controls)
                    Assert.True(oForm.ClientRectangle.Contains(oControl.Bounds), oControl.Name + " " + oControl.Bounds + " outside " + oForm.ClientRectangle);
                oForm.Close();
            }
        }
    }
}
