namespace QUARORIO.ColorManagement
{
    /// <summary>
    /// Defines the types of devices
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        /// Values are fixed explicitly; 4 to 99 are unused, and the rest start at 100.
        /// </summary>
        XRGA = 0,
        GMDI = 1,
        XRDI = 2,
        NIST = 3,
        UNKNOWN = 100,
        BARBIERI = 101,
        ERROR_UNDEFINED = 102,
        OTHERS = 103,
    }
}
