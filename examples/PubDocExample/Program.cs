// Example for SDK callers: a PDF from two PostScript pages of different sizes, with a red text stamp,
// a hyperlink and a custom info entry.  Usage: mono PubDocExample.exe [target.pdf]
namespace Mirilix.Examples
{
	using System;
	using System.IO;
	using Mirilix.SDK;

	public class Program
	{
		public static int Main(string[] args)
		{
			string sTarget = Path.GetFullPath(args.Length > 0 ? args[0] : "PubDocExample.pdf");
			PubDoc oDoc = new PubDoc();

			// Page 1: US Letter, the size its PostScript asks for.
			string sPage1 = oDoc.GetTempPsFileName();
			File.WriteAllText(sPage1, "%!PS\n<< /PageSize [612 792] >> setpagedevice\n"
				+ "0 0 1 setrgbcolor 4 setlinewidth 72 72 moveto 540 720 lineto stroke\n"
				+ "/Helvetica findfont 24 scalefont setfont 0 setgray 72 740 moveto (Page 1: Letter) show\nshowpage\n");
			// Page 2: drawn on Letter too, but added as A4 landscape (842 x 595 points).
			string sPage2 = oDoc.GetTempPsFileName();
			File.WriteAllText(sPage2, "%!PS\n<< /PageSize [612 792] >> setpagedevice\n"
				+ "0 0.5 0 setrgbcolor 36 36 770 523 rectstroke\n"
				+ "/Helvetica findfont 24 scalefont setfont 0 setgray 72 500 moveto (Page 2: A4 landscape) show\n"
				+ "0 0 1 setrgbcolor 72 80 moveto (www.example.com) show\nshowpage\n");

			oDoc.AddPage(sPage1, -1, -1, -1, 0, "");
			oDoc.AddPage(sPage2, 842, 595, -1, 0, "");

			oDoc.AddTextStamp(0, 306, 400, "APPROVED", "Helvetica-Bold", 48, unchecked((int)0xFFFF0000), 1);
			oDoc.AddHyperLink(1, 70, 72, 260, 104, "https://www.example.com");
			oDoc.AddCustomInfo("Project", "PubDoc example");
			oDoc.SetDocInfo("PubDoc example", Environment.UserName, DateTime.Now, DateTime.Now);

			pbSaveAsResultEnu eResult = oDoc.SaveAs(0, sTarget, pbColorDepthEnu.c24BitColor, -1, false, true, true);
			Console.WriteLine(eResult + " : " + sTarget);
			if (eResult != pbSaveAsResultEnu.SaveAsSuccessful)
				Console.WriteLine(oDoc.ConverterErrorDescription);
			return (int)eResult;
		}
	}
}
