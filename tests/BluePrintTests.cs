/*
 * Exercises the Blue-Print order flow against a local Python order server. Helpers write
 * machine-wide registry values that point OrderIdURL and ftpURL at loopback ports or at a local
 * file, then start the server and wait for its ready line. Each order step runs under RunJob,
 * whose timer fills and confirms the order dialog and closes message boxes. RunJob returns only
 * the log text written during the step, so tests assert on message ids instead of on dialogs.
 * Tests then check what the server stored, what the form reports in OrderTempDir and which folders
 * exist.
 */
namespace Mirilix.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Xml;
    using ICSharpCode.SharpZipLib.Zip;
    using Microsoft.Win32;
    using Xunit;

    using Mirilix.SDK;

    /// <summary>
    /// Blue-Print order: BluePrintForm with the order server stand-in (stubs/BluePrint/server.py)
    /// on free loopback ports. Message boxes are closed by a timer; the shown message ids are read
    /// from the log. Run under xvfb-run.
    /// </summary>
    [Collection("Registry")]
    public class BluePrintTests
    {
        /// <summary>
        /// Key under HKEY_LOCAL_MACHINE where SetMachine writes the order URLs the form reads.
        /// </summary>
        private const string REG_BLUE_PRINT = @"Software\Mirilix Software\Pushbutton PDF\BluePrint";

        private static PushbuttonPub NewPub()
        {
            // Reading Target runs the one-time setup that CreateNoApp needs to find the plug-in.
            string sTarget = TestSetup.Target;
            PushbuttonPub oPub = new PushbuttonPub();
            Assert.Equal(pbResult.pbSuccess, oPub.CreateNoApp("AutoCAD16"));
            return oPub;
        }

        /// <summary>A real window as the owner of the dialogs, as the host gives one.</summary>
        private static int Hwnd
        {
            // Each read creates a new form and returns its window handle as an int for the order
            // methods.
            get { return new Form().Handle.ToInt32(); }
        }

        private static void SetMachine(string pName, string pValue)
        {
            using (RegistryKey oKey = Registry.LocalMachine.CreateSubKey(REG_BLUE_PRINT))
                oKey.SetValue(pName, pValue);
        }

        private static int FreePort()
        {
            // Port 0 lets the operating system pick a free port; the listener stops at once so the
            // number can be handed to the server or, in the failure test, to nothing at all.
            TcpListener oListener = new TcpListener(IPAddress.Loopback, 0);
            oListener.Start();
            int iPort = ((IPEndPoint)oListener.LocalEndpoint).Port;
            oListener.Stop();
            return iPort;
        }

        /// <summary>An OrderIdURL answered by a file whose string element holds pText.</summary>
        private static string OrderIdFile(string pText)
        {
            string sFile = Path.Combine(Path.GetTempPath(), "bp-orderid-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(sFile, "<string>" + pText + "</string>");
            return sFile;
        }

        /// <summary>
        /// Runs pJob while a timer fills and confirms the Blue-Print dialog and closes message
        /// boxes; returns the log lines written meanwhile.
        /// </summary>
        private static string RunJob(Action pJob)
        {
            string sLog = PushbuttonPub.log.FileName;
            // The log length before the step is the offset from which the step's own lines are
            // read afterwards; with no log yet the read starts at 0.
            long lStart = (sLog != null && File.Exists(sLog)) ? new FileInfo(sLog).Length : 0;
            // A Windows Forms timer ticks on the UI thread while modal dialogs pump messages, so
            // it can reach dialogs that block pJob.
            Timer oTimer = new Timer();
            oTimer.Interval = 200;
            oTimer.Tick += delegate
            {
                foreach (Form oForm in Application.OpenForms.Cast<Form>().ToArray())
                {
                    // Only a visible BluePrintForm is filled; the values typed here are the ones
                    // the upload test expects in the order XML.
                    if (oForm is BluePrintForm && oForm.Visible)
                    {
                        oForm.Controls.Find("textBoxUserName", true)[0].Text = "ann@example.com";
                        oForm.Controls.Find("textBoxName", true)[0].Text = "Tower";
                        oForm.Controls.Find("textBoxNumber", true)[0].Text = "42";
                        oForm.Controls.Find("textBoxFirm", true)[0].Text = "Acme";
                        ((CheckBox)oForm.Controls.Find("checkBoxReviewResults", true)[0]).Checked = false;
                        ((Button)oForm.Controls.Find("buttonOK", true)[0]).PerformClick();
                    }
                    else if (oForm.GetType().Name == "MessageBoxForm")
                        oForm.Close();
                }
            };
            oTimer.Start();
            try { pJob(); }
            finally { oTimer.Stop(); oTimer.Dispose(); }
            // FileShare.ReadWrite lets the log be read while the logger still holds it open for
            // writing.
            using (FileStream oStream = new FileStream(sLog, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                oStream.Seek(lStart, SeekOrigin.Begin);
                return new StreamReader(oStream).ReadToEnd();
            }
        }

        private static Process StartServer(string pDir, int pHttpPort, int pFtpPort)
        {
            string sDir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binary folder until the server script is found; TrimEnd keeps
            // a trailing slash from making GetDirectoryName return the same folder.
            while (!File.Exists(Path.Combine(sDir, "stubs/BluePrint/server.py")))
                sDir = Path.GetDirectoryName(sDir.TrimEnd('/'));
            ProcessStartInfo oInfo = new ProcessStartInfo("/usr/bin/python3",
                String.Format("\"{0}\" --http-port {1} --ftp-port {2} --dir \"{3}\"",
                    Path.Combine(sDir, "stubs/BluePrint/server.py"), pHttpPort, pFtpPort, pDir));
            oInfo.UseShellExecute = false;
            oInfo.RedirectStandardOutput = true;
            Process oServer = Process.Start(oInfo);
            // Blocks until the server prints its first line, so both ports are listening before
            // the test goes on.
            Assert.StartsWith("Blue-Print server:", oServer.StandardOutput.ReadLine());
            return oServer;
        }

        [Fact]
        public void OrderUploadsZipAndXmlHoldingTheDrawingPdf()
        {
            string sWork = Path.Combine(Path.GetTempPath(), "bp-order-" + Guid.NewGuid().ToString("N"));
            string sServerDir = Path.Combine(sWork, "server");
            Directory.CreateDirectory(sWork);
            string sDrawing = Path.Combine(sWork, "Tower.dwg");
            // A one-layout drawing in the text form the application object opens; its file name is
            // what makes Tower.pdf the expected zip entry.
            File.WriteAllText(sDrawing, "layout \"Model\" tab=0 paper=ANSI_A_(8.50_x_11.00_Inches) size=215.9x279.4 active\n  rect 0,0 100,100\n");
            int iHttp = FreePort(), iFtp = FreePort();
            string sTarget = TestSetup.Target;
            SetMachine("OrderIdURL", "http://127.0.0.1:" + iHttp + "/OrderId");
            SetMachine("ftpURL", "ftp://127.0.0.1:" + iFtp + "/");
            // The server is killed in finally even if the order fails, so no process outlives the
            // test.
            Process oServer = StartServer(sServerDir, iHttp, iFtp);
            try
            {
                AutoCAD.AcadApplication oApp = new AutoCAD.AcadApplication();
                oApp.Documents.Open(sDrawing);
                PushbuttonPub oPub = new PushbuttonPub();
                Assert.Equal(pbResult.pbSuccess, oPub.SetNativeApp("AutoCAD16", oApp));
                // BluePrintPDF shows the order dialog, which RunJob fills and confirms with result
                // review turned off.
                RunJob(() => oPub.Plugin.BluePrintPDF(Hwnd, 0));
            }
            finally { oServer.Kill(); oServer.WaitForExit(); }

            string sZip = Directory.GetFiles(sServerDir, "*.zip").Single();
            // The zip's base name is the order id, which the XML must repeat as OrderId.
            string sId = Path.GetFileNameWithoutExtension(sZip);
            using (ZipFile oZip = new ZipFile(sZip))
                Assert.Contains(oZip.Cast<ZipEntry>(), e => e.Name == "Tower.pdf" && e.Size > 0);
            XmlDocument oXml = new XmlDocument();
            oXml.Load(Path.Combine(sServerDir, sId + ".xml"));
            XmlElement oInfo = oXml.DocumentElement;
            Assert.Equal("ProjectInfo", oInfo.Name);
            // The four fields are compared as one array so a mismatch shows all of them.
            Assert.Equal(new[] { sId, "Tower", "42", "Acme" },
                new[] { oInfo.GetAttribute("OrderId"), oInfo.GetAttribute("ProjectName"), oInfo.GetAttribute("ProjectNumber"), oInfo.GetAttribute("Firm") });
            Assert.NotEmpty(oInfo.GetElementsByTagName("DrawingInfo"));
        }

        [Fact]
        public void ServerDownGivesNetworkFailureAndLeavesNoFolder()
        {
            NewPub();
            // A port nobody listens on makes the order-id request fail.
            SetMachine("OrderIdURL", "http://127.0.0.1:" + FreePort() + "/OrderId");
            string sOrders = Path.GetTempPath() + "Mirilix Software";
            // Folders under the order root are listed before and after the step to show that no
            // order folder is left behind.
            string[] before = Directory.Exists(sOrders) ? Directory.GetDirectories(sOrders) : new string[0];
            BluePrintForm oForm = new BluePrintForm();
            XmlTextWriter oWriter = null;

            string sLog = RunJob(() => oWriter = oForm.StartOrder(Hwnd, 1));

            // A failed start returns no writer, logs MSG_ERR_NETWORK_FAILED and leaves
            // OrderTempDir empty.
            Assert.Null(oWriter);
            Assert.Contains("MSG_ERR_NETWORK_FAILED:", sLog);
            Assert.Equal("", oForm.OrderTempDir);
            Assert.Equal(before, Directory.Exists(sOrders) ? Directory.GetDirectories(sOrders) : new string[0]);
        }

        /// <summary>
        /// Neither text is a plain file name, so the form must cancel the order instead of making a
        /// folder from it.
        /// </summary>
        [Theory]
        [InlineData("BP..")]
        [InlineData("BPx/..")]
        public void OrderIdThatIsNoPlainFileNameIsRefused(string pServerText)
        {
            NewPub();
            SetMachine("OrderIdURL", OrderIdFile(pServerText));
            // A file placed in the order root must survive, showing that the refused id did not
            // lead to deleting anything there.
            string sKeep = Path.Combine(Path.GetTempPath(), "Mirilix Software", "keep-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.GetDirectoryName(sKeep));
            File.WriteAllText(sKeep, "");
            BluePrintForm oForm = new BluePrintForm();
            XmlTextWriter oWriter = null;

            string sLog = RunJob(() => oWriter = oForm.StartOrder(Hwnd, 1));

            Assert.Null(oWriter);
            Assert.Contains("MSG_ERR_CANCEL_BLUEPRINT_ORDER:", sLog);
            Assert.True(File.Exists(sKeep));
            File.Delete(sKeep);
        }

        [Fact]
        public void CancelOrderRemovesTheOrderFolder()
        {
            NewPub();
            // A unique id that is a plain file name lets StartOrder create a fresh order folder.
            SetMachine("OrderIdURL", OrderIdFile("BPcancel" + Guid.NewGuid().ToString("N")));
            BluePrintForm oForm = new BluePrintForm();
            string sDir = null;
            bool bCancelled = false;

            string sLog = RunJob(() =>
            {
                Assert.NotNull(oForm.StartOrder(Hwnd, 1));
                sDir = oForm.OrderTempDir;
                // A file is put in the folder so the cancel has to remove a folder that is not
                // empty.
                File.WriteAllText(Path.Combine(sDir, "a.pdf"), "%PDF");
                bCancelled = oForm.CancelOrder(Hwnd, false);
            });

            // A successful cancel removes the folder, resets OrderTempDir to empty and logs
            // MSG_INFO_CANCEL_BLUEPRINT_ORDER.
            Assert.True(bCancelled);
            Assert.False(Directory.Exists(sDir));
            Assert.Equal("", oForm.OrderTempDir);
            Assert.Contains("MSG_INFO_CANCEL_BLUEPRINT_ORDER:", sLog);
        }

        [Fact]
        public void MakeZipHoldsEveryFileOfTheFolderButTheZip()
        {
            // The trailing slash lets file paths be built by plain concatenation below, and the
            // folder is passed to MakeZip in this form.
            string sDir = Path.Combine(Path.GetTempPath(), "bp-zip-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(sDir);
            File.WriteAllText(sDir + "a.pdf", "%PDF-1.4 a");
            File.WriteAllText(sDir + "b.pdf", "%PDF-1.4 bb");
            File.WriteAllText(sDir + "1.xml", "<ProjectInfo/>");
            // MakeZip is private, so it is reached through reflection with instance and non-public
            // binding flags.
            MethodInfo oMakeZip = typeof(BluePrintForm).GetMethod("MakeZip", BindingFlags.NonPublic | BindingFlags.Instance);

            // The zip is written into the very folder it packs; the expected entries show that it
            // leaves itself out.
            Assert.True((bool)oMakeZip.Invoke(new BluePrintForm(), new object[] { sDir, sDir + "1.zip" }));

            using (ZipFile oZip = new ZipFile(sDir + "1.zip"))
            {
                // Names are sorted so the check does not depend on the order in which entries were
                // added.
                Assert.Equal(new[] { "1.xml", "a.pdf", "b.pdf" }, oZip.Cast<ZipEntry>().Select(e => e.Name).OrderBy(n => n).ToArray());
                // Reading one entry back checks its content as well as its name.
                Assert.Equal("%PDF-1.4 bb", new StreamReader(oZip.GetInputStream(oZip.GetEntry("b.pdf"))).ReadToEnd());
            }
        }
    }
}
