/*
 * Keeps the AutoCAD PDF conversion options in the Windows registry and mirrors them into the base
 * settings store. The constructor reads each option from the per-user key, falling back to a
 * built-in default, and stores it with base.Set. It then builds the list of job-options names from
 * the SettingsFolder named in the machine-wide key and calls UpdateSettings. Update calls
 * UpdateSettings, reopens the per-user key and writes each option back, while Restore hands off to
 * RestoreSettings. The shared regKey must be opened before LoadSetting or SaveSetting run and
 * closed after them.
 */
using System;
using System.IO;
using System.Collections;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Mirilix.SDK;

namespace Mirilix.ZenroRel
{
	/// <summary>
	/// AutoCAD specific configuration view model
	/// </summary>
	public class AcadConversionSettings : AConversionSettings
	{
        #region member variables
        
		/// <summary>
		/// Prefix for the names passed to log.Begin, so Update logs
		/// "ZenroRel.AcadConversionSettings.Update()".
		/// </summary>
		private const string CLASS_NAME = "ZenroRel.AcadConversionSettings.";

		/// <summary>
		/// The same relative path is opened under both HKEY_CURRENT_USER and HKEY_LOCAL_MACHINE.
		/// </summary>
		private const string PBPDF_ACAD_SETTINGS_KEY = @"Software\Mirilix Software\Pushbutton PDF\AutoCAD";

		/// <summary>
		/// Defaults are strings because LoadSetting casts every registry value to string; the flags
		/// use "0" and "1".
		/// </summary>
		private const string DEFAULT_XFER_TEXT_HLINK	= "0";
		private const string DEFAULT_XFER_DRAWING_HLINK = "0";
		private const string DEFAULT_XFER_BLOCK_HLINK	= "0";
		private const string DEFAULT_XFER_VPORT_HLINK	= "0";
		private const string DEFAULT_XFER_BLOCK_ATTR	= "0";
		private const string DEFAULT_PROMPT_FOR_FILENAME= "1";
		private const string DEFAULT_DELETE_PS			= "1";
        private const string DEFAULT_VIEW_IN_READER      = "1";
        private const string DEFAULT_WHAT_TO_PLOT        = "0";
        private const string DEFAULT_LINE_QUALITY        = "0";
        private const string DEFAULT_JOB_OPTIONS		= "Graphics [600 dpi]";
        private const string DEFAULT_USE_LAST_PDF_FOLDER= "0";

        /// <summary>
        /// An empty default is still stored, since LoadSetting skips only null results.
        /// </summary>
        private const string DEFAULT_LAST_PDF_FOLDER    = "";

        private const string DEFAULT_INCLUDE_MODEL       = "0";
        private const string DEFAULT_APPEND_LAYOUT_NAME  = "0";
        private const string DEFAULT_LINE_MERGE          = "0";
        private const string DEFAULT_LINE_MERGE_BLENDMODE = "Darken";
        private const string DEFAULT_LINE_MERGE_ALPHA     = "1.0";

        /// <summary>
        /// These names serve both as registry value names and as keys into the base settings store.
        /// </summary>
        public const string TRANS_TEXT_HLINKS	= "TransferTextHlinks";
		public const string TRANS_DRAW_HLINKS	= "TransferDrawingHlinks";
		public const string TRANS_BLOCK_HLINKS	= "TransferBlockHlinks";
		public const string TRANS_VPORT_HLINKS	= "TransferVPortHlinks";
        public const string TRANS_ATTRIBUTES    = "TransferAttributes";
        public const string OPEN_IN_VIEWER		= "OpenInViewer";
        public const string WHAT_TO_PLOT        = "WhatToPlot";
        public const string LINE_QUALITY        = "LineQuality";
		public const string PROMPT_FILENAME     = "PromptForFileName";
		public const string DELETE_PS           = "DeletePs";
        public const string USE_LAST_PDF_FOLDER = "UseLastPDFFolder";
        public const string LAST_PDF_FOLDER     = "LastPDFFolder";
        public const string INCLUDE_MODEL       = "IncludeModel";
        public const string APPEND_LAYOUT_NAME  = "AppendLayoutName";

        public const string JOB_OPT_FILE		 = "JobOptionsFile";
        /// <summary>
        /// The list key is rebuilt by the constructor on each construction and is never written
        /// back by Update.
        /// </summary>
        public const string JOB_OPT_FILE_LIST    = "JobOptionsFileList";

        public const string LINE_MERGE           = "LineMergeOn";
        public const string LINE_MERGE_BLENDMODE = "LineMergeBlendMode";
        public const string LINE_MERGE_ALPHA     = "LineMergeAlpha";

        #endregion

        /// <summary>
        /// LoadSetting and SaveSetting use this handle without opening it themselves, so the caller
        /// opens it first and closes it afterwards.
        /// </summary>
        private Microsoft.Win32.RegistryKey regKey = null;

        /// <summary>
        /// Initializes the default values for all settings.
        /// </summary>
        public AcadConversionSettings()
		{
			// CreateSubKey opens the per-user key for writing, or creates it if it is missing.
			regKey = Registry.CurrentUser.CreateSubKey(PBPDF_ACAD_SETTINGS_KEY);

			if (regKey != null)
			{
                LoadSetting(TRANS_TEXT_HLINKS, DEFAULT_XFER_TEXT_HLINK);
				LoadSetting(TRANS_DRAW_HLINKS, DEFAULT_XFER_DRAWING_HLINK);
				LoadSetting(TRANS_BLOCK_HLINKS, DEFAULT_XFER_BLOCK_HLINK);
				LoadSetting(TRANS_VPORT_HLINKS, DEFAULT_XFER_VPORT_HLINK);
                LoadSetting(TRANS_ATTRIBUTES, DEFAULT_XFER_BLOCK_ATTR);
				LoadSetting(OPEN_IN_VIEWER, DEFAULT_VIEW_IN_READER);
                LoadSetting(WHAT_TO_PLOT, DEFAULT_WHAT_TO_PLOT);
                LoadSetting(LINE_QUALITY, DEFAULT_LINE_QUALITY);
				LoadSetting(PROMPT_FILENAME, DEFAULT_PROMPT_FOR_FILENAME);
				LoadSetting(DELETE_PS, DEFAULT_DELETE_PS);
                LoadSetting(USE_LAST_PDF_FOLDER, DEFAULT_USE_LAST_PDF_FOLDER);
                LoadSetting(LAST_PDF_FOLDER, DEFAULT_LAST_PDF_FOLDER);
                LoadSetting(INCLUDE_MODEL, DEFAULT_INCLUDE_MODEL);
                LoadSetting(APPEND_LAYOUT_NAME, DEFAULT_APPEND_LAYOUT_NAME);
                LoadSetting(JOB_OPT_FILE, DEFAULT_JOB_OPTIONS);
                LoadSetting(LINE_MERGE, DEFAULT_LINE_MERGE);
                LoadSetting(LINE_MERGE_BLENDMODE, DEFAULT_LINE_MERGE_BLENDMODE);
                LoadSetting(LINE_MERGE_ALPHA, DEFAULT_LINE_MERGE_ALPHA);
                                
				// Closed here because regKey is reassigned to the machine-wide key just below.
				regKey.Close();
			}

			// Get the list of job options.
			regKey = Registry.LocalMachine.OpenSubKey(PBPDF_ACAD_SETTINGS_KEY);
			// If the machine-wide key or its SettingsFolder value is absent, the list stays empty
			// and the per-user values loaded above are kept.
			string dir = (regKey != null) ? (string)regKey.GetValue("SettingsFolder") : null;
			if (regKey != null)
				regKey.Close();

			// Only the top level of the folder is searched. For example, "Graphics [600
			// dpi].JobOptions" gives the name "Graphics [600 dpi]", which is the form
			// DEFAULT_JOB_OPTIONS uses.
			string[] filenames = (dir != null) ? Directory.GetFiles(dir, "*.JobOptions") : new string[0];
			ArrayList files = new ArrayList();
			foreach (string filename in filenames)
			{
				string name = Path.GetFileNameWithoutExtension(filename);
				if (name != null)
				{
					files.Add(name);
				}
			}
			// The list is stored as an ArrayList of names rather than as a string.
			base.Set(JOB_OPT_FILE_LIST, files);
			base.UpdateSettings();
         }

        /// <summary>
        /// Loads the setting.
        /// </summary>
        /// <param name="pKey">The key value.</param>
        /// <param name="pDefaultValue">The default value.</param>
        private void LoadSetting(string pKey, object pDefaultValue)
		{
			string result = null;
			try
			{
				// GetValue returns the default when the value is absent. A non-string value, such
				// as a DWORD, makes the cast throw, and the catch below then uses the default.
				result = (string)regKey.GetValue(pKey, pDefaultValue);
			}
			catch(Exception)	// ignore any exceptions; fallback to the default values
			{
				result = (string)pDefaultValue;
            }

			// With the defaults passed by the constructor, a null result is never stored, while an
			// empty string is.
			if (result != null)
			{
				base.Set(pKey, result);
			}
		}

        /// <summary>
        /// Saves the setting.
        /// </summary>
        /// <param name="pKey">The key value.</param>
        private void SaveSetting(string pKey)
		{
			// Values are written as registry strings. A null value is skipped, which leaves
			// whatever is already in the registry unchanged.
			string value = base.GetString(pKey);
			if (value != null)
			{
				try
				{
					// A failed write is swallowed, so the remaining settings are still attempted.
					regKey.SetValue(pKey, value);
				}
				catch(Exception)	// ignore any exceptions
				{
				}

			}
        }

        #region public functions
        /// <summary>
        /// Updates the registry with the current settings.
        /// </summary>
        /// <returns></returns>
        [DispId(1)]
        public override int Update()
        {
            // Returns 0 on success and -1 if any exception reaches the catch below.
            int result = 0;

            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "Update()");

                // UpdateSettings runs before anything is read back with GetString for saving.
                base.UpdateSettings();

                // The key must be reopened here because the constructor closed it after loading.
                regKey = Registry.CurrentUser.CreateSubKey(PBPDF_ACAD_SETTINGS_KEY);

                if (regKey != null)
                {
                    SaveSetting(TRANS_TEXT_HLINKS);
                    SaveSetting(TRANS_DRAW_HLINKS);
                    SaveSetting(TRANS_BLOCK_HLINKS);
                    SaveSetting(TRANS_VPORT_HLINKS);
                    SaveSetting(TRANS_ATTRIBUTES);
                    SaveSetting(OPEN_IN_VIEWER);
                    SaveSetting(WHAT_TO_PLOT);
                    SaveSetting(LINE_QUALITY);
                    SaveSetting(PROMPT_FILENAME);
                    SaveSetting(DELETE_PS);
                    SaveSetting(USE_LAST_PDF_FOLDER);
                    SaveSetting(LAST_PDF_FOLDER);
                    SaveSetting(INCLUDE_MODEL);
                    SaveSetting(APPEND_LAYOUT_NAME);
					// Only the selected job-options name is persisted; the list of available names
					// is not.
					SaveSetting(JOB_OPT_FILE);
                    SaveSetting(LINE_MERGE);
                    SaveSetting(LINE_MERGE_BLENDMODE);
                    SaveSetting(LINE_MERGE_ALPHA);

                    regKey.Close();
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
                result = -1;
            }
            finally
            {
                // The result code is logged whether or not an exception occurred.
                PushbuttonPub.log.End(result.ToString());
            }
            return result;
        }


        /// <summary>
        /// Reads the values from the persistent store into memory
        /// </summary>
        [DispId(2)]
        public override void Restore()
        {
            // Exceptions are logged and swallowed, so the caller gets no sign of failure.
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "Restore()");

                base.RestoreSettings();
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
            }
            finally
            {
                PushbuttonPub.log.End(null);
            }
        }

		/// <summary>
		/// Gets the global (per-computer) setting.
		/// </summary>
		/// <param name="pKey">The value name.</param>
		/// <param name="pDefault">The default value.</param>
		/// <returns></returns>
		public static string GetGlobalSetting(string pKey, string pDefault)
		{
			// When the machine-wide key is absent, this returns "" rather than pDefault. pDefault
			// is used only when the key exists but the value does not.
			string value = "";
			RegistryKey localMachineRegKey = Registry.LocalMachine.OpenSubKey(PBPDF_ACAD_SETTINGS_KEY);
			if (localMachineRegKey != null)
			{
				// A value that is not a string makes this cast throw, and the exception reaches
				// the caller.
				value = (string)localMachineRegKey.GetValue(pKey, pDefault);
				localMachineRegKey.Close();
			}
			return value;
		}

		/// <summary>
		/// Sets the global (per-computer) setting.
		/// </summary>
		/// <param name="pKey">The value name.</param>
		/// <param name="pValue">The value.</param>
		public static void SetGlobalSetting(string pKey, string pValue)
		{
			// Open or create the local machine key.
			RegistryKey lmKey = Registry.LocalMachine.CreateSubKey(PBPDF_ACAD_SETTINGS_KEY);
			// Writing under HKEY_LOCAL_MACHINE generally needs elevated rights, and any exception
			// from CreateSubKey or SetValue reaches the caller.
			if (lmKey != null)
			{
				lmKey.SetValue(pKey, pValue);
				lmKey.Close();
			}
		}

        #endregion
    }
}
