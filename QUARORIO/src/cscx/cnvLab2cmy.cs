/*
 * Converts between Lab and three-ink CMY through a characterization built from a provider's
 * fulcrum patches. init reads every fulcrum, drops its black value, requires a full cube and
 * builds the grid. get_cmy1 and get_cmy3 invert from a target alone, get_cmy2 refines from current
 * inks and measured Lab, and get_lab runs forward. Unlike the ciecamBase converters, it uses Lab
 * values as given.
 */
using System;
using QUARORIO.ColorManagement;
using QUARORIO.ColorManagement.DeviceCharacterization;
using System.Runtime.InteropServices;

namespace QUARORIO.cscx {
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("46817662-7DB2-4AEF-AFA5-5570D3B67769")]
	[ComVisible(true)]
	public class cnvLab2cmy : Ilab2cmy, Icmy2lab, IInitInterface {
		private DeviceCharacterization3Inks devChar;

		#region Ilab2cmy Members

		public void get_cmy1(double target_L, double target_a, double target_b, out double c, out double m, out double y) {
			Lab target = new Lab(target_L, target_a, target_b);
			Lab2InkResult res = devChar.Lab2InkFromTarget(target);
			c = res.Inks[0];
			m = res.Inks[1];
			y = res.Inks[2];
		}

		/// <summary>
		/// The ref inks seed the search and receive the refined values.
		/// </summary>
		public void get_cmy2(double target_L, double target_a, double target_b, double current_L, double current_a, double current_b, ref double c, ref double m, ref double y) {
			Lab target = new Lab(target_L, target_a, target_b);
			Lab current = new Lab(current_L, current_a, current_b);
			double[] inks = new double[] { c, m, y };
			Lab2InkResult res = devChar.Lab2InkFromCurrent(target, current, inks);
			c = res.Inks[0];
			m = res.Inks[1];
			y = res.Inks[2];
		}

		public void get_cmy3(double target_L, double target_a, double target_b, out double c, out double m, out double y, out int isInGamut) {
			Lab target = new Lab(target_L, target_a, target_b);
			Lab2InkResult res = devChar.Lab2InkFromTarget(target);
			
			c = res.Inks[0];
			m = res.Inks[1];
			y = res.Inks[2];

			// Out-of-gamut results within 0.3 DeltaE of the target are still reported as in gamut:
			// 0.25 gives isInGamut 1, while 0.4 gives 0.
			if (res.OutOfGamut) {
				double deltaE = Lab.DeltaE(target, res.Current);
				if (deltaE < 0.3) {
					res.OutOfGamut = false;
				}
			} 

			isInGamut = (res.OutOfGamut) ? 0 : 1;
		}

		#endregion

		#region Icmy2lab Members

		public void get_lab(double cyan, double magenta, double yellow, out double L, out double a, out double b) {
			double[] inks = new double[] { cyan, magenta, yellow };
			Lab tmp = devChar.Ink2Lab(inks);
			L = tmp.L;
			a = tmp.a;
			b = tmp.b;
		}

		#endregion

		#region IInitInterface Members

		public void init(object pIUnknown) {
			IProvideFulcrums incoming = pIUnknown as IProvideFulcrums;
			if (incoming == null) {
				throw new ArgumentException();
			}

			// The fourth ink is fixed at 0, and each patch gets a four-value index with 0 for
			// black.
			DeviceCharacterizationCreator3Inks devCharCreator = new DeviceCharacterizationCreator3Inks(0);
			ColorSpaceDefinition cs3 = new ColorSpaceDefinition(ColorSpaceDefinition.ColorSpaceTypes.CMYKCMYKCMYK);

			int count;
			incoming.get_count(out count);
			for (int i = 0; i < count; i++) {
				double c, m, y, dummyK, L, a, b;
				incoming.get_fulcrum(i, out c, out m, out y, out dummyK, out L, out a, out b);

				double[] inks = new double[] { c, m, y, 0.0 };
				Lab valueLab = new Lab(L, a, b);
				DeviceCharacterizationPatch p = new DeviceCharacterizationPatch(cs3, inks, valueLab);
				devCharCreator.Add(p);
			}

			// Fails unless the patches cover 0 and 100 on each ink and every combination of the
			// shared steps.
			if (!devCharCreator.IsValid) {
				throw new ArgumentException(MXEngineMXCSCX.Properties.Resources.ErrorPatchMissing);
			}
			devChar = devCharCreator.CreateDeviceCharacterization();

			if (Marshal.IsComObject(incoming)) {
				Marshal.ReleaseComObject(incoming);
			}
			incoming = null;
		}

		#endregion
	}
}
