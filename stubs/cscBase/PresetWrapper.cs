// Stand-in for the maker's native cscBase library: the preset amount of an extra
// ink (orange or green) between its two neighbouring inks.
using System;

namespace QUARORIO.cscBase
{
    /// <summary>
    /// Preset amount of an extra ink for a target color, from the ramps of the ink and its neighbours.
    /// </summary>
    public class PresetWrapper : IDisposable
    {
        private double[] hues;
        private double inkChroma;
        private double dist;
        private double elev;

        /// <summary>
        /// Initialize the preset
        /// </summary>
        /// <param name="labs">Ramps from paper to full ink: first neighbour, extra ink, second neighbour</param>
        /// <param name="dist">Hue distance in degrees at which the amount falls to 0</param>
        /// <param name="elev">Chroma below which the amount is 0</param>
        public PresetWrapper(Lab[][] labs, double dist, double elev)
        {
            this.hues = new double[3];
            for (int i = 0; i < 3; i++)
            {
                Lab full = labs[i][labs[i].Length - 1];
                this.hues[i] = Math.Atan2(full.b, full.a) * 180.0 / Math.PI;
            }
            Lab ink = labs[1][labs[1].Length - 1];
            this.inkChroma = Math.Sqrt(ink.a * ink.a + ink.b * ink.b);
            this.dist = dist;
            this.elev = elev;
        }

        /// <summary>
        /// Amount of the extra ink, 0 to 100, for the target color.
        /// </summary>
        public double Lookup(double L, double a, double b)
        {
            ObjectDisposedException.ThrowIf(this.hues == null, this);
            double hue = Math.Atan2(b, a) * 180.0 / Math.PI;
            double span = Turn(this.hues[2] - this.hues[0]);
            bool inkInSpan = Turn(this.hues[1] - this.hues[0]) <= span;
            bool targetInSpan = Turn(hue - this.hues[0]) <= span;
            if (inkInSpan != targetInSpan)
            {
                return 0;
            }
            double distance = Math.Abs(Turn(hue - this.hues[1] + 180.0) - 180.0);
            double chroma = Math.Sqrt(a * a + b * b);
            double weight = Math.Max(0, Math.Min(1, (chroma - this.elev) / (this.inkChroma - this.elev)));
            return 100.0 * Math.Max(0, 1 - distance / this.dist) * weight;
        }

        /// <summary>
        /// Releases the preset data.
        /// </summary>
        public void Dispose()
        {
            this.hues = null;
        }

        private static double Turn(double degrees)
        {
            return (degrees % 360.0 + 360.0) % 360.0;
        }
    }
}
