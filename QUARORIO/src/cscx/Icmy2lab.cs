/*
 * Declares an IUnknown COM interface with a fixed GUID that gives L, a and b for cyan, magenta and
 * yellow values.
 */
using System;
using System.Runtime.InteropServices;

namespace QUARORIO.cscx
{
    [ComVisible(true)]
    [Guid("E9DC3A34-A7F0-4721-A3DE-B4F9CF541E7E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface Icmy2lab
    {
        void get_lab(double cyan, double magenta, double yellow,
                     out double L, out double a, out double b);
    }
}
