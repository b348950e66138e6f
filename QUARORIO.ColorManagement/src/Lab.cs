using System;

namespace QUARORIO.ColorManagement
{
    /// <summary>
    /// A CIE L*a*b* color
    /// </summary>
    public struct Lab
    {
        /// <summary>
        /// Lightness
        /// </summary>
        public double L;

        /// <summary>
        /// Green-red axis
        /// </summary>
        public double a;

        /// <summary>
        /// Blue-yellow axis
        /// </summary>
        public double b;

        /// <summary>
        /// Initialize the color
        /// </summary>
        /// <param name="L">Lightness</param>
        /// <param name="a">Green-red axis</param>
        /// <param name="b">Blue-yellow axis</param>
        public Lab(double L, double a, double b)
        {
            // Fields are public and mutable, so batch conversion can overwrite a stored color in
            // place.
            this.L = L;
            this.a = a;
            this.b = b;
        }

        /// <summary>
        /// CIE 1976 color difference
        /// </summary>
        /// <param name="x">First color</param>
        /// <param name="y">Second color</param>
        /// <returns>Euclidean distance of the two colors</returns>
        public static double DeltaE(Lab x, Lab y)
        {
            // The sign of d does not matter because each component is squared. Example: x = (50,
            // 3, 4) and y = (50, 0, 0) give 5. Equal colors give 0.
            Lab d = x - y;
            return Math.Sqrt(d.L * d.L + d.a * d.a + d.b * d.b);
        }

        /// <summary>
        /// Component-wise sum
        /// </summary>
        public static Lab operator +(Lab x, Lab y)
        {
            return new Lab(x.L + y.L, x.a + y.a, x.b + y.b);
        }

        /// <summary>
        /// Component-wise difference
        /// </summary>
        public static Lab operator -(Lab x, Lab y)
        {
            return new Lab(x.L - y.L, x.a - y.a, x.b - y.b);
        }
    }
}
