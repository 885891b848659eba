/*
 * Uploads files over FTP on a worker thread while a modal progress dialog shows how far the job
 * has got. ProcessShow starts the caller's job on the thread pool. The job must call login first,
 * because login creates the control connection and the reader and writer that every later command
 * uses; close ends the session. Each command goes through Command and ReadReply, and Expect turns
 * any reply code outside the accepted list into an IOException. Every upload opens its own passive
 * data connection and checks IsProcessCanceled between blocks, so a cancel in the dialog reaches
 * the job.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Mirilix.Utilities.GUI;

namespace Mirilix.Utilities
{
    /// <summary>
    /// Plain FTP client (RFC 959 over sockets, passive mode) for uploading files. ProcessShow runs
    /// a job on a worker thread with a FormProgress dialog as its status; upload reports its
    /// progress to that dialog.
    /// </summary>
    public class FTPClient
    {
        /// <summary>
        /// Return codes of ProcessShow: 1 when the job ran through, 2 when the user cancelled, and
        /// -1 when the job set the dialog's Result to it.
        /// </summary>
        public const int FTP_SUCCESS = 1;
        public const int FTP_CANCEL = 2;
        public const int FTP_FAILED = -1;

        /// <summary>
        /// Bytes read from the file and written to the data connection per loop step, so it also
        /// sets how often cancel is checked and progress is updated.
        /// </summary>
        private const int BLOCK_SIZE = 8192;

        private string m_sRemoteHost;
        private int m_iRemotePort;
        private string m_sRemotePath;
        private string m_sRemoteUser;
        private string m_sRemotePass;

        private TcpClient m_oControl;
        private StreamReader m_oReader;
        private StreamWriter m_oWriter;
        private FormProgress m_oProgress;

        /// <summary>
        /// Defaults are no host, port 21, the remote root folder, and the anonymous user with an
        /// empty password.
        /// </summary>
        public FTPClient()
        {
            m_sRemoteHost = "";
            m_iRemotePort = 21;
            m_sRemotePath = "/";
            m_sRemoteUser = "anonymous";
            m_sRemotePass = "";
            m_oControl = null;
            m_oProgress = null;
        }

        #region PROPERTIES
        /// <summary>
        /// A host name, or an ftp:// URL giving host, port and the folder to upload into.
        /// </summary>
        public string RemoteHost
        {
            get { return m_sRemoteHost; }
            set
            {
                if (value.IndexOf("://") >= 0)
                {
                    Uri oUri = new Uri(value);
                    m_sRemoteHost = oUri.Host;
                    // Uri.Port is -1 when the URL has no port and the scheme has no known default,
                    // and 21 is used then.
                    m_iRemotePort = oUri.Port > 0 ? oUri.Port : 21;
                    m_sRemotePath = oUri.AbsolutePath;
                }
                else
                {
                    m_sRemoteHost = value;
                }
            }
        }

        public string RemoteUser
        {
            get { return m_sRemoteUser; }
            set { m_sRemoteUser = value; }
        }

        public string RemotePass
        {
            get { return m_sRemotePass; }
            set { m_sRemotePass = value; }
        }

        /// <summary>
        /// True once the dialog of the current or last ProcessShow was cancelled; false before any
        /// ProcessShow.
        /// </summary>
        public bool IsProcessCanceled
        {
            get { return m_oProgress != null && m_oProgress.IsCanceled; }
        }
        #endregion

        #region METHODS
        /// <summary>
        /// Runs pCallback on a worker thread, passing it the progress dialog shown meanwhile.
        /// Returns FTP_SUCCESS unless the callback set the dialog's Result to FTP_FAILED or the
        /// user cancelled (FTP_CANCEL).
        /// </summary>
        public int ProcessShow(IWin32Window pOwner, WaitCallback pCallback)
        {
            // The dialog starts at FTP_SUCCESS, so a job that finishes without touching Result
            // counts as successful.
            FormProgress fp = new FormProgress("FTP Transfer");
            fp.Result = FTP_SUCCESS;
            m_oProgress = fp;
            // The dialog is handed to the callback as its state object, and the finally runs End
            // even when the callback throws, so the dialog's timer can still close it.
            ThreadPool.QueueUserWorkItem(delegate(object pStatus)
            {
                try
                {
                    pCallback(pStatus);
                }
                finally
                {
                    fp.End();
                }
            }, fp);
            // Blocks until the timer sees End or the user presses Cancel; a cancel closes the
            // dialog at once, while the job keeps running until its next IsProcessCanceled check.
            fp.ShowDialog(pOwner);
            // A cancel wins over whatever Result the job set.
            return fp.IsCanceled ? FTP_CANCEL : fp.Result;
        }

        public void login()
        {
            Status("Connecting to " + m_sRemoteHost + ".");
            // FTP lines end in CRLF, and AutoFlush sends each command before its reply is awaited.
            m_oControl = new TcpClient(m_sRemoteHost, m_iRemotePort);
            NetworkStream oStream = m_oControl.GetStream();
            m_oReader = new StreamReader(oStream, Encoding.ASCII);
            m_oWriter = new StreamWriter(oStream, Encoding.ASCII);
            m_oWriter.NewLine = "\r\n";
            m_oWriter.AutoFlush = true;

            // The server greets with 220. USER may answer 331 (password needed) or log in at once,
            // and after PASS either 230 or 202 is accepted.
            Expect(ReadReply(), 220);
            int iReply = Command("USER " + m_sRemoteUser);
            if (iReply == 331)
                iReply = Command("PASS " + m_sRemotePass);
            Expect(iReply, 230, 202);

            if (m_sRemotePath.Length > 1)
                Expect(Command("CWD " + m_sRemotePath), 250);
        }

        public void setBinaryMode(bool pBinary)
        {
            Expect(Command(pBinary ? "TYPE I" : "TYPE A"), 200);
        }

        /// <summary>
        /// Stores the local file pFileName under its file name in the remote folder.
        /// </summary>
        public void upload(string pFileName)
        {
            // Only the file name is sent, so the file lands in the current remote folder under
            // that name.
            string sName = Path.GetFileName(pFileName);
            Status("Uploading " + sName + ".");

            // PASV is sent and the data connection made before STOR, as passive mode needs; STOR
            // then answers 150 or 125.
            using (FileStream oInput = File.OpenRead(pFileName))
            using (TcpClient oData = OpenDataConnection())
            {
                Expect(Command("STOR " + sName), 150, 125);

                NetworkStream oOut = oData.GetStream();
                byte[] buffer = new byte[BLOCK_SIZE];
                long lDone = 0;
                int iRead;
                if (m_oProgress != null)
                    m_oProgress.Begin(0, 100);
                // Cancel is checked before each block, so a cancel stops after the current block;
                // the data connection is still closed and the final reply still read.
                while (!IsProcessCanceled && (iRead = oInput.Read(buffer, 0, buffer.Length)) > 0)
                {
                    oOut.Write(buffer, 0, iRead);
                    lDone += iRead;
                    // Progress is a percent of the file length: 16384 of 40960 bytes gives 40.
                    // Math.Max keeps an empty file from dividing by zero, and long arithmetic
                    // keeps large files from overflowing before the division.
                    if (m_oProgress != null)
                        m_oProgress.StepTo((int)(lDone * 100 / Math.Max(1, oInput.Length)));
                }
                // Closing the data stream tells the server the file is complete, and only then
                // does the control connection carry the 226 or 250 reply read below.
                oOut.Close();
            }
            Expect(ReadReply(), 226, 250);
        }

        public void close()
        {
            // A second close, or a close without a login, returns here.
            if (m_oControl == null)
                return;
            try
            {
                // QUIT is sent only on a live connection, and the finally closes the socket and
                // clears the field even when QUIT fails.
                if (m_oControl.Connected)
                    Command("QUIT");
            }
            finally
            {
                m_oControl.Close();
                m_oControl = null;
            }
        }
        #endregion

        #region HELPERS
        private void Status(string pText)
        {
            if (m_oProgress != null)
                m_oProgress.SetText(pText);
        }

        private TcpClient OpenDataConnection()
        {
            string sReply;
            Expect(Command("PASV", out sReply), 227);
            // 227 Entering Passive Mode (h1,h2,h3,h4,p1,p2)
            int iStart = sReply.IndexOf('(');
            int iEnd = sReply.IndexOf(')', iStart + 1);
            string[] parts = sReply.Substring(iStart + 1, iEnd - iStart - 1).Split(',');
            // The first four numbers form the host and the last two give the port as high and low
            // byte: p1 = 4 and p2 = 1 give 4 * 256 + 1 = 1025.
            string sHost = String.Join(".", parts, 0, 4);
            int iPort = Int32.Parse(parts[4]) * 256 + Int32.Parse(parts[5]);
            return new TcpClient(sHost, iPort);
        }

        private int Command(string pCommand)
        {
            string sReply;
            return Command(pCommand, out sReply);
        }

        private int Command(string pCommand, out string pReply)
        {
            // Sends one command line, then reads its reply; the overload without an out parameter
            // drops the reply text.
            m_oWriter.WriteLine(pCommand);
            return ReadReply(out pReply);
        }

        private int ReadReply()
        {
            string sReply;
            return ReadReply(out sReply);
        }

        /// <summary>
        /// Reads one reply, skipping the inner lines of a multi-line reply ("123-" ... "123 ").
        /// </summary>
        private int ReadReply(out string pReply)
        {
            // A null line means the server closed the connection, and a line shorter than the
            // three-digit code is treated the same way.
            string sLine = m_oReader.ReadLine();
            if (sLine == null || sLine.Length < 3)
                throw new IOException("FTP connection closed by " + m_sRemoteHost);
            // A fourth character '-' opens a multi-line reply, which ends at the line starting
            // with the same code and a space, as in "220-" ... "220 "; only that last line is
            // returned.
            if (sLine.Length > 3 && sLine[3] == '-')
            {
                string sEnd = sLine.Substring(0, 3) + " ";
                while (sLine != null && !sLine.StartsWith(sEnd))
                    sLine = m_oReader.ReadLine();
                if (sLine == null)
                    throw new IOException("FTP connection closed by " + m_sRemoteHost);
            }
            pReply = sLine;
            // The code is the first three characters; non-digits make Int32.Parse throw a
            // FormatException.
            return Int32.Parse(sLine.Substring(0, 3));
        }

        private void Expect(int pReply, params int[] pCodes)
        {
            // pCodes lists every accepted code; any other reply ends the step with an IOException
            // naming the code and the host.
            if (Array.IndexOf(pCodes, pReply) < 0)
                throw new IOException("Unexpected FTP reply " + pReply + " from " + m_sRemoteHost);
        }
        #endregion
    }
}
