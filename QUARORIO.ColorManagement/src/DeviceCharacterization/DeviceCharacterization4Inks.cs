namespace QUARORIO.ColorManagement.DeviceCharacterization
{
    /// <summary>
    /// Characterization of a device with four inks: one three-ink grid for each step
    /// of the fourth ink, interpolated linearly between them.
    /// </summary>
    public class DeviceCharacterization4Inks : ILabInk2Ink
    {
        private double[] steps;
        private DeviceCharacterization3Inks[] slices;

        /// <summary>
        /// Initialize the characterization
        /// </summary>
        /// <param name="steps">Ascending ink values of the grid on each axis</param>
        /// <param name="grid">Color of the inks (steps[i], steps[j], steps[k], steps[l]) at [i, j, k, l]</param>
        public DeviceCharacterization4Inks(double[] steps, Lab[,,,] grid)
        {
            // The grid needs n entries in each of its four dimensions, all using the same steps.
            int n = steps.Length;
            this.steps = steps;
            this.slices = new DeviceCharacterization3Inks[n];
            for (int w = 0; w < n; w++)
            {
                // Slice w holds the colors at fourth ink steps[w], copied into a three-dimensional
                // grid for a three-ink characterization.
                Lab[,,] slice = new Lab[n, n, n];
                for (int x = 0; x < n; x++)
                {
                    for (int y = 0; y < n; y++)
                    {
                        for (int z = 0; z < n; z++)
                        {
                            slice[x, y, z] = grid[x, y, z, w];
                        }
                    }
                }
                this.slices[w] = new DeviceCharacterization3Inks(steps, slice);
            }
        }

        /// <summary>
        /// Converts four inks to Lab.
        /// </summary>
        /// <param name="ink">Ink values</param>
        /// <returns>Interpolated color</returns>
        public Lab Ink2Lab(double[] ink)
        {
            // ink needs at least four entries; the slices read the first three.
            return this.Ink2Lab(ink, ink[3]);
        }

        /// <summary>
        /// Converts rows of four inks to Lab.
        /// </summary>
        /// <param name="cmyk">One row of ink values per color</param>
        /// <param name="lab">Receives the color of each row</param>
        public void Ink2Lab(double[,] cmyk, Lab[] lab)
        {
            // The row count comes from lab.Length, so cmyk needs at least that many rows, each
            // with four columns.
            for (int i = 0; i < lab.Length; i++)
            {
                lab[i] = this.Ink2Lab(new double[] { cmyk[i, 0], cmyk[i, 1], cmyk[i, 2] }, cmyk[i, 3]);
            }
        }

        /// <summary>
        /// Returns the inks whose color is the target with the fourth ink fixed, or the closest found.
        /// </summary>
        /// <param name="target">Target color</param>
        /// <param name="ink4">Fourth ink</param>
        /// <returns>Four ink values, ink4 last, and related data</returns>
        public Lab2InkResult Lab2InkFromTarget(Lab target, double ink4)
        {
            Lab2InkResult result = DeviceCharacterization3Inks.FromTarget(ink => this.Ink2Lab(ink, ink4), this.steps, target);
            // The three-ink solver returns three inks; the fixed fourth ink is appended unchanged.
            result.Inks = new double[] { result.Inks[0], result.Inks[1], result.Inks[2], ink4 };
            return result;
        }

        /// <summary>
        /// Returns ink values that move the current color onto the target, the fourth ink fixed.
        /// </summary>
        /// <param name="target">Target color</param>
        /// <param name="current">Predicted or measured color of the input ink values</param>
        /// <param name="ink">Input ink values</param>
        /// <returns>Four ink values and related data</returns>
        public Lab2InkResult Lab2InkFromCurrent(Lab target, Lab current, double[] ink)
        {
            Lab2InkResult result = DeviceCharacterization3Inks.FromCurrent(inks => this.Ink2Lab(inks, ink[3]), this.steps, target, current, ink);
            result.Inks = new double[] { result.Inks[0], result.Inks[1], result.Inks[2], ink[3] };
            return result;
        }

        private Lab Ink2Lab(double[] ink, double ink4)
        {
            double t;
            // The fourth ink is clamped by Locate and blended between two neighbouring slices.
            // With steps {0, 50, 100}, ink4 = 25 uses slices 0 and 1 with t = 0.5.
            int w = DeviceCharacterization3Inks.Locate(this.steps, ink4, out t);
            return DeviceCharacterization3Inks.Lerp(this.slices[w].Ink2Lab(ink), this.slices[w + 1].Ink2Lab(ink), t);
        }
    }
}
