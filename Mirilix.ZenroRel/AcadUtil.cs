/*
 * Reads a settings folder path from the local-machine registry and returns the base names of its
 * .JobOptions files, or an empty list when the key is absent or any step throws.
 */
using System;

using System.Collections;
using System.IO;
using System.Windows.Forms;

using Mirilix.Utilities;
using Microsoft.Win32;
using System.Xml.XPath;

namespace Mirilix.ZenroRel
{
	public class AcadUtil
	{
		private const string CLASS_NAME = "ZenroRel.AcadUtil.";

		//*******************************************************************************
		// Name: GetJobOptions
		// Desc: This method returns an ArrayList of the pre-sets
		//*******************************************************************
		public static ArrayList GetJobOptions()
		{
			ArrayList		alReturn = new ArrayList();
			string			strPath	= "";

			try
			{
				RegistryKey	rkAcad	= Registry.LocalMachine.OpenSubKey ( "Software\\Mirilix Software\\Pushbutton PDF\\AutoCAD" );
				if ( rkAcad != null )
				{
					strPath	= (string) rkAcad.GetValue ( "SettingsFolder" );
					rkAcad.Close ();

					// Each full path is reduced to its bare name, so Draft.JobOptions yields
					// Draft.
					string [] strFiles = Directory.GetFiles (strPath, "*.JobOptions" );
					for ( int i=0; i<strFiles.Length; ++i )
						strFiles [i] = Path.GetFileNameWithoutExtension ( strFiles [i] );
					alReturn.AddRange ( strFiles );
				}
			}
			catch ( Exception excUnhandled )
			{
				// Since AddRange is the last step, a failure here always leaves the returned list
				// empty.
				Mirilix.SDK.PushbuttonPub.log.Err ( CLASS_NAME+"GetJobOptions()", null, excUnhandled );
			}

			return ( alReturn );
		}
	}
}
