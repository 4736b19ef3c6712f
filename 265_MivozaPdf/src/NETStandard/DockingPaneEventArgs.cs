/*
 * Reads and applies a many-to-one substitution in which a glyph sequence becomes a single output
 * glyph. Read loads a ReferenceQueue and, for each of its entries, a set of AssemblyStream rules
 * reached through two levels of offsets. ConnectPane walks the glyphs left to right. When the
 * ReferenceQueue gives an index for the current glyph, it tries that index's rules in order. The
 * first rule whose SearchMenu matches the following glyphs replaces the whole run with its
 * SelectEmulator.
 */
using System.IO;

namespace Mivoza.Pdf.NETStandard
{
    using Pdf.Graphics.Fonts.Otf;

    /// <summary>
    /// Base class for tables that represent a particular type of a chaining context lookup.
    /// </summary>
    internal class DockingPaneEventArgs : SolutionService
    {
        #region Private Fields

        /// <summary>
        /// The outer index is the value ReferenceQueue.SaveControl returns for a first glyph. Each
        /// inner array holds that glyph's rules in file order, which is also the order in which
        /// they are tried.
        /// </summary>
        private AssemblyStream[][] previousLine;
        private ushort timerPosition;
        private ReferenceQueue handlerSet;
        private ushort rootLine;

        #endregion

        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        public DockingPaneEventArgs()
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

        internal AssemblyStream[][] EditEmulator
        {
            get { return previousLine; }
            set { previousLine = value; }
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Read the table and move forward the data offset.
        /// </summary>
        /// <param name="addressPosition">Stream from where the data needs to be loaded.</param>
        internal static DockingPaneEventArgs Read(Stream addressPosition)
        {
            // Both offset levels are measured from here: the rule-set offset alone, and each rule
            // offset added to its rule-set offset.
            long startPos = addressPosition.Position;
            DockingPaneEventArgs node = new DockingPaneEventArgs();

            node.rootLine = ReadUInt16(addressPosition, ref node.isValid);

            node.timerPosition = ReadUInt16(addressPosition, ref node.isValid);
            ushort subRuleController = ReadUInt16(addressPosition, ref node.isValid);
            ushort[] offsetStore = new ushort[subRuleController];
            ReplaceAssistant(addressPosition, offsetStore, ref node.isValid);

            if (node.timerPosition > 0)
            {
                long newPos = addressPosition.Seek(startPos + node.timerPosition, SeekOrigin.Begin);
                node.handlerSet = ReferenceQueue.Read(addressPosition);
            }

            node.previousLine = new AssemblyStream[subRuleController][];
            for (int i = 0; i < subRuleController; i++)
            {
                // Seeks to the i-th rule set, e.g. start 500 and offset 40 seek to 540, where the
                // rule count and the rule offsets are read.
                long newPos = addressPosition.Seek(startPos + offsetStore[i], SeekOrigin.Begin);

                ushort subRuleCount = ReadUInt16(addressPosition, ref node.isValid);
                ushort[] preRuleOffsetStore = new ushort[subRuleCount];
                ReplaceAssistant(addressPosition, preRuleOffsetStore, ref node.isValid);

                node.previousLine[i] = new AssemblyStream[subRuleCount];
                for (int j = 0; j < subRuleCount; j++)
                {
                    // Rule offsets are relative to their rule set, so both offsets are added to
                    // the start, e.g. 500 + 40 + 6 gives 546.
                    newPos = addressPosition.Seek(startPos + offsetStore[i] + preRuleOffsetStore[j], SeekOrigin.Begin);
                    node.previousLine[i][j] = AssemblyStream.Read(addressPosition);
                }
            }

            return node;
        }

        /// <summary>
        /// Process substitution method for a particular type of chaining context table.
        /// </summary>
        /// <param name="addressPosition">Characters to be processed.</param>
        internal override ushort[] ConnectPane(params ushort[] addressPosition)
        {
            // A new list is built because a match makes the output shorter than the input.
            var newValues = new System.Collections.Generic.List<ushort>();

            // Without a ReferenceQueue the input array itself is returned.
            if (handlerSet != null)
            {
                for (int index = 0; index < addressPosition.Length; index++)
                {
                    int coverageIndex = handlerSet.SaveControl(addressPosition[index]);
                    if (coverageIndex >= 0 && coverageIndex < previousLine.Length)
                    {
                        AssemblyStream[] rules = previousLine[coverageIndex];

                        bool match = false;
                        for (int i = 0; i < rules.Length; i++)
                        {
                            int j = 0;
                            // Compares the rule's stored glyphs with the glyphs after the current
                            // one. It stops at the first difference or at the end of the input.
                            int line = index + 1;
                            while (line < addressPosition.Length && j < rules[i].SearchMenu.Length)
                            {
                                if (addressPosition[line] != rules[i].SearchMenu[j])
                                {
                                    break;
                                }

                                line++;
                                j++;
                            }

                            // j reaches the rule length only if every stored glyph matched. A rule
                            // with no stored glyphs matches at once and replaces just the current
                            // glyph.
                            if (j == rules[i].SearchMenu.Length)
                            {
                                // found a match
                                match = true;
                                newValues.Add(rules[i].SelectEmulator);
                                // Skips the consumed glyphs, and the loop's own increment then
                                // moves past the last one, e.g. at index 2 with a 2-glyph tail,
                                // index becomes 4 and scanning resumes at 5.
                                index = index + j;
                                break;
                            }
                        }

                        // When no rule matches, the current glyph is copied and the next glyph is
                        // tried as a new start.
                        if (!match)
                        {
                            newValues.Add(addressPosition[index]);
                        }
                    }
                    else
                    {
                        newValues.Add(addressPosition[index]);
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
            return "Ligature lookup";
        }

        #endregion
    }
}
