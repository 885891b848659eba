// Stands in for the tools of the maker's PDF engine (Mirilix Brewery): the save-as dialog and the converter,
// which here is Ghostscript's pdfwrite device.
namespace Mirilix.Brewery.Tools
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.IO;
	using System.Text;
	using System.Windows.Forms;
	using Mirilix.Brewery.PDFMark;

	public class Utils
	{
		private Converter m_oConverter = new Converter();

		public Converter Converter
		{
			get { return m_oConverter; }
		}

		public string ShowSaveAs(IWin32Window pOwner, string pFileName, string pAppName, ref pbFileTypeEnu pFileType, bool pOverwritePrompt)
		{
			using (SaveFileDialog oDialog = new SaveFileDialog())
			{
				oDialog.Title = pAppName;
				oDialog.Filter = "PDF (*.pdf)|*.pdf|All files (*.*)|*.*";
				oDialog.OverwritePrompt = pOverwritePrompt;
				oDialog.FileName = Path.GetFileName(pFileName);
				string sFolder = Path.GetDirectoryName(pFileName);
				// A name with no folder, or only the "\" put before a never saved drawing's name, opens in the current folder.
				oDialog.InitialDirectory = (sFolder == null || sFolder.Trim('\\', '/').Length == 0) ? Environment.CurrentDirectory : sFolder;
				if (oDialog.ShowDialog(pOwner) != DialogResult.OK)
					return "";
				pFileType = pbFileTypeEnu.Pdf;
				return oDialog.FileName;
			}
		}
	}

	public class Converter
	{
		private static readonly string[] GS_PROGRAMS = { "gs", "gswin64c.exe", "gswin32c.exe" };
		private string m_sErrorDescription = "";

		public string ErrorDescription
		{
			get { return m_sErrorDescription; }
		}

		internal string Program
		{
			get
			{
				foreach (string sFolder in (Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator))
					foreach (string sProgram in GS_PROGRAMS)
						if (sFolder.Length > 0 && File.Exists(Path.Combine(sFolder, sProgram)))
							return Path.Combine(sFolder, sProgram);
				return null;
			}
		}

		internal bool IsAvailable
		{
			get { return Program != null; }
		}

		// Runs pdfwrite; on failure ErrorDescription holds Ghostscript's "Error:" line (else all it printed).
		internal bool Convert(string pTargetPdf, List<string> pArgs)
		{
			List<string> oArgs = new List<string> { "-q", "-dBATCH", "-dNOPAUSE", "-dALLOWPSTRANSPARENCY", "-sDEVICE=pdfwrite", "-sOutputFile=" + pTargetPdf };
			oArgs.AddRange(pArgs);
			StringBuilder oCommand = new StringBuilder();
			foreach (string sArg in oArgs)
				oCommand.Append('"').Append(sArg.Replace("\\", "\\\\").Replace("\"", "\\\"")).Append("\" ");

			ProcessStartInfo oStart = new ProcessStartInfo(Program, oCommand.ToString());
			oStart.UseShellExecute = false;
			oStart.CreateNoWindow = true;
			oStart.RedirectStandardOutput = true;
			oStart.RedirectStandardError = true;
			StringBuilder oOutput = new StringBuilder();
			using (Process oGs = new Process())
			{
				oGs.StartInfo = oStart;
				oGs.OutputDataReceived += delegate(object sender, DataReceivedEventArgs e) { if (e.Data != null) lock (oOutput) oOutput.AppendLine(e.Data); };
				oGs.ErrorDataReceived += delegate(object sender, DataReceivedEventArgs e) { if (e.Data != null) lock (oOutput) oOutput.AppendLine(e.Data); };
				oGs.Start();
				oGs.BeginOutputReadLine();
				oGs.BeginErrorReadLine();
				oGs.WaitForExit();
				string sOutput = oOutput.ToString();
				int iError = sOutput.IndexOf("Error:");
				m_sErrorDescription = (iError >= 0 ? sOutput.Substring(iError).Split('\n')[0] : sOutput).Trim();
				return oGs.ExitCode == 0 && File.Exists(pTargetPdf);
			}
		}
	}
}
