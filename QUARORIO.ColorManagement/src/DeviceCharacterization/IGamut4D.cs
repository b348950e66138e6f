namespace QUARORIO.ColorManagement.DeviceCharacterization
{
    /// <summary>
    /// Returns color property values of a given ink value. 
    /// The inks besides J and K are fixed.
    /// </summary>
    public interface IGamut4D
    {
        /// <summary>
        /// Size of gamut box for all the inks
        /// </summary>
        double[] InkSteps
        {
            // Size of each ink step in the grid, one entry per ink.
            get;
        }

        /// <summary>
        /// Gamut in Ink space (currently Lab)
        /// </summary>
        Lab[,,,] Data4D
        {
            // Rank-4 array: four grid positions pick one stored Lab value.
            get;
        }
    }
}
