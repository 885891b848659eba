// Stand-in for AutoCAD itself (the host program): opens the drawings named on the command line, loads
// Pushbutton PDF the way AutoCAD's loader does (new PushbuttonPub(), SetNativeApp("AutoCAD16", app)) and runs
// one Pushbutton PDF menu command. Usage: mono AcadHost.exe [drawing...] <command>
namespace AutoCAD.Host
{
    using System;
    using System.Windows.Forms;

    using AutoCAD;
    using Mirilix.SDK;

    public static class AcadHost
    {
        private const string USAGE = "usage: mono AcadHost.exe [drawing...] pdf|settings|batch|batchoptions|blueprint|about|help|log\n"
            + "  (no drawing: a new, never saved drawing)";

        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine(USAGE);
                return 2;
            }
            string sCommand = args[args.Length - 1].ToLowerInvariant();

            Form oMainWindow = new Form();
            oMainWindow.Text = "AutoCAD stand-in";
            oMainWindow.StartPosition = FormStartPosition.Manual;
            oMainWindow.Bounds = Screen.PrimaryScreen.WorkingArea;
            oMainWindow.Show();
            AcadApplication oApp = new AcadApplication();
            // HWND is settable in this stub and is set to a plain Windows Forms window; in AutoCAD
            // it is a read-only property that gives the handle of AutoCAD's own main frame window.
            oApp.HWND = oMainWindow.Handle.ToInt32();
            for (int i = 0; i < args.Length - 1; i++)
            {
                AcadDocument oDoc = oApp.Documents.Open(args[i]);
                Console.WriteLine("Opened " + oDoc.FullName + " (active layout " + oDoc.ActiveLayout.Name + ")");
            }
            if (oApp.Documents.Count == 0)
            {
                Console.WriteLine("New drawing " + oApp.Documents.Add().Name);
            }

            PushbuttonPub oPub = new PushbuttonPub();
            pbResult eResult = oPub.SetNativeApp("AutoCAD16", oApp);
            Console.WriteLine("SetNativeApp(\"AutoCAD16\") = " + eResult + ", plug-in: "
                + ((oPub.Plugin == null) ? "none" : oPub.Plugin.GetType().FullName + " from " + oPub.Plugin.GetType().Assembly.Location));
            if (oPub.Plugin == null)
            {
                return 1;
            }

            int iHwnd = oApp.HWND;
            switch (sCommand)
            {
                case "pdf":
                    oPub.Plugin.ConvertToPDF(iHwnd, 0);
                    break;
                case "settings":
                    Console.WriteLine("Settings: " + (DialogResult)oPub.GUI.ShowAllTabs(iHwnd, 0));
                    break;
                case "batch":
                    oPub.Batch.Show(iHwnd);
                    break;
                case "batchoptions":
                    oPub.Batch.ShowOptions(iHwnd);
                    break;
                case "blueprint":
                    oPub.Plugin.BluePrintPDF(iHwnd, 0);
                    break;
                case "about":
                    oPub.GUI.ShowAbout(iHwnd);
                    break;
                case "help":
                    oPub.GUI.ShowHelp();
                    break;
                case "log":
                    oPub.GUI.ShowLog();
                    break;
                default:
                    Console.Error.WriteLine(USAGE);
                    return 2;
            }

            oPub.ReleaseNativeApp();
            oApp.Quit();
            return 0;
        }
    }
}
