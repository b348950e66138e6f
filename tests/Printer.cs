/*
 * Supplies the converters with patches from an analytic printer model, and supplies the five-ink
 * tests with a sampled four-ink gamut. Printer computes every patch up front; get_count and
 * get_fulcrum then read the stored rows by index, and Print serves colours off the grid. Gamut
 * calls a converter's get_lab once for each of 11⁴ = 14,641 grid points.
 */
using System;
using System.Collections.Generic;
using QUARORIO.ColorManagement;
using QUARORIO.ColorManagement.DeviceCharacterization;
using QUARORIO.cscx;

namespace QUARORIO.Tests
{
    /// <summary>
    /// Patches measured on a smooth model of a printer, handed over as a host does.
    /// </summary>
    internal class Printer : IProvideFulcrums
    {
        /// <summary>
        /// Row indices into Absorption for the fourth ink; cyan, magenta and yellow use rows 0 to
        /// 2.
        /// </summary>
        public const int Black = 3, Orange = 4, Green = 5;

        // Share of the red, green and blue light that full cyan, magenta, yellow, black, orange and green absorb.
        private static readonly double[,] Absorption =
        {
            { 0.85, 0.25, 0.05 }, { 0.1, 0.85, 0.2 }, { 0.02, 0.1, 0.9 },
            { 0.9, 0.9, 0.88 }, { 0.05, 0.55, 0.92 }, { 0.85, 0.15, 0.75 }
        };

        /// <summary>
        /// Each row holds c, m, y, fourth ink, L, a, b.
        /// </summary>
        private readonly List<double[]> rows = new List<double[]>();

        /// <summary>
        /// Every combination of the steps, in ascending order of the fourth ink.
        /// </summary>
        public Printer(int fourth, double[] steps, double[] fourthSteps)
        {
            // Yellow varies fastest and the fourth ink slowest: with five steps, row index =
            // 125·fourth index + 25·c index + 5·m index + y index.
            foreach (double k in fourthSteps)
                foreach (double c in steps)
                    foreach (double m in steps)
                        foreach (double y in steps)
                        {
                            Lab lab = Print(fourth, c, m, y, k);
                            rows.Add(new[] { c, m, y, k, lab.L, lab.a, lab.b });
                        }
        }

        public static double[] Steps(int count)
        {
            double[] steps = new double[count];
            // Evenly spaced from 0 to 100, so 5 gives 0, 25, 50, 75, 100; a count of 1 divides 0.0
            // by 0 and yields NaN.
            for (int i = 0; i < count; i++) steps[i] = 100.0 * i / (count - 1);
            return steps;
        }

        public static Lab Print(int fourth, double c, double m, double y, double k)
        {
            double[] inks = { c, m, y, k };
            // Paper reflects 0.9 in each band, and each ink scales a band by 1 −
            // absorption·amount/100, so full cyan leaves 0.15 of the red light.
            double[] rgb = { 0.9, 0.9, 0.9 };
            for (int band = 0; band < 3; band++)
                for (int i = 0; i < 4; i++)
                    rgb[band] *= 1 - Absorption[i < 3 ? i : fourth, band] * inks[i] / 100;
            // Linear RGB to XYZ with the sRGB matrix, X and Z divided by the D65 white, then CIE
            // L*a*b*; bare paper gives X = Y = Z = 0.9, so L ≈ 96 and a = b = 0.
            double fx = F((0.4124 * rgb[0] + 0.3576 * rgb[1] + 0.1805 * rgb[2]) / 0.9505);
            double fy = F(0.2126 * rgb[0] + 0.7152 * rgb[1] + 0.0722 * rgb[2]);
            double fz = F((0.0193 * rgb[0] + 0.1192 * rgb[1] + 0.9505 * rgb[2]) / 1.089);
            return new Lab(116 * fy - 16, 500 * (fx - fy), 200 * (fy - fz));
        }

        private static double F(double t) => t > 0.008856 ? Math.Cbrt(t) : 7.787 * t + 16.0 / 116;

        public void get_count(out int count) => count = rows.Count;

        public void get_fulcrum(int index, out double cyan, out double magenta, out double yellow, out double black,
            out double L, out double a, out double b)
        {
            double[] r = rows[index];
            (cyan, magenta, yellow, black, L, a, b) = (r[0], r[1], r[2], r[3], r[4], r[5], r[6]);
        }

        /// <summary>
        /// Ink names are not supported; any call throws NotSupportedException.
        /// </summary>
        public void getColors(out string colors) => throw new NotSupportedException();

        public void getColorIndex(string name, out int index) => throw new NotSupportedException();
    }

    /// <summary>
    /// A four-ink device sampled at 0, 10, ..., 100.
    /// </summary>
    internal class Gamut : IGamut4D
    {
        public Gamut(ICmykToLab device)
        {
            InkSteps = Printer.Steps(11);
            // Indexed by step index, so Data4D[3, 0, 0, 10] holds c 30, k 100.
            Data4D = new Lab[11, 11, 11, 11];
            for (int c = 0; c < 11; c++)
                for (int m = 0; m < 11; m++)
                    for (int y = 0; y < 11; y++)
                        for (int k = 0; k < 11; k++)
                        {
                            device.get_lab(InkSteps[c], InkSteps[m], InkSteps[y], InkSteps[k], out double L, out double a, out double b);
                            Data4D[c, m, y, k] = new Lab(L, a, b);
                        }
        }

        public double[] InkSteps { get; }

        public Lab[,,,] Data4D { get; }
    }
}
