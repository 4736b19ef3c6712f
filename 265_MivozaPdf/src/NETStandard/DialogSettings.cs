/*
 * Reads and applies a one-to-one glyph substitution in two formats. Read picks the format from the
 * first ushort: format 1 stores a signed delta and format 2 stores a replacement array. Both
 * formats load a ReferenceQueue from an offset. DisableReference maps one glyph using the index
 * that ReferenceQueue.SaveControl returns, and ConnectPane applies that mapping to every glyph in
 * place.
 */
using System;
using System.IO;

namespace Mivoza.Pdf.NETStandard
{
    using Pdf.Graphics.Fonts.Otf;

    /// <summary>
    /// Single Substitution Subtable.
    /// </summary>
    internal class DialogSettings : SolutionService
    {
        #region Private Fields

        /// <summary>
        /// The signed delta that format 1 adds to a matched glyph.
        /// </summary>
        private short managerHandle;
        private ushort messageLength;
        /// <summary>
        /// The format 2 replacements, indexed by the value that ReferenceQueue.SaveControl returns.
        /// </summary>
        private ushort[] cancelCache;
        private ReferenceQueue handlerSet;
        private ushort timerPosition;
        private ushort rootLine;

        #endregion

        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        public DialogSettings()
        {
        }

        #endregion

        #region Internal properties

        internal ushort DisposePartition
        {
            get { return rootLine; }
            set { rootLine = value; }
        }

        internal ushort ReduceServer
        {
            get { return timerPosition; }
            set { timerPosition = value; }
        }

        internal ReferenceQueue DisposeQueue
        {
            get { return handlerSet; }
            set { handlerSet = value; }
        }

        internal short AllocateAddin
        {
            get { return managerHandle; }
            set { managerHandle = value; }
        }

        internal ushort SelectMemory
        {
            get { return messageLength; }
            set { messageLength = value; }
        }

        internal ushort[] GenerateLine
        {
            get { return cancelCache; }
            set { cancelCache = value; }
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Initialize lookup substitution subtables and check whether the table is properly loaded.
        /// </summary>
        /// <param name="addressPosition">Stream from where the data needs to be loaded.</param>
        /// <returns>Loaded single substitution subtable.</returns>
        internal static DialogSettings Read(Stream addressPosition)
        {
            // The offset read into timerPosition is relative to this start.
            long startPos = addressPosition.Position;
            DialogSettings node = new DialogSettings();
         
            node.rootLine = ReadUInt16(addressPosition, ref node.isValid);
            node.timerPosition = ReadUInt16(addressPosition, ref node.isValid);

            // Any format other than 1 or 2 marks the node invalid, but the ReferenceQueue below is
            // still read if its offset is set.
            switch (node.rootLine)
            {
                case 1:
                    node.managerHandle = ReadInt16(addressPosition, ref node.isValid);
                    break;
                
                case 2:
                    node.messageLength = ReadUInt16(addressPosition, ref node.isValid);
                    // A count of 0 gives an empty array, so format 2 then maps nothing.
                    node.cancelCache = new ushort[node.messageLength];
                    ReplaceAssistant(addressPosition, node.cancelCache, ref node.isValid);
                    break;
                
                default:
                    node.isValid = false;
                    break;
            }

            // An offset of 0 leaves handlerSet null, and DisableReference then leaves every glyph
            // unchanged.
            if (node.timerPosition > 0)
            {
                long seek = addressPosition.Seek(startPos + node.timerPosition, SeekOrigin.Begin);
                node.handlerSet = ReferenceQueue.Read(addressPosition);
            }

            return node;
        }

        /// <summary>
        /// Process single substitution method.
        /// </summary>
        /// <param name="addressPosition">Characters to be processed.</param>
        internal override int DisableReference(int addressPosition)
        {
            // Glyphs that do not match, and nodes of any other format, return the input unchanged.
            int result = addressPosition;

            switch (rootLine)
            {
                case 1:
                    // Only a non-negative index counts as a match. Format 1 ignores the index
                    // value and adds the delta, e.g. glyph 40 with delta 3 gives 43.
                    if (handlerSet != null && handlerSet.SaveControl(addressPosition) >= 0)
                    {
                        result = addressPosition + managerHandle;
                    }
                    break;
                case 2:
                    if (handlerSet != null)
                    {
                        int index = handlerSet.SaveControl(addressPosition);
                        // The upper bound keeps an index past the replacement array from throwing;
                        // such a glyph stays unchanged.
                        if (index >= 0 && index < cancelCache.Length)
                        {
                            result = cancelCache[index];
                        }
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Process single substitution method for all characters in the provided text.
        /// </summary>
        /// <param name="addressPosition">Characters to be processed.</param>
        internal override ushort[] ConnectPane(params ushort[] addressPosition)
        {
            // Changes the caller's array in place and returns that same array. The ushort cast
            // keeps only the low 16 bits, so glyph 65535 with delta 2 becomes 1, and glyph 2 with
            // delta -5 becomes 65533.
            for (int i = 0; i < addressPosition.Length; i++)
            {
                addressPosition[i] = (ushort)DisableReference(addressPosition[i]);
            }

            return addressPosition;
        }

        /// <summary>
        /// Returns string identifying the type of this lookup.
        /// </summary>
        /// <returns>A string that identifies the type of this lookup.</returns>
        public virtual string GetLookupDescription()
        {
            return "Single lookup";
        }

        #endregion
    }
}
