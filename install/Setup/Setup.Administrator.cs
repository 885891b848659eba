// What the installers of Pushbutton PDF and of the host programs write for the Administrator (PbMngr5.exe):
// the menu, PC3 and printer files under the install folder, the loader registration template, and the
// registry keys and folders of the stand-in hosts (AutoCAD R15/R16.1, AutoCAD LT R8/R9, SolidWorks,
// Office) whose plug-ins the Administrator switches on and off. AutoCAD R16.0 itself is set up by WriteAutoCAD.
namespace Mirilix.Setup
{
    using System;
    using System.IO;
    using Microsoft.Win32;

    partial class Program
    {
        #region Administrator
        private const string REG_KEY_ACAD_15        = @"SOFTWARE\Autodesk\AutoCAD\R15.0\ACAD-1:409";
        private const string REG_KEY_ACAD_16        = @"SOFTWARE\Autodesk\AutoCAD\R16.0\ACAD-201:409";
        private const string REG_KEY_ACAD_16_1      = @"SOFTWARE\Autodesk\AutoCAD\R16.1\ACAD-301:409";
        private const string REG_KEY_ACADLT_8       = @"SOFTWARE\Autodesk\AutoCAD LT\R8\ACLT-1:409";
        private const string REG_KEY_ACADLT_9       = @"SOFTWARE\Autodesk\AutoCAD LT\R9\ACLT-201:409";
        private const string REG_KEY_ARX            = @"SOFTWARE\Mirilix Software\Pushbutton PDF\AutoCAD\ARX";
        private const string REG_KEY_ARX16          = @"SOFTWARE\Mirilix Software\Pushbutton PDF\AutoCAD\ARX16";
        private const string REG_KEY_SOLIDWORKS     = @"Software\SolidWorks\SolidWorks 2004";
        private const string REG_KEY_PBPDF_SW       = @"Software\Mirilix Software\Pushbutton PDF\SolidWorks";
        private const string REG_KEY_PBPDF_OFFICE   = @"Software\Mirilix Software\Pushbutton PDF\Office";
        private const string REG_KEY_OFFICE         = @"Software\Microsoft\Office\11.0\Common\InstallRoot";
        private const string SOLIDWORKS_ADDIN_CLSID = "{6C2E5F7A-3B1D-4E8A-9C47-2D8F1A0B5E31}";

        static partial void WriteAdministrator(string pTarget)
        {
            // The same folder Main creates and registers as InstallFolder; the Menus and Printer
            // Support\Win2000 payloads keep their relative paths beneath it, e.g.
            // <install>\Printer Support\Win2000\...
            string sInstall = Path.Combine(pTarget, "Pushbutton PDF");
            CopyPayload("Menus", sInstall);
            CopyPayload(Path.Combine("Printer Support", "Win2000"), sInstall);

            // The same description, load flags and loader path are written under both ARX and
            // ARX16; LOADCTRLS is stored as a DWORD because an int is passed.
            SetHKLM(REG_KEY_ARX, "DESCRIPTION", "Mirilix Pushbutton PDF");
            SetHKLM(REG_KEY_ARX, "LOADCTRLS", 2);
            // The loader path points beside Setup.exe, not into the target folder.
            SetHKLM(REG_KEY_ARX, "LOADER", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Mirilix.SDK.dll"));
            SetHKLM(REG_KEY_ARX16, "DESCRIPTION", "Mirilix Pushbutton PDF");
            SetHKLM(REG_KEY_ARX16, "LOADCTRLS", 2);
            SetHKLM(REG_KEY_ARX16, "LOADER", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Mirilix.SDK.dll"));

            string sAcad15 = HostFolder(pTarget, "AutoCAD 2002", "Support", "Drv");
            SetHKLM(REG_KEY_ACAD_15, "AcadLocation", sAcad15);
            SetHKLM(REG_KEY_ACAD_15, "ProductName", "AutoCAD 2002");

            // Registry key names are case-insensitive, so SOFTWARE here and Software in
            // WriteAutoCAD name the same key; the handle is closed at once because only the
            // subkey's existence matters.
            Registry.LocalMachine.CreateSubKey(REG_KEY_ACAD_16 + @"\Applications").Close();

            string sAcad161 = HostFolder(pTarget, "AutoCAD 2005", "Support", "Drv");
            SetHKLM(REG_KEY_ACAD_16_1, "AcadLocation", sAcad161);
            SetHKLM(REG_KEY_ACAD_16_1, "ProductName", "AutoCAD 2005");
            Registry.LocalMachine.CreateSubKey(REG_KEY_ACAD_16_1 + @"\Applications").Close();
            // RoamableRootFolder is a per-user value, so it goes to HKCU; HostFolder creates
            // AutoCAD 2005\UserData with Support and Plotters\PMP Files and returns the UserData
            // folder itself.
            SetHKCU(REG_KEY_ACAD_16_1, "RoamableRootFolder",
                HostFolder(pTarget, Path.Combine("AutoCAD 2005", "UserData"), "Support", Path.Combine("Plotters", "PMP Files")));

            // LT 2002 gets its menus in the install's Support folder, while LT 2004 below gets
            // them under the user's application data.
            string sLt8 = HostFolder(pTarget, "AutoCAD LT 2002", "Support");
            WriteLtMenus(Path.Combine(sLt8, "Support"));
            SetHKLM(REG_KEY_ACADLT_8, "Location", sLt8);
            SetHKLM(REG_KEY_ACADLT_8, "ProductName", "AutoCAD LT 2002");

            SetHKLM(REG_KEY_ACADLT_9, "Location", HostFolder(pTarget, "AutoCAD LT 2004", "Support"));
            SetHKLM(REG_KEY_ACADLT_9, "ProductName", "AutoCAD LT 2004");
            SetHKLM(REG_KEY_ACADLT_9, "LangAbbrev", "enu");
            // Builds <AppData>\Autodesk\AutoCAD LT 2004\R9\enu\Support, outside the target, so
            // HostFolder is not used for it.
            string sLt9User = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                Path.Combine("Autodesk", Path.Combine("AutoCAD LT 2004", Path.Combine("R9", Path.Combine("enu", "Support")))));
            // The folder must exist before WriteLtMenus writes files into it.
            Directory.CreateDirectory(sLt9User);
            WriteLtMenus(sLt9User);

            SetHKLM(REG_KEY_SOLIDWORKS, "InstallDir", HostFolder(pTarget, "SolidWorks"));
            SetHKLM(REG_KEY_PBPDF_SW, "CLSID", SOLIDWORKS_ADDIN_CLSID);
            SetHKLM(REG_KEY_PBPDF_SW, "HelpFile", Path.Combine(pTarget, Path.Combine("Help", "PbPdfSw.html")));

            SetHKLM(REG_KEY_OFFICE, "Path", HostFolder(pTarget, "Office"));
            // Stored as the string "0", not as a DWORD.
            SetHKLM(REG_KEY_PBPDF_OFFICE, "INSTALL", "0");
        }

        /// <summary>
        /// Creates &lt;target&gt;\&lt;host&gt; and each listed subfolder (one given with separators
        /// is created with its parents) and returns the host folder, not a subfolder; with no
        /// subfolders only the host folder is made.
        /// </summary>
        private static string HostFolder(string pTarget, string pHost, params string[] pSubFolders)
        {
            string sHost = Path.Combine(pTarget, pHost);
            Directory.CreateDirectory(sHost);
            foreach (string sSub in pSubFolders)
                Directory.CreateDirectory(Path.Combine(sHost, sSub));
            return sHost;
        }

        /// <summary>
        /// Writes only the files that are missing (aclt.mns, aclt.mnu, aclt.mnr, aclt.mnc), so
        /// existing menus are kept and reruns change nothing; each new file holds just the
        /// MENUGROUP line.
        /// </summary>
        private static void WriteLtMenus(string pSupport)
        {
            foreach (string sExt in new string[] { ".mns", ".mnu", ".mnr", ".mnc" })
            {
                string sFile = Path.Combine(pSupport, "aclt" + sExt);
                if (!File.Exists(sFile))
                    File.WriteAllText(sFile, "***MENUGROUP=ACLT\r\n");
            }
        }
        #endregion
    }
}
