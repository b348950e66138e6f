using System;
using System.Runtime.InteropServices;

namespace QUARORIO.ColorManagement
{
    #region CalibrationFactory classes

    #region Interface Declaration

    /// <summary>
    /// An interface to generate the calibration object.
    /// Use this interface if you are doing nxn calibration on one profile, or if
    /// you are doing two passes on a single profile using IN color space
    /// </summary>
    [GuidAttribute("383D878A-AC33-47fc-8347-461319796108"),
     ComVisible(true),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICalibrationFactory
    {
        /// <summary>
        /// Return the calibration object of a specified profile.
        /// If the profile is invalid, or the profile is called with the incorrect method if will throw a COMException
        /// </summary>
        /// <param name="profilePathName">The full path name of the profile</param>
        /// <param name="ICalibration">An ICalibrationNxN interface</param>
        void GetCalibrationInterface([MarshalAs(UnmanagedType.BStr)] string profilePathName, out ICalibrationNxN ICalibration);


    }
    /// <summary>
    /// ICalibrationFactoryEx extends the functionality of the calibration factory
    /// Specifically, it permits paper tint simulation of redirected profiles
    /// </summary>
    [GuidAttribute("E8B4054E-EC74-4319-93E6-442411C3A665"),
        ComVisible(true),
        InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICalibrationFactoryEx
    {
        /// <summary>
        /// Return the calibration object of a specified profile.
        /// If the profile is invalid, or the profile is called with the incorrect method if will throw a COMException
        /// </summary>
        /// <param name="profilePathName">The full path name of the profile</param>
        /// <param name="paperTintSimulation">TRUE: If possible, color calibrate the profile based on its unrefined ColorSpace </param>
        /// <param name="ICalibration">An ICalibrationNxN interface</param>
        void GetCalibrationInterfaceEx([MarshalAs(UnmanagedType.BStr)] string profilePathName,
                                       [MarshalAs(UnmanagedType.Bool)] bool paperTintSimulation,
                                       out ICalibrationNxN ICalibration);
    }
    /// <summary>
    /// An interface to retrieve the calibration information XML of a profile
    /// </summary>
    [GuidAttribute("EEC06D4C-655C-4A4E-B092-36CDA4962D49"),
     ComVisible(true),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICalibrationInfoXml
    {
        /// <summary>
        /// Return the XML string of the calibration information stored in the profile
        /// </summary>
        /// <param name="profilePathName">
        /// Full path name of the profile
        /// </param>
        /// <param name="caliInfoXml">
        /// The calibration information
        /// </param>
        void GetCalibrationInfoXml(
            [MarshalAs(UnmanagedType.BStr)] string profilePathName,
            ref string caliInfoXml);
    }


    /// <summary>
    /// An interface to calibrate the profile pixel by pixel
    /// </summary>
    [GuidAttribute("9DD602E6-3CA5-4d10-A569-A462D8393FA0"),
     ComVisible(true),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICalibrationNxN
    {
        /// <summary>
        /// Profiles a buffer.
        /// </summary>
        /// <param name="pixelInLine">
        /// Number of Pixels in one line.
        /// </param>
        /// <param name="inTotalPixels">
        /// Number of input pixels in the Buffer.
        /// </param>
        /// <param name="outTotalPixels">
        /// Number of output pixels in the Buffer.
        /// </param>
        /// <param name="pInput">
        /// Buffer of input pixels (2 byte per channel, 1-4 channel).
        /// </param>
        /// <param name="pOutput">
        /// Buffer of output pixels (2 byte per channel) 1-4 channel.
        /// </param>        
        unsafe void Profile(
            [In] int pixelInLine,
            [In] int inTotalPixels,
            [In] int outTotalPixels,
            [In] ushort* pInput,
            [In][Out]ushort* pOutput
            );
    }
    /// <summary>
    /// An interface to set the paper tint simulation of the calibration
    /// </summary>
    [GuidAttribute("15B0123D-25D9-4B73-9398-8A413D50609E"),
     ComVisible(true),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICalibrationPaperTint
    {
        /// <summary>
        /// The paper-tint flag would never be messed up by calling this method
        /// therefore this function could be called at any time during operation
        /// If CoreCalibration will ignore this function if it's a non-refined profile
        /// </summary>
        /// <param name="tintSim">
        /// New setting of the paper tint simulation system
        /// </param>
        void SetPaperTintSimulation(
            [MarshalAs(UnmanagedType.Bool)] bool tintSim);
    }
    #endregion

    #endregion
}
