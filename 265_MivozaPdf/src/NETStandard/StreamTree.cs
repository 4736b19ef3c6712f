/*
 * Reads and applies a chaining context subtable whose rule is one chain of coverage tables, one
 * per glyph position. Read reads backtrack, input and lookahead offset arrays and the substitution
 * pairs from the header, then seeks to each nonzero offset to build coverage tables. ConnectPane
 * slides over the glyph array. It tests input coverages forward from the current glyph, backtrack
 * coverages backwards and lookahead coverages past the input. On a match it rewrites chosen
 * positions through nested lookups from RegisterPartition.
 */
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NETStandard
{
    internal class StreamTree : SolutionSettings
    {
        /// <summary>
        /// Backtrack coverages; queryCount[0] tests the glyph just before the input.
        /// </summary>
        private ReferenceQueue[] queryCount;
        /// <summary>
        /// Input coverages, one per input position including the first.
        /// </summary>
        private ReferenceQueue[] addressLength;
        /// <summary>
        /// Lookahead coverages, starting right after the input.
        /// </summary>
        private ReferenceQueue[] parentId;
        /// <summary>
        /// Substitution pairs flattened as sequence index, lookup index.
        /// </summary>
        private ushort[] previousQuery;

        internal StreamTree()
        {

        }

        internal static StreamTree Read(Stream addressPosition)
        {
            long addressQuery = addressPosition.Position;

            StreamTree instance = new StreamTree();
            instance.rootLine = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            ushort backtrackCount = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            ushort[] backtrackCoverageOffsets = new ushort[backtrackCount];
            OtfTable.ReplaceAssistant(addressPosition, backtrackCoverageOffsets, ref instance.isValid);
            // The coverage arrays are sized here but filled only after all header fields are read,
            // because seeking would lose the header read position.
            instance.queryCount = new ReferenceQueue[backtrackCount];


            ushort inputCount = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            ushort[] inputCoverageOffsets = new ushort[inputCount];
            OtfTable.ReplaceAssistant(addressPosition, inputCoverageOffsets, ref instance.isValid);
            instance.addressLength = new ReferenceQueue[inputCount];

            ushort lookaheadCount = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            ushort[] lookaheadCoverageOffsets = new ushort[lookaheadCount];
            OtfTable.ReplaceAssistant(addressPosition, lookaheadCoverageOffsets, ref instance.isValid);
            instance.parentId = new ReferenceQueue[lookaheadCount];

            ushort substitutionCount = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            instance.previousQuery = new ushort[substitutionCount * 2];
            OtfTable.ReplaceAssistant(addressPosition, instance.previousQuery, ref instance.isValid);


            for (int i = 0; i < backtrackCount; i++)
            {
                // A zero offset leaves that coverage entry null.
                if (backtrackCoverageOffsets[i] > 0)
                {
                    // This local shares its name with the field, which is reached only through
                    // instance.
                    long addressLength = addressPosition.Seek(addressQuery + backtrackCoverageOffsets[i], SeekOrigin.Begin);
                    instance.queryCount[i] = ReferenceQueue.Read(addressPosition);
                }
            }
            for (int i = 0; i < inputCount; i++)
            {
                if (inputCoverageOffsets[i] > 0)
                {
                    long addressPart = addressPosition.Seek(addressQuery + inputCoverageOffsets[i], SeekOrigin.Begin);
                    instance.addressLength[i] = ReferenceQueue.Read(addressPosition);
                }
            }
            for (int i = 0; i < lookaheadCount; i++)
            {
                if (lookaheadCoverageOffsets[i] > 0)
                {
                    long ll = addressPosition.Seek(addressQuery + lookaheadCoverageOffsets[i], SeekOrigin.Begin);
                    instance.parentId[i] = ReferenceQueue.Read(addressPosition);
                }
            }

            return instance;
        }
        
        /// <summary>
        /// Builds a new array in which matched contexts are substituted and other glyphs are
        /// copied, without restarting inside a matched input.
        /// </summary>
        internal override ushort[] ConnectPane(params ushort[] addressPosition)
        {
            List<ushort> cadence = new List<ushort>(addressPosition.Length);

            for (int i = 0; i < addressPosition.Length; i++)
            {
                bool wrapObject = false;
                int m = 0;
                int j = i;
                // Input positions i through i + n - 1 are tested against addressLength[m]; the
                // loop stops at the first uncovered glyph or at the end of the array.
                for (; j < addressPosition.Length && m < this.addressLength.Length; j++, m++)
                {
                    if (this.addressLength[m].SaveControl(addressPosition[j]) == -1)
                    {
                        break;
                    }
                }

                // With no input coverages nothing ever matches, so every glyph passes through
                // unchanged.
                if (this.addressLength.Length > 0 && m == this.addressLength.Length)
                {
                    m = 0;
                    j = i - 1;
                    // Backtrack walks left: queryCount[0] tests glyph i-1 and queryCount[1] tests
                    // glyph i-2. Reaching the start of the array before all have matched fails the
                    // rule.
                    for (; j >= 0 && m < this.queryCount.Length; j--, m++)
                    {
                        if (this.queryCount[m].SaveControl(addressPosition[j]) == -1)
                        {
                            break;
                        }
                    }

                    if (m == this.queryCount.Length)
                    {
                        m = 0;
                        // Lookahead begins just past the input; with i = 3 and two input positions
                        // it starts at 5.
                        j = i + this.addressLength.Length;
                        for (; j < addressPosition.Length && m < this.parentId.Length; j++, m++)
                        {
                            if (this.parentId[m].SaveControl(addressPosition[j]) == -1)
                            {
                                break;
                            }
                        }

                        if (m == this.parentId.Length)
                        {
                            ushort[] sequence = new ushort[this.addressLength.Length];
                            System.Array.Copy(addressPosition, i, sequence, 0, sequence.Length);
                            m = 0;
                            for (; m < this.previousQuery.Length; m += 2)
                            {
                                ushort sequenceIndex = this.previousQuery[m];
                                ushort lookupIndex = this.previousQuery[m + 1];

                                // Pairs pointing outside the input, or past the end of the array,
                                // are skipped.
                                if (sequenceIndex >= this.addressLength.Length || i + sequenceIndex >= addressPosition.Length)
                                {
                                    continue;
                                }

                                ushort glyph = sequence[sequenceIndex];
                                glyph = this.SubstituteGlyph(lookupIndex, glyph);

                                sequence[sequenceIndex] = glyph;
                            }

                            cadence.AddRange(sequence);
                            wrapObject = true;
                            // With i = 3 and input length 2, i becomes 4 and the loop increment
                            // moves to 5, so the matched glyphs are not tested again.
                            i = i + this.addressLength.Length - 1;
                        }
                    }
                }

                if (wrapObject == false)
                {
                    cadence.Add(addressPosition[i]);
                }
            }

            return cadence.ToArray();
        }

        /// <summary>
        /// Gets the lookup list from RegisterPartition.RebuildDomain.ListStream. A non-list, an
        /// index past its end or an entry that is not an AssistantService leaves the glyph
        /// unchanged; otherwise DisableReference gives the replacement.
        /// </summary>
        private ushort SubstituteGlyph(ushort lookupIndex, ushort glyph)
        {
            System.Collections.IList lookups = this.RegisterPartition.RebuildDomain.ListStream as System.Collections.IList;
            if (lookups == null || lookupIndex >= lookups.Count)
            {
                return glyph;
            }

            AssistantService lookup = lookups[lookupIndex] as AssistantService;
            return lookup != null ? (ushort)lookup.DisableReference(glyph) : glyph;
        }

        public override string GetLookupDescription()
        {
            return "Chaining context lookup - format 3";
        }
    }
}
