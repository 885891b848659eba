namespace Mirilix.SDK
{
    using System;
    using System.Windows.Forms;

	/// <summary>
	/// A wrapper class for winforms (TM), provide handle to the windows 32 interop...
	/// </summary>
    internal class WinWrapper : IWin32Window
    {
	    /// <summary>
	    /// Holds the caller's native window handle so it can be passed where WinForms expects an
	    /// IWin32Window owner.
	    /// </summary>
	    private IntPtr	hwnd;
	    
	    public WinWrapper(IntPtr handle)
	    {
		    hwnd = handle;
	    }
	    
        public IntPtr Handle { get { return this.hwnd; } }
    }
}
