/*
 * COM-visible entry point for Pushbutton PDF's dialogs. The constructor loads the tab objects
 * once, and every ShowAllTabs or ShowSingleTab call shows those same instances in a new modal
 * TabinForm over the host window and returns its DialogResult as an int. The tabs stay subscribed
 * to the plug-in's PDF events for the life of this object. ShowLog, ShowHelp and ShowAbout go
 * straight to PushbuttonPub or a message box.
 */
namespace Mirilix.SDK
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// The dialogs of Pushbutton PDF: the settings tabs of the tab assembly, log, help and about.
    /// </summary>
    [Guid("E87BB606-A7AD-4a47-8CC5-6B139F6A20ED")]
    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public class GUITap : IGUITap
    {
        #region Private consts
        private const string CLASS_NAME     = "SDK.GUITap.";
        private const string TAB_ASSEMBLY   = "Mirilix.Tab.dll";
        #endregion

        #region Private Members
        private APlugin     m_oPlugin;
        /// <summary>
        /// Filled once by LoadTabs and reused by every dialog.
        /// </summary>
        private ArrayList   m_oTabs;
        #endregion

        public GUITap(APlugin pPlugin)
        {
            m_oPlugin   = pPlugin;
            m_oTabs     = new ArrayList();
            // Errors inside are logged, so construction succeeds even with no tabs.
            LoadTabs();
        }

        /// <summary>
        /// Creates every public concrete ATabin of the tab assembly beside the plug-in, or else
        /// beside the SDK, and hooks it to the plug-in's PDF events.
        /// </summary>
        private void LoadTabs()
        {
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "LoadTabs()");

                Assembly assembly = null;
                string[] folders = { Path.GetDirectoryName(new Uri(m_oPlugin.GetType().Assembly.CodeBase).LocalPath), Path.GetDirectoryName(new Uri(typeof(ATabin).Assembly.CodeBase).LocalPath) };
                foreach (string folder in folders)
                {
                    if (File.Exists(Path.Combine(folder, TAB_ASSEMBLY)))
                    {
                        assembly = Assembly.LoadFrom(Path.Combine(folder, TAB_ASSEMBLY));
                        // The first folder holding the tab assembly wins.
                        break;
                    }
                }

                if (assembly != null)
                {
                    // An exception here or in a constructor ends loading; tabs already added stay
                    // in the list.
                    foreach (Type type in assembly.GetTypes())
                    {
                        // IsSubclassOf excludes ATabin itself; each type must have a public
                        // parameterless constructor for CreateInstance.
                        if (type.IsPublic && !type.IsAbstract && type.IsSubclassOf(typeof(ATabin)))
                        {
                            ATabin tab = (ATabin)Activator.CreateInstance(type);
                            tab.Plugin = m_oPlugin;
                            // These subscriptions are never removed.
                            m_oPlugin.OnBeforeCreatePDF += new OnBeforeCreatePDFDelegate(tab.OnBeforeCreatePDF);
                            m_oPlugin.OnAfterCreatePDF += new OnAfterCreatePDFDelegate(tab.OnAfterCreatePDF);
                            m_oTabs.Add(tab);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "LoadTabs()", null, ex);
            }
            finally
            {
                // Logs the number of tabs loaded.
                PushbuttonPub.log.End(m_oTabs.Count.ToString());
            }
        }

        #region IGUITap implementation
        [DispId(1)]
        public int ShowAllTabs(int Hwnd, int pRegCode)
        {
            // Null selects every tab.
            return ShowTabs(Hwnd, null);
        }

        [DispId(2)]
        public int ShowSingleTab(int Hwnd, string pName, int pRegCode)
        {
            // The name is matched against Caption after LoadResourceStrings has run.
            return ShowTabs(Hwnd, pName);
        }

        [DispId(3)]
        public void ShowLog()
        {
            PushbuttonPub.log.Show("");
        }

        [DispId(4)]
        public void ShowHelp()
        {
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "ShowHelp()");

                // No owner window and topic 0.
                PushbuttonPub.ShowHelp(null, 0);
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "ShowHelp()", null, ex);
            }
            finally
            {
                PushbuttonPub.log.End(null);
            }
        }

        [DispId(5)]
        public void ShowAbout(int Hwnd)
        {
            string text = PushbuttonPub.APP_NAME + "\r\n\r\n"
                + "Version: " + PushbuttonPub.GetVersion() + "\r\n"
                + "Plug-in: " + m_oPlugin.Version() + "\r\n"
                + "Serial Number: " + PushbuttonPub.SerialNumber;

            // WinWrapper wraps the host handle so the box is owned by the host window.
            MessageBox.Show(new WinWrapper((IntPtr)Hwnd), text, PushbuttonPub.APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        #endregion

        /// <summary>
        /// Shows the tabs in one dialog, all of them when pName is null, else the one whose
        /// Caption is pName; Cancel when there is none.
        /// </summary>
        private int ShowTabs(int pHwnd, string pName)
        {
            // Stays Cancel when no tab matches or an exception is thrown.
            DialogResult result = DialogResult.Cancel;
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "ShowTabs()");

                ArrayList tabs = new ArrayList();
                foreach (ATabin tab in m_oTabs)
                {
                    // Every tab loads its strings before the caption test, so a caption set there
                    // can be matched; settings load only for chosen tabs.
                    tab.LoadResourceStrings();
                    // Several tabs with the same caption are all shown.
                    if (pName == null || tab.Caption == pName)
                    {
                        tab.LoadSettings();
                        tabs.Add(tab);
                    }
                }

                if (tabs.Count > 0)
                {
                    TabinForm form = new TabinForm(tabs);
                    // Modal; when it returns, TabinForm_Closed has already called OnOk or OnCancel
                    // and detached the tabs, so disposing the form leaves them usable.
                    result = form.ShowDialog(new WinWrapper((IntPtr)pHwnd));
                    form.Dispose();
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "ShowTabs()", pName, ex);
            }
            finally
            {
                PushbuttonPub.log.End(result.ToString());
            }
            // The enum's value is returned, e.g. 1 for OK and 2 for Cancel.
            return (int)result;
        }
    }
}
