using System;
using System.Collections.Generic;

namespace QUARORIO.ColorManagement.Profile
{
    /// <summary>
    /// Defines the profile table interface
    /// </summary>
    public interface IProfileTable
    {
        /// <summary>
        /// The definition of the input color space of this profile table
        /// </summary>
        ColorSpaceDefinition InCS{ get;}

        /// <summary>
        /// The definition of the out color space of this profile table
        /// </summary>
        ColorSpaceDefinition OutCS { get;}

        /// <summary>
        /// An array of grid points. Position of these points are defined on each
        /// axis of the grid.
        /// </summary>
        double[] Index { get;}

        /// <summary>
        /// Returns the fulcrum corresponding to a set of integer indexes
        /// </summary>
        /// <param name="index">Array of integer indexes</param>
        /// <returns>The corresponding fulcrum</returns>
        Fulcrum this[int[] index] { get;}

        /// <summary>
        /// Returns the fulcrum corresponding to a set of double indexes
        /// </summary>
        /// <param name="index">Array of double indexes</param>
        /// <returns>The corresponding fulcrum</returns>
        Fulcrum this[double[] index] { get;}

        /// <summary>
        /// Returns the value of an extra channel of a fulcrum
        /// </summary>
        /// <param name="extraChannelIndex">The extra channel index from which to return the value</param>
        /// <param name="index">An integer array indexing the fulcrum to return</param>
        /// <returns>The value of the fulcrum</returns>
        double GetExtraChannelValue(int extraChannelIndex, int[] index);

        /// <summary>
        /// Returns the value of an extra channel of a fulcrum
        /// </summary>
        /// <param name="extraChannelIndex">The extra channel index from which to return the value</param>
        /// <param name="index">A double array indexing the fulcrum to return</param>
        /// <returns>The value of the fulcrum</returns>
        double GetExtraChannelValue(int extraChannelIndex, double[] index);

        
        /// <summary>
        /// Set the value of an extra channel of a fulcrum
        /// </summary>
        /// <param name="extraChannelIndex">The extra channel index from which to set the value</param>
        /// <param name="index">An integer array indexing the fulcrum to set</param>
        /// <param name="value">Value</param>
        void SetExtraChannelValue(int extraChannelIndex, int[] index, double value);

        /// <summary>
        /// Set the value of an extra channel of a fulcrum
        /// </summary>
        /// <param name="extraChannelIndex">The extra channel index from which to set the value</param>
        /// <param name="index">A double array indexing the fulcrum to set</param>
        /// <param name="value">Value</param>
        void SetExtraChannelValue(int extraChannelIndex, double[] index, double value);

        /// <summary>
        /// Returns fulcrum objects using enumeration
        /// </summary>
        IEnumerable<Fulcrum> FulcrumCollection
        {
            // Only a getter is declared, so the collection cannot be replaced through this
            // interface; extra-channel values are changed with SetExtraChannelValue instead.
            // IEnumerable offers no count or positional access, so use the int[] or double[]
            // indexers to reach a particular fulcrum.
            get;
        }
    }
}
