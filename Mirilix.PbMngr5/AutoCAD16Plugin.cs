/*
 * Installs and removes the PDF menu plug-in for one AutoCAD release key by copying bitmaps, menu
 * sources and a plotter .pmp file into the user's roaming AutoCAD folders, and by writing a
 * per-user loader entry. The inherited constructor calls Init before this class's constructor body
 * runs. Init decides whether the product is present and whether the per-user loader entry already
 * matches the machine-wide one. AddMenus and DeleteMenus are reached through the base Update when
 * the checkbox state changes. Both resolve the roaming root through GetAcadAppDataPath, and both
 * act only when the product's Applications key exists under the local machine hive.
 */
using System;
using Microsoft.Win32;
using System.IO;

namespace Mirilix.PbMngr5
{
	/// <summary>
	/// Base AutoCAD2004 plugin implementation.
	/// </summary>
	public class AutoCAD16Plugin : AutoCADPlugin
	{
		/// <summary>
		/// Machine-wide source of the DESCRIPTION, LOADCTRLS and LOADER values that AddMenus copies
		/// into the per-user key and that Init compares against.
		/// </summary>
		private const string			REG_KEY_ARX16_PATH		= @"SOFTWARE\Mirilix Software\Pushbutton PDF\AutoCAD\ARX16";
		private string					m_sRegVersion;
		private const string			REG_KEY_ARX16_DESCRIPTION = @"DESCRIPTION";
		private const string			REG_KEY_ARX16_LOADCTRLS = @"LOADCTRLS";
		private const string			REG_KEY_ARX16_LOADER = @"LOADER";

		/// <summary>Constructor.</summary>
		public AutoCAD16Plugin(string pAutoCadKeyPath) : base(pAutoCadKeyPath)
		{
			try
			{
				// Takes the fourth backslash-separated segment as the release: "A\B\C\R16.1\D"
				// splits into five parts and yields "R16.1", while a segment such as "R15.0" fails
				// the prefix test below and is replaced by "R16.0".
				string[] vaKeyParts = pAutoCadKeyPath.Split('\\');

				if (vaKeyParts != null && vaKeyParts.Length > 3)
				{
					m_sRegVersion = vaKeyParts[3];
				}

				if (!m_sRegVersion.StartsWith("R16"))
				{
					m_sRegVersion = "R16.0";
				}
			}
			catch (Exception e)
			{
				FormPbMngr.log.Err("AutoCAD16Plugin.AutoCAD16Plugin", null, e);
			}
		}

		/// <summary>
		/// Get init parameters from registry.
		/// Detect whether AutoCAD2004 is installed on the machine or not.
		/// </summary>
		public override bool Init()
		{
			RegistryKey key;

			try
			{
				FormPbMngr.log.Begin("AutoCAD16Plugin.Init");
				key = Registry.LocalMachine.OpenSubKey(m_sRegKeyPath);

				// Get install paths.
				m_sAppFolder = (string)key.GetValue("AcadLocation");
				if ((m_sAppFolder != null) && (m_sAppFolder.Length > 0) && (m_sAppFolder != "$empty$"))
				{
					m_sProductName = (string)key.GetValue("ProductName");
					m_sDescription = m_sProductName;
					RegistryKey currKey;
					string machineLoader = "";
					string userLoader = "";
					// This is the per-user key that AddMenus writes; if the key is absent,
					// userLoader stays "", and if only the value is absent, it becomes null.
					currKey = Registry.CurrentUser.OpenSubKey(m_sRegKeyPath + REG_KEY_ARX_SUBPATH);
					if (currKey != null)
					{
						userLoader = (string)currKey.GetValue(REG_KEY_ARX16_LOADER);
						currKey.Close();
					}
					currKey = Registry.LocalMachine.OpenSubKey(REG_KEY_ARX16_PATH);
					if (currKey != null)
					{
						machineLoader = (string)currKey.GetValue(REG_KEY_ARX16_LOADER);
						currKey.Close();
					}
					// Selected means the per-user loader equals the machine-wide one that AddMenus
					// copies; when neither key exists, both sides stay "" and still compare equal.
					m_bSelected = userLoader == machineLoader;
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
		/// Returns the per-user RoamableRootFolder under the product key, or "" when that key is
		/// absent; the Support and Plotters paths are built from it.
		/// </summary>
		private string GetAcadAppDataPath()
		{
			RegistryKey key = Registry.CurrentUser.OpenSubKey(m_sRegKeyPath);
			string acadAppPath = "";
			if (key != null)
			{
				acadAppPath = (string)key.GetValue("RoamableRootFolder");
				key.Close();
			}
			return acadAppPath;
		}

		/// <summary>
		/// Creates registry entries for loading menus.
		/// Copies pictures and menu files.
		/// </summary>
		public override bool AddMenus()
		{
			RegistryKey key;	// Registry keys in the registry tree.

			try
			{
				FormPbMngr.log.Begin("AutoCAD16Plugin.AddMenus");

				// Registry settings are set in different hives for different versions.
				// Make sure the plug-in has been selected to install before proceeding.
				key = Registry.LocalMachine.OpenSubKey(m_sRegKeyPath + "\\Applications");
				// When the machine-level Applications key is absent, nothing is changed and the
				// method still returns true.
				if (key != null)
				{
					key.Close();

					// Create registry item to load menu after AutoCAD starts.
					key = Registry.LocalMachine.OpenSubKey(REG_KEY_ARX16_PATH);

					// CreateSubKey opens the key if it already exists, so repeating AddMenus
					// overwrites the three copied values instead of failing.
					RegistryKey userKey = Registry.CurrentUser.CreateSubKey(m_sRegKeyPath + REG_KEY_ARX_SUBPATH);
					userKey.SetValue(REG_KEY_ARX16_DESCRIPTION, key.GetValue(REG_KEY_ARX16_DESCRIPTION));
					userKey.SetValue(REG_KEY_ARX16_LOADCTRLS, key.GetValue(REG_KEY_ARX16_LOADCTRLS));
					userKey.SetValue(REG_KEY_ARX16_LOADER, key.GetValue(REG_KEY_ARX16_LOADER));

					userKey.Close();
					key.Close();

					// Get install paths.
					key = Registry.LocalMachine.OpenSubKey(REG_KEY_ACAD_APP);
					string installPath = (string)key.GetValue("InstallFolder");
					key.Close();
					string acadAppPath = GetAcadAppDataPath();
					string sourceFolder = installPath + @"\Menus\";
					string destFolder = acadAppPath + @"\Support\";
					string pc3Folder = installPath + @"\PC3\";
					string pmpFolder = acadAppPath + @"\Plotters\PMP Files\";

					// Each copy overwrites its target; the first failing copy skips the rest and
					// returns false, leaving the registry values above and any files already
					// copied in place.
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

					// The .pmp file comes from the install's PC3 folder rather than Menus, and
					// goes to the roaming Plotters\PMP Files folder.
					File.Copy(pc3Folder + BB_PSDRV_PMP,     pmpFolder  + BB_PSDRV_PMP, true);

					// Delete unused files.
					File.Delete(destFolder + BB_MENU_MNR);
					File.Delete(destFolder + BB_MENU_MNC);
				}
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

		/// <summary>Delete menu related files from AutoCAD2004.</summary>
		public override bool DeleteMenus()
		{
			try
			{
				FormPbMngr.log.Begin("AutoCAD16Plugin.DeleteMenus");

				// Registry settings are set in different hives for different versions.
				// Make sure the plug-in has been selected to install before proceeding.
				RegistryKey key = Registry.LocalMachine.OpenSubKey(m_sRegKeyPath + "\\Applications");
				if (key != null)
				{
					key.Close();

					// The false argument makes a missing key no error; once the key is removed,
					// the next Init compares "" against the machine loader and reports the plug-in
					// unselected.
					Registry.CurrentUser.DeleteSubKey(m_sRegKeyPath + REG_KEY_ARX_SUBPATH, false);
					
					string acadAppPath = GetAcadAppDataPath();
					string destFolder = acadAppPath + @"\Support\";
					string pmpFolder = acadAppPath + @"\Plotters\PMP Files\";

					// File.Delete ignores absent files, so removal continues after a partial
					// install; a missing folder still throws, which returns false.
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

					File.Delete(pmpFolder + BB_PSDRV_PMP);
				}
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
