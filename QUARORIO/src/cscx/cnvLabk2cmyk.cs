/*
 * Converts between Lab and CMYK through a four-ink characterization built from fulcrum patches. It
 * also implements the single and batch CMYK-to-Lab lookups that cnvBlackGenerator.init samples.
 * All Lab passing in or out goes through ciecamBase.cnv, so it uses the working space chosen
 * before init. The inverse methods keep black at the caller's value and solve only C, M and Y.
 */
using System;
using QUARORIO.ColorManagement;
using QUARORIO.ColorManagement.DeviceCharacterization;
using System.Runtime.InteropServices;

namespace QUARORIO.cscx {
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("41E9E434-B784-4DEF-B713-FF0AE329030E")]
	[ComVisible(true)]
	public class cnvLabk2cmyk : ciecamBase, ILabkToCmyk, ICmykToLab, IInitInterface, ICmykToLabBatch {
		private DeviceCharacterization4Inks devChar;

		#region ILabkToCmyk Members

		public void get_lab(double cyan, double magenta, double yellow, double black, out double L, out double a, out double b) {
			double[] inks = new double[] { cyan, magenta, yellow, black };
			Lab tmp = devChar.Ink2Lab(inks);
			cnv(tmp, out L, out a, out b);
		}

		/// <summary>
		/// Computes all rows first, then converts each result from the working space back to Lab in
		/// place.
		/// </summary>
		public void get_lab(double[,] cmyk, out Lab[] lab) {
			int count = cmyk.GetLength(0);
			lab = new Lab[count];
			devChar.Ink2Lab(cmyk, lab);

			for (int i = 0; i < count; i++) {
				double L, a, b;
				cnv(lab[i], out L, out a, out b);
				lab[i].L = L;
				lab[i].a = a;
				lab[i].b = b;
			}
		}

		public void get_cmyk1(double target_L, double target_a, double target_b, double black, out double c, out double m, out double y, out double k) {
			Lab target = cnv(target_L, target_a, target_b);
			// Solves C, M and Y with black held at the given value; k just echoes it.
			Lab2InkResult res = devChar.Lab2InkFromTarget(target, black);
			
			c = res.Inks[0];
			m = res.Inks[1];
			y = res.Inks[2];
			k = black;
		}

		public void get_cmyk2(double target_L, double target_a, double target_b, double current_L, double current_a, double current_b, double newBlack, ref double c, ref double m, ref double y, ref double k) {
			Lab target = cnv(target_L, target_a, target_b);
			Lab current = cnv(current_L, current_a, current_b);

			double[] inks = new double[] { c, m, y, k };

			// When black changes, current is shifted by the model's predicted change. If L drops
			// from 50 to 45 at the same CMY, current L drops by 5 before refining.
			if (newBlack != k) {
				Lab oldLab = devChar.Ink2Lab(inks);
				inks[3] = newBlack;
				Lab newLab = devChar.Ink2Lab(inks);
				current += (newLab - oldLab);
			}

			Lab2InkResult res = devChar.Lab2InkFromCurrent(target, current, inks);
			
			c = res.Inks[0];
			m = res.Inks[1];
			y = res.Inks[2];
			k = newBlack;
		}

		#endregion

		#region IInitInterface Members

		private static readonly ColorSpaceDefinition s_cs = new ColorSpaceDefinition(ColorSpaceDefinition.ColorSpaceTypes.CMYKCMYKCMYK);
		private static readonly Lab s_dummyLab = new Lab(0, 0, 0);

		public void init(object pIUnknown) {
			IProvideFulcrums incoming = pIUnknown as IProvideFulcrums;
			if (incoming == null) {
				throw new ArgumentException();
			}

			DeviceCharacterizationCreator4Inks devCharCreator = new DeviceCharacterizationCreator4Inks();

			int count;
			incoming.get_count(out count);
			double[] inks = new double[4];

			for (int i = 0; i < count; i++) {
				double L, a, b;
				// Each fulcrum's four inks fill the shared array, which is then passed to the
				// patch.
				incoming.get_fulcrum(i, out inks[0], out inks[1], out inks[2], out inks[3], out L, out a, out b);

				// Measured Lab is mapped into the working space before it is stored.
				Lab valueLab = cnv(L, a, b);
				DeviceCharacterizationPatch p = new DeviceCharacterizationPatch(s_cs, inks, valueLab);
				devCharCreator.Add(p);
			}

			// Needs fourth-ink levels 0 and 100 and a full cube at every level.
			if (!devCharCreator.IsValid()) {
				throw new ArgumentException(MXEngineMXCSCX.Properties.Resources.ErrorPatchMissing);
			}
			devChar = devCharCreator.CreateDeviceCharacterization();

			incoming = null;
			if (Marshal.IsComObject(pIUnknown)) {
				Marshal.ReleaseComObject(pIUnknown);
			}
		}

		#endregion
	}
}
