/*
 * Declares the COM contracts the converters implement and consume: CMYK-to-Lab lookup, black
 * generation and the CIECAM02 switch, plus a managed batch lookup.
 */
using System;
using System.Runtime.InteropServices;
using QUARORIO.ColorManagement;

namespace QUARORIO.cscx {
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("E4BB63F1-CABF-447E-A19D-D2276D42AF9D")]
	public interface ICmykToLab {
		void get_lab(double target_c, double target_m, double target_y, double target_k, out double L, out double a, out double b);
	}

	/// <summary>
	/// Carries no COM attributes and takes a managed Lab array; cnvBlackGenerator.init tries it
	/// before ICmykToLab.
	/// </summary>
	public interface ICmykToLabBatch {
		void get_lab(double[,] cmyk, out Lab[] lab);
	}

	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("E76288CC-F3C1-4B34-9192-CC5126FA8749")]
	public interface IBlackGenerator {
		void get_black1(double target_L, double target_a, double target_b, out double key);
		/// <summary>
		/// key is both the starting black and the result.
		/// </summary>
		void get_black2(double target_L, double target_a, double target_b, double current_L, double current_a, double current_b, double cyan, double magenta, double yellow, ref double key);
	}

	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("8727B22C-C027-4CC3-B450-0BC68DB584A2")]
	public interface IEnableCIECAM02 {
		void enableCIECAM02();
	}
}
