/*
 * Modal dialog that lets the user pick one entry from a list of objects shown in a drop-down combo
 * box. Its description and caption texts are loaded from the GUIResource resources according to
 * the selection type. After the dialog closes, callers read the choice back as text, index or the
 * object itself.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;

using Mirilix;
using Mirilix.Interop;
using Mirilix.PbPdf2.Order;

//
// Seperate the User Interface from Pushbutton PDF Public because 
// we have some cross calls between the form and presenter. 
//
namespace Mirilix.SDK
{
    /// <summary>
    /// Summary description for SelectionForm.
    /// </summary>
    [Guid("D3DAA80C-5DD2-4815-865E-678CF1319004")]
    [ComVisible(false)]
	public class SelectionForm : Form
    {
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.Label labelCaption;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.ComboBox comboBoxData;
        /// <summary>
        /// Looks up label texts by key in the Mirilix.SDK.GUIResource resources of this assembly.
        /// </summary>
        private System.Resources.ResourceManager m_ResourceManager;
		
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public SelectionForm(ArrayList pObjects, SelectionTypeEnu pSelectionType)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            m_ResourceManager = new ResourceManager("Mirilix.SDK.GUIResource", Assembly.GetExecutingAssembly());

            // Only page size, plot style and job options have texts; any other type keeps the
            // designer placeholders "label1" and "label2".
            switch (pSelectionType)
            {
                case SelectionTypeEnu.pbPageSize:
                    labelDescription.Text = m_ResourceManager.GetString("paperSizeDescription");
                    labelCaption.Text = m_ResourceManager.GetString("paperSizeCaption");
                    break;
                case SelectionTypeEnu.pbPlotStyle:
                    labelDescription.Text = m_ResourceManager.GetString("plotStyleDescription");
                    labelCaption.Text = m_ResourceManager.GetString("plotStyleCaption");
                    break;
                case SelectionTypeEnu.pbJobOpts:
                    labelDescription.Text = m_ResourceManager.GetString("jobOptsDescription");
                    labelCaption.Text = m_ResourceManager.GetString("jobOptsCaption");
                    break;
                default:
                    break;
            }

            foreach (Object o in pObjects)
            {
                comboBoxData.Items.Add(o);
            }

            // pObjects must hold at least one item, because index 0 is read unconditionally; the
            // first object's text becomes the initial combo text.
            comboBoxData.Text = pObjects[0].ToString();
        }

        /// <summary>
        /// Return the selected text from the combo box.
        /// </summary>
        public string SelectedText
        {
            get
            {
                return comboBoxData.Text;
            }
        }

        /// <summary>
        /// Get the selected index from the combo box.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return comboBoxData.SelectedIndex;
            }
        }

        /// <summary>
        /// Get the selected object from the combo box.
        /// </summary>
        public Object SelectedObject
        {
            get
            {
                // Reads Items at SelectedIndex, so it needs a current selection; with an index of
                // -1 the collection indexer throws.
                return comboBoxData.Items[SelectedIndex];
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on explicit disposal, then lets the base form
            // release its controls.
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		#region Windows Form Designer generated code
        /// <summary>
        /// OK and Cancel carry DialogResult values, so clicking either one closes a modal
        /// ShowDialog call with that result; the combo uses DropDownList, so only listed items can
        /// be chosen.
        /// </summary>
        private void InitializeComponent()
        {
            this.comboBoxData = new System.Windows.Forms.ComboBox();
            this.labelDescription = new System.Windows.Forms.Label();
            this.labelCaption = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // comboBoxData
            // 
            this.comboBoxData.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxData.Location = new System.Drawing.Point(168, 72);
            this.comboBoxData.Name = "comboBoxData";
            this.comboBoxData.Size = new System.Drawing.Size(312, 25);
            this.comboBoxData.TabIndex = 1;
            // 
            // labelDescription
            // 
            this.labelDescription.Location = new System.Drawing.Point(24, 16);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(456, 32);
            this.labelDescription.TabIndex = 2;
            this.labelDescription.Text = "label1";
            // 
            // labelCaption
            // 
            this.labelCaption.Location = new System.Drawing.Point(16, 72);
            this.labelCaption.Name = "labelCaption";
            this.labelCaption.Size = new System.Drawing.Size(144, 16);
            this.labelCaption.TabIndex = 3;
            this.labelCaption.Text = "label2";
            this.labelCaption.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(304, 112);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(82, 28);
            this.buttonOK.TabIndex = 4;
            this.buttonOK.Text = "OK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(400, 112);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(82, 28);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "Cancel";
            // 
            // SelectionForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(7, 18);
            this.ClientSize = new System.Drawing.Size(506, 150);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.buttonCancel,
                                                                          this.buttonOK,
                                                                          this.labelCaption,
                                                                          this.labelDescription,
                                                                          this.comboBoxData});
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectionForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Pushbutton PDF";
            this.ResumeLayout(false);
        }
		#endregion
    }
}
