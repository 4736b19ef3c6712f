/*
 * Reads a rule made of four arrays laid out one after another in the stream: a counted array, an
 * array whose stored count includes one extra glyph, another counted array, and a counted list of
 * value pairs. Read fills them in that order and the properties expose them; nothing here applies
 * the rule.
 */
using System.IO;

namespace Mivoza.Pdf.NETStandard
{
    using Pdf.Graphics.Fonts.Otf;

    /// <summary>
    /// The lookup table has a header which provides the offset for the lists of subtables stored in the GSUB table and a prototype one or more subtables.
    /// </summary>
    internal class MemoryEventArgs : OtfTable
    {
        #region Private Fields

        private ushort[] propStoreInitialized;
        private ushort messageLength;
        private ushort[] currentData;

        private ushort[] rootKeywords;
        private ushort[] previousQuery;

        #endregion

        #region Construction

        /// <summary>
        /// Construct the table object.
        /// </summary>
        public MemoryEventArgs()
        {
        }

        #endregion

        #region Internal properties

        internal ushort[] FindDeployment
        {
            get { return propStoreInitialized; }
        }

        internal ushort[] DeleteDrive
        {
            get { return currentData; }
        }

        internal ushort[] NavigateMenu
        {
            get { return rootKeywords; }
        }

        internal ushort[] DisposeImage
        {
            get { return previousQuery; }
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Initialize lookup tables and check whether the table is properly loaded.
        /// </summary>
        /// <param name="addressPosition">Stream from where the data needs to be loaded.</param>
        /// <returns>Loaded table.</returns>
        internal static MemoryEventArgs Read(Stream addressPosition)
        {
            MemoryEventArgs node = new MemoryEventArgs();

            // Each array is preceded by its ushort count, so the reads must stay in this order for
            // the stream position to line up.
            ushort specialNode = ReadUInt16(addressPosition, ref node.isValid);
            node.propStoreInitialized = new ushort[specialNode];
            ReplaceAssistant(addressPosition, node.propStoreInitialized, ref node.isValid);

            node.messageLength = ReadUInt16(addressPosition, ref node.isValid);
            // The stored count includes one glyph that is not in the array, so count 3 reads two
            // values. A count of 0 gives an empty array instead of a negative size.
            node.currentData = new ushort[node.messageLength > 0 ? node.messageLength - 1 : 0];

            ReplaceAssistant(addressPosition, node.currentData, ref node.isValid);

            ushort routerPacketLine = ReadUInt16(addressPosition, ref node.isValid);
            node.rootKeywords = new ushort[routerPacketLine];
            ReplaceAssistant(addressPosition, node.rootKeywords, ref node.isValid);

            ushort packetFields = ReadUInt16(addressPosition, ref node.isValid);
            // Each record is two ushorts stored as flat pairs, so 2 records read 4 values.
            node.previousQuery = new ushort[packetFields * 2];
            ReplaceAssistant(addressPosition, node.previousQuery, ref node.isValid);

            return node;
        }

        #endregion
    }
}
