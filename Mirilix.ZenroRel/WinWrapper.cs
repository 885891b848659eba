/*
 * Wraps a native window handle in IWin32Window so Windows Forms can use it as an owner.
 */
using System;
using System.Windows.Forms;
namespace Mirilix.ZenroRel
{
  #region WinWrapper // Join AutoCAD and Form
  class WinWrapper : IWin32Window
  {
    private IntPtr hwnd;
    /// <summary>
    /// Stores the handle unchecked, so a zero handle is accepted.
    /// </summary>
    public WinWrapper(IntPtr handle)
    {
      hwnd = handle;
    }
    public IntPtr Handle
    {
      get { return hwnd; }
    }
  }
  #endregion
}
