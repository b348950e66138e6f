// Stand-in for the maker's native cscBase library: its CIECAM02 J, a, b color.
namespace QUARORIO.cscBase
{
    /// <summary>
    /// A CIECAM02 color: lightness J and a = C cos h, b = C sin h
    /// </summary>
    public struct Jab
    {
        public double J;
        public double a;
        public double b;

        public Jab(double J, double a, double b)
        {
            this.J = J;
            this.a = a;
            this.b = b;
        }
    }
}
