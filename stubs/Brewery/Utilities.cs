// Stands in for Mirilix.Brewery.Utilities of the maker's PDF engine: temp PostScript file names and the PDF printer.
// The printer itself (a Windows printer driver) is a plain stand-in that keeps its state in the registry.
namespace Mirilix.Brewery
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using Microsoft.Win32;

	public class Utilities
	{
		#region Constants
		private const string BREWERY_REG_KEY = @"Software\Mirilix Software\Brewery\V45";
		#endregion

		private static List<string> m_oTempFiles;
		private Printer m_oPrinter = new Printer();

		public Printer Printer
		{
			get { return m_oPrinter; }
		}

		/// <summary>
		/// A new temp PostScript file name in the Brewery temp folder; the file is removed when the process exits.
		/// </summary>
		public static string GetTempFile()
		{
			lock (typeof(Utilities))
			{
				if (m_oTempFiles == null)
				{
					m_oTempFiles = new List<string>();
					AppDomain.CurrentDomain.ProcessExit += delegate
					{
						foreach (string sTemp in m_oTempFiles)
							try { File.Delete(sTemp); } catch (Exception) { }
					};
				}
				string sFolder = Path.GetTempPath();
				using (RegistryKey oKey = Registry.LocalMachine.OpenSubKey(BREWERY_REG_KEY))
					if (oKey != null && oKey.GetValue("TempFolder") != null)
						sFolder = Path.Combine(sFolder, (string)oKey.GetValue("TempFolder"));
				Directory.CreateDirectory(sFolder);
				string sFile = Path.Combine(sFolder, "pb" + Guid.NewGuid().ToString("N") + ".ps");
				m_oTempFiles.Add(sFile);
				return sFile;
			}
		}
	}

	public class Printer
	{
		#region Constants
		private const string PRINTER_DRIVER_REG_KEY = @"Software\Mirilix Software\Brewery\V45\Printer Driver";
		#endregion

		public string Name
		{
			get { return Read("PrinterName"); }
		}

		public string DriverName
		{
			get { return Read("DriverName"); }
		}

		public bool Install()
		{
			using (RegistryKey oKey = Registry.LocalMachine.CreateSubKey(PRINTER_DRIVER_REG_KEY))
				oKey.SetValue("Installed", 1);
			return true;
		}

		public void Uninstall()
		{
			using (RegistryKey oKey = Registry.LocalMachine.CreateSubKey(PRINTER_DRIVER_REG_KEY))
				oKey.DeleteValue("Installed", false);
		}

		private static string Read(string pName)
		{
			using (RegistryKey oKey = Registry.LocalMachine.OpenSubKey(PRINTER_DRIVER_REG_KEY))
				return oKey == null ? null : (string)oKey.GetValue(pName);
		}
	}
}
