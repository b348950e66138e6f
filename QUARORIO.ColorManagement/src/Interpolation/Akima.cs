/*
 * Builds a one-dimensional piecewise-cubic interpolator through the (x, y) sample points and
 * evaluates it. Each constructor copies the samples and then calls init, which fills one cubic per
 * segment as the coefficient arrays m_a..m_d; f then evaluates the cubic for the segment that
 * holds the query. Three or more points give Akima-style tangents, while fewer points fall back to
 * a straight line. The code expects x to be strictly increasing.
 */
using System;
using System.Collections.Generic;

namespace QUARORIO.ColorManagement.Interpolation
{
    public class Akima
    {
        #region Member variables
        int N;
        double[] m_x;
        double[] m_y;
        double[] m_a;
        double[] m_b;
        double[] m_c;
        double[] m_d;
        #endregion

        /// <summary>
        /// Initialize the Akima object
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public Akima(double[] x, double[] y)
        {
            // The x and y arrays must have the same length, because each x is paired with the y at
            // the same index.
            if (x.Length != y.Length)
                throw new IndexOutOfRangeException();

            N = x.Length;

            // Cloning means later changes to the caller's arrays do not alter the built spline.
            m_x = (double[]) x.Clone();
            m_y = (double[]) y.Clone();

            m_a = new double[N];
            m_b = new double[N];
            m_c = new double[N];
            m_d = new double[N];

            init();
        }

        /// <summary>
        /// Initialize the Akima object
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public Akima(List<double> x, List<double> y)
        {
            if (x.Count != y.Count)
                throw new IndexOutOfRangeException();

            N = x.Count;

            m_x = new double[N];
            m_y = new double[N];

            x.CopyTo(m_x);
            y.CopyTo(m_y);

            m_a = new double[N];
            m_b = new double[N];
            m_c = new double[N];
            m_d = new double[N];

            init();
        }


        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="spline"></param>
        public Akima(Akima spline)
        {
            N = spline.m_x.Length;
            m_x = new double[N];
            m_y = new double[N];
            m_a = new double[N];
            m_b = new double[N];
            m_c = new double[N];
            m_d = new double[N];

            // Only the sample points are copied; init then recomputes every coefficient from them.
            m_x = (double[]) spline.m_x.Clone();
            m_y = (double[]) spline.m_y.Clone();

            init(); 
        }
        /// <summary>
        /// Evaluate the akima spline function value at point x
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>    
        public double f(double v)
        {
            // Queries outside the sample range are clamped to the end points, so the curve never
            // extrapolates.
            if (v < m_x[0])
                v = m_x[0];
            if (v > m_x[N - 1])
                v = m_x[N - 1];

            // A linear scan stops at the first segment whose right end is at or above v. With v =
            // 1.5 and x = {0, 1, 2}, it stops at i = 1.
            int i = 0;
            while (v > m_x[i + 1]) i++;

            double dx = v - m_x[i];
            return m_a[i] + m_b[i] * dx + m_c[i] * dx * dx + m_d[i] * dx * dx * dx;

        }

        /// <summary>
        /// Ensure that values are within bounds
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public double f1(double v)
        {
            // The interpolated value is clamped to the range 0 to 100.
            double res = f(v);
            res = (res > 100) ? 100 : res;
            res = (res < 0) ? 0 : res;
            return res;
        }

        /// <summary>
        /// Initialization
        /// </summary>
        private void init()
        {
            // Akima tangents need neighbouring slopes, so fewer than three points use the
            // straight-line fit instead.
            if (N >= 3)
                init_coefficients();
            else
                init_linear();
        }

        private void init_coefficients()
        {
            // The arrays are padded with two extra points on each side, so every real node has two
            // slopes on each side for the tangent formula.
            double[] xx = new double[N + 4];
            double[] yy = new double[N + 4];
            double[] mm = new double[N + 4];

            // Copy input tables to x[2],,x[N+1],y[2],,y[N+1]
            for (int i = 0; i < N; i++)
            { xx[i + 2] = m_x[i]; yy[i + 2] = m_y[i]; }
            // Fill in x[1], y[1], x[0], y[0]
            xx[1] = xx[2] + xx[3] - xx[4];
            xx[0] = xx[1] + xx[2] - xx[3];
            // Fill in x[N+2], y[N+2], x[N+3], y[N+3]
            xx[N + 2] = xx[N + 1] + xx[N] - xx[N - 1];
            xx[N + 3] = xx[N + 2] + xx[N + 1] - xx[N];
            // mm[t] is the secant slope of the segment that runs from node t-2 to node t-1.
            for (int t = 2; t < N + 1; t++)
                mm[t] = (yy[t + 1] - yy[t]) / (xx[t + 1] - xx[t]);
            // Fill in y_(-1), m_(-1), m_0
            yy[1] = (xx[2] - xx[1]) * (mm[3] - 2 * mm[2]) + yy[2];
            mm[1] = (yy[2] - yy[1]) / (xx[2] - xx[1]);
            yy[0] = (xx[1] - xx[0]) * (mm[2] - 2 * mm[1]) + yy[1];
            mm[0] = (yy[1] - yy[0]) / (xx[1] - xx[0]);
            // Fill in y[N+2], m_N
            yy[N + 2] = (2 * mm[N] - mm[N - 1]) * (xx[N + 2] - xx[N + 1]) + yy[N + 1];
            mm[N + 1] = (yy[N + 2] - yy[N + 1]) / (xx[N + 2] - xx[N + 1]);

            // Fill in y[N+3], m_(N+1), m_(N+2)
            yy[N + 3] = (2 * mm[N + 1] - mm[N]) * (xx[N + 3] - xx[N + 2]) + yy[N + 2];
            mm[N + 2] = (yy[N + 3] - yy[N + 2]) / (xx[N + 3] - xx[N + 2]);

            // Each tangent is a weighted mix of the two adjacent secants. When the weights are
            // both zero, the plain mean is used to avoid dividing by zero.
            for (int k = 2; k <= N + 1; k++)
            {
                if ((mm[k - 2] == mm[k - 1]) && (mm[k] == mm[k + 1]))
                    m_b[k - 2] = 0.5 * (mm[k + 1] + mm[k]);
                else
                    m_b[k - 2] =
                        (Math.Abs(mm[k + 1] - mm[k]) * mm[k - 1] + Math.Abs(mm[k - 1] - mm[k - 2]) * mm[k]) /
                        (Math.Abs(mm[k + 1] - mm[k]) + Math.Abs(mm[k - 1] - mm[k - 2]));
            }
            // m_a refers to the same array as m_y, so each cubic starts at its node's y value.
            m_a = m_y;
            for (int i = 0; i <= N - 2; i++)
            {

                double h = m_x[i + 1] - m_x[i];
                // These terms give the Hermite cubic that matches both end tangents. For x = {0,
                // 1, 2} and y = {0, 1, 2}, every slope and tangent is 1, so c = d = 0 and f(1.5) =
                // 1.5.
                m_c[i] = (3.0 * mm[i + 2] - 2.0 * m_b[i] - m_b[i + 1]) / h;
                m_d[i] = (m_b[i] + m_b[i + 1] - 2.0 * mm[i + 2]) / (h * h);
            }
        }

        private void init_linear()
        {
            m_a = m_y;
            for (int i = 0; i < N; i++)
            {
                // Every node gets the slope of the first two points, with no curvature terms.
                m_b[i] = (m_y[1] - m_y[0]) / (m_x[1] - m_x[0]);
                m_c[i] = m_d[i] = 0.0;
            }
        }
    }
}
