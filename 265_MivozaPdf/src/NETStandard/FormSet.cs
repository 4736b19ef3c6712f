/*
 * Reads and applies a one-to-many substitution. Read loads a ReferenceQueue and, for each of its
 * entries, a replacement sequence reached through an offset. ConnectPane replaces every glyph for
 * which the ReferenceQueue gives an index with that index's sequence and copies all other glyphs
 * unchanged.
 */
using System.IO;

namespace Mivoza.Pdf.NETStandard
{
    using Pdf.Graphics.Fonts.Otf;

    /// <summary> 
    /// Multiple Substitution Subtable.
    /// This table supports one-to-many substitutions: one input glyph generates many output glyphs
    /// </summary>
    internal class FormSet : SolutionService
    {
        #region Private Fields

        /// <summary>
        /// The replacement sequences, indexed by the value that ReferenceQueue.SaveControl returns.
        /// A sequence may be empty.
        /// </summary>
        private ushort[][] lineAvailable;
        private ReferenceQueue handlerSet;
        private ushort timerPosition;
        private ushort rootLine;

        #endregion

        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        public FormSet()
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

        internal ushort[][] DeletePciture
        {
            get { return lineAvailable; }
            set { lineAvailable = value; }
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Initialize lookup substitution subtables and check whether the table is properly loaded.
        /// </summary>
        /// <param name="addressPosition">Stream from where the data needs to be loaded.</param>
        /// <returns>Loaded multiple substitution subtable.</returns>
        internal static FormSet Read(Stream addressPosition)
        {
            // The sequence offsets and the ReferenceQueue offset are relative to this start.
            long startPos = addressPosition.Position;
            FormSet node = new FormSet();
     
            node.rootLine = ReadUInt16(addressPosition, ref node.isValid);
            node.timerPosition = ReadUInt16(addressPosition, ref node.isValid);
            // The number of sequences, which also sizes lineAvailable. Each sequence is read by
            // seeking to its own offset.
            ushort subRuleController = ReadUInt16(addressPosition, ref node.isValid);
            ushort[] offsetStore = new ushort[subRuleController];
            ReplaceAssistant(addressPosition, offsetStore, ref node.isValid);
            
            // An offset of 0 skips the ReferenceQueue, leaving handlerSet null, so ConnectPane
            // returns its input untouched.
            if (node.timerPosition > 0)
            {
                long seek = addressPosition.Seek(startPos + node.timerPosition, SeekOrigin.Begin);
                node.handlerSet = ReferenceQueue.Read(addressPosition);
            }

            node.lineAvailable = new ushort[subRuleController][];
            for (int i = 0; i < subRuleController; i++)
            {
                // Seeks to the i-th sequence, which holds its own count followed by that many
                // glyphs.
                long seek = addressPosition.Seek(startPos + offsetStore[i], SeekOrigin.Begin);

                ushort allocationValue = ReadUInt16(addressPosition, ref node.isValid);
                node.lineAvailable[i] = new ushort[allocationValue];
                ReplaceAssistant(addressPosition, node.lineAvailable[i], ref node.isValid);
            }

            return node;
        }

        /// <summary>
        /// Multiple substitution process method.
        /// </summary>
        /// <param name="addressPosition">Characters to be processed.</param>
        internal override ushort[] ConnectPane(params ushort[] addressPosition)
        {
            // A null handlerSet returns the input array itself. Otherwise a new array is built, so
            // the length can change.
            if (handlerSet != null)
            {
                System.Collections.Generic.List<ushort> newValues = new System.Collections.Generic.List<ushort>();
                for (int i = 0; i < addressPosition.Length; i++)
                {
                    // A negative or too-large index counts as no match, and the glyph is copied
                    // unchanged.
                    int index = handlerSet.SaveControl(addressPosition[i]);
                    if (index >= 0 && index < lineAvailable.Length)
                    {                        
                        // A sequence of 3 glyphs turns one input glyph into three, so 2 input
                        // glyphs with one match give 4. An empty sequence removes the glyph.
                        newValues.AddRange(lineAvailable[index]);
                    }
                    else
                    {
                        newValues.Add(addressPosition[i]);
                    }
                }

                addressPosition = newValues.ToArray();
            }

            return addressPosition;
        }

        /// <summary>
        /// Returns string identifying the type of this lookup.
        /// </summary>
        /// <returns>A string that identifies the type of this lookup.</returns>
        public virtual string GetLookupDescription()
        {
            return "Multiple lookup";
        }

        #endregion
    }
}
