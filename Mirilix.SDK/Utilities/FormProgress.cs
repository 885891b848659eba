/*
 * Lets a worker thread report text, a range and a position and then finish, while only the UI
 * thread touches the controls. Each worker-side member just writes fields under m_oLock. Every 100
 * ms timerUpdate_Tick copies those fields to the label and the bar, and after End it sets
 * DialogResult, which closes the modal dialog. The Cancel button stops the timer and sets a flag
 * that the worker polls through IsCanceled.
 */
using System;
using System.Windows.Forms;

namespace Mirilix.Utilities.GUI
{
    /// <summary>
    /// Modal progress dialog driven by a worker thread through IProgressCallback. The worker's
    /// calls only store the state; a timer on the dialog's thread shows it and closes the dialog
    /// once End() was called, so the worker may finish even before the dialog is shown.
    /// </summary>
    public class FormProgress : System.Windows.Forms.Form, IProgressCallback
    {
        private System.Windows.Forms.Label labelText;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Timer timerUpdate;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Guards every field below, which the worker writes and the UI thread reads.
        /// </summary>
        private readonly object m_oLock = new object();
        private int m_iMinimum;
        private int m_iMaximum;
        private int m_iValue;
        private string m_sText;
        private bool m_bEnded;
        private bool m_bCanceled;
        private int m_iResult;

        public FormProgress(string pTitle)
        {
            m_iMinimum = 0;
            m_iMaximum = 100;
            m_iValue = 0;
            m_sText = "";
            m_bEnded = false;
            m_bCanceled = false;
            // Read as "not finished" when the dialog is cancelled before the worker sets a result.
            m_iResult = -1;

            InitializeComponent();
            this.Text = pTitle;
        }

        #region IProgressCallback
        /// <summary>
        /// Resets the position to the new minimum; the bar picks up the change on the next tick.
        /// </summary>
        public void Begin(int pMinimum, int pMaximum)
        {
            lock (m_oLock)
            {
                m_iMinimum = pMinimum;
                m_iMaximum = pMaximum;
                m_iValue = pMinimum;
            }
        }

        public void SetText(string pText)
        {
            lock (m_oLock) { m_sText = pText; }
        }

        public void StepTo(int pValue)
        {
            lock (m_oLock) { m_iValue = pValue; }
        }

        public int Result
        {
            get { lock (m_oLock) { return m_iResult; } }
            set { lock (m_oLock) { m_iResult = value; } }
        }

        public void End()
        {
            lock (m_oLock) { m_bEnded = true; }
        }
        #endregion

        public bool IsCanceled
        {
            get { lock (m_oLock) { return m_bCanceled; } }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void timerUpdate_Tick(object sender, EventArgs e)
        {
            bool bEnded;
            lock (m_oLock)
            {
                // Clamped because ProgressBar rejects a Value outside its range: with Begin(0,
                // 100), StepTo(150) shows 100 and StepTo(-5) shows 0.
                progressBar.Minimum = Math.Min(m_iMinimum, m_iMaximum);
                progressBar.Maximum = m_iMaximum;
                progressBar.Value = Math.Max(progressBar.Minimum, Math.Min(m_iValue, m_iMaximum));
                labelText.Text = m_sText;
                bEnded = m_bEnded;
            }
            // Setting DialogResult on a modal form closes it and ends ShowDialog.
            if (bEnded)
            {
                timerUpdate.Stop();
                this.DialogResult = DialogResult.OK;
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // The timer stops first so that a later End cannot set DialogResult to OK; the
            // button's own DialogResult of Cancel closes the dialog.
            timerUpdate.Stop();
            lock (m_oLock) { m_bCanceled = true; }
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelText = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.timerUpdate = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            //
            // labelText
            //
            this.labelText.Location = new System.Drawing.Point(12, 12);
            this.labelText.Name = "labelText";
            this.labelText.Size = new System.Drawing.Size(360, 20);
            this.labelText.TabIndex = 0;
            //
            // progressBar
            //
            this.progressBar.Location = new System.Drawing.Point(12, 38);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(360, 20);
            this.progressBar.TabIndex = 1;
            //
            // buttonCancel
            //
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(297, 68);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            //
            // timerUpdate
            //
            this.timerUpdate.Enabled = true;
            this.timerUpdate.Interval = 100;
            this.timerUpdate.Tick += new System.EventHandler(this.timerUpdate_Tick);
            //
            // FormProgress
            //
            this.CancelButton = this.buttonCancel;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.ClientSize = new System.Drawing.Size(384, 101);
            this.ControlBox = false;
            this.Controls.Add(this.labelText);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.buttonCancel);
            this.Name = "FormProgress";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
        #endregion
    }
}
