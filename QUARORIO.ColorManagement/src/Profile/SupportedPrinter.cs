namespace QUARORIO.ColorManagement.Profile
{
    /// <summary>
    /// Defines an array of supported printers
    /// </summary>
    public enum SupportedPrinter
    {
        /// <summary>
        /// None of the supported printers
        /// </summary>
        NONE = 0,
        /// <summary>
        /// HPZ3100
        /// </summary>
        HPZ3100 = 1,
        /// <summary>
        /// HPZ3200
        /// </summary>
        HPZ3200 = 2,
        /// <summary>
        /// EPSONx900
        /// </summary>
        EPSONx900 = 3,
        /// <summary>
        /// EPSON WT7900
        /// </summary>
        EPSONWT7900 = 4,
        /// <summary>
        /// iPF2029, 3029, 4029
        /// </summary>
        CANONiPF2009 = 5,
        /// <summary>
        /// EPSON Stylus Pro 11900
        /// </summary>
        EPSONx900_2 = 6,
        /// <summary>
        /// iPF6400
        /// </summary>
        CANONiPF2014 = 7,
        /// <summary>
        /// EPSONSCPx000
        /// </summary>
        EPSONSCPx000 = 8,
        /// <summary>
        /// EPSONSCS80600
        /// </summary>
        EPSONSCS80600 = 9,
    }
}
