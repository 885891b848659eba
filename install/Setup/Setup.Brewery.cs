// What the installer of the PDF engine (Mirilix Brewery) writes: the PDF printer's names and its print monitor
// MicroBrw.exe (stand-in, built beside Setup.exe) in the install folder's "Printer Support".
namespace Mirilix.Setup
{
    using System;
    using System.IO;

    partial class Program
    {
        #region Brewery
        private const string REG_KEY_PRINTER_DRIVER = @"Software\Mirilix Software\Brewery\V45\Printer Driver";

        static partial void WriteBrewery(string pTarget)
        {
            SetHKLM(REG_KEY_PRINTER_DRIVER, "PrinterName", "Mirilix PDF Printer");
            SetHKLM(REG_KEY_PRINTER_DRIVER, "DriverName", "Mirilix PDF Driver");

            string sSupport = Path.Combine(Path.Combine(pTarget, "Pushbutton PDF"), "Printer Support");
            Directory.CreateDirectory(sSupport);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MicroBrw.exe"), Path.Combine(sSupport, "MicroBrw.exe"), true);
        }
        #endregion
    }
}
