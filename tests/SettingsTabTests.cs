/*
 * These xunit tests drive the settings dialogs the way a user would. RunDialog starts a WinForms
 * timer before the modal show call, and each tick passes the topmost open form to the next
 * scripted step, so a test reads as a list of user actions that ends in a button click. After the
 * dialog returns, each test checks the dialog result, the plugin's global conversion settings and
 * the string values under the AutoCAD key in HKEY_CURRENT_USER.
 */
namespace Mirilix.Tests
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;
    using Microsoft.Win32;
    using Xunit;

    using Mirilix.SDK;
    using Mirilix.Tab;

    /// <summary>
    /// The settings dialog (GUITap + AutoCAD tab) driven like a user: a timer runs one step per
    /// tick on the topmost open form. Run under xvfb-run.
    /// </summary>
    [Collection("Registry")]
    public class SettingsTabTests
    {
        /// <summary>
        /// Registry path under HKEY_CURRENT_USER that RegValue reads and that the first test seeds
        /// with BlockAttribRemindAgain.
        /// </summary>
        private const string ACAD_KEY = @"Software\Mirilix Software\Pushbutton PDF\AutoCAD";

        private static PushbuttonPub NewPub()
        {
            string sTarget = TestSetup.Target;
            PushbuttonPub oPub = new PushbuttonPub();
            // Each test gets a fresh publisher created without a host application, and a
            // non-success result fails the test here rather than later inside a dialog.
            Assert.Equal(pbResult.pbSuccess, oPub.CreateNoApp("AutoCAD16"));
            return oPub;
        }

        /// <summary>
        /// Runs the steps in order, one per 150 ms tick, and returns pShow's result. If a step
        /// throws, or a form is still open after every step has run, the first exception is kept
        /// and the top form is closed with Abort. Once pShow returns, that exception is rethrown
        /// with the step count. For example, if the second of three steps throws, iStep is already
        /// 2, so the message is "step 2 failed".
        /// </summary>
        private static int RunDialog(Func<int> pShow, params Action<Form>[] pSteps)
        {
            int iStep = 0;
            Exception oFailure = null;
            System.Windows.Forms.Timer oTimer = new System.Windows.Forms.Timer();
            oTimer.Interval = 150;
            oTimer.Tick += delegate
            {
                // Ticks that arrive before the modal form appears, or between nested dialogs, do
                // nothing and use up no step.
                if (Application.OpenForms.Count == 0)
                    return;
                // The most recently opened form is taken as the active one, so steps can reach a
                // nested dialog or message box shown over the main form.
                Form oTop = Application.OpenForms[Application.OpenForms.Count - 1];
                try
                {
                    if (oFailure != null || iStep >= pSteps.Length)
                        throw new InvalidOperationException("dialog left open");
                    pSteps[iStep++](oTop);
                }
                catch (Exception ex)
                {
                    if (oFailure == null)
                        oFailure = ex;
                    // Setting DialogResult on a modal form closes it, which lets pShow return so
                    // the failure is reported instead of the test hanging.
                    oTop.DialogResult = DialogResult.Abort;
                }
            };
            oTimer.Start();
            try
            {
                // A modal show runs a nested message loop, so the timer ticks fire on this thread
                // while pShow is blocked.
                int iResult = pShow();
                if (oFailure != null)
                    throw new Exception("step " + iStep + " failed", oFailure);
                return iResult;
            }
            finally { oTimer.Stop(); oTimer.Dispose(); }
        }

        private static T Ctl<T>(Form pForm, string pName) where T : Control
        {
            // Searches child controls recursively and takes the first match. A missing name
            // throws, and RunDialog records that as a step failure.
            return (T)pForm.Controls.Find(pName, true)[0];
        }

        private static Action<Form> Click(string pName)
        {
            // The click is posted with BeginInvoke so that a button which opens another modal
            // dialog does not block the current tick; later ticks then act on the new form.
            return f => f.BeginInvoke(new MethodInvoker(Ctl<Button>(f, pName).PerformClick));
        }

        private static string RegValue(string pName)
        {
            // The cast requires each value to be stored as a string, such as "1" or "0".
            using (RegistryKey oKey = Registry.CurrentUser.OpenSubKey(ACAD_KEY))
                return (string)oKey.GetValue(pName);
        }

        [Fact]
        public void SettingsDialogOkSavesToRegistryAndCancelRestores()
        {
            PushbuttonPub oPub = NewPub();
            AConversionSettings oSet = oPub.Plugin.GlobalConversionSettings;
            // Start from known values: current tab only, with model, line merge and attribute
            // transfer all off.
            oSet.SetString("WhatToPlot", 0);
            oSet.SetString("IncludeModel", false);
            oSet.SetString("LineMergeOn", false);
            oSet.SetString("TransferAttributes", false);
            oSet.Update();
            // Re-enables the reminder so that ticking attribute transfer shows the warning box,
            // which the fifth step answers with No.
            using (RegistryKey oKey = Registry.CurrentUser.CreateSubKey(ACAD_KEY))
                oKey.SetValue("BlockAttribRemindAgain", "1");

            // Ticking Transfer Block Attribute Data warns; No there stops the reminder.
            int iResult = RunDialog(() => oPub.GUI.ShowAllTabs(0, 0),
                f => Assert.True(Ctl<RadioButton>(f, "radioButtonCurrentTab").Checked),
                f => Ctl<RadioButton>(f, "radioButtonAllLayoutTabs").Checked = true,
                f => Ctl<CheckBox>(f, "checkBoxIncludeModel").Checked = true,
                f => f.BeginInvoke(new MethodInvoker(() => Ctl<CheckBox>(f, "checkBoxTransferBlockAttributeData").Checked = true)),
                f => f.BeginInvoke(new MethodInvoker(f.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == "No").PerformClick)),
                Click("buttonOK"));
            // WhatToPlot 1 corresponds to the All Layout Tabs radio, and the No answer is saved as
            // BlockAttribRemindAgain "0".
            Assert.Equal((int)DialogResult.OK, iResult);
            Assert.Equal("1", RegValue("WhatToPlot"));
            Assert.Equal("1", RegValue("IncludeModel"));
            Assert.Equal("1", RegValue("TransferAttributes"));
            Assert.Equal("0", RegValue("BlockAttribRemindAgain"));

            // The Advanced dialog writes into the shared settings; Cancel of the main dialog undoes it.
            iResult = RunDialog(() => oPub.GUI.ShowAllTabs(0, 0),
                f => Ctl<RadioButton>(f, "radioButtonAllModelViews").Checked = true,
                Click("buttonLineMergeAdvanced"),
                f => Ctl<CheckBox>(f, "checkBoxLineMerge").Checked = true,
                Click("buttonOK"),
                f => Assert.True(Ctl<CheckBox>(f, "checkBoxLineMerge").Checked),
                Click("buttonCancel"));
            // The Advanced form's OK turned line merge on in the shared settings, as the fifth
            // step checks, yet after Cancel both the object and the registry still hold the values
            // saved by the first dialog.
            Assert.Equal((int)DialogResult.Cancel, iResult);
            Assert.Equal(1, oSet.GetInt("WhatToPlot"));
            Assert.False(oSet.GetBool("LineMergeOn"));
            Assert.Equal("1", RegValue("WhatToPlot"));
            Assert.Equal("0", RegValue("LineMergeOn"));
        }

        [Fact]
        public void TabMapsWhatToPlotAndLineQualityBothWays()
        {
            PushbuttonPub oPub = NewPub();
            AConversionSettings oSet = oPub.Plugin.GlobalConversionSettings;
            string[] radios = { "radioButtonCurrentTab", "radioButtonAllLayoutTabs", "radioButtonAllModelViews" };
            for (int i = 0; i < 3; i++)
            {
                // iNext wraps 2 back to 0, so each radio is both loaded and chosen once; for
                // example, i=2 starts on All Model Views and picks Current Tab.
                int iNext = (i + 1) % 3;
                oSet.SetString("WhatToPlot", i);
                // A true LineQuality shows as Draft checked and a false one as Print checked.
                oSet.SetString("LineQuality", i == 0);
                RunDialog(() => oPub.GUI.ShowAllTabs(0, 0),
                    f => Assert.True(Ctl<RadioButton>(f, radios[i]).Checked),
                    f => Assert.Equal(i == 0, Ctl<RadioButton>(f, "radioButtonDraft").Checked),
                    f => Assert.Equal(i != 0, Ctl<RadioButton>(f, "radioButtonPrint").Checked),
                    f => Ctl<RadioButton>(f, radios[iNext]).Checked = true,
                    f => Ctl<RadioButton>(f, i == 0 ? "radioButtonPrint" : "radioButtonDraft").Checked = true,
                    Click("buttonOK"));
                Assert.Equal(iNext, oSet.GetInt("WhatToPlot"));
                // Choosing Print saves "0" and choosing Draft saves "1", the opposite of what each
                // round loaded.
                Assert.Equal(i == 0 ? "0" : "1", oSet.GetString("LineQuality"));
            }
        }

        [Fact]
        public void AdvancedFormWritesAlphaInEnUsFormOnOkOnly()
        {
            PushbuttonPub oPub = NewPub();
            AConversionSettings oSet = oPub.Plugin.GlobalConversionSettings;
            oSet.SetString("LineMergeOn", false);
            oSet.SetString("LineMergeBlendMode", "Normal");
            oSet.SetString("LineMergeAlpha", "1.0");
            CultureInfo oOld = Thread.CurrentThread.CurrentCulture;
            // German culture uses a comma as the decimal separator, so the expected "0.5" shows
            // that the form writes alpha with a period regardless of the thread culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // Both dialogs get the same edits, so only the closing button differs between
                // them.
                Action<Form>[] edit = {
                    f => Ctl<CheckBox>(f, "checkBoxLineMerge").Checked = true,
                    f => Ctl<ComboBox>(f, "comboBoxBlendMode").Text = "Darken",
                    f => Ctl<NumericUpDown>(f, "numericUpDownAlpha").Value = 0.5m };

                RunDialog(() => (int)new AcadAdvancedSettingsForm(oSet).ShowDialog(),
                    edit[0], edit[1], edit[2], Click("buttonCancel"));
                // After Cancel, the values set at the top of the test are unchanged.
                Assert.Equal("0", oSet.GetString("LineMergeOn"));
                Assert.Equal("1.0", oSet.GetString("LineMergeAlpha"));

                RunDialog(() => (int)new AcadAdvancedSettingsForm(oSet).ShowDialog(),
                    edit[0], edit[1], edit[2], Click("buttonOK"));
                Assert.Equal("1", oSet.GetString("LineMergeOn"));
                Assert.Equal("Darken", oSet.GetString("LineMergeBlendMode"));
                Assert.Equal("0.5", oSet.GetString("LineMergeAlpha"));
            }
            finally
            {
                // Restores the thread culture so later tests on this thread are unaffected.
                Thread.CurrentThread.CurrentCulture = oOld;
            }
        }

        [Fact]
        public void ShowSingleTabWithUnknownNameIsCancel()
        {
            PushbuttonPub oPub = NewPub();
            // This call runs without RunDialog because an unknown tab name returns Cancel without
            // showing a dialog that would need steps to close it.
            Assert.Equal((int)DialogResult.Cancel, oPub.GUI.ShowSingleTab(0, "No Such Tab", 0));
            Assert.Equal((int)DialogResult.OK, RunDialog(() => oPub.GUI.ShowSingleTab(0, "AutoCAD", 0), Click("buttonOK")));
        }
    }
}
