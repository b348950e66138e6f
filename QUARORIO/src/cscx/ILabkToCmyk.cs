/*
 * Declares an IUnknown-based COM interface that turns a target Lab color and a black amount into
 * CMYK values, written either to out or to ref parameters.
 */
using System;
using System.Runtime.InteropServices;

namespace QUARORIO.cscx
{
    [ComVisible(true)]
    [Guid("6A9C6E33-2480-4034-8B70-2BA575D9A148")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ILabkToCmyk
    {
        void get_cmyk1(double target_L, double target_a, double target_b,
                  double black,
                  out double c, out double m, out double y, out double k);
        /// <summary>
        /// Because c, m, y and k are ref, the caller's CMYK values go in alongside the current Lab
        /// and may come back changed.
        /// </summary>
        void get_cmyk2(double target_L, double target_a, double target_b,
                  double current_L, double current_a, double current_b, double newBlack,
                  ref double c, ref double m, ref double y, ref double k);
    
    }
}
