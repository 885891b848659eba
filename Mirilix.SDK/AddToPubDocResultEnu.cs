namespace Mirilix.SDK
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// The Enumeration helps resolving the conflict of CLR ComVisible and Interop.PbPubImp conflicts.
	/// </summary>
	[GuidAttribute("E53F4797-BBB2-447e-A8F7-0B076146BA9B")]
	public enum AddToPubDocResultEnu
	{
		/// <summary>
		/// The only positive code, a warning. Callers testing for success should treat values
		/// greater than or equal to 0 as non-failures.
		/// </summary>
		pbWarnAcadPlotTypeNotSupportAnnotations = 1,		// warning :  It is not necessary to configure your target plot device to add annotations (secured links) to your files                                                                                    
    
		// Successful return
		pbAddToPubDocSuccessful = 0,	//		Successful

		
		// Terminated by user
		pbUserCancelled = -1,			// Aborted by user
	
		// System Exceptions
		pbRuntimeError = -2,							//		Runtime error
		pbCreateMirilixComponentsFailed = -3,			//		Create Mirilix Components failed
		pbNativeAppActiveXFailure = -4,					//		Native App Active X failure
		pbNativePlotSettingsNotExist = -5,				//		Native Plot Setting does not exist

		// Changing of the page setup failed
		pbLocateAnnotationCoordSysFailed = -6,			//		Locate CoordinateSystem Failed
		pbAcadSetPlotterSearchFolderFailed = -7,		//		Acad set plotter search folder failed
		pbAcadSetPlotterFailed = -8,					//		Acad Set plotter failed
		pbAcadSetMediaFailed = -9,						//		Acad Set Media Failed
		pbAcadSetViewFailed = -10,						//		Acad Set View failed
		/// <summary>
		/// Values are consecutive from -1 down to -13, and COM callers depend on these numbers, so
		/// existing values must not be renumbered.
		/// </summary>
		pbAcadPsPrinterDriverNotAvail = -11,
		
		// Failed
		pbAddPstoPubDocFailed = -12,					//		Adding PS into PluginToWorkWith's document failed
		pbLayoutNotExist = -13							//		Desired layout does not exist
	}
}
