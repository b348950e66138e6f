using QUARORIO.ColorManagement.Profile;
using QUARORIO.ColorManagement.DeviceCharacterization;


namespace QUARORIO.ColorManagement
{
    /// <summary>
    /// Interface to return several Lab2Ink variants
    /// </summary>
    internal interface ILab2Ink
    {

        /// <summary>
        /// Lab2InkFromTarget tries to find an ink combination such that
        /// the inks: (*) produce the required Target color (L',a',b') by interpolation - easy to do;
        /// (*) result in the Target Gray Component Replacement ink(L',a',b') value of target at lest on average; - not perfect...
        /// </summary>
        /// <param name="target">Target color</param>
        /// <returns>Ink values and related data</returns>
        Lab2InkResult Lab2InkFromTarget(Lab target);

        /// <summary>
        /// Returns ink values that cause the predicted color to better approach
        /// the target color.
        /// </summary>
        /// <param name="target">Target color</param>
        /// <param name="current">Predicted color of the input ink values</param>
        /// <param name="ink">Input ink values</param>
        /// <returns>Ink values and related data</returns>
        Lab2InkResult Lab2InkFromCurrent(Lab target, Lab current, double[] ink);

    }

    /// <summary>
    /// Interface to return several Lab2Ink variants
    /// </summary>
    internal interface ILabInk2Ink
    {

        /// <summary>
        /// Lab2InkFromTarget tries to find an ink combination such that
        /// the inks: (*) produce the required Target color (L',a',b') by interpolation - easy to do;
        /// (*) result in the Target Gray Component Replacement ink(L',a',b') value of target at lest on average; - not perfect...
        /// </summary>
        /// <param name="target">Target color</param>
        /// <param name="ink4">Ink in K channel</param>
        /// <returns>Ink values and related data</returns>
        Lab2InkResult Lab2InkFromTarget(Lab target, double ink4);

        /// <summary>
        /// Returns ink values that cause the predicted color to better approach
        /// the target color.
        /// </summary>
        /// <param name="target">Target color</param>
        /// <param name="current">Predicted color of the input ink values</param>
        /// <param name="ink">Input ink values</param>
        /// <returns>Ink values and related data</returns>
        Lab2InkResult Lab2InkFromCurrent(Lab target, Lab current, double[] ink);

    }
}
