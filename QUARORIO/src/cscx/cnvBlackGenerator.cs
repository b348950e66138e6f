/*
 * Finds a black ink amount for a Lab target using three CMYK slices, each with one chromatic ink
 * held at zero: cyan-magenta, magenta-yellow and cyan-yellow, each with black. init samples a
 * CMYK-to-Lab provider on an 11-point grid per axis and builds the three characterizations.
 * get_black1 inverts the target on all three slices in parallel and takes black from the first
 * in-gamut answer, or else from the closest one. get_black2 refines from the current inks on the
 * slice that drops the smallest chromatic ink. Both report black below 0.1 as 0.
 */
using System;
using System.Linq;
using QUARORIO.ColorManagement;
using QUARORIO.ColorManagement.DeviceCharacterization;
using System.Runtime.InteropServices;
using System.Threading;

namespace QUARORIO.cscx {
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("02CC78CF-FC6E-4F6B-B5A0-DEC0FE76407B")]
	[ComVisible(true)]
	public class cnvBlackGenerator : ciecamBase, IBlackGenerator, IInitInterface {
		private DeviceCharacterization3Inks devCharCMB = null;
		private DeviceCharacterization3Inks devCharMYB = null;
		private DeviceCharacterization3Inks devCharCYB = null;
		/// <summary>
		/// dim grid points per axis, spaced _step apart, give steps 0, 10, ..., 100.
		/// </summary>
		const int dim = 11;
		const double _step = 10;
		/// <summary>
		/// Each event signals that the matching worker has stored its result.
		/// </summary>
		private AutoResetEvent evMYB;
		private AutoResetEvent evCMB;
		private AutoResetEvent evCYB;
		private Lab2InkResult resMYB, resCMB, resCYB;
		/// <summary>
		/// The target read by the thread pool workers; it must be set before they are queued.
		/// </summary>
		Lab target4threadpool;

		public cnvBlackGenerator() : base() {
			evMYB = new AutoResetEvent(false);
			evCMB = new AutoResetEvent(false);
			evCYB = new AutoResetEvent(false);
		}

		private void CalcOnMYB(object dummy) {
			resMYB = devCharMYB.Lab2InkFromTarget(target4threadpool);
			evMYB.Set();
		}

		private void CalcOnCMB(object dummy) {
			resCMB = devCharCMB.Lab2InkFromTarget(target4threadpool);
			evCMB.Set();
		}

		private void CalcOnCYB(object dummy) {
			resCYB = devCharCYB.Lab2InkFromTarget(target4threadpool);
			evCYB.Set();
		}

		#region IBlackGenerator Members

		public void get_black1(double target_L, double target_a, double target_b, out double key) {
			key = 0;
			Lab target = cnv(target_L, target_a, target_b);
			try {
				// The workers read this shared field and write resMYB, resCMB and resCYB, so all
				// three waits must finish before the results are read.
				target4threadpool = target;
				ThreadPool.QueueUserWorkItem(CalcOnCMB);
				ThreadPool.QueueUserWorkItem(CalcOnCYB);
				ThreadPool.QueueUserWorkItem(CalcOnMYB);

				evCMB.WaitOne();
				evCYB.WaitOne();
				evMYB.WaitOne();

				// In-gamut preference order is MYB, then CMB, then CYB. Inks[2] is black in every
				// slice because each slice orders its inks as two chromatic inks, then black.
				if (!resMYB.OutOfGamut) {
					key = resMYB.Inks[2];
					return;
				}

				if (!resCMB.OutOfGamut) {
					key = resCMB.Inks[2];
					return;
				}

				if (!resCYB.OutOfGamut) {
					key = resCYB.Inks[2];
					return;
				}

				// OutOfGamut happened, return the one that is the closest (in terms of DeltaE) to the target
				double deltaE1 = Lab.DeltaE(target, resMYB.Current);
				double deltaE2 = Lab.DeltaE(target, resCMB.Current);
				double deltaE3 = Lab.DeltaE(target, resCYB.Current);

				// Picks the smallest DeltaE: with 2, 1 and 3 for MYB, CMB and CYB, 2 < 3 and then
				// 1 < 2 select CMB. When MYB and CYB tie, the choice falls to CMB against CYB.
				if (deltaE1 < deltaE3) {
					if (deltaE2 < deltaE1) {
						key = resCMB.Inks[2];
						return;
					}
					key = resMYB.Inks[2];
					return;
				}
				if (deltaE2 < deltaE3) {
					key = resCMB.Inks[2];
					return;
				}
				key = resCYB.Inks[2];
				return;
			} finally {
				// Runs after every return, so a key of 0.05 is reported as 0.
				if (key < 0.1) {
					key = 0;
				}
			}
		}

		public void get_black2(double target_L, double target_a, double target_b,
				double current_L, double current_a, double current_b,
				double cyan, double magenta, double yellow,
				ref double black) {
			Lab target = cnv(target_L, target_a, target_b);
			Lab current = cnv(current_L, current_a, current_b);

			Lab2InkResult res;

			// Ties go to cyan first, then to magenta. With 20, 5 and 30, magenta is smallest, so
			// the cyan-yellow-black slice is refined from cyan 20, yellow 30 and the current
			// black.
			double min = Math.Min(cyan, Math.Min(magenta, yellow));
			if (min == cyan) {
				double[] inks = new double[] { magenta, yellow, black };
				res = devCharMYB.Lab2InkFromCurrent(target, current, inks);
			} else if (min == magenta) {
				double[] inks = new double[] { cyan, yellow, black };
				res = devCharCYB.Lab2InkFromCurrent(target, current, inks);
			} else {
				double[] inks = new double[] { cyan, magenta, black };
				res = devCharCMB.Lab2InkFromCurrent(target, current, inks);
			}
			black = res.Inks[2];
			if (black < 0.1) {
				black = 0;
			}
		}

		#endregion

		private static void FillHelper(double[,] cmyk, int index, double c, double m, double y, double k) {
			cmyk[index, 0] = c;
			cmyk[index, 1] = m;
			cmyk[index, 2] = y;
			cmyk[index, 3] = k;
		}

		private Lab ExtractHelper(Lab input) {
			return cnv(input.L, input.a, input.b);
		}

		/// <summary>
		/// Requests one batch per black level of 3 * 11 * 11 = 363 patches, interleaving the three
		/// slices at each grid point. Reading the results back in the same loop order puts each
		/// triple into the right grid at [first ink, second ink, black].
		/// </summary>
		private void InitFromBatchProvider(ICmykToLabBatch provider, Lab[,,] cmkGrid, Lab[,,] mykGrid, Lab[,,] cykGrid) {
			const int patchCount = 3 * dim * dim;
			double[,] cmyk = new double[patchCount, 4];
			Lab[] lab = new Lab[patchCount];

			for (int Ki = 0; Ki < dim; Ki++) {
				double K = Ki * _step;

				int idx = 0;
				for (int Ui = 0; Ui < dim; Ui++) {
					double U = Ui * _step;
					for (int Vi = 0; Vi < dim; Vi++) {
						double V = Vi * _step;

						// The same U and V fill the first and second inks of each slice, and the
						// remaining chromatic ink stays 0.
						FillHelper(cmyk, idx++, U, V, 0, K);
						FillHelper(cmyk, idx++, 0, U, V, K);
						FillHelper(cmyk, idx++, U, 0, V, K);
					}
				}

				provider.get_lab(cmyk, out lab);
				idx = 0;
				for (int Ci = 0; Ci < dim; Ci++) {
					for (int Mi = 0; Mi < dim; Mi++) {
						cmkGrid[Ci, Mi, Ki] = ExtractHelper(lab[idx++]);
						mykGrid[Ci, Mi, Ki] = ExtractHelper(lab[idx++]);
						cykGrid[Ci, Mi, Ki] = ExtractHelper(lab[idx++]);
					}
				}
			}
		}

		/// <summary>
		/// Uses the same grid layout as the batch path, with one call per patch; the magenta-yellow
		/// slice passes the loop's C and M values as magenta and yellow.
		/// </summary>
		private void InitFromSimpleProvider(ICmykToLab provider, Lab[,,] cmkGrid, Lab[,,] mykGrid, Lab[,,] cykGrid) {
			for (int Ki = 0; Ki < dim; Ki++) {
				double K = Ki * _step;

				for (int Ci = 0; Ci < dim; Ci++) {
					double C = Ci * _step;

					for (int Mi = 0; Mi < dim; Mi++) {
						double M = Mi * _step;
						double L, a, b;

						provider.get_lab(C, M, 0, K, out L, out a, out b);
						// cnv moves provider Lab into the working space, so enableCIECAM02 must
						// come before init for later targets to match the grids.
						cmkGrid[Ci, Mi, Ki] = cnv(L, a, b);

						provider.get_lab(0, C, M, K, out L, out a, out b);
						mykGrid[Ci, Mi, Ki] = cnv(L, a, b);

						provider.get_lab(C, 0, M, K, out L, out a, out b);
						cykGrid[Ci, Mi, Ki] = cnv(L, a, b);
					}
				}
			}
		}

		#region IInitInterface Members

		public void init(object pIUnknown) {
			Lab[,,] cmkGrid = new Lab[dim, dim, dim];
			Lab[,,] mykGrid = new Lab[dim, dim, dim];
			Lab[,,] cykGrid = new Lab[dim, dim, dim];

			// A batch provider is preferred; otherwise the object must implement ICmykToLab or
			// init throws.
			ICmykToLabBatch batchProvider = pIUnknown as ICmykToLabBatch;
			if (batchProvider != null) {
				InitFromBatchProvider(batchProvider, cmkGrid, mykGrid, cykGrid);
			} else {
				ICmykToLab provider = pIUnknown as ICmykToLab;
				if (provider == null) {
					throw new ArgumentException();
				}
				InitFromSimpleProvider(provider, cmkGrid, mykGrid, cykGrid);
			}

			double[] steps = new double[dim];
			for (int Ki = 0; Ki < dim; Ki++) {
				steps[Ki] = Ki * _step;
			}
			devCharCMB = new DeviceCharacterization3Inks(steps, cmkGrid);
			devCharMYB = new DeviceCharacterization3Inks(steps, mykGrid);
			devCharCYB = new DeviceCharacterization3Inks(steps, cykGrid);

			// Releases the caller's COM reference after sampling; managed providers are left
			// alone.
			if (Marshal.IsComObject(pIUnknown)) {
				Marshal.ReleaseComObject(pIUnknown);
			}
		}

		#endregion
	}
}
