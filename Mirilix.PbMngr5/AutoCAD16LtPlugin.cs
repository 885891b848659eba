using System;
using Microsoft.Win32;
using System.IO;

namespace Mirilix.PbMngr5
{
	/// <summary>
	/// Base AutoCAD LT 2004 plugin implementation.
	/// </summary>
	public class AutoCAD16LtPlugin : AutoCADLtPlugin
	{
		/// <summary>
		/// Per-user profile folder holding the Support directory this version uses instead of the
		/// install folder.
		/// </summary>
		private string m_sAcadCurrUserPath;

		/// <summary>Constructor.</summary>
		public AutoCAD16LtPlugin(string pAutoCadKeyPath) : base(pAutoCadKeyPath)
		{
		}

		/// <summary>
		/// Get init parameters from registry.
		/// </summary>
		public override bool Init()
		{
			RegistryKey key;

			try
			{
				FormPbMngr.log.Begin("AutoCAD16LtPlugin.Init");
				key = Registry.LocalMachine.OpenSubKey(m_sRegKeyPath);
				// Get install paths.
				m_sAppFolder =  (string) key.GetValue("Location");
				if ((m_sAppFolder != null) && (m_sAppFolder.Length > 0) && (m_sAppFolder != "$empty$"))
				{
					m_sProductName = (string) key.GetValue("ProductName");
					m_sDescription = "AutoCAD LT 2004.";
					// Example: "...\Application Data\Autodesk\" + product name + "\R9\" +
					// LangAbbrev value, e.g. "enu".
					m_sAcadCurrUserPath = GetCurrentUserAppDataPath() + @"\Autodesk\" + m_sProductName + @"\R9\"
									+ (string)key.GetValue("LangAbbrev");
					// As in the base LT class, the "BB_" backup marks the add-in as installed.
					m_bSelected = File.Exists(m_sAcadCurrUserPath + @"\Support\" + "BB_" + ACAD_MENU_MNU);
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
		/// Creates pictures and menu files for AutoCAD LT 2004.
		/// </summary>
		public override bool AddMenus()
		{
			RegistryKey key;	// Registry keys in the registry tree.

			try
			{
				FormPbMngr.log.Begin("AutoCAD16LtPlugin.AddMenus");

				// Get install paths.
				key = Registry.LocalMachine.OpenSubKey(REG_KEY_ACAD_APP);
				if (key != null)
				{
					string sourceFolder =  key.GetValue("InstallFolder") + @"\Menus\";
					string destFolder =  m_sAcadCurrUserPath + @"\Support\";
					key.Close();
					// Copy menu files.
					File.Copy(sourceFolder + BB_PDF_SM_BMP,	destFolder + BB_PDF_SM_BMP, true);
					File.Copy(sourceFolder + BB_PDF_LG_BMP,	destFolder + BB_PDF_LG_BMP, true);
					File.Copy(sourceFolder + BB_SET_SM_BMP,	destFolder + BB_SET_SM_BMP, true);
					File.Copy(sourceFolder + BB_SET_LG_BMP,	destFolder + BB_SET_LG_BMP, true);
					
					File.Copy(sourceFolder + BB_LT_MENU_MNS,destFolder + BB_MENU_MNS, true);
					File.Copy(sourceFolder + BB_LT_MENU_MNU,destFolder + BB_MENU_MNU, true);

					// Rename original AutoDesk menu files.
					File.Copy(destFolder + ACAD_MENU_MNS,	destFolder + "BB_" + ACAD_MENU_MNS, false);
					File.Copy(destFolder + ACAD_MENU_MNU,	destFolder + "BB_" + ACAD_MENU_MNU, false);
					File.Copy(destFolder + ACAD_MENU_MNR,	destFolder + "BB_" + ACAD_MENU_MNR, false);
					File.Copy(destFolder + ACAD_MENU_MNC,	destFolder + "BB_" + ACAD_MENU_MNC, false);
					
					// Add extra items to menus.
					FileAppend(destFolder + ACAD_MENU_MNS,	destFolder + BB_MENU_MNS);
					FileAppend(destFolder + ACAD_MENU_MNU,	destFolder + BB_MENU_MNU);

					// Delete unused files.
					File.Delete(destFolder + ACAD_MENU_MNR);
					File.Delete(destFolder + ACAD_MENU_MNC);
				}
				else
				{
					return false;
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

		/// <summary>
		/// Delete menu related files from AutoCAD LT 2004.
		/// </summary>
		public override bool DeleteMenus()
		{
			try
			{
				FormPbMngr.log.Begin("AutoCAD16LtPlugin.DeleteMenus");

				// Delete Menu related files.
				string destFolder =  m_sAcadCurrUserPath + @"\Support\";
				File.Delete(destFolder + BB_PDF_SM_BMP);
				File.Delete(destFolder + BB_PDF_LG_BMP);
				File.Delete(destFolder + BB_SET_SM_BMP);
				File.Delete(destFolder + BB_SET_LG_BMP);

				File.Delete(destFolder + BB_MENU_MNS);
				File.Delete(destFolder + BB_MENU_MNU);

				// Restore original AutoDesk menu files.
				File.Copy(destFolder + "BB_" + ACAD_MENU_MNS,	destFolder + ACAD_MENU_MNS, true);
				File.Copy(destFolder + "BB_" + ACAD_MENU_MNU,	destFolder + ACAD_MENU_MNU, true);

				// Compiled menu backups are optional; failures here are swallowed, and a backup
				// that was not restored is kept.
				try
				{
					File.Copy(destFolder + "BB_" + ACAD_MENU_MNR,	destFolder + ACAD_MENU_MNR, true);
					File.Delete(destFolder + "BB_" + ACAD_MENU_MNR);
				}
				catch (Exception)
				{
				}
				try
				{
					File.Copy(destFolder + "BB_" + ACAD_MENU_MNC,	destFolder + ACAD_MENU_MNC, true);
					File.Delete(destFolder + "BB_" + ACAD_MENU_MNC);
				}
				catch (Exception)
				{
				}

				File.Delete(destFolder + "BB_" + ACAD_MENU_MNS);
				File.Delete(destFolder + "BB_" + ACAD_MENU_MNU);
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
