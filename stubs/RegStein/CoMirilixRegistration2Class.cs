// Stand-in for the maker's licence component (COM class CoMirilixRegistration2Class of RegSteinV).
// The licence service cannot be had, so this stand-in always refuses: nothing is ever registered,
// there is no serial number, and registering or releasing changes nothing.
namespace Mirilix.Interop.RegSteinV
{
	public class CoMirilixRegistration2Class
	{
		public int IsRegistered(int pProductCode)
		{
			return 0;
		}

		public string GetSerialNumber(int pProductCode)
		{
			return "";
		}

		public int RegisterSilent(int pFlags, string pSerialNumber, string pProductKey, int pProductCode)
		{
			return 0;
		}

		public int ShowInProcess(int pFlags, int pProductCode, int pHwnd)
		{
			return 0;
		}

		public int Unregister(int pProductCode, int pHwnd)
		{
			return 0;
		}
	}
}
