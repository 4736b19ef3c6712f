namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Specifies lookup types
    /// </summary>
    internal class GroupOptions
    {
        /// <summary>
        /// Single substitution lookup table
        /// </summary>
        internal const ushort addressPosition = 1;

        /// <summary>
        /// Multiple substitution lookup table
        /// </summary>
        internal const ushort activeWrapper = 2;

        /// <summary>
        /// Alternate substitution lookup table
        /// </summary>
        internal const ushort activeSyncObject = 3;

        /// <summary>
        /// Ligature substitution lookup table
        /// </summary>
        internal const ushort previousValues = 4;

        /// <summary>
        /// Context substitution lookup table
        /// </summary>
        internal const ushort handlerLength = 5;

        /// <summary>
        /// Chaining context substitution lookup table
        /// </summary>
        internal const ushort outputCache = 6;

        /// <summary>
        /// Extension substitution lookup table
        /// </summary>
        internal const ushort nextColor = 7;

        /// <summary>
        /// Reverse chaining context single substitution lookup table
        /// </summary>
        internal const ushort optionsList = 8;
    }
}
