using System;

namespace QUARORIO.ColorManagement.DeviceCharacterization
{
    /// <summary>
    /// Characterization of a device with three inks: a grid of colors, interpolated
    /// trilinearly, and its inversion, which DeviceCharacterization4Inks shares.
    /// </summary>
    public class DeviceCharacterization3Inks : ILab2Ink
    {
        /// <summary>
        /// Largest color difference of inks that still reach their target
        /// </summary>
        internal const double Tolerance = 0.1;

        /// <summary>
        /// Ink difference of the Jacobian
        /// </summary>
        private const double Delta = 0.01;

        /// <summary>
        /// Must hold at least two strictly ascending values, because Locate always reads an
        /// interval's two ends.
        /// </summary>
        private double[] steps;
        /// <summary>
        /// Has steps.Length nodes on each axis, the same steps on all three.
        /// </summary>
        private Lab[,,] grid;

        /// <summary>
        /// Initialize the characterization
        /// </summary>
        /// <param name="steps">Ascending ink values of the grid on each axis</param>
        /// <param name="grid">Color of the inks (steps[i], steps[j], steps[k]) at [i, j, k]</param>
        public DeviceCharacterization3Inks(double[] steps, Lab[,,] grid)
        {
            this.steps = steps;
            this.grid = grid;
        }

        /// <summary>
        /// Converts ink to Lab; ink outside the steps is held at the first or last step.
        /// </summary>
        /// <param name="ink">Ink values, the first three are used</param>
        /// <returns>Interpolated color</returns>
        public Lab Ink2Lab(double[] ink)
        {
            double tx, ty, tz;
            // Locate returns at most steps.Length - 2, so the index + 1 lookups below stay inside
            // the grid.
            int x = Locate(this.steps, ink[0], out tx);
            int y = Locate(this.steps, ink[1], out ty);
            int z = Locate(this.steps, ink[2], out tz);
            // Trilinear interpolation: along x, then y, for the planes at z and z + 1, then
            // between those planes along z.
            Lab[] planes = new Lab[2];
            for (int i = 0; i < 2; i++)
            {
                Lab near = Lerp(this.grid[x, y, z + i], this.grid[x + 1, y, z + i], tx);
                Lab far = Lerp(this.grid[x, y + 1, z + i], this.grid[x + 1, y + 1, z + i], tx);
                planes[i] = Lerp(near, far, ty);
            }
            return Lerp(planes[0], planes[1], tz);
        }

        /// <summary>
        /// Returns the inks whose color is the target, or the closest found.
        /// </summary>
        /// <param name="target">Target color</param>
        /// <returns>Ink values and related data</returns>
        public Lab2InkResult Lab2InkFromTarget(Lab target)
        {
            return FromTarget(this.Ink2Lab, this.steps, target);
        }

        /// <summary>
        /// Returns ink values that move the current color onto the target.
        /// </summary>
        /// <param name="target">Target color</param>
        /// <param name="current">Predicted or measured color of the input ink values</param>
        /// <param name="ink">Input ink values</param>
        /// <returns>Ink values and related data</returns>
        public Lab2InkResult Lab2InkFromCurrent(Lab target, Lab current, double[] ink)
        {
            return FromCurrent(this.Ink2Lab, this.steps, target, current, ink);
        }

        /// <summary>
        /// Finds the grid interval of a value.
        /// </summary>
        /// <param name="steps">Ascending grid values</param>
        /// <param name="v">Value</param>
        /// <param name="t">Position in the interval, 0 to 1</param>
        /// <returns>Index of the interval's first step</returns>
        internal static int Locate(double[] steps, double v, out double t)
        {
            int i = 0;
            // The loop stops at the last interval, so i + 1 stays in range. A value beyond either
            // end uses the first or last interval, and t clamps to 0 or 1. With steps {0, 50,
            // 100}: 75 gives i = 1, t = 0.5; 120 gives i = 1, t = 1; -10 gives i = 0, t = 0.
            while (i < steps.Length - 2 && v > steps[i + 1])
            {
                i++;
            }
            t = Math.Max(0, Math.Min(1, (v - steps[i]) / (steps[i + 1] - steps[i])));
            return i;
        }

        /// <summary>
        /// Linear interpolation between two colors.
        /// </summary>
        internal static Lab Lerp(Lab from, Lab to, double t)
        {
            return new Lab(from.L + t * (to.L - from.L), from.a + t * (to.a - from.a), from.b + t * (to.b - from.b));
        }

        /// <summary>
        /// Solves the model for the target, starting at the grid node nearest to it.
        /// </summary>
        /// <param name="model">Color of three inks</param>
        /// <param name="steps">Ink values of the grid</param>
        /// <param name="target">Target color</param>
        /// <returns>Three inks and their color</returns>
        internal static Lab2InkResult FromTarget(Func<double[], Lab> model, double[] steps, Lab target)
        {
            // Every grid node is tried, so n steps cost n³ model calls. Because the comparison is
            // strict, the first node with the smallest difference wins ties.
            double[] start = null;
            double nearest = double.MaxValue;
            foreach (double c in steps)
            {
                foreach (double m in steps)
                {
                    foreach (double y in steps)
                    {
                        double[] node = new double[] { c, m, y };
                        double dE = Lab.DeltaE(target, model(node));
                        if (dE < nearest)
                        {
                            nearest = dE;
                            start = node;
                        }
                    }
                }
            }
            double[] inks = Solve(model, steps, target, start);
            Lab current = model(inks);
            // Out of gamut when even the best inks found miss the target by more than Tolerance.
            return new Lab2InkResult(inks, current, Lab.DeltaE(target, current) > Tolerance);
        }

        /// <summary>
        /// Solves the model for its color of the inks moved by (target - current).
        /// </summary>
        /// <param name="model">Color of three inks</param>
        /// <param name="steps">Ink values of the grid</param>
        /// <param name="target">Target color</param>
        /// <param name="current">Predicted or measured color of the input ink values</param>
        /// <param name="ink">Input ink values</param>
        /// <returns>Three inks and the current color moved by the model's change</returns>
        internal static Lab2InkResult FromCurrent(Func<double[], Lab> model, double[] steps, Lab target, Lab current, double[] ink)
        {
            // Only the first three inks are solved. The goal is shifted by the gap between the
            // given current color and the model's prediction, so an offset between model and
            // device carries over. Example: target L 55, measured L 52, predicted L 50 gives goal
            // L 53.
            double[] start = new double[] { ink[0], ink[1], ink[2] };
            Lab predicted = model(start);
            double[] inks = Solve(model, steps, predicted + (target - current), start);
            // The reported color is the given current color moved by the model's own change, not
            // the model's color.
            Lab moved = current + (model(inks) - predicted);
            return new Lab2InkResult(inks, moved, Lab.DeltaE(target, moved) > Tolerance);
        }

        /// <summary>
        /// Damped Newton steps (Levenberg-Marquardt) towards the goal, the inks kept within the steps.
        /// </summary>
        private static double[] Solve(Func<double[], Lab> model, double[] steps, Lab goal, double[] start)
        {
            double min = steps[0];
            double max = steps[steps.Length - 1];
            double[] x = new double[3];
            for (int i = 0; i < 3; i++)
            {
                // The start is clamped into [first step, last step], and every later step is
                // clamped the same way.
                x[i] = Math.Max(min, Math.Min(max, start[i]));
            }
            Lab current = model(x);
            double error = Lab.DeltaE(goal, current);
            double damping = 1e-3;
            double[,] normal = null;
            double[] gradient = null;
            // Stops after 200 iterations, at a near-exact match, or once damping reaches 1e9
            // because no trial step lowered the error.
            for (int iteration = 0; iteration < 200 && error > 1e-9 && damping < 1e9; iteration++)
            {
                // Null after an accepted step only. A rejected step reuses the same Jacobian and
                // retries with more damping.
                if (normal == null)
                {
                    double[,] jacobian = new double[3, 3];
                    for (int i = 0; i < 3; i++)
                    {
                        double[] probe = (double[])x.Clone();
                        // Forward difference, switched to backward near the top, so the probe
                        // never goes past max.
                        double h = (x[i] + Delta <= max) ? Delta : -Delta;
                        probe[i] += h;
                        Lab d = model(probe) - current;
                        jacobian[0, i] = d.L / h;
                        jacobian[1, i] = d.a / h;
                        jacobian[2, i] = d.b / h;
                    }
                    Lab r = goal - current;
                    double[] residual = new double[] { r.L, r.a, r.b };
                    // Normal equations: normal = JᵀJ and gradient = Jᵀr, with r = goal - current.
                    normal = new double[3, 3];
                    gradient = new double[3];
                    for (int i = 0; i < 3; i++)
                    {
                        for (int k = 0; k < 3; k++)
                        {
                            gradient[i] += jacobian[k, i] * residual[k];
                            for (int j = 0; j < 3; j++)
                            {
                                normal[i, j] += jacobian[k, i] * jacobian[k, j];
                            }
                        }
                    }
                }
                double[,] damped = (double[,])normal.Clone();
                for (int i = 0; i < 3; i++)
                {
                    // Small damping gives a Gauss-Newton step; large damping gives a short step
                    // along the gradient.
                    damped[i, i] += damping;
                }
                double det = Determinant(damped);
                double[] next = new double[3];
                // Cramer's rule for damped · dx = gradient: dx[i] is the determinant with column i
                // replaced by the gradient, divided by det.
                for (int i = 0; i < 3; i++)
                {
                    double[,] replaced = (double[,])damped.Clone();
                    for (int j = 0; j < 3; j++)
                    {
                        replaced[j, i] = gradient[j];
                    }
                    next[i] = Math.Max(min, Math.Min(max, x[i] + Determinant(replaced) / det));
                }
                Lab color = model(next);
                double e = Lab.DeltaE(goal, color);
                // Only steps that lower the error are kept. Damping then drops tenfold, floored at
                // 1e-9; a rejected step raises it tenfold.
                if (e < error)
                {
                    x = next;
                    current = color;
                    error = e;
                    damping = Math.Max(damping / 10, 1e-9);
                    normal = null;
                }
                else
                {
                    damping *= 10;
                }
            }
            return x;
        }

        /// <summary>
        /// 3×3 determinant by cofactor expansion along the first row.
        /// </summary>
        private static double Determinant(double[,] m)
        {
            return m[0, 0] * (m[1, 1] * m[2, 2] - m[1, 2] * m[2, 1])
                - m[0, 1] * (m[1, 0] * m[2, 2] - m[1, 2] * m[2, 0])
                + m[0, 2] * (m[1, 0] * m[2, 1] - m[1, 1] * m[2, 0]);
        }
    }
}
