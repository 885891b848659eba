/*
 * Installs and removes the PDF menu plug-in for an AutoCAD release whose files live under its own
 * install folder, and offers static helpers that locate and copy the product's PC3 plotter
 * configurations. The constructor runs Init, which reads the release key under the local machine
 * hive. Init marks the plug-in selected when the machine-level Applications\PushbuttonPDF key
 * holds the REGPATH value that AddMenus writes. AddMenus writes that key and copies bitmaps, menu
 * sources and the .pmp file; DeleteMenus removes the key and the same files.
 */
using System;
using Microsoft.Win32;
using System.IO;

namespace Mirilix.PbMngr5
{
	/// <summary>
	/// Base AutoCAD plugin implementation.
	/// </summary>
	public class AutoCADPlugin : MirilixPlugin
	{
		/// <summary>
		/// Product key read from both hives: InstallFolder comes from the local machine hive, and
		/// an optional PC3Path override comes from the current user.
		/// </summary>
		public const string REG_KEY_ACAD_APP		= @"Software\Mirilix Software\Pushbutton PDF\AutoCAD";

		/// <summary>
		/// Written as data into REGPATH by AddMenus and compared verbatim by Init, never opened as
		/// a key; changing it makes Init stop recognizing entries written with the old value.
		/// </summary>
		protected const string REG_KEY_ARX_PATH		= @"\\HKEY_LOCAL_MACHINE\Software\Mirilix Software\Pushbutton PDF\AutoCAD\ARX";
		/// <summary>
		/// Starts with a backslash because it is appended to the release key path held in
		/// m_sRegKeyPath.
		/// </summary>
		protected const string REG_KEY_ARX_SUBPATH	= @"\Applications\PushbuttonPDF";
		protected const int REG_KEY_ARX_LOADCTRLS = 2;
		protected const string BB_PDF_SM_BMP		= "BbPdfSm.bmp";
		protected const string BB_PDF_LG_BMP		= "BbPdfLg.bmp";
		protected const string BB_SET_SM_BMP		= "BbSetSm.bmp";
		protected const string BB_SET_LG_BMP		= "BbSetLg.bmp";
		protected const string BB_BAT_SM_BMP		= "BbBatSm.bmp";
		protected const string BB_BAT_LG_BMP		= "BbBatLg.bmp";
		protected const string BB_OLP_SM_BMP		= "BbOLPSm.bmp";
		protected const string BB_OLP_LG_BMP		= "BbOLPLg.bmp";
		protected const string BB_MENU_MNS			= "PbPDF.mns";
		protected const string BB_MENU_MNU			= "PbPDF.mnu";
		protected const string BB_MENU_MNC			= "PbPDF.mnc";
		protected const string BB_MENU_MNR			= "PbPDF.mnr";
		protected const string BB_PSDRV_PMP			= "Mirilix.pmp";
		protected const string PC3_PS6_HIGH			= "Mirilix PS6 HighRes.pc3";
		protected const string PC3_PS6_MID			= "Mirilix PS6 MidRes.pc3";
		protected const string PC3_PS7_HIGH			= "Mirilix PS7 HighRes.pc3";
		protected const string PC3_PS7_MID			= "Mirilix PS7 MidRes.pc3";
		protected const string PC3_PS8_HIGH			= "Mirilix PS8 HighRes.pc3";
		protected const string PC3_PS8_MID			= "Mirilix PS8 MidRes.pc3";

		/// <summary>
		/// Builds InstallFolder + "\PC3" from the machine key, so "C:\P" gives "C:\P\PC3", or ""
		/// when that key is absent. With pDefault false, a per-user PC3Path replaces it, and
		/// GetValue's default argument keeps the machine path when only that value is missing.
		/// </summary>
		public static string GetPC3Folder(bool pDefault)
		{
			string retPath	= "";

			RegistryKey key	= Registry.LocalMachine.OpenSubKey(REG_KEY_ACAD_APP);

			if (key != null)
			{
				retPath = key.GetValue("InstallFolder") + @"\PC3";
				key.Close();
			}
			if (pDefault == false)
			{
				key = Registry.CurrentUser.OpenSubKey(REG_KEY_ACAD_APP);

				if (key != null)
				{
					retPath = (string)key.GetValue("PC3Path", retPath);
					key.Close();
				}
			}
			return retPath;
		}

		public static bool CopyPC3FilesToFolder(string pDestFolder)
		{
			// Copy PC3 files from pack root to destination folder.
			try
			{
				// Reads from the machine-level folder, never from the per-user PC3Path override.
				string rootFolder = GetPC3Folder(true) + @"\";
				
				pDestFolder += @"\";
				
				// Each copy overwrites its target; the first failure stops the sequence, leaves
				// earlier copies in place, and is logged before returning false.
				File.Copy(rootFolder + PC3_PS6_HIGH, pDestFolder + PC3_PS6_HIGH, true);
				File.Copy(rootFolder + PC3_PS6_MID,  pDestFolder + PC3_PS6_MID, true);
				File.Copy(rootFolder + PC3_PS7_HIGH, pDestFolder + PC3_PS7_HIGH, true);
				File.Copy(rootFolder + PC3_PS7_MID,  pDestFolder + PC3_PS7_MID, true);
				File.Copy(rootFolder + PC3_PS8_HIGH, pDestFolder + PC3_PS8_HIGH, true);
				File.Copy(rootFolder + PC3_PS8_MID,  pDestFolder + PC3_PS8_MID, true);
			}
			catch (Exception e)
			{
				FormPbMngr.log.Err("AutoCADPlugin.CopyPC3FilesToFolder", null, e);
				return false;
			}
			return true;
		}

		/// <summary>Constructor.</summary>
		public AutoCADPlugin(string pAutoCadKeyPath) : base(pAutoCadKeyPath)
		{
			// Init is virtual, so a derived override runs here, before the derived constructor
			// body and with only its field initializers applied.
			Init();
		}

		/// <summary>
		/// Get init parameters from registry.
		/// Detect whether AutoCAD2000 is installed on the machine or not.
		/// </summary>
		public override bool Init()
		{
			RegistryKey key;

			try
			{
				FormPbMngr.log.Begin("AutoCADPlugin.Init");
				key = Registry.LocalMachine.OpenSubKey(m_sRegKeyPath);
				// Get install paths.
				m_sAppFolder = (string)key.GetValue("AcadLocation");

				// A missing, empty or "$empty$" location leaves m_bIsInitialized false, so AddTo
				// skips this plug-in; an absent product key throws on GetValue and ends the same
				// way through the catch.
				if ((m_sAppFolder != null) && (m_sAppFolder.Length > 0) && (m_sAppFolder != "$empty$"))
				{
					m_sProductName = (string)key.GetValue("ProductName");
					m_sDescription = m_sProductName;
					RegistryKey arxKey = Registry.LocalMachine.OpenSubKey(m_sRegKeyPath + REG_KEY_ARX_SUBPATH);
					if (arxKey != null)
					{
						// When the loader key is absent, m_bSelected keeps its prior value, which
						// is false right after construction.
						m_bSelected = (string)arxKey.GetValue("REGPATH") == REG_KEY_ARX_PATH;
						arxKey.Close();
					}
					m_bIsInitialized = true;
				}
				key.Close();
			}
			catch (Exception e)
			{
				FormPbMngr.log.Err(null, null, e);
			}
			finally
			{
				FormPbMngr.log.End(m_bIsInitialized.ToString());
			}
			return m_bIsInitialized;
		}

		/// <summary>
		/// Creates registry entries for loading menus.
		/// Copies pictures and menu files.
		/// </summary>
		public override bool AddMenus()
		{
			RegistryKey key;

			try
			{
				FormPbMngr.log.Begin("AutoCADPlugin.AddMenus");

				// Create registry item to load menu after AutoCAD starts.
				key = Registry.LocalMachine.CreateSubKey(m_sRegKeyPath + REG_KEY_ARX_SUBPATH);
				// Init reads these machine-level values back to report the plug-in as selected;
				// CreateSubKey opens an existing key, so a repeated call overwrites them.
				key.SetValue("REGPATH", REG_KEY_ARX_PATH);
				key.SetValue("LOADCTRLS", REG_KEY_ARX_LOADCTRLS, RegistryValueKind.DWord);
				key.Close();

				// Get install paths.
				key = Registry.LocalMachine.OpenSubKey(REG_KEY_ACAD_APP);
				string installPath	= (string) key.GetValue("InstallFolder");
				key.Close();
				string sourceFolder	= installPath + @"\Menus\";
				string destFolder	= m_sAppFolder + @"\Support\";
				string pc3Folder	= installPath + @"\PC3\";
				string pmpFolder	= m_sAppFolder + @"\Drv\";

				File.Copy(sourceFolder + BB_PDF_SM_BMP, destFolder + BB_PDF_SM_BMP, true);
				File.Copy(sourceFolder + BB_PDF_LG_BMP, destFolder + BB_PDF_LG_BMP, true);
				File.Copy(sourceFolder + BB_SET_SM_BMP, destFolder + BB_SET_SM_BMP, true);
				File.Copy(sourceFolder + BB_SET_LG_BMP, destFolder + BB_SET_LG_BMP, true);
				File.Copy(sourceFolder + BB_BAT_SM_BMP, destFolder + BB_BAT_SM_BMP, true);
				File.Copy(sourceFolder + BB_BAT_LG_BMP, destFolder + BB_BAT_LG_BMP, true);
				File.Copy(sourceFolder + BB_OLP_SM_BMP, destFolder + BB_OLP_SM_BMP, true);
				File.Copy(sourceFolder + BB_OLP_LG_BMP, destFolder + BB_OLP_LG_BMP, true);
				
				File.Copy(sourceFolder + BB_MENU_MNS,   destFolder + BB_MENU_MNS, true);
				File.Copy(sourceFolder + BB_MENU_MNU,   destFolder + BB_MENU_MNU, true);

				File.Copy(pc3Folder + BB_PSDRV_PMP,     pmpFolder  + BB_PSDRV_PMP, true);

				// Delete unused files.
				File.Delete(destFolder + BB_MENU_MNR);
				File.Delete(destFolder + BB_MENU_MNC);
			}
			catch (Exception e)
			{
				FormPbMngr.log.Err(null, null, e);
				return false;
			}
			finally
			{
				FormPbMngr.log.End(null);
			}
			return true;
		}

		/// <summary>Delete menu related files from AutoCAD.</summary>
		public override bool DeleteMenus()
		{
			RegistryKey key;

			try
			{
				FormPbMngr.log.Begin("AutoCADPlugin.DeleteMenus");
				// The false argument means a missing loader key is not an error, so removal also
				// works after a partial install.
				Registry.LocalMachine.DeleteSubKey(m_sRegKeyPath + REG_KEY_ARX_SUBPATH, false);

				key = Registry.LocalMachine.OpenSubKey(REG_KEY_ACAD_APP);
				string installPath	= (string) key.GetValue("InstallFolder");
				key.Close();
				string destFolder	= m_sAppFolder + @"\Support\";
				
				string pmpFolder	= m_sAppFolder + @"\Drv\";

				// File.Delete ignores absent files; only a missing folder or a locked file throws,
				// and that returns false with the registry key already removed.
				File.Delete(destFolder + BB_PDF_SM_BMP);
				File.Delete(destFolder + BB_PDF_LG_BMP);
				File.Delete(destFolder + BB_SET_SM_BMP);
				File.Delete(destFolder + BB_SET_LG_BMP);
				File.Delete(destFolder + BB_BAT_SM_BMP);
				File.Delete(destFolder + BB_BAT_LG_BMP);
				File.Delete(destFolder + BB_OLP_SM_BMP);
				File.Delete(destFolder + BB_OLP_LG_BMP);
				
				File.Delete(destFolder + BB_MENU_MNS);
				File.Delete(destFolder + BB_MENU_MNU);
				File.Delete(destFolder + BB_MENU_MNR);
				File.Delete(destFolder + BB_MENU_MNC);

				File.Delete(pmpFolder  + BB_PSDRV_PMP);
			}
			catch (Exception e)
			{
				FormPbMngr.log.Err(null, null, e);
				return false;
			}
			finally
			{
				FormPbMngr.log.End(null);
			}
			return true;
		}
	}
}
