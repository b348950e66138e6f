/*
 * Reads measured ink-to-Lab patch files, builds CMY and CMYK converters plus a black generator,
 * and samples two more measured devices into grids for a five-ink Epson characterization. It then
 * reads L a b targets from standard input, one per line, and prints the ink values each route
 * computes. FileFulcrums and the input loop both parse lines through Numbers. The CIECAM02 switch
 * is set before any init call, and blackGenerator is initialised from the already initialised cmyk
 * converter.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using QUARORIO.ColorManagement;
using QUARORIO.ColorManagement.DeviceCharacterization;
using QUARORIO.cscx;

namespace QUARORIO.Example {
	/// <summary>
	/// Measured patches from a file, one a line: c m y k L a b.
	/// </summary>
	class FileFulcrums : IProvideFulcrums {
		private double[][] rows;

		public FileFulcrums(string path) {
			// Lines that are empty after trimming are skipped. Any other line that Numbers cannot
			// read as exactly seven numbers becomes null, and the check below rejects the whole
			// file because of it.
			rows = File.ReadLines(path).Where(line => line.Trim().Length > 0).Select(line => Program.Numbers(line, 7)).ToArray();
			if (rows.Contains(null)) {
				throw new FormatException(path + ": a line is not seven numbers");
			}
		}

		public void get_count(out int count) {
			count = rows.Length;
		}

		public void get_fulcrum(int index, out double cyan, out double magenta, out double yellow, out double black, out double L, out double a, out double b) {
			// The index is not range-checked here, so an index outside the row count throws from
			// the array access.
			double[] r = rows[index];
			cyan = r[0]; magenta = r[1]; yellow = r[2]; black = r[3];
			L = r[4]; a = r[5]; b = r[6];
		}

		public void getColors(out string colors) {
			// Both name lookups throw, so this provider only serves counts and patches.
			throw new NotSupportedException("The converters do not ask for ink names.");
		}

		public void getColorIndex(string name, out int index) {
			throw new NotSupportedException("The converters do not ask for ink names.");
		}
	}

	/// <summary>
	/// A CMY + extra ink device from a measurement file, sampled at 0, 10, ..., 100.
	/// </summary>
	class SampledGamut : IGamut4D {
		public SampledGamut(string path) {
			cnvLabk2cmyk device = new cnvLabk2cmyk();
			device.init(new FileFulcrums(path));
			// Step i gives i * 10, so the steps are 0, 10, …, 100. The grid therefore holds 11^4 =
			// 14641 Lab values, each from one get_lab call.
			InkSteps = Enumerable.Range(0, 11).Select(i => i * 10.0).ToArray();
			Data4D = new Lab[11, 11, 11, 11];
			for (int c = 0; c < 11; c++) {
				for (int m = 0; m < 11; m++) {
					for (int y = 0; y < 11; y++) {
						for (int x = 0; x < 11; x++) {
							double L, a, b;
							device.get_lab(InkSteps[c], InkSteps[m], InkSteps[y], InkSteps[x], out L, out a, out b);
							Data4D[c, m, y, x] = new Lab(L, a, b);
						}
					}
				}
			}
		}

		public double[] InkSteps { get; }

		public Lab[,,,] Data4D { get; }
	}

	class InkSum : IInkAmount {
		public double InkAmount(double[] v) {
			return v.Sum();
		}
	}

	static class Program {
		const double OrangeDist = 60, OrangeElev = 10, GreenDist = 60, GreenElev = 10;

		static int Main(string[] args) {
			bool ciecam02 = args.Contains("--ciecam02");
			// The flag may appear anywhere. Every other argument counts as a file, so exactly four
			// must remain.
			string[] files = args.Where(arg => arg != "--ciecam02").ToArray();
			if (files.Length != 4) {
				Console.Error.WriteLine("usage: Example [--ciecam02] cmyk.txt cmy.txt cmyo.txt cmyg.txt < targets (L a b, one a line)");
				return 2;
			}

			cnvLabk2cmyk cmyk = new cnvLabk2cmyk();
			cnvBlackGenerator blackGenerator = new cnvBlackGenerator();
			if (ciecam02) {
				cmyk.enableCIECAM02();
				blackGenerator.enableCIECAM02();
			}
			cmyk.init(new FileFulcrums(files[0]));
			blackGenerator.init(cmyk);
			cnvLab2cmy cmy = new cnvLab2cmy();
			cmy.init(new FileFulcrums(files[1]));

			using (DeviceCharacterizationEpsonX900 epson = new DeviceCharacterizationEpsonX900(
					new SampledGamut(files[2]), new SampledGamut(files[3]), OrangeDist, OrangeElev, GreenDist, GreenElev)) {
				string line;
				while ((line = Console.ReadLine()) != null) {
					double[] t = Numbers(line, 3);
					if (t == null) {
						Console.WriteLine("not three numbers (L a b): " + line);
						continue;
					}
					double c, m, y, k, black, L, a, b;
					int inGamut;
					// Only an inGamut value of 1 is printed as in gamut; any other value prints as
					// out of gamut.
					cmy.get_cmy3(t[0], t[1], t[2], out c, out m, out y, out inGamut);
					Console.WriteLine("Lab {0}: CMY {1}, {2}", Format(t), Format(c, m, y), inGamut == 1 ? "in gamut" : "out of gamut");
					blackGenerator.get_black1(t[0], t[1], t[2], out black);
					cmyk.get_cmyk1(t[0], t[1], t[2], black, out c, out m, out y, out k);
					// Feeds the CMYK result back through the forward model so the printed Lab can
					// be compared with the target.
					cmyk.get_lab(c, m, y, k, out L, out a, out b);
					Console.WriteLine("  black {0}: CMYK {1} predicts Lab {2}", Format(black), Format(c, m, y, k), Format(L, a, b));
					Lab target = new Lab(t[0], t[1], t[2]);
					Console.WriteLine("  Epson CMYOG {0}", Format(epson.Lab2Ink(target, false)));
					Console.WriteLine("  Epson least ink CMYOG {0}", Format(epson.Lab2MinInk(target, new InkSum())));
				}
			}
			return 0;
		}

		internal static double[] Numbers(string line, int count) {
			// A null separator array splits on whitespace, and RemoveEmptyEntries drops the gaps
			// left by runs of spaces.
			string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			double[] values = new double[words.Length];
			for (int i = 0; i < words.Length; i++) {
				// Invariant culture makes "50.5" parse the same under any locale. One bad word
				// rejects the whole line.
				if (!double.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i])) {
					return null;
				}
			}
			// With a count of 3, the input "50 0" yields two values and returns null, and so does
			// a blank line.
			return values.Length == count ? values : null;
		}

		static string Format(params double[] values) {
			// F1 rounds to one decimal, so 12.345 prints as 12.3.
			return string.Join(" ", values.Select(v => v.ToString("F1", CultureInfo.InvariantCulture)));
		}

		static string Format(Lab2InkResult result) {
			if (result.Inks == null) {
				return "none in gamut";
			}
			return Format(result.Inks) + (result.OutOfGamut ? ", out of gamut" : "");
		}
	}
}
