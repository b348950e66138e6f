namespace QUARORIO.ColorManagement
{
    /// <summary>
    /// Definition of a color space
    /// </summary>
    public class ColorSpaceDefinition
    {
        /// <summary>
        /// Types of color spaces
        /// </summary>
        public enum ColorSpaceTypes
        {
            /// <summary>
            /// Cyan, magenta, yellow and black
            /// </summary>
            CMYKCMYKCMYK
        }

        /// <summary>
        /// Inks of a color space
        /// </summary>
        public enum Inks
        {
            /// <summary>
            /// Values run from zero in declaration order, matching the C, M, Y, K order of the
            /// color space type.
            /// </summary>
            Cyan,
            Magenta,
            Yellow,
            Black
        }

        /// <summary>
        /// Initialize the definition
        /// </summary>
        /// <param name="type">Type of the color space</param>
        public ColorSpaceDefinition(ColorSpaceTypes type)
        {
            // The type is set only here and has no setter, so a definition never changes its color
            // space.
            this.Type = type;
        }

        /// <summary>
        /// Type of the color space
        /// </summary>
        public ColorSpaceTypes Type { get; }
    }
}
