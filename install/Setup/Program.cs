// Setup step: does what the installers of Pushbutton PDF and of the host programs would do on Windows.
// It copies the payload (install/Payload, beside Setup.exe) into a target folder and writes the registry
// values the product reads, pointing at that folder. Usage: mono Setup.exe <targetFolder>
namespace Mirilix.Setup
{
    using System;
    using System.IO;
    using Microsoft.Win32;

    public partial class Program
    {
        #region Registry keys
        private const string REG_KEY_PBPDF      = @"Software\Mirilix Software\Pushbutton PDF";
        private const string REG_KEY_ACAD       = @"Software\Mirilix Software\Pushbutton PDF\AutoCAD";
        private const string REG_KEY_PLUGINS    = @"Software\Mirilix Software\Pushbutton PDF\Plugins";
        private const string REG_KEY_BREWERY    = @"Software\Mirilix Software\Brewery\V45";
        private const string PRODUCT_VERSION    = "5.0.0";
        #endregion

        /// <summary>
        /// Resolved from the folder Setup.exe runs from, not the current directory, so the payload
        /// is found however the tool is started.
        /// </summary>
        public static string PayloadDir
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Payload"); }
        }

        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: mono Setup.exe <targetFolder>");
                // Exit code 2 marks the usage error; a completed run returns 0.
                return 2;
            }
            // Made absolute so every folder written to the registry stays valid whatever directory
            // the product later runs from.
            string sTarget = Path.GetFullPath(args[0]);
            Directory.CreateDirectory(sTarget);

            // The payload is copied to <target>\Settings and <target>\Help, which sSettings and
            // sHelp below point into; HelpFile names PbPdf.html inside that copied Help folder.
            CopyPayload("Settings", sTarget);
            CopyPayload("Help", sTarget);
            string sInstall = Path.Combine(sTarget, "Pushbutton PDF");
            Directory.CreateDirectory(sInstall);
            string sSettings = Path.Combine(sTarget, "Settings");
            string sHelp = Path.Combine(sTarget, Path.Combine("Help", "PbPdf.html"));

            SetHKLM(REG_KEY_PBPDF, "Version", PRODUCT_VERSION);
            SetHKLM(REG_KEY_PBPDF, "InstallFolder", sInstall);
            SetHKLM(REG_KEY_PBPDF, "SettingsFolder", sSettings);
            SetHKLM(REG_KEY_PBPDF, "HelpFile", sHelp);
            SetHKLM(REG_KEY_ACAD, "InstallFolder", sInstall);
            SetHKLM(REG_KEY_ACAD, "SettingsFolder", sSettings);
            SetHKLM(REG_KEY_ACAD, "HelpFile", sHelp);
            // The plug-in path points beside Setup.exe rather than into the target folder.
            SetHKLM(REG_KEY_PLUGINS, "AutoCAD16", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Mirilix.ZenroRel.dll"));
            SetHKLM(REG_KEY_BREWERY, "InstallFolder", sInstall);
            // TempFolder is stored as a bare name, not a path; the matching folder is created
            // under the system temp directory on the next line.
            SetHKLM(REG_KEY_BREWERY, "TempFolder", "Mirilix");
            Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "Mirilix"));

            // Each step works beneath sTarget; WriteAutoCAD and WriteAdministrator copy into the
            // Pushbutton PDF folder made above, though CopyPayload would create it on its own as
            // well.
            WriteBrewery(sTarget);
            WriteAutoCAD(sTarget);
            WriteBluePrint(sTarget);
            WriteAdministrator(sTarget);

            Console.WriteLine("Pushbutton PDF set up in " + sTarget);
            return 0;
        }

        /// <summary>
        /// Declared partial so each host's setup lives in its own part of the class; a declaration
        /// without an implementing part would make its call in Main compile to nothing.
        /// </summary>
        static partial void WriteBrewery(string pTarget);
        static partial void WriteAutoCAD(string pTarget);
        static partial void WriteBluePrint(string pTarget);
        static partial void WriteAdministrator(string pTarget);

        #region Helpers
        /// <summary>
        /// CreateSubKey opens or creates the whole key path, so nested keys need no parents first;
        /// the stored type follows the object, e.g. a string becomes REG_SZ and the int 2 for
        /// LOADCTRLS becomes REG_DWORD.
        /// </summary>
        public static void SetHKLM(string pKey, string pName, object pValue)
        {
            using (RegistryKey oKey = Registry.LocalMachine.CreateSubKey(pKey))
                oKey.SetValue(pName, pValue);
        }

        /// <summary>
        /// Same as SetHKLM, but under the current user's hive, for per-user values.
        /// </summary>
        public static void SetHKCU(string pKey, string pName, object pValue)
        {
            using (RegistryKey oKey = Registry.CurrentUser.CreateSubKey(pKey))
                oKey.SetValue(pName, pValue);
        }

        public static void CopyPayload(string pRelFolder, string pTarget)
        {
            string sFrom = Path.Combine(PayloadDir, pRelFolder);
            // Recurses into all subfolders; a missing payload folder throws
            // DirectoryNotFoundException and stops the whole setup.
            foreach (string sFile in Directory.GetFiles(sFrom, "*", SearchOption.AllDirectories))
            {
                // Cuts sFrom and its separator from each file path to keep the relative part, e.g.
                // Payload\Help\img\a.png with pRelFolder Help lands at <target>\Help\img\a.png.
                string sTo = Path.Combine(pTarget, Path.Combine(pRelFolder, sFile.Substring(sFrom.Length + 1)));
                Directory.CreateDirectory(Path.GetDirectoryName(sTo));
                // Overwrites existing files, so setup can be run again over the same target.
                File.Copy(sFile, sTo, true);
            }
        }
        #endregion
    }
}
