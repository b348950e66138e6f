/*
 * Switches the Lab values used by the derived converters between plain Lab and a CIECAM02 Jab
 * space. enableCIECAM02 turns the switch on and creates the wrapper if none exists. The
 * three-argument cnv maps incoming Lab into the working space, with J stored in the L slot. The
 * out-parameter cnv maps working values back to Lab.
 */
using QUARORIO.ColorManagement.DeviceCharacterization;
using QUARORIO.ColorManagement;

namespace QUARORIO.cscx {
	public class ciecamBase : IEnableCIECAM02 {
		private bool useCIECAM02;
		private QUARORIO.cscBase.Ciecam02Wrapper ciecam02;

		#region IEnableCIECAM02 Members

		public void enableCIECAM02() {
			useCIECAM02 = true;
			if (ciecam02 == null) {
				ciecam02 = new QUARORIO.cscBase.Ciecam02Wrapper();
			}
		}

		#endregion

		public void cnv(Lab lab, out double L, out double a, out double b) {
			if (useCIECAM02) {
				QUARORIO.cscBase.Lab tmp = ciecam02.Jab2Lab(new QUARORIO.cscBase.Jab(lab.L, lab.a, lab.b));
				L = tmp.L; a = tmp.a; b = tmp.b;
				return;
			}
			L = lab.L; a = lab.a; b = lab.b;
		}

		public Lab cnv(double L, double a, double b) {
			Lab lab;
			if (useCIECAM02) {
				QUARORIO.cscBase.Jab tmp = ciecam02.Lab2Jab(new QUARORIO.cscBase.Lab(L, a, b));
				lab = new Lab(tmp.J, tmp.a, tmp.b);
			} else {
				lab = new Lab(L, a, b);
			}
			return lab;
		}
	}
}
