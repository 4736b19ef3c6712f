namespace PriraTor.Connectors.Shared.Core.Environment
{
    /// <summary>
    /// Contains enumeration values for the different byte formatting 
    /// options that are available to the user
    /// </summary>
    internal enum ByteFormats
    {
        /// <summary>
        /// Format automatically selected by the system
        /// </summary>
        Auto,

        /// <summary>
        /// Display the file size in bytes
        /// </summary>
        Bytes,

        /// <summary>
        /// Display the file size in KB
        /// </summary>
        Kilobytes,

        /// <summary>
        /// Display the file size in MB
        /// </summary>
        Megabytes,

        /// <summary>
        /// Display the file size in GB
        /// </summary>
        Gigabytes,

        /// <summary>
        /// Display the file size in TB
        /// </summary>
        Terabytes,
    }
}
