namespace QUARORIO.ColorManagement.Interpolation
{
    /// <summary>
    /// Akima spline of L*a*b* colors: one spline for each of L, a and b.
    /// </summary>
    public class AkimaLab
    {
        private Akima akimaL;
        private Akima akimaA;
        private Akima akimaB;

        /// <summary>
        /// Initialize the AkimaLab object
        /// </summary>
        /// <param name="x">Ascending positions</param>
        /// <param name="y">Colors at the positions</param>
        public AkimaLab(double[] x, Lab[] y)
        {
            // Splits the colors into three channels that are interpolated independently. Their
            // length comes from y, and x is passed on unchanged with one position per color.
            double[] L = new double[y.Length];
            double[] a = new double[y.Length];
            double[] b = new double[y.Length];
            for (int i = 0; i < y.Length; i++)
            {
                L[i] = y[i].L;
                a[i] = y[i].a;
                b[i] = y[i].b;
            }
            this.akimaL = new Akima(x, L);
            this.akimaA = new Akima(x, a);
            this.akimaB = new Akima(x, b);
        }

        /// <summary>
        /// Evaluate the spline at point v
        /// </summary>
        /// <param name="v">Position</param>
        /// <returns>Color at the position</returns>
        public Lab f(double v)
        {
            // All three channels are evaluated at the same position; none influences the others.
            return new Lab(this.akimaL.f(v), this.akimaA.f(v), this.akimaB.f(v));
        }
    }
}
