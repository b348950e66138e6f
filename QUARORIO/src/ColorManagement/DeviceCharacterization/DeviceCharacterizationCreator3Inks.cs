/*
 * Collects measured patches over a three-ink grid, checks that they form a complete cube, and
 * turns them into a regular Lab grid by Akima interpolation. Add files each patch under hundredth
 * keys and records each axis's step values. IsValid requires that every axis holds 0 and 100, that
 * every combination of steps has a patch, and that the three axes share the same steps. Grid
 * builds splines along the third axis through InitAkimaGrid on each call and resamples them at the
 * requested steps. CreateDeviceCharacterization calls Grid with the cube's own steps.
 */
using System;
using System.Collections.Generic;
using QUARORIO.ColorManagement;
using QUARORIO.ColorManagement.Interpolation;
using MXEngineMXCSCX.Properties;

namespace QUARORIO.ColorManagement.DeviceCharacterization {
	internal class DeviceCharacterizationCreator3Inks {
		private double ink4;
		/// <summary>
		/// Step values per axis, keyed by value times 100 truncated, so 12.345 is stored under
		/// 1234; the first raw value seen for a key is kept.
		/// </summary>
		private SortedList<short, double> x;
		private SortedList<short, double> y;
		private SortedList<short, double> z;
		/// <summary>
		/// Patches keyed by the packed hundredth keys of all three inks; a later patch with the
		/// same key is dropped.
		/// </summary>
		private Dictionary<long, DeviceCharacterizationPatch> patches;
		/// <summary>
		/// Caches a successful IsValid check so the full cube scan runs once until the next Add.
		/// </summary>
		private bool isValid;

		/// <summary>
		/// One spline along the third axis for each pair of first- and second-axis steps, rebuilt
		/// on every Grid call.
		/// </summary>
		private AkimaLab[,] akimaGrid;

		public DeviceCharacterizationCreator3Inks(double ink4) {
			this.ink4 = ink4;
			patches = new Dictionary<long, DeviceCharacterizationPatch>();
			x = new SortedList<short, double>();
			y = new SortedList<short, double>();
			z = new SortedList<short, double>();
			isValid = false;
			akimaGrid = null;
		}

		public double Ink4 { get { return ink4; } }

		public void Add(DeviceCharacterizationPatch patch) {
			// A new patch can change completeness and the splines, so both caches are cleared.
			isValid = false;
			akimaGrid = null;

			short kx = CreateKey(patch.Index[0]);
			short ky = CreateKey(patch.Index[1]);
			short kz = CreateKey(patch.Index[2]);

			if (!x.ContainsKey(kx)) {
				x.Add(kx, patch.Index[0]);
			}
			if (!y.ContainsKey(ky)) {
				y.Add(ky, patch.Index[1]);
			}
			if (!z.ContainsKey(kz)) {
				z.Add(kz, patch.Index[2]);
			}

			long key = CreateKey(patch.Index[0], patch.Index[1], patch.Index[2]);
			
			// Dictionary.Add throws ArgumentException on a duplicate key; swallowing it keeps the
			// first patch.
			try {
				patches.Add(key, patch);
			}
			catch (ArgumentException) {
			}
		}

		public SortedList<short, double> GetUsedSteps() {
			if (!IsValid) {
				throw new Exception(Resources.ErrorPatchMissing);
			}
			return x;
		}

		public bool IsValid {
			get {
				if (isValid) {
					return true;
				}

				// Each axis must span both ends, keys 0 and 10000, that is values 0 and 100.
				if (!x.ContainsKey(0)) {
					return false;
				}
				if (!y.ContainsKey(0)) {
					return false;
				}
				if (!z.ContainsKey(0)) {
					return false;
				}
				if (!x.ContainsKey(10000)) {
					return false;
				}
				if (!y.ContainsKey(10000)) {
					return false;
				}
				if (!z.ContainsKey(10000)) {
					return false;
				}

				// Every combination of axis steps must have a patch; with 3 steps per axis that is
				// 27 lookups.
				foreach (KeyValuePair<short, double> i in x) {
					foreach (KeyValuePair<short, double> j in y) {
						foreach (KeyValuePair<short, double> k in z) {
							long key = CreateKey(i.Key, j.Key, k.Key);
							if (!patches.ContainsKey(key)) {
								return false;
							}
						}
					}
				}

				// Interpolation reuses the x step values as knots for the y and z axes, so all
				// three must agree to the hundredth.
				if (!isEqual(x.Values, y.Values)) {
					return false;
				}
				if (!isEqual(x.Values, z.Values)) {
					return false;
				}

				isValid = true;
				return true;
			}
		}

		public Lab[,,] Grid(double[] steps) {
			if (!IsValid) {
				throw new Exception(Resources.ErrorPatchMissing);
			}

			InitAkimaGrid();

			// The result is N cubed; each (y, z) pair gets one spline across x, which is evaluated
			// at every x step.
			int N = steps.Length;
			Lab[,,] newGrid = new Lab[N, N, N];

			for (int z = 0; z < N; z++) {
				double vz = steps[z];

				for (int y = 0; y < N; y++) {
					double vy = steps[y];
					AkimaLab akima = GetAkima(vy, vz);

					for (int x = 0; x < N; x++) {
						double vx = steps[x];
						newGrid[x, y, z] = akima.f(vx);
					}
				}
			}
			return newGrid;
		}

		public DeviceCharacterization3Inks CreateDeviceCharacterization() {
			// SortedList enumerates in ascending key order, so the values array is sorted.
			double[] values = new double[x.Count];
			int i = 0;
			foreach (KeyValuePair<short, double> kvp in x) {
				values[i] = kvp.Value;
				i++;
			}

			Lab[,,] grid = Grid(values);
			return new DeviceCharacterization3Inks(values, grid);
		}

		/// <summary>
		/// Evaluates the third-axis splines at z for each grid cell, interpolates each row over the
		/// second axis at y, and returns a spline over the first axis through those results; the
		/// knots come from x for every axis.
		/// </summary>
		private AkimaLab GetAkima(double y, double z) {
			int count = x.Count;
			double[] xx = new double[count];
			x.Values.CopyTo(xx, 0);

			Lab[] newValues = new Lab[count];

			for (int i = 0; i < count; i++) {
				Lab[] val = new Lab[count];
				for (int j = 0; j < count; j++) {
					val[j] = akimaGrid[i, j].f(z);
				}
				AkimaLab akima = new AkimaLab(xx, val);
				newValues[i] = akima.f(y);
			}
			return new AkimaLab(xx, newValues);
		}

		/// <summary>
		/// Needs IsValid first, because patches[key] throws KeyNotFoundException for any missing
		/// cube cell.
		/// </summary>
		private void InitAkimaGrid() {
			int count = x.Count;
			double[] xx = new double[count];
			x.Values.CopyTo(xx, 0);
			akimaGrid = new AkimaLab[count, count];

			int i = 0;
			foreach (KeyValuePair<short, double> kx in x) {
				int j = 0;
				foreach (KeyValuePair<short, double> ky in y) {
					Lab[] values = new Lab[count];

					int k = 0;
					foreach (KeyValuePair<short, double> kz in z) {
						long key = CreateKey(kx.Key, ky.Key, kz.Key);
						values[k] = patches[key].Value;
						k++;
					}

					akimaGrid[i, j] = new AkimaLab(xx, values);
					j++;
				}
				i++;
			}
		}

		private bool isEqual(IList<double> x, IList<double> y) {
			if (x.Count != y.Count) {
				return false;
			}
			for (int i = 0; i < x.Count; i++) {
				// Compares truncated hundredths, so 33.331 and 33.339 both give 3333 and count as
				// equal.
				if ((int)(x[i] * 100) != (int)(y[i] * 100)) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Truncates toward zero: 100.0 gives 10000 and 0.999 gives 99.
		/// </summary>
		private static short CreateKey(double value) {
			return (short)(value * 100);
		}

		private static long CreateKey(double x, double y, double z) {
			short kx = (short)(x * 100);
			short ky = (short)(y * 100);
			short kz = (short)(z * 100);
			return CreateKey(kx, ky, kz);
		}

		private static long CreateKey(short kx, short ky, short kz) {
			// Packs the keys by shifting z left 16 bits and y left 8 bits, then adding x.
			return (kz << 16) + (ky << 8) + kx;
		}
	}
}
