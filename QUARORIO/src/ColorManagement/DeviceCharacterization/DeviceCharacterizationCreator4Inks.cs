/*
 * Builds a four-ink Lab grid by slicing patches on the fourth ink and interpolating between the
 * slices. Add routes each patch to a three-ink creator for its fourth-ink level and clears the
 * cached step list. CreateDeviceCharacterization merges the slices' steps and the fourth-ink
 * levels into one sorted step list and resamples every slice onto it. It then fits an Akima spline
 * across the slices for each three-ink cell and samples it at the same steps for the fourth axis.
 */
using System;
using System.Collections.Generic;
using QUARORIO.ColorManagement;
using QUARORIO.ColorManagement.Interpolation;

namespace QUARORIO.ColorManagement.DeviceCharacterization {
	internal class DeviceCharacterizationCreator4Inks {
		/// <summary>
		/// Slices keyed by the fourth-ink value times 100, truncated; 50.0 maps to 5000.
		/// </summary>
		private Dictionary<short, DeviceCharacterizationCreator3Inks> map;
		/// <summary>
		/// Union of all step keys; it is null until computed and is cleared by Add.
		/// </summary>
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
				// The slice keeps the raw fourth-ink value of the first patch seen at this key.
				item = new DeviceCharacterizationCreator3Inks(v);
				map.Add(key, item);
			}
			item.Add(patch);
			steps = null;
		}

		public bool IsValid() {
			// The fourth ink must reach both 0 and 100, keys 0 and 10000, and every slice must
			// form a full cube.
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

		public DeviceCharacterization4Inks CreateDeviceCharacterization() {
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

		/// <summary>
		/// Memory grows as steps to the fourth power: 11 steps give 14641 Lab values plus 1331
		/// splines.
		/// </summary>
		private Lab[, , ,] CreateGrid() {
			UpdateSteps();
			double[] gridSteps = GridSteps;
			int stepCount = gridSteps.Length;
			int gridCount = map.Count;
			double[] inkStepValues = new double[gridCount];
			Lab[][, ,] grids = new Lab[gridCount][, ,];

			int i = 0;
			foreach (KeyValuePair<short, DeviceCharacterizationCreator3Inks> kvp in map) {
				// Each slice throws if it is not a full cube.
				grids[i] = kvp.Value.Grid(gridSteps);
				inkStepValues[i] = kvp.Value.Ink4;
				i++;
			}

			AkimaLab[, ,] akGrid = new AkimaLab[stepCount, stepCount, stepCount];

			for (int x = 0; x < stepCount; x++) {
				for (int y = 0; y < stepCount; y++) {
					for (int z = 0; z < stepCount; z++) {
						Lab[] subGrid = new Lab[gridCount];
						for (int j = 0; j < gridCount; j++) {
							subGrid[j] = grids[j][x, y, z];
						}
						akGrid[x, y, z] = new AkimaLab(inkStepValues, subGrid);
					}
				}
			}

			Lab[, , ,] result = new Lab[stepCount, stepCount, stepCount, stepCount];

			for (int x = 0; x < stepCount; x++) {
				for (int y = 0; y < stepCount; y++) {
					for (int z = 0; z < stepCount; z++) {
						for (int w = 0; w < stepCount; w++) {
							double vw = gridSteps[w];
							result[x, y, z, w] = akGrid[x, y, z].f(vw);
						}
					}
				}
			}
			return result;
		}

		private void UpdateSteps() {
			// Fourth-ink levels enter as key / 100.0, so key 3333 becomes 33.33; GetUsedSteps
			// throws if any slice is incomplete.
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
