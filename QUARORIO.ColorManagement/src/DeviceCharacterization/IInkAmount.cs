using System;


namespace QUARORIO.ColorManagement.DeviceCharacterization
{
    /// <summary>
    /// Amount interface to return a number, given a set of ink amounts.
    /// </summary>
    public interface IInkAmount
    {
        /// <summary>
        /// Returns a calculated ink amount, given a set of ink amounts.
        /// </summary>
        /// <param name="v">Array of ink amounts.</param>
        /// <returns>The ink amount.</returns>
        double InkAmount(double[] v);
    }
}
