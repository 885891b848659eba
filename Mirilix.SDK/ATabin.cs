/*
 * Abstract base of the settings pages: GUITap creates each concrete subclass, sets Plugin and
 * subscribes OnBeforeCreatePDF and OnAfterCreatePDF to the plug-in's events. Before each dialog it
 * calls LoadResourceStrings and then LoadSettings. TabinForm shows the tab on a page, runs OnHelp
 * when Help is pressed, and on closing calls OnOk or OnCancel.
 */
namespace Mirilix.SDK
{
    using System;
    using System.Resources;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// Base of a settings tab shown by GUITap. m_ResourceManager reads the resources named like
    /// the tab class in the tab's assembly.
    /// </summary>
    [ComVisible(false)]
    abstract public class ATabin : UserControl
    {
        /// <summary>
        /// Null until GUITap sets Plugin after construction, so subclass constructors cannot use
        /// it.
        /// </summary>
        protected APlugin           m_oPlugin;
        protected ResourceManager   m_ResourceManager;

        private int                 m_iHelpContextID;
        private string              m_sCaption;

        public ATabin()
        {
            m_oPlugin           = null;
            m_ResourceManager   = new ResourceManager(GetType());
            m_iHelpContextID    = 0;
            m_sCaption          = "";
        }

        #region Properties
        /// <summary>
        /// Write-only and internal: only SDK code assigns the plug-in.
        /// </summary>
        internal APlugin Plugin
        {
            set { m_oPlugin = value; }
        }

        /// <summary>
        /// Passed to PushbuttonPub.ShowHelp by TabinForm's Help button; 0 until a subclass sets it.
        /// </summary>
        public int HelpContextID
        {
            get { return m_iHelpContextID; }
            set { m_iHelpContextID = value; }
        }

        /// <summary>
        /// Used as the page title and, by exact comparison, as the name ShowSingleTab looks for.
        /// </summary>
        public string Caption
        {
            get { return m_sCaption; }
            set { m_sCaption = value; }
        }
        #endregion

        #region Abstract Methods
        public abstract void OnOk(Object sender, EventArgs e);

        public abstract void OnCancel(Object sender, EventArgs e);

        public abstract void OnHelp(Object sender, EventArgs e);

        /// <summary>
        /// Subscribed to the plug-in's event, so it runs on every PDF creation, not only while the
        /// dialog is open.
        /// </summary>
        public abstract void OnBeforeCreatePDF(PubDoc pPubDoc, string pSheetName);

        public abstract void OnAfterCreatePDF(string pPdfFileName);

        public abstract void LoadSettings();

        /// <summary>
        /// Called for every loaded tab on every dialog request, before LoadSettings and before the
        /// caption is matched.
        /// </summary>
        public abstract void LoadResourceStrings();
        #endregion
    }
}
