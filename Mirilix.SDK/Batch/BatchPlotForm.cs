/*
 * Batch dialog that collects drawings into a list view: each row holds path, layout and page setup
 * as subitems 0 to 2, and its Tag holds the drawing's sheet names. Selecting rows fills the two
 * combo boxes from the first selected row, and changing a combo writes its text into every
 * selected row. Convert queues a plot and a PDF save per row on BatchCommandManager and ends the
 * dialog with Retry. Blue-Print calls the manager's BatchBluePrint first and converts only when
 * that returns true.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Mirilix.SDK.Batch
{
	/// <summary>
	/// Batch dialog: the drawings to convert, with layout and page setup of each.
	/// </summary>
	internal class BatchPlotForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView listViewDrawings;
		private System.Windows.Forms.ColumnHeader columnHeaderDrawing;
		private System.Windows.Forms.ColumnHeader columnHeaderLayout;
		private System.Windows.Forms.ColumnHeader columnHeaderPageSetup;
		private System.Windows.Forms.Label labelLayout;
		private System.Windows.Forms.ComboBox comboBoxLayout;
		private System.Windows.Forms.Label labelPageSetup;
		private System.Windows.Forms.ComboBox comboBoxPageSetup;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button buttonRemove;
		private System.Windows.Forms.Button buttonOptions;
		private System.Windows.Forms.Button buttonBluePrint;
		private System.Windows.Forms.Button buttonConvert;
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.OpenFileDialog openFileDialogDrawings;
		private System.ComponentModel.Container components = null;

		#region Constants
		/// <summary>
		/// Prefix of log entries, e.g. "Batch.BatchPlot.GetLayouts()".
		/// </summary>
		private const string CLASS_NAME			= "Batch.BatchPlot.";
		#endregion

		/// <summary>
		/// Supplies default values, open documents and options, and receives the queued commands.
		/// </summary>
		private BatchCommandManager	m_oManager	= null;
		/// <summary>
		/// True while the combos are being refilled, so their change handlers do not write interim
		/// text back into the selected rows.
		/// </summary>
		private bool				m_bFilling	= false;

		/// <summary>
		/// BatchPlot Construtor
		/// </summary>
		public BatchPlotForm( BatchCommandManager pManager )
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			m_oManager = pManager;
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
			this.listViewDrawings = new System.Windows.Forms.ListView();
			this.columnHeaderDrawing = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderLayout = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderPageSetup = new System.Windows.Forms.ColumnHeader();
			this.labelLayout = new System.Windows.Forms.Label();
			this.comboBoxLayout = new System.Windows.Forms.ComboBox();
			this.labelPageSetup = new System.Windows.Forms.Label();
			this.comboBoxPageSetup = new System.Windows.Forms.ComboBox();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.buttonRemove = new System.Windows.Forms.Button();
			this.buttonOptions = new System.Windows.Forms.Button();
			this.buttonBluePrint = new System.Windows.Forms.Button();
			this.buttonConvert = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			this.openFileDialogDrawings = new System.Windows.Forms.OpenFileDialog();
			this.SuspendLayout();
			// 
			// listViewDrawings
			// 
			this.listViewDrawings.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							   this.columnHeaderDrawing,
																							   this.columnHeaderLayout,
																							   this.columnHeaderPageSetup});
			this.listViewDrawings.FullRowSelect = true;
			this.listViewDrawings.HideSelection = false;
			this.listViewDrawings.Location = new System.Drawing.Point(16, 16);
			this.listViewDrawings.Name = "listViewDrawings";
			this.listViewDrawings.Size = new System.Drawing.Size(520, 256);
			this.listViewDrawings.TabIndex = 0;
			this.listViewDrawings.View = System.Windows.Forms.View.Details;
			this.listViewDrawings.SelectedIndexChanged += new System.EventHandler(this.listViewDrawings_SelectedIndexChanged);
			// 
			// columnHeaderDrawing
			// 
			this.columnHeaderDrawing.Text = "Drawing";
			this.columnHeaderDrawing.Width = 250;
			// 
			// columnHeaderLayout
			// 
			this.columnHeaderLayout.Text = "Layout";
			this.columnHeaderLayout.Width = 120;
			// 
			// columnHeaderPageSetup
			// 
			this.columnHeaderPageSetup.Text = "Page Setup";
			this.columnHeaderPageSetup.Width = 90;
			// 
			// labelLayout
			// 
			this.labelLayout.Location = new System.Drawing.Point(16, 288);
			this.labelLayout.Name = "labelLayout";
			this.labelLayout.Size = new System.Drawing.Size(80, 23);
			this.labelLayout.TabIndex = 1;
			this.labelLayout.Text = "Layout";
			this.labelLayout.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// comboBoxLayout
			// 
			this.comboBoxLayout.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxLayout.Enabled = false;
			this.comboBoxLayout.Location = new System.Drawing.Point(96, 288);
			this.comboBoxLayout.Name = "comboBoxLayout";
			this.comboBoxLayout.Size = new System.Drawing.Size(176, 25);
			this.comboBoxLayout.TabIndex = 2;
			this.comboBoxLayout.SelectedIndexChanged += new System.EventHandler(this.comboBoxLayout_SelectedIndexChanged);
			// 
			// labelPageSetup
			// 
			this.labelPageSetup.Location = new System.Drawing.Point(288, 288);
			this.labelPageSetup.Name = "labelPageSetup";
			this.labelPageSetup.Size = new System.Drawing.Size(80, 23);
			this.labelPageSetup.TabIndex = 3;
			this.labelPageSetup.Text = "Page Setup";
			this.labelPageSetup.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// comboBoxPageSetup
			// 
			this.comboBoxPageSetup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPageSetup.Enabled = false;
			this.comboBoxPageSetup.Items.AddRange(new object[] {
																   "Default",
																   "Custom",
																   "Global"});
			this.comboBoxPageSetup.Location = new System.Drawing.Point(368, 288);
			this.comboBoxPageSetup.Name = "comboBoxPageSetup";
			this.comboBoxPageSetup.Size = new System.Drawing.Size(168, 25);
			this.comboBoxPageSetup.TabIndex = 4;
			this.comboBoxPageSetup.SelectedIndexChanged += new System.EventHandler(this.comboBoxPageSetup_SelectedIndexChanged);
			// 
			// buttonAdd
			// 
			this.buttonAdd.Location = new System.Drawing.Point(552, 16);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(112, 28);
			this.buttonAdd.TabIndex = 5;
			this.buttonAdd.Text = "Add...";
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// buttonRemove
			// 
			this.buttonRemove.Location = new System.Drawing.Point(552, 52);
			this.buttonRemove.Name = "buttonRemove";
			this.buttonRemove.Size = new System.Drawing.Size(112, 28);
			this.buttonRemove.TabIndex = 6;
			this.buttonRemove.Text = "Remove";
			this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
			// 
			// buttonOptions
			// 
			this.buttonOptions.Location = new System.Drawing.Point(552, 104);
			this.buttonOptions.Name = "buttonOptions";
			this.buttonOptions.Size = new System.Drawing.Size(112, 28);
			this.buttonOptions.TabIndex = 7;
			this.buttonOptions.Text = "Options...";
			this.buttonOptions.Click += new System.EventHandler(this.buttonOptions_Click);
			// 
			// buttonBluePrint
			// 
			this.buttonBluePrint.Location = new System.Drawing.Point(552, 140);
			this.buttonBluePrint.Name = "buttonBluePrint";
			this.buttonBluePrint.Size = new System.Drawing.Size(112, 28);
			this.buttonBluePrint.TabIndex = 8;
			this.buttonBluePrint.Text = "Blue-Print...";
			this.buttonBluePrint.Click += new System.EventHandler(this.buttonBluePrint_Click);
			// 
			// buttonConvert
			// 
			this.buttonConvert.Location = new System.Drawing.Point(488, 336);
			this.buttonConvert.Name = "buttonConvert";
			this.buttonConvert.Size = new System.Drawing.Size(82, 28);
			this.buttonConvert.TabIndex = 9;
			this.buttonConvert.Text = "Convert";
			this.buttonConvert.Click += new System.EventHandler(this.buttonConvert_Click);
			// 
			// buttonClose
			// 
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(582, 336);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(82, 28);
			this.buttonClose.TabIndex = 10;
			this.buttonClose.Text = "Close";
			// 
			// openFileDialogDrawings
			// 
			this.openFileDialogDrawings.Filter = "Drawings (*.dwg)|*.dwg|All Files (*.*)|*.*";
			this.openFileDialogDrawings.Multiselect = true;
			this.openFileDialogDrawings.Title = "Add Drawings";
			// 
			// BatchPlotForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(7, 18);
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(680, 380);
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.buttonConvert);
			this.Controls.Add(this.buttonBluePrint);
			this.Controls.Add(this.buttonOptions);
			this.Controls.Add(this.buttonRemove);
			this.Controls.Add(this.buttonAdd);
			this.Controls.Add(this.comboBoxPageSetup);
			this.Controls.Add(this.labelPageSetup);
			this.Controls.Add(this.comboBoxLayout);
			this.Controls.Add(this.labelLayout);
			this.Controls.Add(this.listViewDrawings);
			this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BatchPlotForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Batch PDF";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Add drawings, each with the default layout and page setup of the batch options.
		/// </summary>
		private void buttonAdd_Click(object sender, System.EventArgs e)
		{
			// Cancelling the file dialog adds nothing.
			if ( openFileDialogDrawings.ShowDialog( this ) != DialogResult.OK ) { return; }

			foreach( string sFileName in openFileDialogDrawings.FileNames )
			{
				// The same file chosen twice gives two rows, and later two plot and save pairs.
				ListViewItem aItem	= new ListViewItem( new string[] { sFileName, m_oManager.GetDefaultLayout(), m_oManager.GetDefaultPageSetup() } );
				// Sheet names are read once, when the drawing is added; the row keeps them for
				// later selections.
				aItem.Tag			= GetLayouts( sFileName );
				listViewDrawings.Items.Add( aItem );
			}
		}

		/// <summary>
		/// The layout names of a drawing; it is opened for this if it is not open.
		/// </summary>
		private ArrayList GetLayouts( string pFileName )
		{
			ArrayList aLayouts	= new ArrayList();
			try
			{
				PushbuttonPub.log.Begin( CLASS_NAME + "GetLayouts()" );
				// A document the host already has open is reused rather than opened a second time.
				ANativeDoc docObject	= (ANativeDoc )m_oManager.GetOpenDoc( pFileName );
				// Only a document opened here is closed again, so one the user has open stays
				// open.
				bool bOpened			= ( docObject == null );
				// If opening yields null, the list stays empty and only the fixed layout entries
				// are offered.
				if ( bOpened ) { docObject = m_oManager.pbPub.Plugin.OpenDoc( pFileName ); }
				if ( docObject != null )
				{
					for ( int i = 0; i < docObject.SheetCount; i++ )
					{
						aLayouts.Add( docObject.GetSheetName( i ) );
					}
					if ( bOpened ) { docObject.CloseDoc( false ); }
				}
			}
			catch( Exception eErr )
			{
				// Errors are logged and the names gathered so far are returned.
				PushbuttonPub.log.Err( CLASS_NAME + "GetLayouts()", pFileName, eErr );
			}
			finally
			{
				PushbuttonPub.log.End( aLayouts.Count.ToString() );
			}
			return aLayouts;
		}

		private void buttonRemove_Click(object sender, System.EventArgs e)
		{
			foreach( ListViewItem aItem in listViewDrawings.SelectedItems )
			{
				listViewDrawings.Items.Remove( aItem );
			}
		}

		/// <summary>
		/// Offer the layouts and page setups of the selected drawing.
		/// </summary>
		private void listViewDrawings_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			m_bFilling = true;
			comboBoxLayout.Items.Clear();
			// The combos are enabled only while at least one row is selected.
			comboBoxLayout.Enabled		= ( listViewDrawings.SelectedItems.Count > 0 );
			comboBoxPageSetup.Enabled	= comboBoxLayout.Enabled;
			if ( comboBoxLayout.Enabled )
			{
				// The combos show the values of the first selected row, but a change applies to
				// all selected rows.
				ListViewItem aItem	= listViewDrawings.SelectedItems[0];
				// Fixed entries come first; a sheet name equal to one of them, such as "Model", is
				// not added twice.
				comboBoxLayout.Items.AddRange( new object[] { "*Current Tab*", "Model", "*Last Active Layout*", "All Layouts" } );
				foreach( string sLayout in (ArrayList )aItem.Tag )
				{
					if ( !comboBoxLayout.Items.Contains( sLayout ) ) { comboBoxLayout.Items.Add( sLayout ); }
				}
				comboBoxLayout.SelectedItem		= aItem.SubItems[1].Text;
				comboBoxPageSetup.SelectedItem	= aItem.SubItems[2].Text;
			}
			m_bFilling = false;
		}

		private void comboBoxLayout_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if ( m_bFilling ) { return; }
			foreach( ListViewItem aItem in listViewDrawings.SelectedItems )
			{
				// Writes the chosen layout into every selected row, so several drawings can be set
				// at once.
				aItem.SubItems[1].Text = comboBoxLayout.Text;
			}
		}

		private void comboBoxPageSetup_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if ( m_bFilling ) { return; }
			foreach( ListViewItem aItem in listViewDrawings.SelectedItems )
			{
				aItem.SubItems[2].Text = comboBoxPageSetup.Text;
			}
		}

		private void buttonOptions_Click(object sender, System.EventArgs e)
		{
			// The form's window handle is passed as an int for the options dialog's owner.
			m_oManager.ShowOptions( (int )this.Handle );
		}

		/// <summary>
		/// Send the batch as a Blue-Print order, then run it.
		/// </summary>
		private void buttonBluePrint_Click(object sender, System.EventArgs e)
		{
			// With an empty list BatchBluePrint is not called and nothing is converted.
			if ( listViewDrawings.Items.Count > 0 && m_oManager.BatchBluePrint( this, true ) )
			{
				buttonConvert_Click( sender, e );
			}
		}

		/// <summary>
		/// Queue a plot and a save for each drawing, the PDF beside the drawing, and let the
		/// manager run them.
		/// </summary>
		private void buttonConvert_Click(object sender, System.EventArgs e)
		{
			// Ids start at 1, and a drawing's plot and save share one id: rows A and B give
			// PlotDoc(1, A), SaveAsPDF(1, …), PlotDoc(2, B), SaveAsPDF(2, …).
			uint iID = 0;
			foreach( ListViewItem aItem in listViewDrawings.Items )
			{
				string sFileName = aItem.SubItems[0].Text;
				iID++;
				m_oManager.PlotDoc( iID, sFileName, aItem.SubItems[1].Text, aItem.SubItems[2].Text, null );
				// The PDF goes beside the drawing, e.g. "C:\d\plan.dwg" becomes "C:\d\plan.pdf".
				m_oManager.SaveAsPDF( iID, Path.ChangeExtension( sFileName, ".pdf" ) );
			}
			// Retry marks a conversion, unlike the Cancel of the Close button; a form shown with
			// ShowDialog closes when this is set, even if the list was empty.
			this.DialogResult = DialogResult.Retry;
		}
	}
}
