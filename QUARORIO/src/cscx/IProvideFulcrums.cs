/*
 * Declares an IUnknown-based COM interface exposing an indexed set of fulcrums, each pairing CMYK
 * with Lab values, plus a colors string and a name-to-index lookup.
 */
using System;
using System.Runtime.InteropServices;

namespace QUARORIO.cscx
{
    [Guid("2D42F945-77AE-4FE7-8F66-13D3663A771B")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IProvideFulcrums
    {
        /// <summary>
        /// Results come back only through out parameters, and method order fixes the COM vtable
        /// slots, so reordering breaks existing callers.
        /// </summary>
        void get_count([Out] out int count);
        void get_fulcrum([In] int index,
                        [Out] out double cyan, [Out] out double magenta, [Out] out double yellow, [Out] out double black,
                        [Out] out double L, [Out] out double a, [Out] out double b);
        void getColors([Out] out string colors);
        void getColorIndex([In] string name, [Out] out int index);
    }
}
