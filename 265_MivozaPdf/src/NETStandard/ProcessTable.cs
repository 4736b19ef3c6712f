/*
 * Holds one chaining rule with literal glyph ids: backtrack glyphs, the input tail, lookahead
 * glyphs and substitution pairs, read in that order from the current position.
 * ActionEventArgs.ConnectPane reads the arrays through the four properties.
 */
using Mivoza.Pdf.Graphics.Fonts.Otf;
using System.IO;

namespace Mivoza.Pdf.NETStandard
{
    internal class ProcessTable : OtfTable
    {
        /// <summary>
        /// Backtrack glyphs, nearest to the input first.
        /// </summary>
        private ushort[] propStoreInitialized;
        /// <summary>
        /// Input count as stored, which includes the first input glyph.
        /// </summary>
        private ushort messageLength;
        /// <summary>
        /// Input glyphs after the first one.
        /// </summary>
        private ushort[] currentData;
        private ushort[] rootKeywords;
        /// <summary>
        /// Substitution pairs flattened as sequence index, lookup index.
        /// </summary>
        private ushort[] previousQuery;

        public ProcessTable()
        {

        }

        internal ushort[] FindDeployment
        {
            get
            {
                return this.propStoreInitialized;
            }
        }

        internal ushort[] DeleteDrive
        {
            get
            {
                return this.currentData;
            }
        }

        internal ushort[] NavigateMenu
        {
            get
            {
                return this.rootKeywords;
            }
        }

        internal ushort[] DisposeImage
        {
            get
            {
                return this.previousQuery;
            }
        }

        internal static ProcessTable Read(Stream addressPosition)
        {
            ProcessTable instance = new ProcessTable();
            ushort backtrackCount = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            instance.propStoreInitialized = new ushort[backtrackCount];
            OtfTable.ReplaceAssistant(addressPosition, instance.propStoreInitialized, ref instance.isValid);


            instance.messageLength = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            // The stored count includes the first input glyph, which coverage matches, so only
            // count - 1 ids follow; a count of 3 reads 2 ids.
            instance.currentData = new ushort[instance.messageLength - 1];
            OtfTable.ReplaceAssistant(addressPosition, instance.currentData, ref instance.isValid);


            ushort lookaheadCount = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            instance.rootKeywords = new ushort[lookaheadCount];
            OtfTable.ReplaceAssistant(addressPosition, instance.rootKeywords, ref instance.isValid);


            ushort substitutionCount = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            // Each substitution record is two ushorts, so a count of 2 reads 4 values; even
            // positions hold sequence indexes and odd positions hold lookup indexes.
            instance.previousQuery = new ushort[substitutionCount * 2];
            OtfTable.ReplaceAssistant(addressPosition, instance.previousQuery, ref instance.isValid);

            return instance;
        }
    }
}
