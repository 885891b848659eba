using System;
using Microsoft.CSharp;
using System.Collections;
using System.IO;
using System.Xml;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using Microsoft.Win32;

using Mirilix.Utilities;
using Mirilix.Brewery;

namespace Mirilix.SDK.Batch
{
	/// <summary>	 
	/// Batch manager object
	/// </summary>
	[ GuidAttribute("31C31730-2CE9-38AE-A8FC-3B944053DD36")]
	public class BatchCommandManager : IBatchCommandManager
	{
		const  string CLASS_NAME = "Batch.BatchCmdMan.";

		// members
		PushbuttonPub			m_PushbuttonPub			= null;
		BatchCommand			m_Command				= null;
		Queue					m_CmdQueue				= null;
		Queue					m_PDFQueue				= null;
		static string			m_sHelpFilePath			= "";
		bool					m_bShowProcess;
	
		// My forms
		BatchPlotForm			batchPlotForm		= null;
		BatchProcessForm		batchProcessForm	= null;
		BatchOptionsForm		batchOptionsForm	= null;

		// BluePrint client
		BluePrintForm			bluePrintForm		= null;
		XmlTextWriter			m_XmlW				= null;

		string					m_CurrentPDFFileName = null;


		#region Setting Members for PDF Map pages.
		string[]		Restore_drawingCustomSettings	= null;
		pbPageSetupTypeEnu	Restore_drawingPageSetupType;
		ANativeDoc		Restore_aNativeDoc				= null;

		// PDF work document.
		PubDoc			m_PubDoc						= null;
		#endregion

		// providing a public property for this.  This is used for SDK implementations
		public PushbuttonPub pbPub { get { return m_PushbuttonPub; } } 

		/// <summary>	 
		/// Initialize a new instance of the BatchCommandManager class. 
		/// </summary>
		/// <param name="pPbPDF"> Push button object.</param>
		internal BatchCommandManager( PushbuttonPub pPbPDF )
		{
			m_CurrentPDFFileName = null;
			// Create push button object.
			m_PushbuttonPub = pPbPDF;

			m_bShowProcess = true;

			m_PushbuttonPub.Plugin.OnDocOpen += new OnDocEventDelegate(OnDocOpen);

			// Commands don't exist yet.
			m_Command   = null;
			m_CmdQueue  = new Queue();
			m_PDFQueue  = new Queue();

			// We haven't started converting yet.
			m_PubDoc = null;

			batchPlotForm		= null;
			batchProcessForm	= new BatchProcessForm();
			batchOptionsForm	= new BatchOptionsForm( m_PushbuttonPub.Plugin );

			// We didn't start one off just in case the client isn't installed.  This could throw an exception.
			bluePrintForm	= null;
			m_XmlW			= null;

			m_sHelpFilePath = m_PushbuttonPub.Plugin.GetHelpFile();
		}

		/// <summary>
		/// This will open a document and leave it open.  If it is already open it will find it and return it.
		/// Spaces are not permitted in file names since they are interpreted as parameters to the APIs
		/// </summary>
		/// <param name="pFileName"> Full path name.</param>
		/// <returns>
		/// The doc object or NULL.
		/// </returns>
		private ANativeDoc openDocX( string pFileName )
		{
			ANativeDoc docObject	 = null;

			try
			{
				if ( m_PushbuttonPub != null )
				{
					docObject = getOpenDocX( pFileName );
					if ( docObject == null )
					{
						// Open the document.  It needs to be open when it is made active.
						// The open doc dialog will postion itself to the selected file 
						docObject = m_PushbuttonPub.Plugin.OpenDoc( pFileName );
						if ( docObject == null )
						{
							return null;
						}
					}
				}

			}
			catch( Exception eErr ) 
			{ 
				PushbuttonPub.log.Err( CLASS_NAME + "openDocX()", pFileName, eErr ); 
			}
			return docObject;
		}

		/// <summary>
		/// This will find the given file in the list of open files.
		/// Spaces are not permitted in file names since they are interpreted as parameters to the APIs
		/// </summary>
		/// <param name="pFileName"> Full path name.</param>
		/// <returns>
		/// The doc object or NULL.
		/// </returns>
		private ANativeDoc getOpenDocX( string pFileName )
		{
			ANativeDoc docObject	 = null;

			try
			{
				if ( m_PushbuttonPub != null )
				{
					// get the doc object from a file name
					docObject = m_PushbuttonPub.Plugin.GetDocByName( pFileName );
					if ( docObject == null ) { docObject = m_PushbuttonPub.Plugin.GetActiveDoc(); }
					if ( docObject != null && docObject.FullName != pFileName ) { docObject = null; }
				}
			}
			catch( Exception eErr ) 
			{ 
				PushbuttonPub.log.Err( CLASS_NAME + "getOpenDocX()", pFileName, eErr ); 
			}
			return  docObject;
		}

		/// <summary>
		/// This will check and see if a command is alreay in the queue
		/// </summary>
		/// <param name="pCmd">The command to check.</param>
		/// <param name="pStr">The string to check.</param>
		/// <param name="pIndx">The index of the string.</param>
		/// <returns>
		/// true if it is in the list
		/// </returns>
		private bool InList( BatchCommandEnum pCmd, string pStr, int pIndx )
		{
			try
			{
				if ( m_CmdQueue != null )
				{
					foreach( BatchCommand bCmd in m_CmdQueue )
					{
						if ( bCmd != null )
						{
							if ( bCmd.Command == pCmd )
							{
						
								switch( pIndx )
								{
									case 0:
										if ( bCmd.FileName == pStr ) 
										{ 
											return true; 
										}
										break;
									case 1:
										if ( bCmd.SValue2 == pStr ) 
										{ 
											return true; 
										}
										break;
								}
							}
						}
					}
				}
			}
			catch( Exception eErr ) 
			{ 
				PushbuttonPub.log.Err( CLASS_NAME + "InList()", pCmd + ", " + pStr + ", " + pIndx, eErr ); 
			}
			return false;
		}

		/// <summary>
		/// This will close a document
		/// </summary>
		/// <returns>
		/// true if it closed it else false
		/// </returns>
		private bool closeDocX()
		{ 
			try
			{
				if ( m_PushbuttonPub != null )
				{
					// The command's BFlag is passed to CloseDoc as the save choice.
					ANativeDoc docObject = getOpenDocX( m_Command.FileName );
					if ( docObject != null )
					{
						// An active document is closed only when running as a child application.
						if ( !docObject.IsActive || pbPub.IsChildApp )
						{
							docObject.CloseDoc( m_Command.BFlag );
							return true;
						}
					}
				}
			}
			catch( Exception eErr ) 
			{ 
				PushbuttonPub.log.Err( CLASS_NAME + "closeDocX()", null, eErr ); 
			}
			return false;
		}

		/// <summary>
		/// This will make the BATCH document active
		/// </summary>
		/// <param name="pDoc">The document to make active.</param>
		/// <returns>
		/// true if it was made active else false
		/// </returns>
		private bool ActivateDoc( ANativeDoc pDoc )
		{ 
			return true;
		}

		/// <summary>
		/// This handles the open PDF e.g. /i foo.pdf
		/// </summary>
		/// <returns>
		/// true if it was successful else false
		/// </returns>
		private bool processOpen()
		{
			ANativeDoc docObject = openDocX( m_Command.FileName );
			if ( docObject != null )
			{
				return ActivateDoc( docObject ); 
			}
			return false;
		}

		/// <summary>
		/// This handles the audit PDF e.g. /i foo.pdf
		/// </summary>
		/// <returns>
		/// true if it was successful else false
		/// </returns>
		private bool processAudit()
		{ 
			bool		bWasOpen	= false;
			ANativeDoc          docObject     = null;

			try
			{
				// is it open.
				docObject = getOpenDocX( m_Command.FileName );
				if ( docObject != null ) 
				{ 
					// it is open so just set the flag.
					bWasOpen = true; 
				}
				else
				{
					// open it
					docObject = openDocX( m_Command.FileName );
				}

				if ( docObject != null )
				{ 
					// assume we are good
					bool bRetVal = true;


					// make it active.
					bRetVal &= ActivateDoc( docObject );

					// audit it
					bRetVal &= docObject.ExeCmd( "AUDIT", m_Command.BFlag ? "TRUE" : "FALSE" );

					// close it if it wasn't open already

					if ( !bWasOpen ) { docObject.CloseDoc( m_Command.BFlag ); }

					return bRetVal;
				}
			}
			catch( Exception eErr ) 
			{ 
				PushbuttonPub.log.Err( CLASS_NAME + "processAudit()", null, eErr ); 
			} 
			return false;
		}

		// We get some events on file open here.
		private void OnDocOpen( string pFileName )
		{
			bool retVal = true;

			#region Process a PDF file
			// This handler runs for every document-open event. It only acts when the current
			// command is a plot in CMD_START whose file name matches the opened file exactly.
			if ( m_Command 
				!= null 
				&& m_Command.Command == BatchCommandEnum.BATCH_PLOT_DOC  // This is rendering the BatchCommand PDF
				&& m_Command.CommandState == BatchCommandState.CMD_START
				&& pFileName == m_Command.FileName
				)
			{
				try
				{
					PushbuttonPub.log.Begin( CLASS_NAME + "processPlotDoc" );
					ANativeDoc docObject = getOpenDocX( m_Command.FileName );
					if ( docObject == null ) 
					{ 
						retVal = false; 
					}

					// The state moves to CMD_PROCESSING before any work is done, so a second open
					// event for the same file no longer matches the check above.
					m_Command.CommandState = BatchCommandState.CMD_PROCESSING;
					string sLayoutName	= m_Command.SValue1;
					string sPageSetup	= m_Command.SValue2;
					string[] sSettings 	= m_Command.Settings;

					// Job options file from batch options.
					string theJobOptions	= batchOptionsForm.Data.GetString( "JobOptionsFile" );
					// Silent Plot
					bool   bSilent			= batchOptionsForm.Data.GetBool( "SilentPlot" );

					int	nLineQuality		= 0;
					// A LineQuality option of 0 gives 1200; any other value gives 600.
					nLineQuality		= ( batchOptionsForm.Data.GetInt( "LineQuality" ) == 0 ? 1200 : 600 );

					// New pub doc.
					if ( m_PubDoc == null ) { m_PubDoc = new PubDoc(); }
					AddToPubDocResultEnu aRes = AddToPubDocResultEnu.pbAddToPubDocSuccessful;

					if (retVal)
					{
						if ( sLayoutName.StartsWith( "*" ) ) { sLayoutName = docObject.CurrentSheetName; }
						// Override layout settings.
						if ( sLayoutName == "All Layouts" )
						{
							// Iterate through the layouts.
							for ( int i = 0; i < docObject.SheetCount; i++ )
							{
								sLayoutName = docObject.GetSheetName(i);
								// The sheet named "Model" is skipped when all layouts are plotted.
								if ( sLayoutName != "Model" )
								{
									if ( retVal ) { retVal &= ( PageSetupSwitch( docObject, sLayoutName, ref sPageSetup, ref sSettings, false ) == 0 ); }
									if ( retVal )
									{
										// Global Bookmark.
										if ( m_XmlW != null ) { m_XmlW.WriteStartElement("DrawingInfo"); }
										if ( m_XmlW != null ) { m_XmlW.WriteStartElement("FileName"); }
										if ( m_XmlW != null ) { m_XmlW.WriteString(Path.GetFileName(m_CurrentPDFFileName)); }
										if ( m_XmlW != null ) { m_XmlW.WriteEndElement(); }

										aRes			= docObject.PlotLayoutToPubDoc ( 
											ref m_PubDoc,
											sLayoutName,
											theJobOptions, 
											nLineQuality,
											bSilent,
											false,
											m_XmlW );
										retVal &= ( aRes == AddToPubDocResultEnu.pbAddToPubDocSuccessful );

										if ( m_XmlW != null ) { m_XmlW.WriteEndElement(); }
									}
									// The first failed sheet stops the loop, and the sheets after
									// it are not plotted.
									if ( !retVal ) { break; }
								}
							}
						}
						else
						{
							// Page Setup switch
							if ( retVal ) { retVal &= ( PageSetupSwitch( docObject, sLayoutName, ref sPageSetup, ref sSettings, false ) == 0 ); }
							if ( retVal )
							{
								// Global Bookmark.
								if ( m_XmlW != null ) { m_XmlW.WriteStartElement("DrawingInfo"); }
								if ( m_XmlW != null ) { m_XmlW.WriteStartElement("FileName"); }
								if ( m_XmlW != null ) { m_XmlW.WriteString(Path.GetFileName(m_CurrentPDFFileName)); }
								if ( m_XmlW != null ) { m_XmlW.WriteEndElement(); }

								aRes		= docObject.PlotLayoutToPubDoc( 
									ref m_PubDoc,
									sLayoutName,
									theJobOptions, 
									nLineQuality,
									bSilent,
									false,
									m_XmlW );

								if ( m_XmlW != null ) { m_XmlW.WriteEndElement(); }
							}
						}
					}

					retVal &= ( aRes == AddToPubDocResultEnu.pbAddToPubDocSuccessful );
				}
				catch( Exception eErr ) 
				{ 
					retVal = false;
					PushbuttonPub.log.Err( null, null, eErr );
				}
				finally
				{
					PushbuttonPub.log.End( retVal.ToString() );
					// The page setup is restored even after an exception. If the restore fails,
					// the plot is marked as failed too.
					retVal &= PageSetupRestore();
				}
				if ( !retVal ) { m_Command.CommandState = BatchCommandState.CMD_ERROR; }
			}
			#endregion
		}

		/// <summary>
		/// This handles the plot PDF e.g. /i foo.pdf
		/// </summary>
		/// <returns>
		/// true if it was successful else false
		/// </returns>
		private bool processPlotDoc()
		{
			try
			{
				ANativeDoc docObject = getOpenDocX( m_Command.FileName );
				// If the document is already active, no open event will come for it, so the
				// handler is called directly.
				if ( docObject != null && docObject.IsActive )
				{
					// The document is already active so we already sent the notifier
					OnDocOpen( docObject.FullName );
				}
				else
				{
					// We don't know when the document will get made active so close it.
					if ( docObject != null ) { docObject.CloseDoc( false ); }

					// Open the doc and wait for it to send us the notifier.
					docObject = openDocX( m_Command.FileName );
					// The open raises OnDocOpen synchronously, which does the plotting, so the
					// document can be closed right away.
					docObject.CloseDoc( false );
				}

				// The success of OnDocOpen is determined by the state.
				return ( m_Command.CommandState != BatchCommandState.CMD_ERROR );
			}
			catch( Exception eErr ) 
			{ 
				PushbuttonPub.log.Err( CLASS_NAME + "processPlotDoc()", null, eErr ); 
			}
			return false;
		}

		/// <summary>
		/// Convert the PDF pages to a PDF file.
		/// </summary>
		/// <returns>
		/// true if it was successful else false
		/// </returns>
		private bool processSave( int Hwnd )
		{ 
			try
			{
				// This is not  be open.  If it is we have a problem.
				if ( m_PubDoc == null ) { return false; }

				// Open In Viewer.
				bool bOpenInViewer	= batchOptionsForm.Data.GetBool( "OpenInViewer" );

				// Delete PostScript File
				bool bDeletePs		= batchOptionsForm.Data.GetBool( "DeletePs" );

				// Suppress Dialog?
				bool bSilentPlot	= batchOptionsForm.Data.GetBool( "SilentPlot" );

				// Add the page.
				string	sFileName	= m_Command.FileName;
				// When a print order is active, the PDF is written into the order's temporary
				// folder under the drawing's base name with a .pdf extension, not to the command's
				// file name.
				if ( bluePrintForm != null ) { sFileName = bluePrintForm.OrderTempDir + Path.GetFileNameWithoutExtension( m_Command.FileName ) + ".pdf"; }


				#region Set Page Blend Mode
				if ( m_PushbuttonPub.Plugin.GlobalConversionSettings.GetBool("LineMergeOn") )
				{ 
					string sBlendMode	= m_PushbuttonPub.Plugin.GlobalConversionSettings.GetString("LineMergeBlendMode");
					string sAlpha	= m_PushbuttonPub.Plugin.GlobalConversionSettings.GetString("LineMergeAlpha");
					double alpha	= 1.0;
					// If the alpha text does not parse, the alpha stays at 1.0.
					try { alpha = double.Parse( sAlpha, PushbuttonPub.NFI ); } catch { }

					m_PubDoc.SetPageTransparentcy( sBlendMode, alpha ); 
				}
				#endregion


				// Save das.
				pbSaveAsResultEnu aRes  = m_PubDoc.SaveAs( 
					Hwnd, 
					sFileName, 
					pbColorDepthEnu.c24BitColor,
					72, 
					bOpenInViewer,
					bDeletePs,
					bSilentPlot
					);

				// Work over - release the pdf document.
				m_PubDoc = null;

				return ( aRes == pbSaveAsResultEnu.SaveAsSuccessful ); 
			}
			catch( Exception eErr ) 
			{ 
				PushbuttonPub.log.Err( CLASS_NAME + "processSavePDF", null, eErr );
				return false;
			}  
		}

		/// <summary>	 
		/// Get/Set ShowProcess
		/// </summary>
		internal bool ShowProcess 
		{ 
			get { return m_bShowProcess; }
			set { m_bShowProcess = value; }
		}

		/// <summary>	 
		/// Start the batch plot.  In other words show the VirtualBatch settings.
		/// </summary>
		/// <param name="Hwnd"> This is the parent window hwnd. Make this -1 for no parent.</param>
		[ DispId(1) ]
		public bool Show( int Hwnd )
		{
			DialogResult aRes	= DialogResult.Cancel;
			try
			{
				PushbuttonPub.log.Begin( CLASS_NAME + "Show()" );
				if ( m_PushbuttonPub != null )
				{
					if ( m_PushbuttonPub.Plugin.SetBatchEnabled() )
					{
						WinWrapper wWrapper	= null;

						// Create an instance of the BatchPlotForm here, this
						// needs to only be done once and can be used multiple times
						// By doing this here, later calls to ShowDialog wont cause a
						// handle to get recreated that is already in use (before wShowError
						// is called on restart of a canceled batchPlotForm
						batchPlotForm			= new BatchPlotForm( this );
						if ( Hwnd == -1 ) 
						{ 
							// the window needs to be visible in the taskbar
							// in non window app cases if no window handle
							// is passed in.
							batchPlotForm.ShowInTaskbar = true;
							m_PushbuttonPub.Plugin.Owner = new WinWrapper( batchPlotForm.Handle );
						} 
						else 
						{ 
							// otherwise set the owner window to be the one
							// that is passed in.
							wWrapper				= new WinWrapper( (IntPtr )Hwnd ); 
							m_PushbuttonPub.Plugin.Owner = wWrapper;
						}

						do
						{
							if ( Hwnd == -1 ) { aRes = batchPlotForm.ShowDialog(); }
							else { aRes = batchPlotForm.ShowDialog( wWrapper ); }

							ProcessCommands( Hwnd, m_bShowProcess );

							// at this point the retry is active so we should be unlocked.
						}
							// while we don't have a ok or cancel we process the commands.
						while ( aRes == DialogResult.Retry );
					}
					m_PushbuttonPub.Plugin.ResetBatchEnabled();

					// This doesn't appear to cause any issues when running from VirtualBatch.  This provides
					// a clean restart from within a plug-in.
					batchPlotForm.Close(); 
					batchPlotForm.Dispose();
					batchPlotForm = null;
				}
			}
			catch( Exception eErr ) 
			{ 
				PushbuttonPub.log.Err( null, null, eErr ); 
			} 
			finally
			{
				PushbuttonPub.log.End( aRes.ToString() );
			}
			if ( batchPlotForm != null )
			{
				batchPlotForm.Close(); 
				batchPlotForm = null;
			}
			return ( aRes == DialogResult.OK );
		}

		/// <summary>	 
		/// Display the options form.
		/// </summary>
		/// <param name="Hwnd"> This is the parent window hwnd.</param>
		[ DispId(2) ]
		public bool ShowOptions( int Hwnd )
		{
			DialogResult aRes		= batchOptionsForm.ShowDialog( new WinWrapper( (IntPtr )Hwnd ) );
			return ( aRes == DialogResult.OK );
		}

		/// <summary>	 
		/// Add a command to audit a file to the batch queue
		/// </summary>
		/// <param name="pFileName"> The name of the file to audit</param>
		/// <param name="pSaveFile"> True to save the file</param>
		[ DispId(3) ]
		public BatchCommand AuditDoc( string pFileName, bool pSaveFile )
		{
			try
			{
				// Audit is the only command that skips duplicates: a second audit of the same file
				// name already in the queue returns null and adds nothing.
				if ( !InList( BatchCommandEnum.BATCH_AUDIT, pFileName, 0 ) )
				{
					BatchCommand tempCmd	= new BatchCommand();
					tempCmd.Command			= BatchCommandEnum.BATCH_AUDIT;
					tempCmd.FileName		= pFileName;
					tempCmd.BFlag			= pSaveFile;
					m_CmdQueue.Enqueue( tempCmd );
					return tempCmd;
				}
			}
			catch( Exception eErr )
			{ 
				PushbuttonPub.log.Err( CLASS_NAME + "AuditDoc()", pFileName, eErr );
			}
			return null;
		}

		/// <summary>	 
		/// Add a command to open a file to the batch queue
		/// </summary>
		/// <param name="pFileName"> The name of the file to open</param>
		[ DispId(4) ]
		public BatchCommand OpenDoc( string pFileName )
		{
			try
			{
				BatchCommand tempCmd	= new BatchCommand();
				tempCmd.Command			= BatchCommandEnum.BATCH_OPEN;
				tempCmd.FileName		= pFileName;
				m_CmdQueue.Enqueue( tempCmd );
				return tempCmd;
			}
			catch( Exception eErr ) 
			{ 
				PushbuttonPub.log.Err( CLASS_NAME + "OpenDoc()", pFileName, eErr ); 
			}
			return null;
		}


		/// <summary>	 
		/// Add a command to close a file to the batch queue
		/// </summary>
		/// <param name="pFileName"> The name of the file to close</param>
		/// <param name="pSaveFile"> True to save the file</param>
		[ DispId(5) ]
		public BatchCommand CloseDoc( string pFileName, bool pSaveFile )
		{
			try
			{
				BatchCommand tempCmd	= new BatchCommand();
				tempCmd.Command			= BatchCommandEnum.BATCH_CLOSE;
				tempCmd.FileName		= pFileName;
				tempCmd.BFlag			= pSaveFile;
				m_CmdQueue.Enqueue( tempCmd );

				return tempCmd;
			}
			catch( Exception eErr ) 
			{ 
				PushbuttonPub.log.Err( CLASS_NAME + "CloseDoc()", pFileName, eErr ); 
			}
			return null;
		}

		/// <summary>	 
		/// Add a command to create a PDF file to the batch queue
		/// </summary>
		/// <param name="pID">The ID of the document.</param>
		/// <param name="pFileName"> The name of the file to create</param>
		/// <param name="pLayoutName"> The name of the layout to ouput</param>
		/// <param name="pPageSetup"> The page setup type to use</param>
		/// <param name="pCustomSettings"> The custom page setup settings</param>
		[ DispId(6) ]
		public BatchCommand PlotDoc( 
			uint	pID, 
			string	pFileName, 
			string	pLayoutName,
			string  pPageSetup,
			string[] pCustomSettings
			)
		{
			try
			{
				BatchCommand tempCmd	= new BatchCommand();
				tempCmd.Command			= BatchCommandEnum.BATCH_PLOT_DOC;
				tempCmd.ID				= pID;
				tempCmd.FileName		= pFileName;
				tempCmd.SValue1			= pLayoutName;
				tempCmd.SValue2			= pPageSetup;
				tempCmd.Settings		= pCustomSettings;
				m_CmdQueue.Enqueue( tempCmd );
				return tempCmd;
			}
			catch( Exception eErr ) 
			{ 
				PushbuttonPub.log.Err( CLASS_NAME + "PlotDoc()", pFileName, eErr ); 
			}
			return null;
		}

		/// <summary>	 
		/// Add a command to close save a file to the batch queue
		/// </summary>
		/// <param name="pID"> The ID which identifies the document</param>
		/// <param name="pFileName"> The name of the file to close</param>
		[ DispId(7) ]
		public BatchCommand SaveAsPDF( uint pID, string pFileName )
		{
			try
			{
				BatchCommand tempCmd	= new BatchCommand();
				tempCmd.Command			= BatchCommandEnum.BATCH_SAVE_PDF;
				tempCmd.ID				= pID;
				tempCmd.FileName		= pFileName;
				m_CmdQueue.Enqueue( tempCmd );

				// Save the pdf file name to resume Blue Print
				m_PDFQueue.Enqueue(tempCmd.FileName);

				return tempCmd;
			}
			catch( Exception eErr ) 
			{ 
				PushbuttonPub.log.Err( CLASS_NAME + "SaveAsPDF()", pFileName, eErr ); 
			}
			return null;
		}


		/// <summary>	 
		/// Return the current BatchCommand.
		/// <para> Can be null, so NEVER assume it is NOT null.</para>
		/// </summary>
		[ DispId(8) ]
		public BatchCommand CurrentCommand { get { return m_Command; } }


		[ DispId(9) ]
		public bool CheckOpenDoc(string pFilename)
		{
			return false;
		}


		/// <summary>	 
		/// Return the open document for the given file name
		/// </summary>
		/// <param name="pFileName"> The name of the open file</param>
		[ DispId(10) ]
		public object GetOpenDoc( string pFileName )
		{
			return getOpenDocX( pFileName );
		}







		/// <summary>	 
		/// Process all the outstanding commands.  The processorder should be FIFO [First In First Out].
		/// </summary>
		/// <param name="Hwnd"> This is the parent window hwnd.</param>
		/// <param name="pShowProcess"> Show the process dialog to the user.</param>
		[ DispId(11) ]
		public void ProcessCommands( int Hwnd, bool pShowProcess )
		{
			bool retVal	  = true;
			bool bResult  = true;
			int nCounter = 0;

			//	  If only one job is added, just procces the job witout a dialog
			if (m_CmdQueue.Count <= 1) pShowProcess = false;

			try
			{

				PushbuttonPub.log.Begin( CLASS_NAME + "ProcessCommands()" );

				// We are running a batch
				m_PushbuttonPub.Plugin.PluginMode = epbPluginMode.BATCH;

				// Start the BluePrint session and set the user credential.
				if ( bluePrintForm != null ) 
				{
					// The order is sized by the save commands queued before processing begins.
					// Saves added while processing runs are not counted.
					nCounter = m_PDFQueue.Count;
					m_XmlW	= bluePrintForm.StartOrder( Hwnd, nCounter );
				}

				if ( pShowProcess ) 
				{
					// show progress dialog.
					batchProcessForm.ShowStatus( m_CmdQueue );
				}

				// process the commands
				while( m_CmdQueue.Count > 0 )
				{
					// We are not worng about gc here since we have our dependancies in other objects and they
					// will complain if they are not released.
					System.GC.Collect();
					System.GC.WaitForPendingFinalizers();

					// Let other threads work.
					Thread.Sleep( 100 );

					// Allow the process dialog to display.  Doesn't work though since we have a native doc
					Application.DoEvents();

					// Once the progress dialog reports a cancel, bResult stays false, so each
					// remaining command is dequeued and marked CMD_CANCEL without being run.
					if ( pShowProcess ) { bResult &= !batchProcessForm.Check(); }


					// m_Command is set before dispatch because every handler and OnDocOpen read
					// the current command from this field, not from a parameter.
					m_Command = (BatchCommand)m_CmdQueue.Dequeue();
					m_Command.CommandState = BatchCommandState.CMD_START;


					// Save the pdf file name to resume Blue Print
					if (( m_CurrentPDFFileName == null ) && ( m_PDFQueue.Count > 0 ))
					{
						m_CurrentPDFFileName	= (string )m_PDFQueue.Dequeue();
					}


					if ( pShowProcess )
					{
						if ( bResult ) { batchProcessForm.UpdateStatus( m_Command ); }
					}

					try
					{
						if ( bResult )
						{
							switch( m_Command.Command )
							{
								case BatchCommandEnum.BATCH_OPEN:
									retVal = processOpen();
									break;

								case BatchCommandEnum.BATCH_CLOSE:
									retVal = closeDocX();
									break;

								case BatchCommandEnum.BATCH_AUDIT:
									retVal = processAudit();
									break;

								case BatchCommandEnum.BATCH_PLOT_DOC:

									retVal = processPlotDoc();

									break;

								case BatchCommandEnum.BATCH_SAVE_PDF:

									retVal = processSave(Hwnd);

									m_CurrentPDFFileName	= null;

									break;
							}

							// A command counts as finished only if its handler returned true and
							// nothing set its state to CMD_ERROR; OnDocOpen reports plot failures
							// only through the state.
							if ( retVal && m_Command.CommandState != BatchCommandState.CMD_ERROR )
							{
								m_Command.CommandState = BatchCommandState.CMD_FINISH;
							}
							else 
							{ 
								m_Command.CommandState = BatchCommandState.CMD_ERROR;
								// When a print order is being built, the first failed command
								// stops the whole run, and the finally block then clears the
								// commands still queued.
								if ( bluePrintForm != null ) { break; }
							}
						}
						else 
						{ 
							m_Command.CommandState = BatchCommandState.CMD_CANCEL; 
						}
					}
					catch( Exception eErr ) 
					{ 
						PushbuttonPub.log.Err( null, null, eErr ); 
					}

					if ( pShowProcess ) { batchProcessForm.FinishItem(); }

					// reset command only once we are really done
					m_Command = null;
				}

				if ( pShowProcess ) { batchProcessForm.Hide(); }

				if ( bluePrintForm != null ) 
				{
					if ( m_XmlW != null )
					{
						// The order is submitted only when the number of PDFs in the order folder
						// equals the number of queued saves counted at the start. For example, 3
						// saves queued with 2 PDF files found cancels the order.
						if ( nCounter != Directory.GetFiles( bluePrintForm.OrderTempDir, "*.pdf" ).Length )
						{
							// We are missing some legs of the order.
							bluePrintForm.CancelOrder( Hwnd, false );
						}
						else if ( nCounter > 0 )
						{
							// It's not complete but the drawings we have are still functional.
							bluePrintForm.SubmitOrder( Hwnd );
						}
						else
						{
							bluePrintForm.CancelOrder( Hwnd, false );
						}
					}
					else
					{
						bluePrintForm.CancelOrder( Hwnd, true );
					}
				}
			}
			catch( Exception eErr ) 
			{ 
				PushbuttonPub.log.Err( null, null, eErr ); 
			}
			finally
			{ 
				PushbuttonPub.log.End( null );
				m_CurrentPDFFileName	= null;
				bluePrintForm			= null;
				m_XmlW					= null;

				// clear the queues, (if we canceled, then only BlueStamp commands can be left in the queue)
				m_PubDoc = null;
				// The queues and the PubDoc are always emptied here, so a later run never sees
				// commands left over from a cancelled or failed batch.
				if ( m_CmdQueue != null ) { m_CmdQueue.Clear(); }
				if ( m_PDFQueue != null ) { m_PDFQueue.Clear(); }

				if ( pShowProcess ) { batchProcessForm.Hide(); }

				// We are done running a batch
				m_PushbuttonPub.Plugin.PluginMode = epbPluginMode.NORMAL;
			}
		}



		[ DispId(12) ]
		public int PageSetupSwitch( ANativeDoc adoc, string pSheetName, ref string pType, ref string[] pCustomSettings, bool pDisplay )
		{
			// A null document returns 0, which callers treat as success.
			if ( adoc == null ) { return 0; }

			DialogResult rval	= 0;
			try
			{
				#region Save Settings.
				// Go to sheet.
				adoc.CurrentSheetName				= pSheetName;

				// Save the Native Settings, unless a switch of this document is still to be restored.
				if ( Restore_aNativeDoc != adoc )
				{
					Restore_drawingCustomSettings		= null;
					Restore_drawingPageSetupType		= pbPageSetupTypeEnu.pbNativePageSetup;
					Restore_aNativeDoc					= adoc;
					Restore_drawingPageSetupType		= Restore_aNativeDoc.PageSetup.PageSetupType;
					if ( Restore_drawingPageSetupType	== pbPageSetupTypeEnu.pbCustomPageSetup )
					{
						Restore_drawingCustomSettings	= Restore_aNativeDoc.GetNativeData( "Plots" );
					}
				}
				#endregion

				#region Apply my own PageSetup settings
				switch( pType )
				{
					case "Default":
						Restore_aNativeDoc.PageSetup.Initialize( Restore_aNativeDoc, pbPageSetupTypeEnu.pbNativePageSetup );
						break;
					case "Custom":
						// For "Custom", an empty or null settings array keeps the document's
						// existing custom data.
						if ( pCustomSettings != null && pCustomSettings.Length > 0 )
						{
							Restore_aNativeDoc.SetNativeData( "Plots", pCustomSettings );
						}
						Restore_aNativeDoc.PageSetup.Initialize( Restore_aNativeDoc, pbPageSetupTypeEnu.pbCustomPageSetup );
						break;
					case "Global":
						Restore_aNativeDoc.PageSetup.Initialize( Restore_aNativeDoc, pbPageSetupTypeEnu.pbGlobalPageSetup );
						break;
				}
				Restore_aNativeDoc.PageSetup.Update( Restore_aNativeDoc );
				#endregion

				// Run the page set up dialog to apply the custom setup changes.
				if ( pDisplay )
				{
					// Activate the page setup dialog
					pbPub.Plugin.SetSubActiveDoc( Restore_aNativeDoc );
					rval = (DialogResult)pbPub.GUI.ShowSingleTab( (int )batchPlotForm.Handle, "PDF Page Setup", 0 );

					// Client is changing the defaults so update form.
					if ( rval == DialogResult.OK )
					{
						switch( Restore_aNativeDoc.PageSetup.PageSetupType )
						{
							case pbPageSetupTypeEnu.pbNativePageSetup:
								pType				= "Default";
								break;
							case pbPageSetupTypeEnu.pbCustomPageSetup:
								pType				= "Custom";
								pCustomSettings		= Restore_aNativeDoc.GetNativeData( "Plots" );
								break;
							case pbPageSetupTypeEnu.pbGlobalPageSetup:
								pType				= "Global";
								break;
						}
					}
				}
			}
			catch( Exception eErr ) 
			{ 
				PushbuttonPub.log.Err( CLASS_NAME + "PageSetupSwitch()", null, eErr );
				rval = DialogResult.Abort;
			}
			finally
			{
				// The sub-active document is always cleared, even when no dialog was shown.
				pbPub.Plugin.SetSubActiveDoc( null );
			}
			// The result is 0 when no dialog is shown, the dialog result when one is shown, and
			// Abort after an exception.
			return (int)rval;
		}


		[ DispId(13) ]
		public bool PageSetupRestore()
		{ 
			if ( Restore_aNativeDoc == null ) { return false; }

			try
			{
				// Restore Native Settings.
				if ( Restore_drawingPageSetupType == pbPageSetupTypeEnu.pbCustomPageSetup && Restore_drawingCustomSettings != null ) 
				{
					Restore_aNativeDoc.SetNativeData( "Plots", Restore_drawingCustomSettings );
				}
				Restore_aNativeDoc.PageSetup.Initialize( Restore_aNativeDoc, Restore_drawingPageSetupType );
				Restore_aNativeDoc.PageSetup.Update( Restore_aNativeDoc );
				Restore_aNativeDoc = null;
			}
			catch( Exception eErr ) 
			{ 
				PushbuttonPub.log.Err( CLASS_NAME + "PageSetupRestore()", null, eErr );
				return false;
			}
			return true;
		}

		[ DispId(14) ]
		public bool BatchBluePrint( IWin32Window pOwner, bool pShowForm )
		{
			// Instance the child app if we have it.
			bluePrintForm			= new BluePrintForm();

			// Show BluePrint UI for input.
			if ( pShowForm )
			{
				DialogResult aRes	= bluePrintForm.ShowDialog( pOwner );
				if ( aRes == DialogResult.OK ) 
				{ 
					// dialog passed, use bp client
					return true;
				}
				else
				{
					// dialog canceled, don't use bp client
					bluePrintForm = null;
					return false;
				}
			}

			// show form not requested, use bp client
			return true;
		}

		public string GetDefaultLayout()
		{
			return batchOptionsForm.GetDefaultLayout();
		}

		public string GetDefaultPageSetup()
		{
			return batchOptionsForm.GetDefaultPageSetup();
		}

		/// <summary>	 
		/// Display help page for pIndex
		/// </summary>
		/// <param name="pIndex">The 0 based page number in the help .chm file</param>
		public static void ShowHelp( int pIndex )
		{
			try
			{
				PushbuttonPub.log.Begin( CLASS_NAME + "ShowHelp()" ); 
				// Nothing is shown until a help file path has been set by a manager's constructor.
				if ( m_sHelpFilePath != "" ) 
				{ 
					// The topic path is built from the index. For example, index 3 gives
					// "html\hs3.htm".
					string sURL		= "html\\hs" + pIndex + ".htm";
					Help.ShowHelp( null, m_sHelpFilePath, HelpNavigator.Topic, sURL ); 
				}
			}
			catch( Exception eErr ) { PushbuttonPub.log.Err( null, null, eErr ); }
			finally{ PushbuttonPub.log.End( "0" ); }
		}
	};
}
