using System.Runtime.InteropServices;
using QUARORIO.ColorManagement;
using QUARORIO.ColorManagement.Profile;

namespace QUARORIO.ColorManagement
{
    /// <summary>
    /// ICalibrationInfo interface returns the ColorSpaces 
    /// of a profile depending on its transformation type         
    /// </summary>
    [GuidAttribute("14AC469C-2A8B-4e5e-9E5D-CADF0E8991E9"),
     ComVisible(true),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICalibrationInfo
    {
        /// <summary>
        /// Returns the ColorSpaces of "In" and "Out"
        /// and its number of device channels
        /// </summary>
        /// <param name="profilePathName">
        /// The full path name of profile
        /// </param>
        /// <param name="inCS">
        /// The "In" ColorSpace of the profile
        /// </param>
        /// <param name="inChannels">
        /// The number of device channels of "In ColorSpace"
        /// </param>
        /// <param name="outCS">
        /// The "Out" ColorSpace of the profile
        /// </param>
        /// <param name="outChannels">
        /// The number of device channels of "Out ColorSpace"
        /// </param>
        void GetColorSpaces(
            [MarshalAs(UnmanagedType.BStr)] string profilePathName,
            out ColorSpaceDefinition.ColorSpaceTypes inCS, out int inChannels,
            out ColorSpaceDefinition.ColorSpaceTypes outCS, out int outChannels);
    }
}
