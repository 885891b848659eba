namespace Mirilix.Utilities.GUI
{
    using System;
    using System.Diagnostics;
    using System.Reflection;
    using System.Resources;
    using System.Windows.Forms;

    /// <summary>
    /// Message boxes whose text, buttons and icon come from a resource entry: the entry named by the
    /// message id holds the text ("%1" is replaced by the parameter), the optional entries
    /// "&lt;id&gt;.Buttons" and "&lt;id&gt;.Icon" name a MessageBoxButtons and a MessageBoxIcon value.
    /// </summary>
    public class BBMsgBox
    {
        private const string HELP_VIEWER = "xdg-open";

        #region Private Members
        private ResourceManager m_oResourceManager;
        private string          m_sHelpFile;
        private string          m_sCaption;
        private Lager           m_oLog;
        #endregion

        public BBMsgBox(string pResourceName, Assembly pAssembly, string pHelpFile, string pCaption, Lager pLog)
        {
            m_oResourceManager  = new ResourceManager(pResourceName, pAssembly);
            m_sHelpFile         = pHelpFile;
            m_sCaption          = pCaption;
            m_oLog              = pLog;
        }

        public DialogResult MsgBox(IWin32Window pOwner, string pMsgId, string pParam)
        {
            string sText = m_oResourceManager.GetString(pMsgId);
            if (sText == null)
                sText = pMsgId;
            sText = sText.Replace("%1", pParam == null ? "" : pParam);

            string sButtons = m_oResourceManager.GetString(pMsgId + ".Buttons");
            string sIcon = m_oResourceManager.GetString(pMsgId + ".Icon");
            MessageBoxButtons eButtons = (sButtons == null) ? MessageBoxButtons.OK : (MessageBoxButtons)Enum.Parse(typeof(MessageBoxButtons), sButtons);
            MessageBoxIcon eIcon = (sIcon == null) ? MessageBoxIcon.None : (MessageBoxIcon)Enum.Parse(typeof(MessageBoxIcon), sIcon);

            m_oLog.Log("BBMsgBox.MsgBox()", pMsgId + ": " + sText);
            DialogResult eResult = MessageBox.Show(pOwner, sText, m_sCaption, eButtons, eIcon);
            m_oLog.Log("BBMsgBox.MsgBox()", pMsgId + " -> " + eResult.ToString());
            return eResult;
        }

        /// <summary>
        /// Opens the help file in the help viewer; the topic pHelpId is logged.
        /// </summary>
        public void ShowHelp(Control pParent, int pHelpId)
        {
            m_oLog.Log("BBMsgBox.ShowHelp()", m_sHelpFile + " #" + pHelpId.ToString());
            ProcessStartInfo oInfo = new ProcessStartInfo(HELP_VIEWER, "\"" + m_sHelpFile + "\"");
            oInfo.UseShellExecute = false;
            Process.Start(oInfo);
        }
    }
}
