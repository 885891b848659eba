/*
 * Registers the PDF add-in with Office through the registry and tracks whether it is switched on.
 * The constructor runs Init, which marks the plugin selected when the INSTALL value under the HKLM
 * settings key is "1". AddMenus sets that value to "1" and writes an add-in entry for Excel,
 * PowerPoint and Word, and DeleteMenus sets it back to "0". Each method logs a Begin and, from its
 * finally block, the matching End, even on the early return from a catch.
 */
namespace Mirilix.PbMngr5
{
	using System;
	using System.Windows.Forms;
	using Microsoft.Win32;

	/// <summary>
	/// Plugin for the office applications.
	/// </summary>
	public class OfficePlugin : MirilixPlugin
	{
		private const string REG_KEY_OFFICE = @"MirilixOfficeAddIn.Connect";
		private const string REG_MIRILIX_OFFICE = @"Software\Mirilix Software\Pushbutton PDF\Office";
		private const string KEY_MIRILIX_OFFICE = @"INSTALL";

		public OfficePlugin( string pOfficeKeyPath )
			: base( pOfficeKeyPath )
		{
			Init();
		}  // Constructor

		public override Boolean Init()
		{
			try
			{
				FormPbMngr.log.Begin( "OfficePlugin.Init" );
				m_sProductName = @"Microsoft Office";
				m_sDescription = @"Microsoft Office 2000, XP, 2003.";
				m_sAppFolder = "";

				// Selection is reset first, so a missing key or a value other than "1" leaves the
				// plugin unselected.
				m_bSelected = false;

				RegistryKey _Reg = Registry.LocalMachine.CreateSubKey( REG_MIRILIX_OFFICE );
				if ( _Reg != null )
				{
					m_bSelected = ((string) _Reg.GetValue( KEY_MIRILIX_OFFICE )) == "1";
					_Reg.Close();
				}
				// Reached only when nothing above threw; otherwise the flag keeps its prior value,
				// and that value is logged and returned.
				m_bIsInitialized = true;
			}
			catch ( Exception e )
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
				FormPbMngr.log.Begin( "OfficePlugin.AddMenus" );

				RegistryKey _Reg = Registry.LocalMachine.CreateSubKey( REG_MIRILIX_OFFICE );
				if ( _Reg != null )
				{
					_Reg.SetValue( KEY_MIRILIX_OFFICE, "1" );
					_Reg.Close();
				}

				// Each of the three applications gets the same key under its Addins path. It is
				// deleted from HKCU first, where the false argument keeps a missing key from being
				// an error, and is then created under HKLM.
				string sOfficeKeyPath = m_sRegKeyPath + @"\Excel\Addins\MirilixOfficeAddIn.Connect";
				Registry.CurrentUser.DeleteSubKey( sOfficeKeyPath, false );
				_Reg = Registry.LocalMachine.CreateSubKey( sOfficeKeyPath );
				_Reg.SetValue( "CommandLineSafe", 0 );
				_Reg.SetValue( "Description", "Mirilix PDF Office Add-In" );
				_Reg.SetValue( "FriendlyName", "MirilixOfficeAddIn" );
				_Reg.SetValue( "LoadBehavior", 3 );
				_Reg.Close();

				sOfficeKeyPath = m_sRegKeyPath + @"\PowerPoint\Addins\MirilixOfficeAddIn.Connect";
				Registry.CurrentUser.DeleteSubKey( sOfficeKeyPath, false );
				_Reg = Registry.LocalMachine.CreateSubKey( sOfficeKeyPath );
				_Reg.SetValue( "CommandLineSafe", 0 );
				_Reg.SetValue( "Description", "Mirilix PDF Office Add-In" );
				_Reg.SetValue( "FriendlyName", "MirilixOfficeAddIn" );
				_Reg.SetValue( "LoadBehavior", 3 );
				_Reg.Close();

				sOfficeKeyPath = m_sRegKeyPath + @"\Word\Addins\MirilixOfficeAddIn.Connect";
				Registry.CurrentUser.DeleteSubKey( sOfficeKeyPath, false );
				_Reg = Registry.LocalMachine.CreateSubKey( sOfficeKeyPath );
				_Reg.SetValue( "CommandLineSafe", 0 );
				_Reg.SetValue( "Description", "Mirilix PDF Office Add-In" );
				_Reg.SetValue( "FriendlyName", "MirilixOfficeAddIn" );
				_Reg.SetValue( "LoadBehavior", 3 );
				_Reg.Close();
			}
			catch ( Exception e )
			{
				// Writes made before the failing step stay in place; for example, INSTALL may
				// already be "1" while only the Excel entry exists.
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
				FormPbMngr.log.Begin( "OfficePlugin.DeleteMenus" );
				// Only the INSTALL flag is cleared; the add-in keys written by AddMenus are left
				// as they are.
				RegistryKey _Reg = Registry.LocalMachine.CreateSubKey( REG_MIRILIX_OFFICE );
				if ( _Reg != null )
				{
					_Reg.SetValue( KEY_MIRILIX_OFFICE, "0" );
					_Reg.Close();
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
		}   // DeleteMenus()

	}     // OfficePlugin class
}
