namespace QUARORIO.ColorManagement
{
    /// <summary>
    /// Values of a color in a color space
    /// </summary>
    public class ColorSpaceValue
    {
        /// <summary>
        /// Initialize the color with a copy of the values
        /// </summary>
        /// <param name="definition">Color space of the values</param>
        /// <param name="values">Values, one per channel</param>
        public ColorSpaceValue(ColorSpaceDefinition definition, double[] values)
        {
            this.Definition = definition;
            // Cloned so later writes to the caller's array leave this color unchanged; the
            // elements of Values can still be written through the property.
            this.Values = (double[])values.Clone();
        }

        /// <summary>
        /// Color space of the values
        /// </summary>
        public ColorSpaceDefinition Definition { get; }

        /// <summary>
        /// Values, one per channel
        /// </summary>
        public double[] Values { get; }
    }
}
