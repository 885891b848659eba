  using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Mirilix.SDK.Batch
{
	/// <summary>	
	/// Command object that is sent to the manager for processing.
	/// It contains the command and all the commands arguments.
	/// </summary>
	[ GuidAttribute("7BBA9769-6AA6-450f-ABBE-DD5B5771A18D")]
	public class BatchCommand : IBatchCommand  
	{ 
    /// <summary>
    /// These strings are the display names that ToString returns for each command.
    /// </summary>
    const string BATCH_OPEN_STR = "Open";
    const string BATCH_CLOSE_STR = "Close";
    const string BATCH_AUDIT_STR = "Audit";
    const string BATCH_PLOT_DOC_STR  = "Convert";
    const string BATCH_SAVE_PDF_STR = "Save PDF";
    const string BATCH_NOTHING_STR = "No command";

    /// <summary>
    /// An idle command shows an empty status text.
    /// </summary>
    const string BATCH_IDLE_STR = "";
    /// <summary>
    /// Start and processing show the same text, so the user sees no difference between the two
    /// states.
    /// </summary>
    const string BATCH_START_STR = "Processing";
    const string BATCH_PROCESSING_STR = "Processing";
    const string BATCH_FINISH_STR = "Done";
    const string BATCH_CANCEL_STR = "Cancel";
    const string BATCH_ERROR_STR = "Error";

		// members
		BatchCommandEnum	m_Command	  = BatchCommandEnum.BATCH_NOTHING;
		BatchCommandState	m_State		  = BatchCommandState.CMD_IDLE;
		uint			 m_ID			= 0;
		/// <summary>
		/// The constructor replaces this initial file name with an empty string.
		/// </summary>
		string	  m_FileName	= "Temp.txt";
		string   m_SValue1	    = System.String.Empty;
		string   m_SValue2	    = System.String.Empty;
		bool	 m_Flag   = false;

		/// <summary>
		/// Settings hold custom page setup data for plot commands and stay null for all other
		/// commands.
		/// </summary>
		private string[]	m_sSettings	= null;

		/// <summary>	 
		/// Batch comman object.
		/// </summary>
		public BatchCommand()
		{
			m_Command	= BatchCommandEnum.BATCH_NOTHING;
			m_State		= BatchCommandState.CMD_IDLE;
			m_ID		= 0;
			m_FileName  = System.String.Empty;
			m_SValue1	= System.String.Empty;
			m_SValue2	= System.String.Empty;
			m_Flag	    = false;
			m_sSettings	= null;
		}

		/// <summary>	 
		/// Get/Set Property Command
		/// </summary>
		[ DispId(1) ]
		public BatchCommandEnum Command { 
			get { return m_Command; }
			set { m_Command = value; }
		}
		/// <summary>	 
		/// Get/Set Property ID
		/// </summary>
		[DispId(2)]
		public uint ID { 
			get { return m_ID;}
			set { m_ID = value; }
		}
		/// <summary>	 
		/// Get/Set Property FileName
		/// </summary>
		[ DispId(3) ]
		public string FileName { 
			get { return m_FileName;}
			set { m_FileName = value; }
		}
		/// <summary>	 
		/// Get/Set Property State
		/// </summary>
		[ DispId(4) ]
		public BatchCommandState CommandState 
		{ 
			get { return m_State;}
			set { m_State = value; }
		}
		/// <summary>	 
		/// Get/Set Property SValue1
		/// </summary>
		[ DispId(5) ]
		public string SValue1 { 
			get { return m_SValue1;}
			set { m_SValue1 = value; }
		}
		/// <summary>	 
		/// Get/Set Property SValue2
		/// </summary>
		[ DispId(6) ]
		public string SValue2 { 
			get { return m_SValue2;}
			set { m_SValue2 = value; }
		}
		/// <summary>	 
		/// Get/Set Property Flag
		/// </summary>
		[ DispId(7) ]
		public bool BFlag { 
			get { return m_Flag;}
			set { m_Flag = value; }
		}
		/// <summary>	 
		/// Retutn command as a string
		/// </summary>
		[ DispId(8) ]
		public override string ToString()
		{ 
			// Values that no case lists give an empty string.
			string sRetVal ="";

			switch( m_Command )
			{ 
				case BatchCommandEnum.BATCH_OPEN:
					sRetVal = BATCH_OPEN_STR; 
					break;

				case BatchCommandEnum.BATCH_CLOSE:
					sRetVal = BATCH_CLOSE_STR;
					break;

				case BatchCommandEnum.BATCH_AUDIT:
					sRetVal = BATCH_AUDIT_STR;
					break;

				case BatchCommandEnum.BATCH_PLOT_DOC: 
					sRetVal = BATCH_PLOT_DOC_STR;
					break;
				
				case BatchCommandEnum.BATCH_SAVE_PDF:
					sRetVal = BATCH_SAVE_PDF_STR;
					break;

				// BATCH_NOTHING is the value a new command starts with until a command type is
				// assigned.
				case BatchCommandEnum.BATCH_NOTHING:
					sRetVal = BATCH_NOTHING_STR;
					break;
			}
			return sRetVal;
		}

		/// <summary>	 
		/// Get/Set Property Settings
		/// </summary>
		[ DispId(9) ]
		public string[] Settings 	        
		{       
			get { return m_sSettings;}      
			set { m_sSettings = value;}     
		}         


		/// <summary>	 
		/// Return the state as a string
		/// </summary>
		[ DispId(10) ]
		public string StateString() 
		{ 
			// States that no case lists give an empty string.
			string sRetVal = "";

			switch ( m_State )
			{
				case BatchCommandState.CMD_IDLE:
					sRetVal = BATCH_IDLE_STR;
					break;
				case BatchCommandState.CMD_START:
					sRetVal = BATCH_START_STR;
					break;
				case BatchCommandState.CMD_PROCESSING:
					sRetVal = BATCH_PROCESSING_STR;
					break;
				case BatchCommandState.CMD_FINISH:
					sRetVal = BATCH_FINISH_STR;
					break;
				case BatchCommandState.CMD_CANCEL:
					sRetVal = BATCH_CANCEL_STR;
					break;
				case BatchCommandState.CMD_ERROR:
					sRetVal = BATCH_ERROR_STR;
					break;
			}
			return sRetVal;
		}
	};
}
