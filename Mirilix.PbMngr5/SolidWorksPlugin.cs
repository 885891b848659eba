/*
 * Hooks the PDF application into SolidWorks by copying its CLSID into SolidWorks' registry keys.
 * The constructor runs Init, which counts the plugin as selected when the CLSID stored under the
 * HKLM settings key equals the default value of the HKCU startup key. AddMenus writes that CLSID
 * into the HKCU startup key and the HKLM applications key, and DeleteMenus removes both keys. Each
 * method logs Begin and, in its finally block, End.
 */
namespace Mirilix.PbMngr5
{
	using System;
	using System.Windows.Forms;
	using Microsoft.Win32;

	/// <summary>
	/// Plugin for SolidWorks.
	/// </summary>
	public class SolidWorksPlugin : MirilixPlugin
	{
		private const string REG_KEY_SW_CURRENTUSER = @"SOFTWARE\Solidworks\Startup\Applications\Mirilix Pushbutton PDF";
		private const string REG_KEY_SW_LOCALMACHINE = @"SOFTWARE\Solidworks\Applications\Mirilix Pushbutton PDF";
		private const string REG_KEY_SW_APP = @"Software\Mirilix Software\Pushbutton PDF\SolidWorks";

		public SolidWorksPlugin( string pKeyPath )
			: base( pKeyPath )
		{
			Init();
		}  // Constructor

		public override bool Init()
		{
			try
			{
				FormPbMngr.log.Begin( "SolidWorksPlugin.Init" );
				m_sAppFolder = "";
				m_sProductName = "SolidWorks";
				m_sDescription = "SolidWorks 2001, 2001p, 2003, 2004.";

				// If either key is missing, m_bSelected is not assigned here and keeps whatever
				// value it already had.
				RegistryKey _Reg = Registry.LocalMachine.OpenSubKey( REG_KEY_SW_APP );
				if ( _Reg != null )
				{
					RegistryKey _StartupReg = Registry.CurrentUser.OpenSubKey( REG_KEY_SW_CURRENTUSER );
					if ( _StartupReg != null )
					{
						// This is plain string equality, so when both values are absent (null ==
						// null) the plugin still counts as selected.
						m_bSelected = ((string) _Reg.GetValue( "CLSID" ) == (string)_StartupReg.GetValue( "" ));
						_StartupReg.Close();
					}
					_Reg.Close();
				}

				m_bIsInitialized = true;
			}
			catch( Exception e )
			{
				FormPbMngr.log.Err( null, null, e );
			}
			finally
			{
				FormPbMngr.log.End( m_bIsInitialized.ToString() );
			}
			return m_bIsInitialized;
		}   // Init()

		/// <summary>
		/// Adds menu items for this plugin.
		/// </summary>
		/// <returns>True on success, else false.</returns>
		public override Boolean AddMenus()
		{
			try
			{
				FormPbMngr.log.Begin( "SolidWorksPlugin.Init" );

				// When the settings key is absent, nothing is written and the method still returns
				// true.
				RegistryKey _Reg = Registry.LocalMachine.OpenSubKey( REG_KEY_SW_APP );
				if ( _Reg != null )
				{
					string _CLSID = (string)_Reg.GetValue( "CLSID" );
					_Reg.Close();

					_Reg = Registry.CurrentUser.CreateSubKey( REG_KEY_SW_CURRENTUSER );
					if ( _Reg != null )
					{
						_Reg.SetValue( "", _CLSID );
						_Reg.Close();
					}
					_Reg = Registry.LocalMachine.CreateSubKey( REG_KEY_SW_LOCALMACHINE );
					if ( _Reg != null )
					{
						_Reg.SetValue( "CLSID", _CLSID );
						_Reg.Close();
					}
				}
			}
			catch ( Exception e )
			{
				FormPbMngr.log.Err( null, null, e );
				return false;
			}
			finally
			{
				FormPbMngr.log.End( null );
			}
			return true;
		}   // AddMenus()

		/// <summary>
		/// Deletes menu items for this plugin.
		/// </summary>
		/// <returns>True on success, else false.</returns>
		public override Boolean DeleteMenus()
		{
			try
			{
				FormPbMngr.log.Begin( "SolidWorksPlugin.DeleteMenus" );
				// The false arguments keep a missing key from being an error, so calling this
				// twice still returns true.
				Registry.CurrentUser.DeleteSubKey( REG_KEY_SW_CURRENTUSER, false );
				Registry.LocalMachine.DeleteSubKey( REG_KEY_SW_LOCALMACHINE, false );
			}
			catch ( Exception e )
			{
				FormPbMngr.log.Err( null, null, e );
				return false;
			}
			finally
			{
				FormPbMngr.log.End( null );
			}
			return true;
		}   // DeleteMenus()

	}     // SolidWorksPlugin class
}
