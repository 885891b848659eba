// Stand-in for the AutoCAD ActiveX/COM application objects (AutoCAD 2004 type library, namespace AutoCAD):
// AcadApplication, AcadDocuments, AcadPreferences and their enums and event delegates, as plain classes
// with only the members the Pushbutton PDF plug-in calls. See README (AutoCAD stand-in) for the drawing format.
namespace AutoCAD
{
    using System;
    using System.Collections;
    using System.IO;
    using Microsoft.Win32;

    public delegate void _DAcadApplicationEvents_EndOpenEventHandler(string FileName);
    public delegate void _DAcadApplicationEvents_NewDrawingEventHandler();
    public delegate void _DAcadApplicationEvents_BeginSaveEventHandler(string FileName);
    public delegate void _DAcadDocumentEvents_BeginCloseEventHandler();

    public enum AcRegenType { acActiveViewport = 0, acAllViewports = 1 }
    public enum AcWindowState { acNorm = 1, acMin = 2, acMax = 3 }
    public enum AcPlotType { acDisplay = 0, acExtents = 1, acLimits = 2, acView = 3, acWindow = 4, acLayout = 5 }

    public class AcadApplication
    {
        internal const string REG_KEY_ACAD = @"Software\Autodesk\AutoCAD";

        private AcadDocuments m_oDocuments;
        private AcadPreferences m_oPreferences;
        private AcadDocument m_oActiveDocument;
        private bool m_bQuit;

        public event _DAcadApplicationEvents_EndOpenEventHandler EndOpen;
        public event _DAcadApplicationEvents_NewDrawingEventHandler NewDrawing;
        public event _DAcadApplicationEvents_BeginSaveEventHandler BeginSave;

        public AcadApplication()
        {
            m_oDocuments = new AcadDocuments(this);
            m_oPreferences = new AcadPreferences(ProfilesKey);
        }

        /// <summary>The release this stand-in was set up as (HKLM Software\Autodesk\AutoCAD CurVer), e.g. "R16.0" gives "16.0s (LMS Tech)".</summary>
        public string Version
        {
            get
            {
                // Read from HKLM on every call and built as CurVer without its leading R plus a
                // fixed suffix; with no CurVer this stub throws, whereas AutoCAD reports the
                // version of the running program.
                RegistryKey oKey = Registry.LocalMachine.OpenSubKey(REG_KEY_ACAD);
                string sCurVer = (oKey == null) ? null : (string)oKey.GetValue("CurVer");
                if (oKey != null) oKey.Close();
                if (sCurVer == null)
                    throw new InvalidOperationException("AutoCAD is not set up (no " + REG_KEY_ACAD + " CurVer)");
                return sCurVer.TrimStart('R') + "s (LMS Tech)";
            }
        }

        public AcadDocuments Documents { get { return m_oDocuments; } }
        public AcadPreferences Preferences { get { return m_oPreferences; } }
        public bool Visible { get; set; }

        /// <summary>Handle of the main window; the host program sets it to its window, 0 without one.</summary>
        public int HWND { get; set; }
        public bool IsQuit { get { return m_bQuit; } }

        public AcadDocument ActiveDocument
        {
            get { return m_oActiveDocument; }
            set { m_oActiveDocument = value; }
        }

        public void Quit()
        {
            foreach (AcadDocument oDoc in new ArrayList(m_oDocuments.List))
                oDoc.Close(false, null);
            m_bQuit = true;
        }

        /// <summary>HKCU key of the current release's profiles, e.g. Software\Autodesk\AutoCAD\R16.0\ACAD-201:409\Profiles.</summary>
        internal static string ProfilesKey
        {
            get
            {
                RegistryKey oKey = Registry.CurrentUser.OpenSubKey(REG_KEY_ACAD);
                if (oKey == null)
                    throw new InvalidOperationException("AutoCAD is not set up (no HKCU " + REG_KEY_ACAD + ")");
                string sRel = (string)oKey.GetValue("CurVer");
                oKey.Close();
                oKey = Registry.CurrentUser.OpenSubKey(REG_KEY_ACAD + "\\" + sRel);
                string sProduct = (string)oKey.GetValue("CurVer");
                oKey.Close();
                return REG_KEY_ACAD + "\\" + sRel + "\\" + sProduct + "\\Profiles";
            }
        }

        internal void RaiseEndOpen(string pFileName) { if (EndOpen != null) EndOpen(pFileName); }
        internal void RaiseNewDrawing() { if (NewDrawing != null) NewDrawing(); }
        internal void RaiseBeginSave(string pFileName) { if (BeginSave != null) BeginSave(pFileName); }
    }

    public class AcadDocuments : IEnumerable
    {
        private AcadApplication m_oApp;
        internal ArrayList List = new ArrayList();
        private int m_iNewCount = 0;

        internal AcadDocuments(AcadApplication pApp) { m_oApp = pApp; }

        public int Count { get { return List.Count; } }
        /// <summary>
        /// Only a numeric index works here, since a document name makes Convert.ToInt32 throw
        /// FormatException; AutoCAD's Documents.Item also accepts a name.
        /// </summary>
        public AcadDocument Item(object Index) { return (AcadDocument)List[Convert.ToInt32(Index)]; }
        public IEnumerator GetEnumerator() { return List.GetEnumerator(); }

        /// <summary>Opens a drawing file (or activates it when already open) and raises EndOpen.</summary>
        public AcadDocument Open(string Name)
        {
            string sFull = Path.GetFullPath(Name);
            foreach (AcadDocument oOpen in List)
            {
                if (string.Compare(oOpen.FullName, sFull, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    oOpen.Activate();
                    return oOpen;
                }
            }
            if (m_oApp.Preferences.System.SingleDocumentMode)
            {
                foreach (AcadDocument oOld in new ArrayList(List))
                    oOld.Close(false, null);
            }
            AcadDocument oDoc = DrawingFile.Load(m_oApp, sFull);
            List.Add(oDoc);
            m_oApp.ActiveDocument = oDoc;
            m_oApp.RaiseEndOpen(oDoc.FullName);
            return oDoc;
        }

        /// <summary>A new, never saved drawing "DrawingN.dwg" with Model and Layout1; raises NewDrawing.</summary>
        public AcadDocument Add()
        {
            m_iNewCount++;
            AcadDocument oDoc = DrawingFile.New(m_oApp, "Drawing" + m_iNewCount + ".dwg");
            List.Add(oDoc);
            m_oApp.ActiveDocument = oDoc;
            m_oApp.RaiseNewDrawing();
            return oDoc;
        }

        internal void Remove(AcadDocument pDoc)
        {
            List.Remove(pDoc);
            if (m_oApp.ActiveDocument == pDoc)
                m_oApp.ActiveDocument = (List.Count > 0) ? (AcadDocument)List[List.Count - 1] : null;
        }
    }

    /// <summary>
    /// Options of the active profile, kept where AutoCAD keeps them:
    /// HKCU ...\Profiles\&lt;profile&gt;\General (PrinterConfigDir, ACADDRV, PrinterDescDir, SDI).
    /// </summary>
    public class AcadPreferences
    {
        private AcadPreferencesFiles m_oFiles;
        private AcadPreferencesSystem m_oSystem;
        private AcadPreferencesProfiles m_oProfiles;

        internal AcadPreferences(string pProfilesKey)
        {
            m_oProfiles = new AcadPreferencesProfiles(pProfilesKey);
            m_oFiles = new AcadPreferencesFiles(m_oProfiles);
            m_oSystem = new AcadPreferencesSystem(m_oProfiles);
        }

        public AcadPreferencesFiles Files { get { return m_oFiles; } }
        public AcadPreferencesSystem System { get { return m_oSystem; } }
        public AcadPreferencesProfiles Profiles { get { return m_oProfiles; } }
    }

    public class AcadPreferencesProfiles
    {
        private string m_sProfilesKey;

        internal AcadPreferencesProfiles(string pProfilesKey) { m_sProfilesKey = pProfilesKey; }

        public string ActiveProfile
        {
            get
            {
                RegistryKey oKey = Registry.CurrentUser.OpenSubKey(m_sProfilesKey);
                string sName = (oKey == null) ? null : (string)oKey.GetValue("");
                if (oKey != null) oKey.Close();
                return (sName == null) ? "<<Unnamed Profile>>" : sName;
            }
        }

        internal object Get(string pName, object pDefault)
        {
            RegistryKey oKey = Registry.CurrentUser.OpenSubKey(m_sProfilesKey + "\\" + ActiveProfile + "\\General");
            if (oKey == null)
                return pDefault;
            object oValue = oKey.GetValue(pName, pDefault);
            oKey.Close();
            return oValue;
        }

        internal void Set(string pName, object pValue)
        {
            RegistryKey oKey = Registry.CurrentUser.CreateSubKey(m_sProfilesKey + "\\" + ActiveProfile + "\\General");
            oKey.SetValue(pName, pValue);
            oKey.Close();
        }
    }

    public class AcadPreferencesFiles
    {
        private AcadPreferencesProfiles m_oProfile;

        internal AcadPreferencesFiles(AcadPreferencesProfiles pProfile) { m_oProfile = pProfile; }

        /// <summary>Folder searched for .pc3 plot device files; setting a folder that does not exist throws, as in AutoCAD.</summary>
        public string PrinterConfigPath
        {
            get { return (string)m_oProfile.Get("PrinterConfigDir", ""); }
            set
            {
                if (!Directory.Exists(value))
                    throw new ArgumentException("The folder does not exist: " + value);
                m_oProfile.Set("PrinterConfigDir", value);
            }
        }

        /// <summary>';'-separated folders holding the plot drivers (*.hdi).</summary>
        public string DriversPath
        {
            get { return (string)m_oProfile.Get("ACADDRV", ""); }
            set { m_oProfile.Set("ACADDRV", value); }
        }

        /// <summary>Folder of the .pmp plot model parameter files.</summary>
        public string PrinterDescPath
        {
            get { return (string)m_oProfile.Get("PrinterDescDir", ""); }
            set { m_oProfile.Set("PrinterDescDir", value); }
        }
    }

    public class AcadPreferencesSystem
    {
        private AcadPreferencesProfiles m_oProfile;

        internal AcadPreferencesSystem(AcadPreferencesProfiles pProfile) { m_oProfile = pProfile; }

        public bool SingleDocumentMode
        {
            get { return Convert.ToInt32(m_oProfile.Get("SDI", 0)) != 0; }
            set { m_oProfile.Set("SDI", value ? 1 : 0); }
        }
    }
}
