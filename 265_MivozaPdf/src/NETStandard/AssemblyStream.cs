/*
 * Holds one rule read from the stream: a ushort kept in childCaption and an array of ushorts kept
 * in activeColor, exposed through SelectEmulator and SearchMenu. DockingPaneEventArgs.Read creates
 * these objects through Read. Its ConnectPane compares SearchMenu with the glyphs after a matched
 * first glyph and emits SelectEmulator when all of them match.
 */
using System.IO;

namespace Mivoza.Pdf.NETStandard
{
    using Pdf.Graphics.Fonts.Otf;

    /// <summary>
    /// The ligature substitution subtables provide another lookup table with repeated definitions of the ligature substitutions.
    /// </summary>	
    internal class AssemblyStream : OtfTable
    {
        #region Private Fields

        private ushort childCaption;
        private ushort[] activeColor;

        #endregion

        #region Construction

        /// <summary>
        /// Construct the table object.
        /// </summary>
        public AssemblyStream()
        {
        }

        #endregion

        #region Internal properties

        internal ushort SelectEmulator
        {
            get { return childCaption; }
            set { childCaption = value; }
        }

        internal ushort[] SearchMenu
        {
            get { return activeColor; }
            set { activeColor = value; }
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Initialize lookup ligature substitution subtables and check whether the table is properly loaded.
        /// </summary>
        /// <param name="addressPosition">Stream from where the data needs to be loaded.</param>
        /// <returns>Loaded single ligature substitution subtable.</returns>
        internal static AssemblyStream Read(Stream addressPosition)
        {
            AssemblyStream node = new AssemblyStream();

            node.childCaption = ReadUInt16(addressPosition, ref node.isValid);

            ushort messageLength = ReadUInt16(addressPosition, ref node.isValid);
            // The stored count includes the glyph that selected this rule, so only count minus one
            // values follow, e.g. count 3 reads two values. A count of 0 gives an empty array
            // instead of a negative size.
            node.activeColor = new ushort[messageLength > 0 ? messageLength - 1 : 0];
            ReplaceAssistant(addressPosition, node.activeColor, ref node.isValid);

            return node;
        }

        #endregion
    }
}
