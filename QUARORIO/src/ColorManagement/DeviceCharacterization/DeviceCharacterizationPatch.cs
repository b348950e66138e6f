/*
 * Holds one measured patch: its ink values, wrapped with their color space definition, and the Lab
 * value measured for them.
 */
using System;
using QUARORIO.ColorManagement;

namespace QUARORIO.ColorManagement.DeviceCharacterization {
	internal class DeviceCharacterizationPatch {
		private ColorSpaceValue index;
		private Lab measuredValue;

		public DeviceCharacterizationPatch(ColorSpaceDefinition cs, double[] index, Lab value) {
			this.index = new ColorSpaceValue(cs, index);
			measuredValue = value;
		}

		public double[] Index { get { return index.Values; } }

		public Lab Value { get { return measuredValue; } }
	}
}
