using System;
using System.Collections.Generic;
using QUARORIO.ColorManagement.Profile;

namespace QUARORIO.ColorManagement.Profile
{
    /// <summary>
    /// Defines table of input tranfer value as function of output tranfer value
    /// index of the fulcrums in inverted form.
    /// </summary>
    public interface ICurveTable
    {

        /// <summary>
        /// The definition of the color space of this profile table
        /// </summary>
        ColorSpaceDefinition OutCS { get;}

        /// <summary>
        /// The definition of the input color space of this profile table
        /// </summary>
        ColorSpaceDefinition InCS { get;}

        /// <summary>
        /// An array of grid points. Position of these points are defined on each
        /// axis of the grid.
        /// </summary>
        double[] Index { get;}

        /// <summary>
        /// Indexer that can access fulcrums using Ink enumerator and index.
        /// </summary>
        /// <param name="ink">Enumeration indicating desired independent variable</param>
        /// <param name="index">Array of integer values indicating indexes for accessed fulcrum</param>
        /// <returns></returns>
        Fulcrum this[ColorSpaceDefinition.Inks ink, int[] index] { get;}

        /// <summary>
        /// Indexer that allows to get fulcrums based on a set of indexes in form of a double array.
        /// </summary>
        /// <param name="index">Double array that contains index</param>
        /// <param name="ink">Enumeration that specifies desired independent variable colorspace axe</param>
        /// <returns>Returns a fulcrum saved at a specific index</returns>
        Fulcrum this[ColorSpaceDefinition.Inks ink, double[] index] { get;}

        /// <summary>
        /// Indexer that allows to get fulcrums value based on a set of indexes in form of integer array.
        /// </summary>
        /// <param name="extraChannelIndex">The extra channel index from which to return value</param>
        /// <param name="index">integer array that contains index</param>
        /// <returns>Returns a fulcrum saved at a specific index</returns>
        double GetExtraChannelValue(int extraChannelIndex, int[] index);

        /// <summary>
        /// Indexer that allows to get fulcrums value based on a set of indexes in form of a double array.
        /// </summary>
        /// <param name="extraChannelIndex">The extra channel index from which to return value</param>
        /// <param name="index">Double array that contains index</param>
        /// <returns>Returns a fulcrum saved at a specific index</returns>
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
        IEnumerable<Fulcrum> FulcrumCollection { get;}
    }
}
