// Stand-in for the maker's native cscBase library: the CIECAM02 model (CIE 159:2004)
// for CIELab with a D50 white, under fixed viewing conditions: adapting luminance
// L_A = 64 cd/m2, background Y_b = 20, average surround (F = 1.0, c = 0.69, N_c = 1.0).
using System;

namespace QUARORIO.cscBase
{
    /// <summary>
    /// CIECAM02 forward and inverse model between CIELab (D50) and J, a = C cos h, b = C sin h.
    /// </summary>
    public class Ciecam02Wrapper
    {
        private const double AdaptingLuminance = 64.0;
        private const double Background = 20.0;
        private const double F = 1.0;
        private const double C = 0.69;
        private const double Nc = 1.0;
        private const double Epsilon = 216.0 / 24389.0;
        private const double Kappa = 24389.0 / 27.0;

        private static readonly double[] White = { 96.422, 100.0, 82.521 };
        private static readonly double[,] Cat02 = { { 0.7328, 0.4296, -0.1624 }, { -0.7036, 1.6975, 0.0061 }, { 0.0030, 0.0136, 0.9834 } };
        private static readonly double[,] Hpe = { { 0.38971, 0.68898, -0.07868 }, { -0.22981, 1.18340, 0.04641 }, { 0.0, 0.0, 1.0 } };

        private static readonly double[,] Cat02Inverse = Invert(Cat02);
        private static readonly double[,] ToHpe = Multiply(Hpe, Cat02Inverse);
        private static readonly double[,] FromHpe = Multiply(Cat02, Invert(Hpe));

        private readonly double[] adaptation = new double[3];
        private readonly double fl, n, nbb, z, aw, chromaScale;

        public Ciecam02Wrapper()
        {
            double k = 1.0 / (5.0 * AdaptingLuminance + 1.0);
            double k4 = k * k * k * k;
            this.fl = 0.2 * k4 * 5.0 * AdaptingLuminance + 0.1 * (1 - k4) * (1 - k4) * Math.Cbrt(5.0 * AdaptingLuminance);
            this.n = Background / White[1];
            this.nbb = 0.725 * Math.Pow(1.0 / this.n, 0.2);
            this.z = 1.48 + Math.Sqrt(this.n);
            this.chromaScale = Math.Pow(1.64 - Math.Pow(0.29, this.n), 0.73);
            double d = Math.Max(0, Math.Min(1, F * (1 - Math.Exp((-AdaptingLuminance - 42.0) / 92.0) / 3.6)));
            double[] rgbWhite = Multiply(Cat02, White);
            for (int i = 0; i < 3; i++)
            {
                this.adaptation[i] = White[1] * d / rgbWhite[i] + 1 - d;
            }
            this.aw = this.Achromatic(this.Compress(rgbWhite));
        }

        public Jab Lab2Jab(Lab lab)
        {
            double fy = (lab.L + 16.0) / 116.0;
            double[] xyz = { White[0] * Linear(fy + lab.a / 500.0), White[1] * Linear(fy), White[2] * Linear(fy - lab.b / 200.0) };
            double[] rgba = this.Compress(Multiply(Cat02, xyz));
            double a = rgba[0] - 12.0 * rgba[1] / 11.0 + rgba[2] / 11.0;
            double b = (rgba[0] + rgba[1] - 2.0 * rgba[2]) / 9.0;
            double h = Math.Atan2(b, a);
            double A = this.Achromatic(rgba);
            double J = 100.0 * Math.Sign(A) * Math.Pow(Math.Abs(A) / this.aw, C * this.z);
            double t = 50000.0 / 13.0 * Nc * this.nbb * Eccentricity(h) * Math.Sqrt(a * a + b * b) / (rgba[0] + rgba[1] + 21.0 / 20.0 * rgba[2]);
            double chroma = Math.Pow(t, 0.9) * Math.Sqrt(Math.Abs(J) / 100.0) * this.chromaScale;
            return new Jab(J, chroma * Math.Cos(h), chroma * Math.Sin(h));
        }

        public Lab Jab2Lab(Jab jab)
        {
            double chroma = Math.Sqrt(jab.a * jab.a + jab.b * jab.b);
            double h = Math.Atan2(jab.b, jab.a);
            double t = (jab.J == 0) ? 0 : Math.Pow(chroma / (Math.Sqrt(Math.Abs(jab.J) / 100.0) * this.chromaScale), 1 / 0.9);
            double p2 = this.aw * Math.Sign(jab.J) * Math.Pow(Math.Abs(jab.J) / 100.0, 1 / (C * this.z)) / this.nbb + 0.305;
            double p3 = 21.0 / 20.0;
            double a = 0, b = 0;
            if (t > 0)
            {
                double p1 = 50000.0 / 13.0 * Nc * this.nbb * Eccentricity(h) / t;
                double sin = Math.Sin(h), cos = Math.Cos(h);
                if (Math.Abs(sin) >= Math.Abs(cos))
                {
                    b = p2 * (2 + p3) * (460.0 / 1403.0) / (p1 / sin + (2 + p3) * (220.0 / 1403.0) * (cos / sin) - 27.0 / 1403.0 + p3 * (6300.0 / 1403.0));
                    a = b * cos / sin;
                }
                else
                {
                    a = p2 * (2 + p3) * (460.0 / 1403.0) / (p1 / cos + (2 + p3) * (220.0 / 1403.0) - (27.0 / 1403.0 - p3 * (6300.0 / 1403.0)) * (sin / cos));
                    b = a * sin / cos;
                }
            }
            double[] rgba =
            {
                (460.0 * p2 + 451.0 * a + 288.0 * b) / 1403.0,
                (460.0 * p2 - 891.0 * a - 261.0 * b) / 1403.0,
                (460.0 * p2 - 220.0 * a - 6300.0 * b) / 1403.0
            };
            double[] rgbc = Multiply(FromHpe, this.Expand(rgba));
            for (int i = 0; i < 3; i++)
            {
                rgbc[i] /= this.adaptation[i];
            }
            double[] xyz = Multiply(Cat02Inverse, rgbc);
            double fx = Nonlinear(xyz[0] / White[0]), fy = Nonlinear(xyz[1] / White[1]), fz = Nonlinear(xyz[2] / White[2]);
            return new Lab(116.0 * fy - 16.0, 500.0 * (fx - fy), 200.0 * (fy - fz));
        }

        private double Achromatic(double[] rgba)
        {
            return (2.0 * rgba[0] + rgba[1] + rgba[2] / 20.0 - 0.305) * this.nbb;
        }

        /// <summary>
        /// Adaptation and post-adaptation compression of CAT02 RGB.
        /// </summary>
        private double[] Compress(double[] rgb)
        {
            double[] rgbc = new double[3];
            for (int i = 0; i < 3; i++)
            {
                rgbc[i] = rgb[i] * this.adaptation[i];
            }
            double[] rgba = Multiply(ToHpe, rgbc);
            for (int i = 0; i < 3; i++)
            {
                double p = Math.Pow(this.fl * Math.Abs(rgba[i]) / 100.0, 0.42);
                rgba[i] = Math.Sign(rgba[i]) * 400.0 * p / (27.13 + p) + 0.1;
            }
            return rgba;
        }

        private double[] Expand(double[] rgba)
        {
            double[] rgb = new double[3];
            for (int i = 0; i < 3; i++)
            {
                double v = rgba[i] - 0.1;
                rgb[i] = Math.Sign(v) * 100.0 / this.fl * Math.Pow(27.13 * Math.Abs(v) / (400.0 - Math.Abs(v)), 1 / 0.42);
            }
            return rgb;
        }

        private static double Eccentricity(double h)
        {
            return 0.25 * (Math.Cos(h + 2.0) + 3.8);
        }

        private static double Nonlinear(double t)
        {
            return (t > Epsilon) ? Math.Cbrt(t) : (Kappa * t + 16.0) / 116.0;
        }

        private static double Linear(double f)
        {
            return (f * f * f > Epsilon) ? f * f * f : (116.0 * f - 16.0) / Kappa;
        }

        private static double[] Multiply(double[,] m, double[] v)
        {
            double[] r = new double[3];
            for (int i = 0; i < 3; i++)
            {
                r[i] = m[i, 0] * v[0] + m[i, 1] * v[1] + m[i, 2] * v[2];
            }
            return r;
        }

        private static double[,] Multiply(double[,] m, double[,] o)
        {
            double[,] r = new double[3, 3];
            for (int j = 0; j < 3; j++)
            {
                double[] column = Multiply(m, new double[] { o[0, j], o[1, j], o[2, j] });
                for (int i = 0; i < 3; i++)
                {
                    r[i, j] = column[i];
                }
            }
            return r;
        }

        private static double[,] Invert(double[,] m)
        {
            double[,] r = new double[3, 3];
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    int i1 = (j + 1) % 3, i2 = (j + 2) % 3, j1 = (i + 1) % 3, j2 = (i + 2) % 3;
                    r[i, j] = m[i1, j1] * m[i2, j2] - m[i1, j2] * m[i2, j1];
                }
            }
            double det = m[0, 0] * r[0, 0] + m[0, 1] * r[1, 0] + m[0, 2] * r[2, 0];
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    r[i, j] /= det;
                }
            }
            return r;
        }
    }
}
