using System;
using Microsoft.Win32;
using Mirilix.SDK;

namespace Mirilix.ZenroRel
{
	/// <summary>
	/// The PDF page setup of one AutoCAD layout. "Media" holds the canonical media name: the layout's own
	/// paper (native), the drawing's custom page setup data "Plots" (custom) or the per-user global page setup.
	/// </summary>
	public class AcadPageSetup : APageSetup
	{
		private const string CLASS_NAME = "ZenroRel.AcadPageSetup.";
		private const string REG_KEY_GLOBAL_PAGESETUP = @"Software\Mirilix Software\Pushbutton PDF\AutoCAD\PageSetup";

		public const string MEDIA = "Media";

		private string m_sSheetName;

		internal string SheetName
		{
			get { return m_sSheetName; }
		}

		public override bool Initialize(ANativeDoc pNativeDoc)
		{
			return Initialize(pNativeDoc, m_epbPageSetupType);
		}

		public override bool Initialize(ANativeDoc pNativeDoc, pbPageSetupTypeEnu pPageSetupType)
		{
			bool bRet = true;
			try
			{
				PushbuttonPub.log.Begin(CLASS_NAME + "Initialize()");
				AcadNativeDoc oDoc = (AcadNativeDoc)pNativeDoc;
				m_epbPageSetupType = pPageSetupType;
				m_sSheetName = oDoc.CurrentSheetName;

				string sMedia = oDoc.AcadDoc.ActiveLayout.CanonicalMediaName;
				if (pPageSetupType == pbPageSetupTypeEnu.pbCustomPageSetup)
				{
					string sCustom = oDoc.GetCustomMedia(m_sSheetName);
					if (sCustom != null)
					{
						sMedia = sCustom;
					}
				}
				else if (pPageSetupType == pbPageSetupTypeEnu.pbGlobalPageSetup)
				{
					RegistryKey oKey = Registry.CurrentUser.OpenSubKey(REG_KEY_GLOBAL_PAGESETUP);
					if (oKey != null)
					{
						sMedia = (string)oKey.GetValue(MEDIA, sMedia);
						oKey.Close();
					}
				}
				Set(MEDIA, sMedia);
				UpdateSettings();
				m_bIsInitialed = true;
			}
			catch (Exception oEx)
			{
				PushbuttonPub.log.Err(CLASS_NAME + "Initialize()", null, oEx);
				bRet = false;
			}
			finally
			{
				PushbuttonPub.log.End(bRet.ToString());
			}
			return bRet;
		}

		/// <summary>
		/// Stores the media where the page setup type keeps it; the native page setup is the drawing's own
		/// paper and is left as the drawing has it.
		/// </summary>
		public override bool Update(ANativeDoc pNativeDoc)
		{
			bool bRet = true;
			try
			{
				PushbuttonPub.log.Begin(CLASS_NAME + "Update()");
				if (m_epbPageSetupType == pbPageSetupTypeEnu.pbCustomPageSetup)
				{
					((AcadNativeDoc)pNativeDoc).SetCustomMedia(m_sSheetName, GetString(MEDIA));
				}
				else if (m_epbPageSetupType == pbPageSetupTypeEnu.pbGlobalPageSetup)
				{
					RegistryKey oKey = Registry.CurrentUser.CreateSubKey(REG_KEY_GLOBAL_PAGESETUP);
					oKey.SetValue(MEDIA, GetString(MEDIA));
					oKey.Close();
				}
				UpdateSettings();
			}
			catch (Exception oEx)
			{
				PushbuttonPub.log.Err(CLASS_NAME + "Update()", null, oEx);
				bRet = false;
			}
			finally
			{
				PushbuttonPub.log.End(bRet.ToString());
			}
			return bRet;
		}

		public override void Restore()
		{
			RestoreSettings();
		}

		public override void SetMedia(Media pMedia)
		{
			Set(MEDIA, pMedia.MediaName);
		}
	}
}
