namespace QUARORIO.ColorManagement
{
    /// <summary>
    /// Ink values found for a target color and related data
    /// </summary>
    public class Lab2InkResult
    {
        /// <summary>
        /// Empty result
        /// </summary>
        public Lab2InkResult()
        {
        }

        /// <summary>
        /// Initialize the result
        /// </summary>
        /// <param name="inks">Ink values</param>
        /// <param name="current">Color of the ink values</param>
        /// <param name="outOfGamut">True if the color misses the target</param>
        public Lab2InkResult(double[] inks, Lab current, bool outOfGamut)
        {
            // Stores the array reference, not a copy. The parameterless constructor leaves Inks
            // null and OutOfGamut false, so Inks must be set before it is read.
            this.Inks = inks;
            this.Current = current;
            this.OutOfGamut = outOfGamut;
        }

        /// <summary>
        /// Ink values
        /// </summary>
        public double[] Inks { get; set; }

        /// <summary>
        /// Color of the ink values
        /// </summary>
        public Lab Current { get; set; }

        /// <summary>
        /// True if the color misses the target
        /// </summary>
        public bool OutOfGamut { get; set; }
    }
}
