/*
 * Modeless progress window for a batch run. ShowStatus lists the queued commands and shows the
 * form. The caller then calls UpdateStatus and FinishItem for each command in queue order, because
 * m_iIndex ties each call to the next row. The caller polls Check to learn of a cancel; the form
 * itself stops nothing.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.SDK.Batch
{
	/// <summary>
	/// Progress dialog of a batch run.
	/// </summary>
	internal class BatchProcessForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView listViewCommands;
		private System.Windows.Forms.ColumnHeader columnHeaderCommand;
		private System.Windows.Forms.ColumnHeader columnHeaderFile;
		private System.Windows.Forms.ColumnHeader columnHeaderState;
		private System.Windows.Forms.ProgressBar progressBarBatch;
		private System.Windows.Forms.Label labelStatus;
		private System.Windows.Forms.Button buttonCancel;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Set only by the Cancel button and reset by ShowStatus.
		/// </summary>
		private bool	m_bCancel	= false;
		/// <summary>
		/// Row of the command in progress; only FinishItem advances it.
		/// </summary>
		private int		m_iIndex	= 0;

		/// <summary>
		/// BatchProcess Construtor
		/// </summary>
		public BatchProcessForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean-up Overload
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.listViewCommands = new System.Windows.Forms.ListView();
			this.columnHeaderCommand = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderFile = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderState = new System.Windows.Forms.ColumnHeader();
			this.progressBarBatch = new System.Windows.Forms.ProgressBar();
			this.labelStatus = new System.Windows.Forms.Label();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// listViewCommands
			// 
			this.listViewCommands.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							   this.columnHeaderCommand,
																							   this.columnHeaderFile,
																							   this.columnHeaderState});
			this.listViewCommands.FullRowSelect = true;
			this.listViewCommands.HideSelection = false;
			this.listViewCommands.Location = new System.Drawing.Point(16, 16);
			this.listViewCommands.MultiSelect = false;
			this.listViewCommands.Name = "listViewCommands";
			this.listViewCommands.Size = new System.Drawing.Size(520, 224);
			this.listViewCommands.TabIndex = 0;
			this.listViewCommands.View = System.Windows.Forms.View.Details;
			// 
			// columnHeaderCommand
			// 
			this.columnHeaderCommand.Text = "Command";
			this.columnHeaderCommand.Width = 90;
			// 
			// columnHeaderFile
			// 
			this.columnHeaderFile.Text = "File";
			this.columnHeaderFile.Width = 280;
			// 
			// columnHeaderState
			// 
			this.columnHeaderState.Text = "State";
			this.columnHeaderState.Width = 90;
			// 
			// progressBarBatch
			// 
			this.progressBarBatch.Location = new System.Drawing.Point(16, 280);
			this.progressBarBatch.Name = "progressBarBatch";
			this.progressBarBatch.Size = new System.Drawing.Size(424, 24);
			this.progressBarBatch.TabIndex = 2;
			// 
			// labelStatus
			// 
			this.labelStatus.Location = new System.Drawing.Point(16, 248);
			this.labelStatus.Name = "labelStatus";
			this.labelStatus.Size = new System.Drawing.Size(520, 24);
			this.labelStatus.TabIndex = 1;
			this.labelStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// buttonCancel
			// 
			this.buttonCancel.Location = new System.Drawing.Point(454, 278);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(82, 28);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// BatchProcessForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(7, 18);
			this.CancelButton = this.buttonCancel;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.ClientSize = new System.Drawing.Size(552, 320);
			this.ControlBox = false;
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.labelStatus);
			this.Controls.Add(this.progressBarBatch);
			this.Controls.Add(this.listViewCommands);
			this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BatchProcessForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Batch Processing";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// List the queued commands and show the dialog.
		/// </summary>
		public void ShowStatus( Queue pQueue )
		{
			m_bCancel	= false;
			m_iIndex	= 0;
			buttonCancel.Enabled = true;
			labelStatus.Text = "";
			listViewCommands.Items.Clear();
			// Enumerating the queue does not dequeue, so rows follow dequeue order and the queue
			// is left intact.
			foreach( BatchCommand bCmd in pQueue )
			{
				ListViewItem aItem	= new ListViewItem( new string[] { bCmd.ToString(), bCmd.FileName, bCmd.StateString() } );
				aItem.Tag			= bCmd;
				listViewCommands.Items.Add( aItem );
			}
			progressBarBatch.Minimum	= 0;
			// FinishItem sets Value to index + 1, so the last of three commands brings it to
			// Maximum 3.
			progressBarBatch.Maximum	= pQueue.Count;
			progressBarBatch.Value		= 0;
			// Show returns at once, so the caller's processing loop keeps running; Refresh paints
			// the list before work starts.
			Show();
			Refresh();
		}

		/// <summary>
		/// Show the command that is being processed.
		/// </summary>
		public void UpdateStatus( BatchCommand pCmd )
		{
			if ( m_iIndex < listViewCommands.Items.Count )
			{
				ListViewItem aItem	= listViewCommands.Items[ m_iIndex ];
				// The state of pCmd is written to the row at m_iIndex, whichever command that row
				// holds.
				aItem.SubItems[2].Text	= pCmd.StateString();
				aItem.Selected	= true;
				aItem.EnsureVisible();
			}
			labelStatus.Text = pCmd.ToString() + ": " + pCmd.FileName;
			// Processes pending messages so a Cancel click is seen during the caller's loop.
			Application.DoEvents();
		}

		/// <summary>
		/// The current command is done; show its final state.
		/// </summary>
		public void FinishItem()
		{
			if ( m_iIndex < listViewCommands.Items.Count )
			{
				ListViewItem aItem	= listViewCommands.Items[ m_iIndex ];
				// The final state comes from the command stored in the row's Tag.
				aItem.SubItems[2].Text	= ((BatchCommand )aItem.Tag).StateString();
				progressBarBatch.Value	= m_iIndex + 1;
			}
			// Advances even past the last row; later calls then only update the label.
			m_iIndex++;
			Refresh();
		}

		/// <summary>
		/// True once the user cancelled the run.
		/// </summary>
		public bool Check()
		{
			return m_bCancel;
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			// Disabled so the run is cancelled only once.
			m_bCancel = true;
			buttonCancel.Enabled = false;
		}
	}
}
