/*
 * Collects a login email and optional project details for a print order, keeps them per user in
 * the registry, and reads service links and FTP credentials from the machine-wide key of the same
 * path when constructed. An order runs in a fixed sequence: StartOrder gets an order id on a
 * worker thread behind a modal progress dialog, creates a temp folder named after it, and returns
 * an XML writer left inside an open ProjectInfo element for the caller to fill. CancelOrder or
 * SubmitOrder then ends the order; SubmitOrder closes the XML, zips the folder, uploads the zip
 * and the XML through FTPClient and opens the submit URL when the upload succeeds. m_oXmlWriter
 * and m_sTempDir carry the order between these calls, and both end methods clear them, so ending
 * twice without a new StartOrder returns false.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using Mirilix.Utilities;
using Mirilix.Utilities.GUI;

using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;

using Microsoft.Win32;

namespace Mirilix.SDK
{
    internal partial class BluePrintForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Result codes compared against the value returned by FTPClient.ProcessShow in
        /// SubmitOrder; FTPProcess sets FTP_FAILED itself when any step throws.
        /// </summary>
        private const int FTP_SUCCESS = 1;
        private const int FTP_CANCEL = 2;
        private const int FTP_FAILED = -1;

        // Persist State
        private const string REG_BLUE_PRINT		= "Software\\Mirilix Software\\Pushbutton PDF\\BluePrint";

        // User Settings
        private const string KEY_REM_SETTINGS	= "RememberSettings";
        /// <summary>
        /// Flags are stored as the strings "1" and "0", and a missing flag reads as "1".
        /// </summary>
        private const string KEY_REVIEW_RESULT	= "ReviewResults";
        /// <summary>
        /// KEY_NAME and KEY_NUMBER also name attributes in the order XML, so renaming them changes
        /// the file format as well as the registry layout.
        /// </summary>
        private const string KEY_CUSTOMER		= "ProjectCustomer";
        private const string KEY_FIRM			= "ProjectFirm";
        private const string KEY_NAME			= "ProjectName";
        private const string KEY_NUMBER			= "ProjectNumber";
        private const string KEY_USERNAME		= "UserName";

        // Machine Settings
        private const string KEY_ORDER_ID_URL	= "OrderIdURL";
        /// <summary>
        /// Read only from the LocalMachine key and never written; a value that is absent leaves its
        /// field null.
        /// </summary>
        private const string KEY_FTP_URL		= "ftpURL";
        private const string KEY_FTP_USERNAME	= "ftpUserName";
        private const string KEY_FTP_PASSWORD	= "ftpPassword";
        private const string KEY_ORDER_SUBMIT_URL = "OrderSubmitURL";
        private const string KEY_CREATE_NEW_URL = "CreateNewURL";
        private const string KEY_SUPPORT_URL	= "SupportURL";
        private const string KEY_LEARN_URL		= "LearnMoreURL";

        private System.Windows.Forms.GroupBox	groupBoxLogin;
        private System.Windows.Forms.GroupBox	groupBoxProject;
        private System.Windows.Forms.Button		buttonOK;
        private System.Windows.Forms.Button		buttonCancel;
        private System.Windows.Forms.Label		labelUserName;
        private System.Windows.Forms.TextBox	textBoxUserName;
        private System.Windows.Forms.LinkLabel	linkLabelLearnMore;
        private System.Windows.Forms.LinkLabel	linkLabelCreateNew;
        private System.Windows.Forms.LinkLabel	linkLabelSupport;
        private System.Windows.Forms.CheckBox	checkBoxRemSettings;
        private System.Windows.Forms.CheckBox	checkBoxReviewResults;
        private System.Windows.Forms.Label		labelName;
        private System.Windows.Forms.Label		labelNumber;
        private System.Windows.Forms.Label		labelFirm;
        private System.Windows.Forms.TextBox	textBoxName;
        private System.Windows.Forms.TextBox	textBoxNumber;
        private System.Windows.Forms.TextBox	textBoxFirm;
        private System.Windows.Forms.LinkLabel	linkLabelClear;
        private System.Windows.Forms.Label labelUserNameHint;

        private string m_sOrderIdURL;
        private string m_sFtpURL;
        private string m_sFtpUsername;
        private string m_sFtpPassword;
        /// <summary>
        /// Holds the %ORDER_ID% and %USER_ID% placeholders; m_sOrderSubmitURL is the filled-in copy
        /// built for each order.
        /// </summary>
        private string m_sOrderSubmitURL_Template;
        private string m_sOrderSubmitURL;
        private string m_sCreateNewURL;
        private string m_sSupportURL;
        private string m_sLearnMoreURL;
        /// <summary>
        /// Set by StartOrder to a folder named after the order id; the zip and XML paths below live
        /// inside it, and CancelOrder and SubmitOrder reset it to empty.
        /// </summary>
        private string m_sTempDir;
        private string m_sZipFileName;
        private string m_sXmlFileName;
        private System.Windows.Forms.Button buttonHelp;
        /// <summary>
        /// Non-null only between a successful StartOrder and the matching CancelOrder or
        /// SubmitOrder, which is how those methods tell whether an order is open.
        /// </summary>
        private XmlTextWriter m_oXmlWriter;

        private System.Windows.Forms.GroupBox groupBoxDescription;
        private System.Windows.Forms.Label labelTitle1;
        private System.Windows.Forms.Label labelTitle2;
        private System.Windows.Forms.Panel panelGraphic;
        private System.Windows.Forms.Label labelGraphic;
        private System.Windows.Forms.PictureBox pictureBoxGraphic;
        private System.Windows.Forms.Panel panelIcons;
        private System.Windows.Forms.Button buttonBlueprint;
        private System.Windows.Forms.Panel panel1;

        private FTPClient m_oFtp;
        /// <summary>
        /// Written by GetOrderIDProcess on a pool thread and read by StartOrder once the progress
        /// dialog has closed.
        /// </summary>
        private string m_sOrderId;

        public BluePrintForm()
        {
            m_sOrderIdURL = "";
            m_sFtpURL = "";
            m_sFtpUsername = "";
            m_sFtpPassword = "";
            m_sOrderSubmitURL_Template = "";
            m_sOrderSubmitURL = "";
            m_sTempDir = "";
            m_sZipFileName = "";
            m_sXmlFileName = "";

            m_sCreateNewURL = "";
            m_sSupportURL = "";
            m_sLearnMoreURL = "";

            m_oXmlWriter = null;
            m_oFtp = null;

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Must follow InitializeComponent, because LoadSettings writes into the text boxes and
            // check boxes it creates.
            LoadSettings();
        }

        public string ProjectFirm
        {
            get { return textBoxFirm.Text; }
        }

        public string ProjectName
        {
            get { return textBoxName.Text; }
        }

        public string ProjectNumber
        {
            get { return textBoxNumber.Text; }
        }

        /// <summary>
        /// Empty before an order starts and again after it is cancelled or submitted.
        /// </summary>
        public string OrderTempDir
        {
            get { return m_sTempDir; }
        }

        public string Username
        {
            get { return textBoxUserName.Text; }
        }

        /// <summary>
        /// Reflects the check box state at the moment of reading, not a saved value.
        /// </summary>
        public bool OpenInViewer
        {
            get { return checkBoxReviewResults.Checked; }
        }

        /// <summary>
        /// Any exception is logged and leaves whatever values were already set, so the form still
        /// opens with blank fields and both boxes checked.
        /// </summary>
        private void LoadSettings()
        {
            try
            {
                textBoxFirm.Text = "";
                textBoxName.Text = "";
                textBoxNumber.Text = "";
                textBoxUserName.Text = "";
                m_sOrderId = "";

                checkBoxRemSettings.Checked = true;
                checkBoxReviewResults.Checked = true;
                // CreateSubKey opens the per-user key and creates it on first use, so a fresh
                // profile gets the defaults below rather than a null key.
                RegistryKey rk = Registry.CurrentUser.CreateSubKey(REG_BLUE_PRINT);

                if (rk != null)
                {
                    checkBoxRemSettings.Checked =
                        ((string)rk.GetValue(KEY_REM_SETTINGS,"1") == "1");

                    // Saved project fields, login and the preview flag are restored only while the
                    // remember flag is "1"; with "0" the stored values stay in the registry but
                    // are ignored.
                    if (checkBoxRemSettings.Checked)
                    {
                        textBoxFirm.Text = (string)rk.GetValue(KEY_FIRM, "");
                        textBoxName.Text = (string)rk.GetValue(KEY_NAME, "");
                        textBoxNumber.Text = (string)rk.GetValue(KEY_NUMBER, "");
                        textBoxUserName.Text = (string)rk.GetValue(KEY_USERNAME, "");

                        checkBoxReviewResults.Checked =  ((string)rk.GetValue(KEY_REVIEW_RESULT,"1") == "1");
                    }
                    rk.Close();
                }

                // Opened read-only; if the key is absent every URL and credential keeps the empty
                // string set in the constructor.
                rk = Registry.LocalMachine.OpenSubKey(REG_BLUE_PRINT);
                if (rk != null)
                {
                    m_sOrderIdURL = (string)rk.GetValue(KEY_ORDER_ID_URL);
                    m_sFtpURL = (string)rk.GetValue(KEY_FTP_URL);
                    m_sFtpUsername = (string)rk.GetValue(KEY_FTP_USERNAME);
                    m_sFtpPassword = (string)rk.GetValue(KEY_FTP_PASSWORD);
                    m_sOrderSubmitURL_Template = (string)rk.GetValue(KEY_ORDER_SUBMIT_URL);
                    m_sCreateNewURL = (string)rk.GetValue(KEY_CREATE_NEW_URL);
                    m_sSupportURL = (string)rk.GetValue(KEY_SUPPORT_URL);
                    m_sLearnMoreURL = (string)rk.GetValue(KEY_LEARN_URL);

                    rk.Close();
                }

            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err("GUI.BluePrintForm.BluePrintForm_Load", null, e);
            }
        }

        private void linkLabelClear_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            textBoxFirm.Text = "";
            textBoxName.Text = "";
            textBoxNumber.Text = "";		
        }

        /// <summary>
        /// Runs before the form closes with DialogResult.OK, which the designer assigns to this
        /// button; nothing here validates the input.
        /// </summary>
        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            try
            {
                RegistryKey rk = Registry.CurrentUser.CreateSubKey(REG_BLUE_PRINT);
                if (rk != null)
                {
                    rk.SetValue(KEY_REM_SETTINGS,
                        checkBoxRemSettings.Checked ?	"1" : "0");

                    // When remembering is off only the "0" flag is written, so earlier values
                    // remain stored but LoadSettings will skip them.
                    if (checkBoxRemSettings.Checked)
                    {
                        rk.SetValue(KEY_FIRM,			textBoxFirm.Text);
                        rk.SetValue(KEY_NAME,			textBoxName.Text);
                        rk.SetValue(KEY_NUMBER,			textBoxNumber.Text);
                        rk.SetValue(KEY_USERNAME,		textBoxUserName.Text);
                        rk.SetValue(KEY_REVIEW_RESULT,	checkBoxReviewResults.Checked ? "1" : "0");
                    }
                    rk.Close();
                }
            }
            catch (Exception e2)
            {
                PushbuttonPub.log.Err("GUI.BluePrintForm.buttonOK", null, e2);
            }
        }

        private void linkLabelCreateNew_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Process.Start with a URL hands it to the shell, which opens the default browser;
                // an empty or missing URL throws and is only logged.
                Process.Start(m_sCreateNewURL);
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("GUI.BluePrintForm.linkLabelCreateNew", null, ex);
            }
        }

        private void linkLabelSupport_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Process.Start(m_sSupportURL);
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("GUI.BluePrintForm.linkLabelSupport", null, ex);
            }
        }

        private void linkLabelLearnMore_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Process.Start(m_sLearnMoreURL);
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("GUI.BluePrintForm.linkLabelLearnMore", null, ex);
            }
        }

        /// <summary>
        /// Returns null on every failure path after showing a message, so callers must check for
        /// null before writing project content.
        /// </summary>
        public XmlTextWriter StartOrder(int pHwnd, int pPDFCount)
        {
            //  -2 : exception
            int rc;

            try
            {
                m_sOrderId = "";
                Application.DoEvents();
                PushbuttonPub.log.Begin("GUI.BluePrintForm.StartOrder");

                m_oXmlWriter = null;

                // The worker is queued before ShowDialog so it can report progress into the
                // dialog, and ShowDialog blocks, modal to the caller's window, until the worker
                // calls End.
                FormProgress fp = new FormProgress("Blue-Print Initiating Connection");
                ThreadPool.QueueUserWorkItem(GetOrderIDProcess, fp);
                fp.ShowDialog(new WinWrapper((IntPtr)pHwnd));
                rc = fp.Result;
                fp = null;

                // 0 means an id was read; -3 comes from a WebException in the worker; -2 and any
                // other value fall to the default cancel message.
                switch (rc)
                {
                    case 0:
                        break;
                    case -3:
                        PushbuttonPub.MsgBox((IntPtr)pHwnd, "MSG_ERR_NETWORK_FAILED");
                        return null;
                    default:
                        PushbuttonPub.MsgBox((IntPtr)pHwnd, "MSG_ERR_CANCEL_BLUEPRINT_ORDER");
                        return null;
                }

                if (rc != 0)
                    return null;

                // The id becomes a folder name that is deleted recursively below, so values such
                // as "..", empty text or text with path separators are refused first.
                if (!IsPlainFileName(m_sOrderId))
                    throw new InvalidDataException("Order id is not a valid file name: " + m_sOrderId);

                // Build the Order Submit URL
                m_sOrderSubmitURL = m_sOrderSubmitURL_Template.Replace("%ORDER_ID%", m_sOrderId).Replace("%USER_ID%", Username);

                // Setup up Temp Directory and output files
                m_sTempDir = Path.GetTempPath() + "\\Mirilix Software\\" + m_sOrderId + "\\";
                m_sZipFileName = m_sTempDir + m_sOrderId + ".zip";
                m_sXmlFileName = m_sTempDir + m_sOrderId + ".xml";

                // Clears leftovers from an earlier run with the same id, since MakeZip packs every
                // file found in this folder.
                if (Directory.Exists(m_sTempDir))
                {
                    Directory.Delete(m_sTempDir, true);
                }

                Directory.CreateDirectory(m_sTempDir);

                // Opens the file for overwrite in UTF-8; the writer owns the stream and closing
                // the writer closes the file.
                m_oXmlWriter = new XmlTextWriter(new StreamWriter(m_sXmlFileName, false, Encoding.UTF8)); 
                m_oXmlWriter.Formatting = Formatting.Indented;
                m_oXmlWriter.Indentation = 2;
                m_oXmlWriter.WriteStartDocument();
                // ProjectInfo is left open after its attributes, so the caller can add child
                // elements; SubmitOrder writes its end tag.
                m_oXmlWriter.WriteStartElement("ProjectInfo");
                m_oXmlWriter.WriteStartAttribute("OrderId","");
                m_oXmlWriter.WriteString(m_sOrderId);
                m_oXmlWriter.WriteEndAttribute();
                m_oXmlWriter.WriteStartAttribute(KEY_NAME,"");
                m_oXmlWriter.WriteString(ProjectName);
                m_oXmlWriter.WriteEndAttribute();
                m_oXmlWriter.WriteStartAttribute(KEY_NUMBER,"");
                m_oXmlWriter.WriteString(ProjectNumber);
                m_oXmlWriter.WriteEndAttribute();
                m_oXmlWriter.WriteStartAttribute("Firm","");
                m_oXmlWriter.WriteString(ProjectFirm);
                m_oXmlWriter.WriteEndAttribute();
                // Records the count passed in by the caller; nothing here checks it against the
                // files actually added later.
                m_oXmlWriter.WriteStartAttribute("TotalNumFiles","");
                m_oXmlWriter.WriteString(pPDFCount.ToString());
                m_oXmlWriter.WriteEndAttribute();
                return m_oXmlWriter;
            }
            catch (WebException we)
            {
                PushbuttonPub.log.Err(null, null, we);
                PushbuttonPub.MsgBox((IntPtr)pHwnd, "MSG_ERR_NETWORK_FAILED");
                return null;
                
            }
            catch (Exception pe)
            {
                PushbuttonPub.log.Err(null, null, pe);
                PushbuttonPub.MsgBox((IntPtr)pHwnd, "MSG_ERR_CANCEL_BLUEPRINT_ORDER");
                return null;
            }
            finally
            {
                PushbuttonPub.log.End();
            }
        }

        /// <summary>
        /// pError only chooses between the error and the information message, and the message is
        /// shown only after cleanup succeeded.
        /// </summary>
        public bool CancelOrder(int pHwnd, bool pError)
        {
            try
            {
                Application.DoEvents();
                PushbuttonPub.log.Begin("GUI.BluePrintForm.CancelOrder");

                // The finally block still runs for this early return, clearing m_sTempDir even
                // though no order was open.
                if (m_oXmlWriter == null)
                    return false;

                m_oXmlWriter.Close();

                // Removing the folder also removes the partly written XML, which is why the writer
                // is closed first to release the file handle.
                if (Directory.Exists(m_sTempDir))
                {
                    Directory.Delete(m_sTempDir, true);
                }

            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
                return false;
            }
            finally
            {
                PushbuttonPub.log.End();
                m_oXmlWriter = null;
                m_sTempDir = "";
            }

            if (pError)
                PushbuttonPub.MsgBox((IntPtr)pHwnd, "MSG_ERR_CANCEL_BLUEPRINT_ORDER");
            else
                PushbuttonPub.MsgBox((IntPtr)pHwnd, "MSG_INFO_CANCEL_BLUEPRINT_ORDER");

            return true;
        }

        /// <summary>
        /// True means the order was handled, not that it was uploaded: cancelled or failed uploads
        /// show a message and still reach the final return true.
        /// </summary>
        public bool SubmitOrder(int pHwnd)
        {
            try
            {
                Application.DoEvents();
                PushbuttonPub.log.Begin("GUI.BluePrintForm.SubmitOrder");

                if (m_oXmlWriter == null)
                    return false;

                // WriteEndElement closes the innermost open element, which is ProjectInfo only if
                // the caller closed every element it added; Close flushes the file so the zip sees
                // the full XML.
                m_oXmlWriter.WriteEndElement();
                m_oXmlWriter.WriteEndDocument();
                m_oXmlWriter.Close();

                // When zipping fails the method returns false without a message, and the finally
                // block clears the folder path without deleting the folder.
                if (MakeZip(m_sTempDir, m_sZipFileName))
                {
                    m_oFtp = new FTPClient();
                    // ProcessShow runs FTPProcess while showing progress, modal to the caller's
                    // window, and returns the result code compared below.
                    switch (m_oFtp.ProcessShow(
                            new WinWrapper((IntPtr)pHwnd),
                            FTPProcess))
                    {
                        case FTP_SUCCESS:
                            // The browser opens only after both files have been uploaded.
                            Process.Start(m_sOrderSubmitURL);
                            break;
                        case FTP_CANCEL:
                            PushbuttonPub.MsgBox((IntPtr)pHwnd, "MSG_INFO_CANCEL_BLUEPRINT_ORDER");
                            break;
                        case FTP_FAILED:
                            PushbuttonPub.MsgBox((IntPtr)pHwnd, "MSG_ERR_FTP_FAILED");
                            break;
                        default:
                            PushbuttonPub.MsgBox((IntPtr)pHwnd, "MSG_ERR_CANCEL_BLUEPRINT_ORDER");
                            break;
                    }
                }
                else
                {
                    return false;
                }

            
            }
            catch (WebException we)
            {
                PushbuttonPub.log.Err(null, null, we);
                PushbuttonPub.MsgBox((IntPtr)pHwnd, "MSG_ERR_NETWORK_FAILED");
                return false;
            }
            catch (Exception pe)
            {
                PushbuttonPub.log.Err(null, Path.GetFileName(m_sXmlFileName), pe);
                PushbuttonPub.MsgBox((IntPtr)pHwnd, "MSG_ERR_CANCEL_BLUEPRINT_ORDER");
                return false;
            }
            finally
            {
                PushbuttonPub.log.End();
                m_oXmlWriter = null;
                m_sTempDir = "";
            }
            return true;
        }

        /// <summary>
        /// Runs on a thread-pool thread; every path sets Result and calls End so the modal dialog
        /// in StartOrder closes, and the reader is closed in finally.
        /// </summary>
        private void GetOrderIDProcess(object status)
        {
            IProgressCallback sc = (IProgressCallback)status;
            XmlTextReader xtr = null;
            try
            {
                sc.Begin(0, 100);
                sc.SetText("Connecting to server.  Please wait.");

                xtr = new XmlTextReader(m_sOrderIdURL);
                // Prohibiting DTDs makes a response that carries a document type declaration fail
                // to parse instead of having it processed.
                xtr.DtdProcessing = DtdProcessing.Prohibit;
                sc.StepTo(10);
                sc.SetText("Opening Connection.");
                // Drops the first two characters of the text in the string element, e.g. AB123
                // gives 123; text shorter than two characters throws and yields result -2.
                m_sOrderId = xtr.ReadElementString("string").Substring(2);
                sc.StepTo(97);
                sc.SetText("Closing.");
                sc.Result = 0;
                sc.End();
            }
            catch (WebException we)
            {
                PushbuttonPub.log.Err("GUI.BluePrintForm.GetOrderIDPRocess", null, we);
                sc.Result = -3;
                sc.End();
            }

            catch(Exception ex)
            {
                PushbuttonPub.log.Err("GUI.BluePrintForm.GetOrderIDPRocess", null, ex);
                sc.Result = -2; // Exception
                sc.End();
            }
            finally
            {
                if (xtr != null)
                    xtr.Close();
            }
        }

        /// <summary>
        /// Runs under FTPClient.ProcessShow; cancellation is checked between steps, so a cancel
        /// stops before the next upload but not in the middle of one.
        /// </summary>
        private void FTPProcess(object status)
        {
            try
            {
                if (m_oFtp != null)
                {
                    m_oFtp.RemoteHost = m_sFtpURL;
                    m_oFtp.RemoteUser = m_sFtpUsername;
                    m_oFtp.RemotePass = m_sFtpPassword;
                    m_oFtp.login();

                    if (!m_oFtp.IsProcessCanceled)
                        m_oFtp.setBinaryMode(true);

                    // The zip is uploaded before the XML, so the XML arrives last on the server.
                    if (!m_oFtp.IsProcessCanceled)
                        m_oFtp.upload(m_sZipFileName);

                    if (!m_oFtp.IsProcessCanceled)
                        m_oFtp.upload(m_sXmlFileName);

                    m_oFtp.close();
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("GUI.BluePrintForm.FTPProcess", null, ex);
                // Only the failure path sets Result here; the connection is closed again so a
                // failed step does not leave it open.
                IProgressCallback sc = (IProgressCallback)status;
                sc.Result = FTP_FAILED;

                if (m_oFtp != null)
                    m_oFtp.close();
            }
        }

        /// <summary>
        /// ".." and " . " trim to an empty string and fail; "123" passes; null, empty text and any
        /// character the platform forbids in file names also fail.
        /// </summary>
        private static bool IsPlainFileName(string name)
        {
            return !String.IsNullOrEmpty(name)
                && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && name.Trim('.', ' ').Length > 0;
        }

        private bool MakeZip(string pDir, string pZipFile)
        {
            string[] filenames;
            ZipOutputStream s = null;
            FileStream fsInput = null;
            try
            {
                // Files are listed before the zip is created in the same folder, so the archive
                // never tries to include itself.
                filenames = Directory.GetFiles(pDir);
                Crc32 crc = new Crc32();
                s = new ZipOutputStream(File.Create(pZipFile));

                // Level 9 asks SharpZipLib for its strongest deflate compression.
                s.SetLevel(9); // 0 - store only to 9 - means best compression

                foreach (string file in filenames)
                {

                    // Each file is read whole into memory, so memory use grows with the largest
                    // file in the folder.
                    fsInput = File.OpenRead(file);
                    byte[] buffer = new byte[fsInput.Length];
                    fsInput.Read(buffer, 0, buffer.Length);

                    // Entries use bare file names, so the archive has no folder structure.
                    ZipEntry entry = new ZipEntry(Path.GetFileName(file));

                    entry.DateTime = DateTime.Now;
                    entry.Size = fsInput.Length;
                    fsInput.Close();

                    // Size and CRC are set on the entry before PutNextEntry, with the CRC reset
                    // each time so it covers only this file's bytes.
                    crc.Reset();
                    crc.Update(buffer);
                    entry.Crc = crc.Value;

                    s.PutNextEntry(entry);
                    s.Write(buffer, 0, buffer.Length);
                }
                s.Finish();
            }
            catch (Exception pe)
            {
                PushbuttonPub.log.Err("GUI.BluePrintForm.MakeZip", pZipFile, pe);
                return false;
            }
            finally
            {
                // Closes the last input stream if an exception left it open; closing a stream that
                // is already closed does nothing.
                if (fsInput != null)
                    fsInput.Close();
                if (s != null)
                    s.Close();
            }

            return true;
        }

        private void buttonHelp_Click(object sender, System.EventArgs e)
        {
            // Help opens with no owner window, using the help entry id 440 as given.
            PushbuttonPub.ShowHelp(null, 440);
        }
    }
}
