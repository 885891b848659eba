using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;

namespace Mirilix.PbMngr5
{
	/// <summary>
	/// Base AutoCAD LT 2002 plugin implementation.
	/// </summary>
	public class AutoCADLtPlugin : AutoCADPlugin
	{
		protected const string BB_LT_MENU_MNS  = "PbPDFLt.mns";
		protected const string BB_LT_MENU_MNU  = "PbPDFLt.mnu";
		protected const string BB_LT_MENU_MNC  = "PbPDFLt.mnc";
		protected const string BB_LT_MENU_MNR  = "PbPDFLt.mnr";

		protected const string ACAD_MENU_MNS   = "aclt.mns";
		protected const string ACAD_MENU_MNU   = "aclt.mnu";
		protected const string ACAD_MENU_MNR   = "aclt.mnr";
		protected const string ACAD_MENU_MNC   = "aclt.mnc";

		/// <summary>Constructor.</summary>
		public AutoCADLtPlugin(string pAutoCADKeyPath) : base(pAutoCADKeyPath)
		{
		}

		/// <summary>
		/// Get init parameters from registry.
		/// Detect whether AutoCAD LT 2002 is installed on the machine or not.
		/// </summary>
		public override bool Init()
		{
			RegistryKey key;

			try
			{
				FormPbMngr.log.Begin("AutoCADLtPlugin.Init");
				key = Registry.LocalMachine.OpenSubKey(m_sRegKeyPath);

				// Get install paths.
				m_sAppFolder =  (string) key.GetValue("Location");
				if ((m_sAppFolder != null) && (m_sAppFolder.Length > 0) && (m_sAppFolder != "$empty$"))
				{
					m_sProductName = (string) key.GetValue("ProductName");
					// Fixed text rather than the registry ProductName.
					m_sDescription = "AutoCAD LT 2002.";
					m_bSelected = File.Exists(m_sAppFolder + @"\Support\" + "BB_" + ACAD_MENU_MNU);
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
		/// Copies pictures and menu files to AutoCAD LT 2002.
		/// </summary>
		public override bool AddMenus()
		{
			RegistryKey key;	// Registry keys in the registry tree.

			try
			{
				FormPbMngr.log.Begin("AutoCADLtPlugin.AddMenus");

				// Get install paths.
				key = Registry.LocalMachine.OpenSubKey(REG_KEY_ACAD_APP);
				string installPath =  (string) key.GetValue("InstallFolder");
				key.Close();
				string sourceFolder =  installPath + @"\Menus\";
				string destFolder =  m_sAppFolder + @"\Support\";

				// Copy menu files.
				File.Copy(sourceFolder + BB_PDF_SM_BMP,	destFolder + BB_PDF_SM_BMP, true);
				File.Copy(sourceFolder + BB_PDF_LG_BMP,	destFolder + BB_PDF_LG_BMP, true);
				File.Copy(sourceFolder + BB_SET_SM_BMP,	destFolder + BB_SET_SM_BMP, true);
				File.Copy(sourceFolder + BB_SET_LG_BMP,	destFolder + BB_SET_LG_BMP, true);
				
				// LT menu sources are copied under the non-LT names, which FileAppend then reads.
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
		/// Delete menu related files from AutoCAD LT 2002.
		/// </summary>
		public override bool DeleteMenus()
		{
			try
			{
				FormPbMngr.log.Begin("AutoCADLtPlugin.DeleteMenus");

				// Delete Menu related files.
				string destFolder =  m_sAppFolder + @"\Support\";
				File.Delete(destFolder + BB_PDF_SM_BMP);
				File.Delete(destFolder + BB_PDF_LG_BMP);
				File.Delete(destFolder + BB_SET_SM_BMP);
				File.Delete(destFolder + BB_SET_LG_BMP);

				File.Delete(destFolder + BB_MENU_MNS);
				File.Delete(destFolder + BB_MENU_MNU);

				// Restore original AutoDesk menu files.
				File.Copy(destFolder + "BB_" + ACAD_MENU_MNS,	destFolder + ACAD_MENU_MNS, true);
				File.Copy(destFolder + "BB_" + ACAD_MENU_MNU,	destFolder + ACAD_MENU_MNU, true);

				// Compiled backups may be absent; their restore failures are ignored so removal
				// continues, and a backup that was not restored is kept.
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
