namespace Drarivan.SmartZoneICRSdk
{
    /// <summary>
    /// Specifies the level at which error messages for recognition contain detailed description.
    /// </summary>
    public enum ErrorLevelInfo
    {
        /// <summary>
        /// The error messages contain minimum information prepared for the end user (default).
        /// </summary>
        Production = 0,

        /// <summary>
        /// The errors contain additional information targeted at the SDK developers.
        /// </summary>
        Development = 1,

        /// <summary>
        /// The errors contain the maximum amount of information available, including stack traces.
        /// </summary>
        Detailed = 2
    }
}
