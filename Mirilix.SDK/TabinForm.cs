/*
 * Hosts the given tabs, one page each, in list order, so a page index equals the tab's index in
 * m_oTabs. Help runs the current tab's OnHelp and then opens its help topic. The form owns none of
 * the tabs and hands them back detached on closing.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Mirilix.SDK
{
    /// <summary>
    /// The settings dialog of GUITap: one page per tab, OK / Cancel / Help. On closing, every tab
    /// gets OnOk after OK and OnCancel otherwise, and is taken off its page so it outlives the form.
    /// </summary>
    [ComVisible(false)]
    internal class TabinForm : Form
    {
        private const string CLASS_NAME = "SDK.TabinForm.";

        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonHelp;
        /// <summary>
        /// Same order as the tab pages; buttonHelp_Click relies on this.
        /// </summary>
        private ArrayList m_oTabs;

        private System.ComponentModel.Container components = null;

        public TabinForm(ArrayList pTabs)
        {
            InitializeComponent();
            m_oTabs = pTabs;

            foreach (ATabin tab in m_oTabs)
            {
                TabPage page = new TabPage(tab.Caption);
                // Fills the page, so a tab's own layout is stretched to the page size.
                tab.Dock = DockStyle.Fill;
                page.Controls.Add(tab);
                tabControl.TabPages.Add(page);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void buttonHelp_Click(object sender, EventArgs e)
        {
            try
            {
                // Errors such as a bad index are caught and logged below.
                ATabin tab = (ATabin)m_oTabs[tabControl.SelectedIndex];
                tab.OnHelp(sender, e);
                PushbuttonPub.ShowHelp(this, tab.HelpContextID);
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "buttonHelp_Click()", null, ex);
            }
        }

        private void TabinForm_Closed(object sender, EventArgs e)
        {
            foreach (ATabin tab in m_oTabs)
            {
                // OK only when the OK button or Enter closed the form; Esc and Cancel give Cancel.
                if (DialogResult == DialogResult.OK)
                    tab.OnOk(sender, e);
                else
                    tab.OnCancel(sender, e);

                // Taking the tab off its page keeps the page's disposal from disposing it, so
                // GUITap can show it again.
                tab.Parent.Controls.Remove(tab);
            }
        }

		#region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.tabControl = new System.Windows.Forms.TabControl();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Location = new System.Drawing.Point(8, 8);
            this.tabControl.Name = "tabControl";
            this.tabControl.Size = new System.Drawing.Size(736, 512);
            this.tabControl.TabIndex = 0;
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(474, 530);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(82, 28);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(568, 530);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(82, 28);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            // 
            // buttonHelp
            // 
            this.buttonHelp.Location = new System.Drawing.Point(662, 530);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Size = new System.Drawing.Size(82, 28);
            this.buttonHelp.TabIndex = 3;
            this.buttonHelp.Text = "Help";
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // TabinForm
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(752, 568);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.buttonHelp,
                                                                          this.buttonCancel,
                                                                          this.buttonOK,
                                                                          this.tabControl});
            this.Font = new System.Drawing.Font("Arial", 9F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TabinForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Pushbutton PDF";
            this.Closed += new System.EventHandler(this.TabinForm_Closed);
            this.ResumeLayout(false);
        }
		#endregion
    }
}
