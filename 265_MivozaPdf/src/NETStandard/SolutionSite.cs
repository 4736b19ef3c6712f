/*
 * Holds one context rule: the values that must follow a first glyph (DeleteDrive) and a flat list
 * of position and lookup-index pairs (DisposeImage). OptionsLayout and SolutionConverter read rule
 * sets of this type and apply the pairs when a rule matches.
 */
using System.IO;

namespace Mivoza.Pdf.NETStandard
{
    using Pdf.Graphics.Fonts.Otf;

    /// <summary>
    /// The context substitution subtables provide another lookup table with repeated definitions of the context substitutions.
    /// </summary>
    internal class SolutionSite : OtfTable
    {
        #region Private Fields

        private ushort messageLength;
        private ushort[] currentData;
        private ushort[] previousQuery;

        #endregion

        #region Construction

        /// <summary>
        /// Construct the table object.
        /// </summary>
        public SolutionSite()
        {
        }

        #endregion

        #region Internal properties

        internal ushort[] DeleteDrive
        {
            get { return currentData; }
        }

        internal ushort[] DisposeImage
        {
            get { return previousQuery; }
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Initialize lookup substitution subtables and check whether the table is properly loaded.
        /// </summary>
        /// <param name="addressPosition">Stream from where the data needs to be loaded.</param>
        /// <returns>Loaded context substitution subtable.</returns>
        internal static SolutionSite Read(Stream addressPosition)
        {
            SolutionSite node = new SolutionSite();

            // The stored count includes the first glyph, which the callers match separately, so
            // only count minus one values are read. A count of 0 gives an empty array instead of a
            // negative size.
            node.messageLength = ReadUInt16(addressPosition, ref node.isValid);

            // Both counts come before either array, so the pair count must be read here, before
            // the glyph values.
            ushort packetFields = ReadUInt16(addressPosition, ref node.isValid);
            node.currentData = new ushort[node.messageLength > 0 ? node.messageLength - 1 : 0];
            ReplaceAssistant(addressPosition, node.currentData, ref node.isValid);

            // Two ushorts per pair, e.g. 3 pairs read 6 values.
            node.previousQuery = new ushort[packetFields * 2];
            ReplaceAssistant(addressPosition, node.previousQuery, ref node.isValid);

            return node;
        }

        #endregion
    }
}
