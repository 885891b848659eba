using System;

namespace Mirilix.Tab
{
    /// <summary>
    /// Holds a template string and a copy of it with &amp;[...] tokens replaced by the current
    /// date, time and the shared login, file and path names.
    /// </summary>
    internal class StampText
    {
        private string m_sFormatted;
        private string m_sUnFormatted;

        public StampText(string unformatted)
        {
            m_sFormatted = "";
            m_sUnFormatted = unformatted;

            // Tokens are expanded once here and again only when UnFormatted is set, so the date,
            // time and static names stay as they were at that moment; a null template throws on
            // the first Replace.
            FormatText();
        }

        public string Formatted
        {
            get { return m_sFormatted; }
        }

        public string UnFormatted
        {
            get { return m_sUnFormatted; }
            set
            {
                m_sUnFormatted = value;
                FormatText();
            }
        }

        public override string ToString()
        {
            return m_sFormatted;
        }

        private void FormatText()
        {
            m_sFormatted = m_sUnFormatted;

            string sOld = "";
            int i = 0;

            // Repeats passes so that tokens inside substituted values are expanded too; the cap of
            // 10 stops a value that contains its own token from growing forever.
            while (sOld != m_sFormatted && i < 10)
            {
                i++;
                sOld = m_sFormatted;
                // The "/" in this format becomes the current culture's date separator.
                m_sFormatted = m_sFormatted.Replace("&[Date]", DateTime.Now.ToString("MM/dd/yyyy"));
                m_sFormatted = m_sFormatted.Replace("&[Time]", DateTime.Now.ToLongTimeString());
                m_sFormatted = m_sFormatted.Replace("&[mm]", DateTime.Now.ToString("MM"));
                m_sFormatted = m_sFormatted.Replace("&[dd]", DateTime.Now.ToString("dd"));
                m_sFormatted = m_sFormatted.Replace("&[yyyy]", DateTime.Now.ToString("yyyy"));
                m_sFormatted = m_sFormatted.Replace("&[User]", LoginName);
                m_sFormatted = m_sFormatted.Replace("&[File]", FileName);
                m_sFormatted = m_sFormatted.Replace("&[Path]", PathName);
            }
        }


        /// <summary>
        /// These static values are shared by every instance and read only when formatting runs.
        /// </summary>
        public static string LoginName = "";
        public static string FileName = "";
        public static string PathName = "";
    }
}
