// What the AutoCAD 2004 installer would write for the AutoCAD stand-in (stubs/AutoCAD): its release and product
// keys (CurVer chain in HKLM and HKCU), AcadLocation with the Drv folder holding the PostScript driver, the
// roaming user folder, and the options of its profile (plotter, driver and PMP folders, multiple document mode).
namespace Mirilix.Setup
{
    using System.IO;

    partial class Program
    {
        #region AutoCAD
        private const string REG_KEY_AUTOCAD        = @"Software\Autodesk\AutoCAD";
        private const string ACAD_RELEASE           = "R16.0";
        private const string ACAD_PRODUCT           = "ACAD-201:409";
        private const string ACAD_PROFILE           = "<<Unnamed Profile>>";

        static partial void WriteAutoCAD(string pTarget)
        {
            CopyPayload("AutoCAD 2004", pTarget);
            CopyPayload("PC3", Path.Combine(pTarget, "Pushbutton PDF"));
            string sLocation = Path.Combine(pTarget, "AutoCAD 2004");
            string sRoamable = Path.Combine(sLocation, "UserData") + Path.DirectorySeparatorChar;
            string sPlotters = Path.Combine(sRoamable, "Plotters");
            string sPmp = Path.Combine(sPlotters, "PMP Files");
            Directory.CreateDirectory(Path.Combine(sLocation, "Support"));
            Directory.CreateDirectory(Path.Combine(sRoamable, "Support"));
            Directory.CreateDirectory(sPmp);

            string sRelease = REG_KEY_AUTOCAD + "\\" + ACAD_RELEASE;
            string sProduct = sRelease + "\\" + ACAD_PRODUCT;
            SetHKLM(REG_KEY_AUTOCAD, "CurVer", ACAD_RELEASE);
            SetHKLM(sRelease, "CurVer", ACAD_PRODUCT);
            SetHKLM(sProduct, "AcadLocation", sLocation);
            SetHKLM(sProduct, "ProductName", "AutoCAD 2004");
            SetHKCU(REG_KEY_AUTOCAD, "CurVer", ACAD_RELEASE);
            SetHKCU(sRelease, "CurVer", ACAD_PRODUCT);
            SetHKCU(sProduct, "RoamableRootFolder", sRoamable);

            string sProfiles = sProduct + @"\Profiles";
            SetHKCU(sProfiles, "", ACAD_PROFILE);
            SetHKCU(sProfiles + "\\" + ACAD_PROFILE + @"\General", "PrinterConfigDir", sPlotters);
            SetHKCU(sProfiles + "\\" + ACAD_PROFILE + @"\General", "ACADDRV", Path.Combine(sLocation, "Drv"));
            SetHKCU(sProfiles + "\\" + ACAD_PROFILE + @"\General", "PrinterDescDir", sPmp);
            SetHKCU(sProfiles + "\\" + ACAD_PROFILE + @"\General", "SDI", 0);
        }
        #endregion
    }
}
