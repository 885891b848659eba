/*
 * Tests the Administrator form FormPbMngr and its program's Main over the host folders under
 * TestSetup.Target and the registry, without a message loop. Get and Call use reflection to reach
 * private fields and methods. Tests change controls, commit them through SaveAndExit, then check
 * files in host folders and registry values; a second form shows what a save left behind. RunMain
 * passes switches to Main and returns only the log text that run appended. Several tests put back
 * or delete the registry entries they create in a finally block.
 */
namespace Mirilix.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using Microsoft.Win32;
    using Xunit;

    using Mirilix.PbMngr5;
    using Mirilix.Utilities;

    /// <summary>
    /// The Administrator (FormPbMngr) after setup, without its message loop. Run under xvfb-run.
    /// </summary>
    [Collection("Registry")]
    public class AdministratorTests
    {
        /// <summary>
        /// Keys the asserts read: printer options under the current user, the office add-in's
        /// install flag under the local machine, and a host's startup entry whose default value
        /// names the add-in.
        /// </summary>
        private const string PRINTER_KEY = @"Software\Mirilix Software\Brewery\V45\Printer Driver";
        private const string OFFICE_KEY = @"Software\Mirilix Software\Pushbutton PDF\Office";
        private const string SW_STARTUP_KEY = @"SOFTWARE\Solidworks\Startup\Applications\Mirilix Pushbutton PDF";

        /// <summary>
        /// Reads a private instance field by name. A misspelt name gives a null FieldInfo and so a
        /// NullReferenceException, and a field of another type gives an InvalidCastException.
        /// </summary>
        private static T Get<T>(object pObject, string pField)
        {
            return (T)pObject.GetType().GetField(pField, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pObject);
        }

        /// <summary>
        /// A Type argument means a static call with no target, and any other object is the target
        /// of an instance call. Only non-public methods are found with these binding flags.
        /// </summary>
        private static object Call(object pObject, string pMethod, params object[] pArgs)
        {
            Type oType = pObject as Type ?? pObject.GetType();
            return oType.GetMethod(pMethod, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance)
                .Invoke(pObject is Type ? null : pObject, pArgs);
        }

        private static FormPbMngr NewForm()
        {
            // Fails here, before any form is built, when the host root is not set.
            Assert.NotNull(TestSetup.Target);
            return new FormPbMngr();
        }

        /// <summary>Runs PbMngr5.exe's Main with the switches and returns what it wrote to its log.</summary>
        private static string RunMain(params string[] pArgs)
        {
            string sLog = Path.Combine(Lager.LogFolder, "PbMngr5.log");
            // The character count before the run, or 0 when there is no log yet; the text after it
            // is this run's output. Both reads use ReadAllText, so the offset and the substring
            // count the same characters.
            int iStart = File.Exists(sLog) ? File.ReadAllText(sLog).Length : 0;
            // The switches are wrapped in an object[] so that Main gets the string[] as its one
            // argument. Passed bare, the string[] would itself serve as the argument list, and
            // each switch would become a separate argument.
            Call(typeof(FormPbMngr), "Main", new object[] { pArgs });
            return File.ReadAllText(sLog).Substring(iStart);
        }

        /// <summary>
        /// Joins the parts under TestSetup.Target: for example ("A", "Support", "x.mnu") gives
        /// Target/A/Support/x.mnu with the platform's separator.
        /// </summary>
        private static string HostPath(params string[] pParts)
        {
            string sPath = TestSetup.Target;
            foreach (string sPart in pParts)
                sPath = Path.Combine(sPath, sPart);
            return sPath;
        }

        /// <summary>
        /// Unlike the other hosts, this support folder lies under the user's application data
        /// folder rather than under TestSetup.Target.
        /// </summary>
        private static string Lt9Support()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                Path.Combine("Autodesk", Path.Combine("AutoCAD LT 2004", Path.Combine("R9", Path.Combine("enu", "Support")))));
        }

        /// <summary>
        /// Returns null when either the key or the value is missing; otherwise returns the value as
        /// stored, so a string "0" and an int 3 must be compared with their own types.
        /// </summary>
        private static object ReadKey(RegistryKey pRoot, string pKey, string pName)
        {
            using (RegistryKey oKey = pRoot.OpenSubKey(pKey))
                return oKey == null ? null : oKey.GetValue(pName);
        }

        [Fact]
        public void PluginsTabListsTheRegisteredHostsAndDescribesTheSelectedOne()
        {
            using (FormPbMngr oForm = NewForm())
            {
                CheckedListBox oList = Get<CheckedListBox>(oForm, "checkedListBox");
                foreach (string sHost in new[] { "AutoCAD 2002", "AutoCAD 2004", "AutoCAD 2005", "AutoCAD LT 2002", "AutoCAD LT 2004", "SolidWorks", "Microsoft Office" })
                    Assert.Contains(sHost, oList.Items.Cast<object>());
                Assert.Equal("AutoCAD16", Get<string>(oForm, "m_sAcadPlugin"));

                // Selecting an entry must fill the description box with that entry's text.
                oList.SelectedIndex = oList.Items.IndexOf("Microsoft Office");
                Assert.Contains("Microsoft Office 2000", Get<TextBox>(oForm, "textBoxDescription").Text);
            }
        }

        [Fact]
        public void SaveAndExitWritesPrinterOptionsAndAddsOrDeletesTheMenusOfChangedPlugins()
        {
            // The current OpenInViewer is kept so that the finally block can restore it; when it
            // was absent, "1" is written instead.
            object oViewer = ReadKey(Registry.CurrentUser, PRINTER_KEY, "OpenInViewer");
            string sSupport = HostPath("AutoCAD 2005", "UserData", "Support", "PbPDF.mnu");
            try
            {
                using (FormPbMngr oForm = NewForm())
                {
                    CheckedListBox oList = Get<CheckedListBox>(oForm, "checkedListBox");
                    Get<CheckBox>(oForm, "checkBoxOpenInViewer").Checked = false;
                    oList.SetItemChecked(oList.Items.IndexOf("AutoCAD 2005"), true);
                    oList.SetItemChecked(oList.Items.IndexOf("Microsoft Office"), true);
                    // The first save must write the unticked viewer option as "0", copy the menu
                    // and plotter files into the 2005 host's folders, and turn on the office
                    // add-in (INSTALL "1", LoadBehavior 3).
                    oForm.SaveAndExit();

                    Assert.Equal("0", ReadKey(Registry.CurrentUser, PRINTER_KEY, "OpenInViewer"));
                    Assert.True(File.Exists(sSupport));
                    Assert.True(File.Exists(HostPath("AutoCAD 2005", "UserData", "Plotters", "PMP Files", "Mirilix.pmp")));
                    Assert.Equal("1", ReadKey(Registry.LocalMachine, OFFICE_KEY, "INSTALL"));
                    Assert.Equal(3, ReadKey(Registry.LocalMachine, @"Software\Microsoft\Office\Word\Addins\MirilixOfficeAddIn.Connect", "LoadBehavior"));
                }
                // A new form reads the state the first save left, so the 2005 entry shows ticked.
                // Unticking both entries and saving again must remove the menu file and set
                // INSTALL to "0".
                using (FormPbMngr oForm = NewForm())
                {
                    CheckedListBox oList = Get<CheckedListBox>(oForm, "checkedListBox");
                    Assert.True(oList.GetItemChecked(oList.Items.IndexOf("AutoCAD 2005")));
                    oList.SetItemChecked(oList.Items.IndexOf("AutoCAD 2005"), false);
                    oList.SetItemChecked(oList.Items.IndexOf("Microsoft Office"), false);
                    oForm.SaveAndExit();
                }
                Assert.False(File.Exists(sSupport));
                Assert.Equal("0", ReadKey(Registry.LocalMachine, OFFICE_KEY, "INSTALL"));
            }
            finally
            {
                Registry.CurrentUser.CreateSubKey(PRINTER_KEY).SetValue("OpenInViewer", oViewer ?? "1");
            }
        }

        [Fact]
        public void PageSizeFilterUnchecksOnlyTheSizesOfItsFormType()
        {
            // One ISO and one ANSI page size, both shown, are saved before the form loads so that
            // it lists both.
            new Mirilix.SDK.Media("AdmTestA4", "ISO A4 (210.00 x 297.00 MM)", 595.3, 841.9, true).Save();
            new Mirilix.SDK.Media("AdmTestAnsiA", "ANSI A (8.50 x 11.00 Inches)", 612, 792, true).Save();
            try
            {
                using (FormPbMngr oForm = NewForm())
                {
                    CheckedListBox oSizes = Get<CheckedListBox>(oForm, "checkedListBoxPageSizes");
                    CheckBox oIso = Get<CheckBox>(oForm, "checkBoxISOPageSizes");
                    // Ticking and then unticking the ISO filter must untick only the ISO sizes:
                    // the assert expects ISO entries unticked and all others ticked. The save must
                    // then store Display false for A4 and true for ANSI A.
                    oIso.Checked = true;
                    oIso.Checked = false;
                    foreach (Mirilix.SDK.Media oMedia in oSizes.Items)
                    {
                        if (oMedia.MediaName.StartsWith("AdmTest"))
                            Assert.Equal(oMedia.FormType != "ISO", oSizes.GetItemChecked(oSizes.Items.IndexOf(oMedia)));
                    }
                    oForm.SaveAndExit();
                }
                Assert.False(new Mirilix.SDK.Media("AdmTestA4").Display);
                Assert.True(new Mirilix.SDK.Media("AdmTestAnsiA").Display);
            }
            finally
            {
                // Deleting only these test keys leaves the other saved page sizes as they were.
                Registry.CurrentUser.DeleteSubKeyTree(Mirilix.SDK.Media.REG_KEY_MEDIA + @"\AdmTestA4", false);
                Registry.CurrentUser.DeleteSubKeyTree(Mirilix.SDK.Media.REG_KEY_MEDIA + @"\AdmTestAnsiA", false);
            }
        }

        [Fact]
        public void SaveKeepsThePageSizesTickedAndUntickedOneByOne()
        {
            // A3 starts shown and ANSI B hidden. The loop ticks each test entry to the opposite of
            // its stored Display, and the save must keep each change.
            new Mirilix.SDK.Media("AdmTestA3", "ISO A3 (297.00 x 420.00 MM)", 841.9, 1190.6, true).Save();
            new Mirilix.SDK.Media("AdmTestAnsiB", "ANSI B (11.00 x 17.00 Inches)", 792, 1224, false).Save();
            // An entry that fails to load (no Width) is listed too and does not stop the sort.
            using (RegistryKey oKey = Registry.CurrentUser.CreateSubKey(Mirilix.SDK.Media.REG_KEY_MEDIA + @"\AdmTestBroken"))
                oKey.SetValue("LocalName", "Broken");
            try
            {
                using (FormPbMngr oForm = NewForm())
                {
                    CheckedListBox oSizes = Get<CheckedListBox>(oForm, "checkedListBoxPageSizes");
                    foreach (Mirilix.SDK.Media oMedia in oSizes.Items.Cast<Mirilix.SDK.Media>().ToArray())
                    {
                        // The null check skips entries without a MediaName, and the prefix is
                        // matched ignoring case.
                        if (oMedia.MediaName != null && oMedia.MediaName.StartsWith("AdmTest", StringComparison.OrdinalIgnoreCase))
                            oSizes.SetItemChecked(oSizes.Items.IndexOf(oMedia), !oMedia.Display);
                    }
                    oForm.SaveAndExit();
                }
                Assert.False(new Mirilix.SDK.Media("AdmTestA3").Display);
                Assert.True(new Mirilix.SDK.Media("AdmTestAnsiB").Display);
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(Mirilix.SDK.Media.REG_KEY_MEDIA + @"\AdmTestA3", false);
                Registry.CurrentUser.DeleteSubKeyTree(Mirilix.SDK.Media.REG_KEY_MEDIA + @"\AdmTestAnsiB", false);
                Registry.CurrentUser.DeleteSubKeyTree(Mirilix.SDK.Media.REG_KEY_MEDIA + @"\AdmTestBroken", false);
            }
        }

        [Fact]
        public void MediaSortsEntriesThatFailedToLoad()
        {
            // Two names with no saved entry and one with an empty name and zero size sit beside a
            // valid letter entry. Sort must not throw on them and must place the valid entry last,
            // at index 3.
            System.Collections.ArrayList oList = new System.Collections.ArrayList {
                new Media("AdmTestLetter", "Letter (8.50 x 11.00 Inches)", 612, 792, true),
                new Media("AdmTestNoSuchEntry"), new Media("AdmTestNoSuchEntry2"), new Media("AdmTestEmpty", "", 0, 0, true) };
            oList.Sort();
            Assert.Equal("AdmTestLetter", ((Media)oList[3]).MediaName);
        }

        [Fact]
        public void InstallAndUninstallSwitchesAddAndRemoveTheMenusOfEveryPlugin()
        {
            string sLt8 = HostPath("AutoCAD LT 2002", "Support");
            // /install must put the menu, plotter and bitmap files into each host folder, add
            // BB_aclt.mnu and a PBPDF entry to the existing aclt.mnu, set the startup entry and
            // set the office INSTALL flag. /uninstall must undo each of these, leaving aclt.mnu
            // without PBPDF.
            RunMain("/install");
            Assert.True(File.Exists(HostPath("AutoCAD 2002", "Support", "PbPDF.mnu")));
            Assert.True(File.Exists(HostPath("AutoCAD 2002", "Drv", "Mirilix.pmp")));
            Assert.True(File.Exists(HostPath("AutoCAD 2004", "UserData", "Support", "BbPdfSm.bmp")));
            Assert.True(File.Exists(Path.Combine(sLt8, "BB_aclt.mnu")));
            Assert.Contains("PBPDF", File.ReadAllText(Path.Combine(sLt8, "aclt.mnu")));
            Assert.True(File.Exists(Path.Combine(Lt9Support(), "BB_aclt.mnu")));
            // An empty value name makes GetValue read the key's default value.
            Assert.Equal("{6C2E5F7A-3B1D-4E8A-9C47-2D8F1A0B5E31}", ReadKey(Registry.CurrentUser, SW_STARTUP_KEY, ""));
            Assert.Equal("1", ReadKey(Registry.LocalMachine, OFFICE_KEY, "INSTALL"));

            RunMain("/uninstall");
            Assert.False(File.Exists(HostPath("AutoCAD 2002", "Support", "PbPDF.mnu")));
            Assert.False(File.Exists(HostPath("AutoCAD 2002", "Drv", "Mirilix.pmp")));
            Assert.False(File.Exists(HostPath("AutoCAD 2004", "UserData", "Support", "BbPdfSm.bmp")));
            Assert.False(File.Exists(Path.Combine(sLt8, "BB_aclt.mnu")));
            Assert.False(File.Exists(Path.Combine(sLt8, "PbPDF.mnu")));
            Assert.DoesNotContain("PBPDF", File.ReadAllText(Path.Combine(sLt8, "aclt.mnu")));
            Assert.False(File.Exists(Path.Combine(Lt9Support(), "BB_aclt.mnu")));
            Assert.Null(ReadKey(Registry.CurrentUser, SW_STARTUP_KEY, ""));
            Assert.Equal("0", ReadKey(Registry.LocalMachine, OFFICE_KEY, "INSTALL"));
        }

        [Fact]
        public void AutoCAD16PluginTakesItsReleaseFromTheKeyPath()
        {
            // The release is taken from the key path. R16.1 is kept as it stands, but the R15.0
            // path must yield R16.0, so the path's release is not always copied unchanged.
            Assert.Equal("R16.1", Get<string>(new AutoCAD16Plugin(@"SOFTWARE\Autodesk\AutoCAD\R16.1\ACAD-301:409"), "m_sRegVersion"));
            Assert.Equal("R16.0", Get<string>(new AutoCAD16Plugin(@"SOFTWARE\Autodesk\AutoCAD\R15.0\ACAD-1:409"), "m_sRegVersion"));
        }

        [Fact]
        public void LoadPluginsWithAMissingKeyAddsNothing()
        {
            using (FormPbMngr oForm = NewForm())
            {
                int iCount = Get<CheckedListBox>(oForm, "checkedListBox").Items.Count;
                // A key that does not exist must make LoadPlugins return false and leave the list
                // length unchanged.
                Assert.False(oForm.LoadPlugins(@"SOFTWARE\Autodesk\No Such Host", typeof(AutoCADPlugin), false));
                Assert.Equal(iCount, Get<CheckedListBox>(oForm, "checkedListBox").Items.Count);
            }
        }

        [Fact]
        public void RegisterSwitchNeedsSerialAndKeyAndTheProductStaysUnregistered()
        {
            // Both switches are needed before registering is logged; the serial alone logs nothing
            // of it. The case of each switch and the ':' or '=' after it differ here, and both
            // forms must be accepted.
            Assert.Contains("Registering Software.", RunMain("/register", "/SN:ab-12", "/pk=xy-9"));
            Assert.DoesNotContain("Registering Software.", RunMain("/register", "/sn:ab-12"));
            // The licence class CoMirilixRegistration2Class returns 0 from IsRegistered, so after
            // the switch runs the form still offers Register and not Unregister.
            using (FormPbMngr oForm = NewForm())
            {
                Assert.True(Get<MenuItem>(oForm, "menuItemRegisterPbPDF").Enabled);
                Assert.False(Get<MenuItem>(oForm, "menuItemUnregisterPbPDF").Enabled);
            }
        }

        [Fact]
        public void UninstallKeepsTheLicenceOnceWhenUpgradeFlagIsOne()
        {
            Assert.NotNull(TestSetup.Target);
            // With Upgrade_Flag "1", the first /uninstall must skip unregistering and remove the
            // flag. The second run, with no flag left, must unregister.
            Registry.LocalMachine.CreateSubKey(@"Software\Mirilix Software\Pushbutton PDF").SetValue("Upgrade_Flag", "1");
            Assert.DoesNotContain("Unregistering Software.", RunMain("/uninstall"));
            Assert.Null(ReadKey(Registry.LocalMachine, @"Software\Mirilix Software\Pushbutton PDF", "Upgrade_Flag"));
            Assert.Contains("Unregistering Software.", RunMain("/uninstall"));
        }
    }
}
