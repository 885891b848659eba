/*
 * Turns off parallel test runs for the whole assembly and holds shared test infrastructure plus
 * unit tests of small SDK types. TestSetup runs the product setup once per test process into a
 * temp folder and hands its path to every test that reads Target. The Registry collection groups
 * classes that write the same registry keys. CoreTests covers value logic, while CoreRegistryTests
 * covers types that read and write the per-user and machine registry and puts back the values it
 * changed.
 */
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Mirilix.Tests
{
    using System;
    using System.Collections;
    using System.IO;
    using Microsoft.Win32;
    using Xunit;

    using Mirilix.SDK;
    using Mirilix.SDK.Batch;
    using Mirilix.ZenroRel;

    /// <summary>
    /// Classes tagged with the Registry collection share this definition and so run one after
    /// another.
    /// </summary>
    [CollectionDefinition("Registry", DisableParallelization = true)]
    public class RegistryCollection
    {
    }

    /// <summary>
    /// Runs the setup step once per test run into a temp folder.
    /// </summary>
    public static class TestSetup
    {
        /// <summary>
        /// Stays null until setup has succeeded.
        /// </summary>
        private static string s_sTarget;

        public static string Target
        {
            get
            {
                // The field is set only after Main returns 0, so a failed setup leaves it null and
                // the next read tries again in a new folder.
                if (s_sTarget == null)
                {
                    string sTarget = Path.Combine(Path.GetTempPath(), "pbpdf-test-" + Guid.NewGuid().ToString("N"));
                    Assert.Equal(0, Mirilix.Setup.Program.Main(new[] { sTarget }));
                    s_sTarget = sTarget;
                }
                return s_sTarget;
            }
        }
    }

    public class CoreTests
    {
        [Fact]
        public void DataHashTypedGettersCoerceStoredValues()
        {
            DataHash oHash = new DataHash();
            // Pins the coercion rules: the string "false" reads as true while "0" reads as false,
            // a missing key reads false, a stored bool true reads as 1 and "1", SetString of false
            // stores "0", and setting null keeps the earlier value.
            oHash.Set("s", "false");
            oHash.Set("zero", "0");
            oHash.Set("b", true);
            oHash.SetString("sb", false);
            oHash.Set("d", "2.5");
            Assert.True(oHash.GetBool("s"));
            Assert.False(oHash.GetBool("zero"));
            Assert.False(oHash.GetBool("missing"));
            Assert.Equal(1, oHash.GetInt("b"));
            Assert.Equal("1", oHash.GetString("b"));
            Assert.Equal("0", oHash.GetString("sb"));
            Assert.Equal(2.5, oHash.GetDouble("d"));
            oHash.Set("d", null);
            Assert.Equal("2.5", oHash.GetString("d"));
        }

        [Fact]
        public void UnitsConvertThroughInches()
        {
            Units oUnits = new Units(Units.BbUnits.Millimeters);
            // Pixels run at 72 per inch here: 50.8 mm is 50.8 / 25.4 = 2 inches, which is 2 * 72 =
            // 144 pixels.
            Assert.Equal(144.0, oUnits.Convert(50.8, Units.BbUnits.Millimeters, Units.BbUnits.Pixels), 6);
            Assert.Equal(2.0, oUnits.ConvertFromBaseUnit(50.8, Units.BbUnits.Inches), 6);
            // Text that is not a number converts to an empty string instead of throwing, while "1"
            // inch becomes 25.4 in this instance's millimetre base unit.
            Assert.Equal("", oUnits.ConvertToBaseUnit("abc", Units.BbUnits.Inches));
            Assert.Equal((25.4).ToString(), oUnits.ConvertToBaseUnit("1", Units.BbUnits.Inches));
        }

        [Fact]
        public void BatchCommandNamesCommandAndState()
        {
            BatchCommand oCmd = new BatchCommand();
            // A fresh command names itself "No command" with an empty state, and BATCH_PLOT_DOC
            // with CMD_FINISH reads "Convert" and "Done".
            Assert.Equal("No command", oCmd.ToString());
            Assert.Equal("", oCmd.StateString());
            oCmd.Command = BatchCommandEnum.BATCH_PLOT_DOC;
            oCmd.CommandState = BatchCommandState.CMD_FINISH;
            Assert.Equal("Convert", oCmd.ToString());
            Assert.Equal("Done", oCmd.StateString());
        }

        [Fact]
        public void StampTextReplacesPlaceholdersRepeatedly()
        {
            Mirilix.Tab.StampText.LoginName = "ann";
            // FileName itself holds a placeholder, so the result shows that replacing runs again
            // on inserted text: &[File] becomes "by &[User]", which then becomes "by " plus the
            // login name.
            Mirilix.Tab.StampText.FileName = "by &[User]";
            Mirilix.Tab.StampText.PathName = "/d";
            Mirilix.Tab.StampText oStamp = new Mirilix.Tab.StampText("&[File] in &[Path] &[yyyy]");
            // The year comes from the clock at format time, so the expected value is built the
            // same way.
            Assert.Equal("by ann in /d " + DateTime.Now.ToString("yyyy"), oStamp.Formatted);
        }
    }

    [Collection("Registry")]
    public class CoreRegistryTests
    {
        [Fact]
        public void MediaRoundTripsThroughTheRegistryAndSorts()
        {
            // Save writes the media under the per-user media key, and the name-only constructor
            // reads it back.
            new Media("TestLetter", "Letter (8.50 x 11.00 Inches)", 612, 792, false).Save();
            Media oLetter = new Media("TestLetter");
            Assert.Equal(612.0, oLetter.Width);
            Assert.False(oLetter.Display);
            // From "Letter (8.50 x 11.00 Inches)" the form name comes out with a trailing space,
            // the form type as LETTER and the units as inches, whereas the ISO A4 name below gives
            // ISO and millimetres.
            Assert.Equal("LETTER ", oLetter.FormName);
            Assert.Equal("LETTER", oLetter.FormType);
            Assert.Equal(MediaUnits.Inches, oLetter.Units);

            Media oA4 = new Media("TestA4", "ISO A4 (210.00 x 297.00 MM)", 595.3, 841.9, true);
            Assert.Equal("ISO", oA4.FormType);
            Assert.Equal(MediaUnits.Millimeters, oA4.Units);
            ArrayList oList = new ArrayList { oLetter, oA4, new Media("TestA3", "ISO A3 (297.00 x 420.00 MM)", 841.9, 1190.6, true) };
            // Sorting orders by media name: TestA3, TestA4, TestLetter.
            oList.Sort();
            Assert.Equal(new[] { "TestA3", "TestA4", "TestLetter" }, new[] { ((Media)oList[0]).MediaName, ((Media)oList[1]).MediaName, ((Media)oList[2]).MediaName });
            // Once the key is deleted, loading by name finds nothing and LocalName stays null.
            Registry.CurrentUser.DeleteSubKeyTree(Media.REG_KEY_MEDIA + "\\TestLetter");
            Assert.Null(new Media("TestLetter").LocalName);
        }

        [Fact]
        public void AcadConversionSettingsUpdateWritesAndRestoreReverts()
        {
            Assert.NotNull(TestSetup.Target);
            // Deleting the per-user value first makes the next read fall back to the default "0";
            // false means an absent value raises no error.
            Registry.CurrentUser.CreateSubKey(AcadPlugin.APP_REG_KEY).DeleteValue(AcadConversionSettings.WHAT_TO_PLOT, false);
            AcadConversionSettings oSettings = new AcadConversionSettings();
            Assert.Equal("0", oSettings.GetString(AcadConversionSettings.WHAT_TO_PLOT));
            Assert.Equal("Graphics [600 dpi]", oSettings.GetString(AcadConversionSettings.JOB_OPT_FILE));
            Assert.True(((ArrayList)oSettings.Get(AcadConversionSettings.JOB_OPT_FILE_LIST)).Contains("Standard"));

            oSettings.Set(AcadConversionSettings.WHAT_TO_PLOT, "2");
            // Update returns 0 and writes the value to the per-user key.
            Assert.Equal(0, oSettings.Update());
            using (RegistryKey oKey = Registry.CurrentUser.OpenSubKey(AcadPlugin.APP_REG_KEY))
                Assert.Equal("2", oKey.GetValue(AcadConversionSettings.WHAT_TO_PLOT));

            oSettings.Set(AcadConversionSettings.WHAT_TO_PLOT, "1");
            // Restore goes back to the last saved value "2", not the unsaved "1", and a new
            // instance also reads "2" from the registry.
            oSettings.Restore();
            Assert.Equal("2", oSettings.GetString(AcadConversionSettings.WHAT_TO_PLOT));
            Assert.Equal("2", new AcadConversionSettings().GetString(AcadConversionSettings.WHAT_TO_PLOT));

            // Without the machine-wide SettingsFolder the per-user values still load, with no presets.
            using (RegistryKey oKey = Registry.LocalMachine.OpenSubKey(AcadPlugin.APP_REG_KEY, true))
            {
                // The original value is kept and written back in finally, so later tests still
                // find the presets.
                object oFolder = oKey.GetValue("SettingsFolder");
                oKey.DeleteValue("SettingsFolder");
                try
                {
                    oSettings = new AcadConversionSettings();
                    Assert.Equal("2", oSettings.GetString(AcadConversionSettings.WHAT_TO_PLOT));
                    Assert.Empty((ArrayList)oSettings.Get(AcadConversionSettings.JOB_OPT_FILE_LIST));
                }
                finally { oKey.SetValue("SettingsFolder", oFolder); }
            }
            // Removes the value again so other tests see the default.
            Registry.CurrentUser.CreateSubKey(AcadPlugin.APP_REG_KEY).DeleteValue(AcadConversionSettings.WHAT_TO_PLOT, false);
        }

        [Fact]
        public void GetJobOptionsListsTheSettingsFolder()
        {
            Assert.NotNull(TestSetup.Target);
            // Both preset names must be found in the settings folder listing.
            ArrayList oList = AcadUtil.GetJobOptions();
            Assert.True(oList.Contains("Graphics [600 dpi]"));
            Assert.True(oList.Contains("Standard"));
        }

        [Fact]
        public void CreateNoAppFindsThePluginThroughTheRegistry()
        {
            Assert.NotNull(TestSetup.Target);
            PushbuttonPub oPub = new PushbuttonPub();
            Assert.Equal(pbResult.pbSuccess, oPub.CreateNoApp("AutoCAD16"));
            Assert.IsType<AcadPlugin>(oPub.Plugin);
            Assert.NotNull(oPub.GUI);

            // An unknown host name fails with pbCreateNativeAppPluginFailed.
            Assert.Equal(pbResult.pbCreateNativeAppPluginFailed, new PushbuttonPub().CreateNoApp("NoSuchHost"));

            // The plug-in's Initialize fails on a host object that is not AutoCAD.
            PushbuttonPub oNotAcad = new PushbuttonPub();
            // The same failure code is returned, and Plugin is left null.
            Assert.Equal(pbResult.pbCreateNativeAppPluginFailed, oNotAcad.SetNativeApp("AutoCAD16", new object()));
            Assert.Null(oNotAcad.Plugin);
        }
    }
}
