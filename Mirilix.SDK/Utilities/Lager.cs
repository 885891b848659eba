/*
 * Writes a plain-text log with one time-stamped line per call, indented two spaces per open Begin
 * block. Open picks the file in the log folder and writes a header. Every later call appends
 * through Write until Close, and calls made while no file is open are dropped. Begin pushes a
 * block name and End pops it, so each End line names the block it closes. The folder comes from
 * HKLM, the debug switch from HKCU, and Show displays any log of that folder in a read-only
 * window.
 */
namespace Mirilix.Utilities
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    using Microsoft.Win32;

    /// <summary>
    /// The log of a Pushbutton PDF component: one file per Open in the log folder (the temp path plus the
    /// Brewery TempFolder), nested Begin/End blocks, errors, and debug lines while DEBUG is 1.
    /// </summary>
    public class Lager
    {
        #region Private consts
        /// <summary>
        /// The first key holds TempFolder under HKLM; the second holds the DEBUG value under HKCU.
        /// </summary>
        private const string BREWERY_REG_KEY    = @"Software\Mirilix Software\Brewery\V45";
        private const string DEBUG_REG_KEY      = @"Software\Mirilix Software";
        #endregion

        #region Private Members
        private string  m_sFileName     = null;
        /// <summary>
        /// Names of the open Begin blocks; the stack's depth sets the indent of each line.
        /// </summary>
        private Stack   m_oBlocks       = new Stack();
        private object  m_oLock         = new object();
        #endregion

        #region Public Properties
        /// <summary>
        /// Without the key or value, the folder is the temp path itself, since combining with an
        /// empty string returns the first path.
        /// </summary>
        public static string LogFolder
        {
            get
            {
                string sTempFolder = "";
                RegistryKey oKey = Registry.LocalMachine.OpenSubKey(BREWERY_REG_KEY);
                if (oKey != null)
                {
                    sTempFolder = (string)oKey.GetValue("TempFolder", "");
                    oKey.Close();
                }
                return Path.Combine(Path.GetTempPath(), sTempFolder);
            }
        }

        public string FileName
        {
            get { return m_sFileName; }
        }
        #endregion

        public void Open(string pFileName, string pHeader, string pSerial)
        {
            lock (m_oLock)
            {
                // CreateDirectory does nothing when the folder exists; the block stack is cleared
                // so that a new file starts unindented.
                Directory.CreateDirectory(LogFolder);
                m_sFileName = Path.Combine(LogFolder, pFileName);
                m_oBlocks.Clear();
            }
            Write("==== " + pHeader + " SN:" + pSerial + " " + DateTime.Now.ToString("u") + " ====");
        }

        public void Close()
        {
            // Written before the name is cleared, because Write drops lines once the name is null.
            Write("==== closed ====");
            lock (m_oLock)
            {
                m_sFileName = null;
                m_oBlocks.Clear();
            }
        }

        public void Begin(string pWhere)
        {
            // Written before the push, while End writes after the pop, so "-> A" and "<- A" share
            // an indent; after Begin("A") and Begin("B") a Log line gets four spaces.
            Write("-> " + pWhere);
            lock (m_oLock)
                m_oBlocks.Push(pWhere);
        }

        public void End()
        {
            End(null);
        }

        public void End(string pResult)
        {
            string sWhere = "";
            lock (m_oLock)
            {
                // An End without a matching Begin writes "<- " with no name rather than failing.
                if (m_oBlocks.Count > 0)
                    sWhere = (string)m_oBlocks.Pop();
            }
            Write("<- " + sWhere + (pResult == null ? "" : " = " + pResult));
        }

        public void Log(string pWhere, string pWhat)
        {
            Write(Line(pWhere, pWhat));
        }

        public void Log(string pWhat)
        {
            Log(null, pWhat);
        }

        public void Debug(string pWhere, string pWhat)
        {
            // IsDebug reads the registry on every call, so the switch takes effect without
            // reopening the log.
            if (IsDebug())
                Write("DEBUG " + Line(pWhere, pWhat));
        }

        public void Err(Exception pEx)
        {
            Err(null, null, pEx);
        }

        public void Err(string pWhere, string pWhat, Exception pEx)
        {
            Write("ERROR " + Line(pWhere, pWhat) + (pEx == null ? "" : " " + pEx.ToString()));
        }

        /// <summary>
        /// Shows a log file of the log folder in a window; "" shows this log.
        /// </summary>
        public void Show(string pFileName)
        {
            // Null or "" picks the open log, which is null when none is open; a file that does not
            // exist shows an empty window.
            string sFile = (pFileName == null || pFileName == "") ? m_sFileName : Path.Combine(LogFolder, pFileName);
            string sText = (sFile != null && File.Exists(sFile)) ? ReadShared(sFile) : "";

            Form oForm = new Form();
            TextBox oText = new TextBox();
            oText.Multiline = true;
            oText.ReadOnly = true;
            oText.ScrollBars = ScrollBars.Both;
            oText.WordWrap = false;
            oText.Dock = DockStyle.Fill;
            oText.Font = new Font(FontFamily.GenericMonospace, 9);
            // Normalised to CRLF, which a multiline TextBox needs; CRLF first becomes LF, so
            // "a\r\nb\nc" ends as "a\r\nb\r\nc" rather than gaining a second CR.
            oText.Text = sText.Replace("\r\n", "\n").Replace("\n", "\r\n");
            oForm.Controls.Add(oText);
            oForm.Text = (sFile == null) ? "Log" : sFile;
            oForm.Size = new Size(800, 500);
            oForm.StartPosition = FormStartPosition.CenterScreen;
            oForm.ShowDialog();
            oForm.Dispose();
        }

        #region Private Methods
        private string Line(string pWhere, string pWhat)
        {
            // A null part is left out: ("X", "y") gives "X: y" and (null, "y") gives "y".
            return (pWhere == null ? "" : pWhere + ": ") + (pWhat == null ? "" : pWhat);
        }

        private void Write(string pLine)
        {
            lock (m_oLock)
            {
                if (m_sFileName == null)
                    return;
                // The lock keeps lines from concurrent threads whole and keeps their indent in
                // step with the stack; the file is opened and closed for each line.
                File.AppendAllText(m_sFileName, DateTime.Now.ToString("HH:mm:ss.fff ") + new string(' ', 2 * m_oBlocks.Count) + pLine + Environment.NewLine);
            }
        }

        private static bool IsDebug()
        {
            RegistryKey oKey = Registry.CurrentUser.OpenSubKey(DEBUG_REG_KEY);
            if (oKey == null)
                return false;
            object oValue = oKey.GetValue("DEBUG", 0);
            oKey.Close();
            // Compared as text so that a DWORD 1 and a string "1" both switch debug on; a missing
            // value counts as 0.
            return oValue.ToString() == "1";
        }

        private static string ReadShared(string pFile)
        {
            // FileShare.ReadWrite lets the file be read while a writer still has it open.
            using (FileStream oStream = new FileStream(pFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader oReader = new StreamReader(oStream))
                return oReader.ReadToEnd();
        }
        #endregion
    }
}
