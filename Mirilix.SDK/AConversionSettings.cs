/*
 * Abstract COM-visible base for conversion settings that inherits DataHash's key/value store;
 * subclasses implement Update and Restore.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.SDK
{
	[Guid("A396B1B5-A95E-432a-BDFD-F1C1B018E56D")]
    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    abstract public class AConversionSettings : DataHash, IConversionSettings
    {
		[DispId(1)]
		public abstract int Update();

		[DispId(2)]
		public abstract void Restore();

		protected AConversionSettings()
		{   
		}
    }
}
