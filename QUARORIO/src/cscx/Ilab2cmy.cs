/*
 * Declares an IUnknown-based COM interface with three variants that convert a target Lab color
 * into cyan, magenta and yellow values.
 */
using System;
using System.Runtime.InteropServices;

namespace QUARORIO.cscx
{
    [ComVisible(true)]
    [Guid("037446C7-121C-4DDA-87E7-8CF17F2E2246")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface Ilab2cmy
    {
        void get_cmy1(double target_L, double target_a, double target_b,
                     out double c, out double m, out double y);
        /// <summary>
        /// Because c, m and y are ref, the caller's CMY values go in alongside the current Lab and
        /// may come back changed.
        /// </summary>
        void get_cmy2(double target_L, double target_a, double target_b,
                      double current_L, double current_a, double current_b,
                     ref double c, ref double m, ref double y);
        /// <summary>
        /// Returns the same out CMY values as get_cmy1, plus an int result in isInGamut.
        /// </summary>
        void get_cmy3(double target_L, double target_a, double target_b,
              out double c, out double m, out double y, out int isInGamut);
    }
}
