/*
 * Declares an IUnknown-based COM interface whose single init method receives an object marshaled
 * as a raw IUnknown pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace QUARORIO.cscx
{
    [ComVisible(true)]
    [Guid("F65B267E-9638-4C1E-9CBE-A0BE6892C744")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IInitInterface
    {
        void init([MarshalAs(UnmanagedType.IUnknown)] object pIUnknown);
    }
}
