using QUARORIO.ColorManagement.Profile;


namespace QUARORIO.ColorManagement.DeviceCharacterization
{
    /// <summary>
    /// Interface Lab2Ink variations - used by RevLookupTables
    /// </summary>
    public interface IDeviceCharacterization
    {
        /// <summary>
        /// Converts current ink to Lab
        /// </summary>
        /// <param name="ink">Input ink values.</param>
        /// <returns>New Lab data.</returns>
        Lab Ink2Lab(double[] ink);
        /// <summary>
        /// Converts input Lab to ink. 
        /// 
        /// NOTE heavy weight on G9-2G9's black is used. This may work for other spaces, 
        /// but since it was tested on G9-2G9, we took the heavy path.
        /// </summary>
        /// <param name="target">Target color.</param>
        /// <param name="presetRGBOnly">Flag to indicate if ignoring optimization
        /// and only returning preset RGB ink or also running optimization code is needed.</param>
        /// <returns>Result of Lab to Ink conversion.</returns>
        Lab2InkResult Lab2Ink(Lab target, bool presetRGBOnly);

        /// <summary>
        /// Converts input Lab to ink
        /// 
        /// NOTE heavy weight on G9-2G9's black is used. This may work for other spaces, 
        /// but since it was tested on G9-2G9, we took the heavy path.
        /// </summary>
        /// <param name="target">Target color.</param>
        /// <param name="rgb">A set of J,K amounts per general RGB value.</param>
        /// <param name="optimizeRGB">Flag to decide if it's needed to run optimization code.</param>
        /// <returns>Result of Lab to Ink conversion.</returns>
        Lab2InkResult Lab2Ink(Lab target, double[] rgb, bool optimizeRGB);

        /// <summary>
        /// Refines the input ink values
        /// </summary>
        /// <param name="target">Target color.</param>
        /// <param name="current">Current color.</param>
        /// <param name="ink">Input ink.</param>
        /// <returns>Result of Lab to Ink conversion.</returns>
        Lab2InkResult Lab2Ink(Lab target, Lab current, double[] ink);

        /// <summary>
        /// Converts input Lab to ink 
        /// </summary>
        /// <param name="target">Target color.</param>
        /// <param name="inkAmount">An interface the returns an ink amount, given a set of ink amounts.</param>        
        /// <returns>Result of Lab to Ink conversion.</returns>
        Lab2InkResult Lab2MinInk(Lab target, IInkAmount inkAmount);

        /// <summary>
        /// Converts input Lab to ink 
        /// </summary>
        /// <param name="target">Target color.</param>
        /// <param name="rgb">A set of J,K amounts per general RGB value.</param>
        /// <param name="inkAmount">An interface the returns an ink amount, given a set of ink amounts.</param>        
        /// <returns>Result of Lab to Ink conversion.</returns>
        Lab2InkResult Lab2MinInk(Lab target, double[] rgb, IInkAmount inkAmount);

    }
}
