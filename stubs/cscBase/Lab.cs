// Stand-in for the maker's native cscBase library: its L*a*b* color.
namespace QUARORIO.cscBase
{
    /// <summary>
    /// A CIE L*a*b* color
    /// </summary>
    public struct Lab
    {
        public double L;
        public double a;
        public double b;

        public Lab(double L, double a, double b)
        {
            this.L = L;
            this.a = a;
            this.b = b;
        }
    }
}
