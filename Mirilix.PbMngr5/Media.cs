namespace Mirilix.PbMngr5
{
    using System;
    using System.Windows.Forms;
    using Microsoft.Win32;

    /// <summary>
    /// A paper media entry kept in the registry.
    /// </summary>
    public sealed class Media : System.IComparable
    {
		/// <summary>
		/// Each media entry is stored as its own subkey under this path in HKEY_CURRENT_USER, keyed
		/// by media name.
		/// </summary>
		public const string REG_KEY_MEDIA = @"Software\Mirilix Software\Pushbutton PDF\AutoCAD\Media";

		// Private data members
		private string m_sLocalName;
		private string m_sMediaName;
		private string m_sFormName;
		private string m_sFormType;
		private double m_dWidth;
		private double m_dHeight;
		private bool m_bDisplay;	// Render the graphics?

		/// <summary>
		/// General constructor.
		/// </summary>
		/// <param name="pMediaName">The media name.</param>
		/// <param name="pLocalName">The local name.</param>
		/// <param name="pWidth">The media width.</param>
		/// <param name="pHeight">The media height.</param>
		public Media( string pMediaName, string pLocalName, double pWidth, double pHeight, bool pDisplay )
		{
			init( pMediaName, pLocalName, pWidth, pHeight, pDisplay );
		}   // Constructor


		/// <summary>
		/// Registry based constructor.
		/// </summary>
		/// <param name="pMediaName">The media name.</param>
		public Media( string pMediaName )
		{
			// Any failure while reading is logged and leaves every field unset, so LocalName,
			// FormName and MediaName may be null and a missing Width or Height stays 0.
			try
			{
				using ( RegistryKey _Reg = Registry.CurrentUser.OpenSubKey( REG_KEY_MEDIA + @"\" + pMediaName ) )
				{
					if ( _Reg != null )
					{
						string _LocalName = (string) _Reg.GetValue( "LocalName" );
						double _Width = double.Parse( (string) _Reg.GetValue( "Width" ) );
						double _Height = double.Parse( (string) _Reg.GetValue( "Height" ) );
						// An entry with no Display value is shown by default; any string other than
						// "1" hides it.
						bool _bDisplay = ((string) _Reg.GetValue( "Display", "1" )) == "1" ? true : false;
						init( pMediaName, _LocalName, _Width, _Height, _bDisplay );
					}
				}
			}
			catch ( Exception e )
			{
				FormPbMngr.log.Err( "Media.Media", pMediaName, e );
			}
		}   // Constructor


		/// <summary>
		/// FormName and FormType are derived from the local name, so they must be set here after
		/// m_sLocalName.
		/// </summary>
		private void init( string pMediaName, string pLocalName, double pWidth, double pHeight, bool pDisplay )
		{
			m_bDisplay = pDisplay;
			m_sLocalName = pLocalName;
			m_sMediaName = pMediaName;
			m_dWidth = pWidth;
			m_dHeight = pHeight;

			// FormName does not include the paper size.
			m_sFormName = null;
			try
			{
				// An empty local name leaves FormName null and FormType unset; a null local name
				// throws and falls to the catch below.
				if ( m_sLocalName.Length > 0 )
				{
					// FormName is the text before the first '(' in upper case; "Letter (8.5 x 11)"
					// gives "LETTER ". A '(' at index 0 keeps the whole name unchanged.
					int found = m_sLocalName.IndexOf( '(' );
					if ( found > 0 )
						m_sFormName = m_sLocalName.Substring( 0, found ).ToUpper();
					else
						m_sFormName = m_sLocalName;

					// FormType is the text before the first space in upper case, so "ISO A4 (210 x
					// 297)" gives "ISO".
					found = m_sLocalName.IndexOf( ' ' );
					if ( found > 0 )
						m_sFormType = m_sLocalName.Substring( 0, found ).ToUpper();
					else
						m_sFormType = "";
				}
			}
			catch ( Exception )
			{
				m_sFormName = m_sLocalName;
			}
		}   // init


		/// <summary>
		/// Implements IComparable method.
		/// </summary>
		public int CompareTo( object o )
		{
			// Order is by form name, then width, then height, then media name; null sorts before
			// any media, and a null name before any name.
			if ( o == null )
				return 1;

			if ( o.GetType() != this.GetType() )
				throw new ArgumentException();

			Media _That = (Media) o;

			int _result = string.Compare( this.FormName, _That.FormName );
			if ( _result != 0 )
				return _result;

			if ( this.Width < _That.Width ) return -1;
			if ( this.Width > _That.Width ) return 1;
			if ( this.Height < _That.Height ) return -1;
			if ( this.Height > _That.Height ) return 1;

			return string.Compare( this.MediaName, _That.MediaName );
		}   // CompareTo


		/// <summary>
		/// Writes values into the registry.
		/// </summary>
		public void Save()
		{
			try
			{
				RegistryKey _Reg = Registry.CurrentUser
					.CreateSubKey( REG_KEY_MEDIA + @"\" + m_sMediaName );
				if ( _Reg != null )
				{
					_Reg.SetValue( "LocalName", m_sLocalName );
					// Width and Height are written with the current culture and read back with
					// double.Parse, so both must run under the same culture.
					_Reg.SetValue( "Width", m_dWidth.ToString() );
					_Reg.SetValue( "Height", m_dHeight.ToString() );
					_Reg.SetValue( "Display", (m_bDisplay) ? "1" : "0" );
					_Reg.Close();
				}
			}
			catch ( Exception )
			{
			}
		}   // Save()

		#region Property methods
		public string LocalName
		{
			get
			{
				return m_sLocalName;
			}
		}   // LocalName


		public string FormName
		{
			get
			{
				return m_sFormName;
			}
		}   // FormName


		public string FormType
		{
			get
			{
				return m_sFormType;
			}
		}   // FormType


		public string MediaName
		{
			get
			{
				return m_sMediaName;
			}
		}   // MediaName


		public double Width
		{
			get
			{
				return m_dWidth;
			}
		}   // Width


		public double Height
		{
			get
			{
				return m_dHeight;
			}
		}   // Height


		public bool Display
		{
			get
			{
				return m_bDisplay;
			}
			set
			{
				m_bDisplay = value;
			}
		}   // Display

		#endregion

		public override string ToString()
		{
			return m_sLocalName;
		}

	}     // Media class
}
