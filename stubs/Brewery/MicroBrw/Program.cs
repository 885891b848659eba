// Stands in for MicroBrw.exe, the print monitor of the maker's PDF printer: a background program that runs
// until it is stopped, so the Administrator can show, restart and stop it.
namespace Mirilix.Brewery.MicroBrw
{
	using System.Threading;

	public class Program
	{
		public static void Main(string[] args)
		{
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
