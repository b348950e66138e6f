using System;
using System.Collections.Generic;
using QUARORIO.ColorManagement;
using QUARORIO.ColorManagement.Interpolation;

namespace QUARORIO.ColorManagement.DeviceCharacterization {
	internal class DeviceCharacterizationCreator4Inks {
		private Dictionary<short, DeviceCharacterizationCreator3Inks> map;
		private SortedList<short, double> steps;

		public DeviceCharacterizationCreator4Inks() {
			steps = null;
			map = new Dictionary<short, DeviceCharacterizationCreator3Inks>();
		}

		public void Add(DeviceCharacterizationPatch patch) {
			double v = patch.Index[3];
			short key = CreateKey(v);
			DeviceCharacterizationCreator3Inks item = null;

			if (!map.TryGetValue(key, out item)) {
				item = new DeviceCharacterizationCreator3Inks(v);
				map.Add(key, item);
			}
			item.Add(patch);
			steps = null;
		}

		public bool IsValid() {
			if (!map.ContainsKey(0)) {
				return false;
			}
			if (!map.ContainsKey(10000)) {
				return false;
			}
			foreach (KeyValuePair<short, DeviceCharacterizationCreator3Inks> kvp in map) {
				if (!kvp.Value.IsValid) {
					return false;
				}
			}

			return true;
		}

		public DeviceCharacterization4Inks CreateDeviceCharaterization() {
			UpdateSteps();
			Lab[, , ,] newGrid = CreateGrid();
			return new DeviceCharacterization4Inks(GridSteps, newGrid);
		}

		private double[] GridSteps {
			get {
				if (steps == null) {
					UpdateSteps();
				}

				int i = 0;
				double[] retVal = new double[steps.Count];
				foreach (KeyValuePair<short, double> kvp in steps) {
					retVal[i] = kvp.Value;
					i++;
				}
				return retVal;
			}
		}

		private Lab[, , ,] CreateGrid() {
			UpdateSteps();
			double[] gS = GridSteps;
			int gS_Length = gS.Length;
			int counter = map.Count;
			double[] inkStepValues = new double[counter];
			Lab[][, ,] tmp1 = new Lab[counter][, ,];

			int i = 0;
			foreach (KeyValuePair<short, DeviceCharacterizationCreator3Inks> kvp in map) {
				tmp1[i] = kvp.Value.Grid(gS);
				inkStepValues[i] = kvp.Value.Ink4;
				i++;
			}

			AkimaLab[, ,] akGrid = new AkimaLab[gS_Length, gS_Length, gS_Length];

			for (int x = 0; x < gS_Length; x++) {
				for (int y = 0; y < gS_Length; y++) {
					for (int z = 0; z < gS_Length; z++) {
						Lab[] subGrid = new Lab[counter];
						for (int j = 0; j < counter; j++) {
							subGrid[j] = tmp1[j][x, y, z];
						}
						akGrid[x, y, z] = new AkimaLab(inkStepValues, subGrid);
					}
				}
			}

			Lab[, , ,] result = new Lab[gS_Length, gS_Length, gS_Length, gS_Length];

			for (int x = 0; x < gS_Length; x++) {
				for (int y = 0; y < gS_Length; y++) {
					for (int z = 0; z < gS_Length; z++) {
						for (int w = 0; w < gS_Length; w++) {
							double vw = gS[w];
							result[x, y, z, w] = akGrid[x, y, z].f(vw);
						}
					}
				}
			}
			return result;
		}

		private void UpdateSteps() {
			steps = new SortedList<short, double>();
			foreach (KeyValuePair<short, DeviceCharacterizationCreator3Inks> kvp in map) {
				double stepValue = kvp.Key / 100.0;
				if (!steps.ContainsKey(kvp.Key)) {
					steps.Add(kvp.Key, stepValue);
				}
				foreach (KeyValuePair<short, double> kvp2 in kvp.Value.GetUsedSteps()) {
					if (!steps.ContainsKey(kvp2.Key)) {
						steps.Add(kvp2.Key, kvp2.Value);
					}
				}
			}
		}

		private static short CreateKey(double value) {
			return (short)(value * 100);
		}
	}
}
