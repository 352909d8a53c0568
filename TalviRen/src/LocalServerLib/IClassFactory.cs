/*
 * Redeclares COM IClassFactory under its standard IID so managed code can create instances and
 * lock the server through it.
 */
using System;
using System.Runtime.InteropServices;

namespace TalviRen.LocalServerLib {
	[ComImport, Guid("00000001-0000-0000-C000-000000000046"),
	 InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown), ComVisible(false)]
	public interface IClassFactory {
		void CreateInstance(IntPtr pUnkOuter, ref Guid riid,
			out IntPtr ppvObject);

		void LockServer([In] bool fLock);
	}
}
