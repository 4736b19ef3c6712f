/*
 * Parses and applies a chaining context substitution subtable whose rules list literal glyph ids.
 * Read takes the stream at the subtable start and reads the format, the coverage offset and the
 * ruleset offsets. It then seeks to each target to build a coverage table and a jagged array of
 * ProcessTable rules, one row per coverage index. ConnectPane walks a glyph array and uses the
 * coverage index of the current glyph to pick a row. It tests each rule's input, backtrack and
 * lookahead glyphs, and on the first full match rewrites glyphs through lookups reached via
 * RegisterPartition, which SolutionSettings.Read sets.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using System.IO;

namespace Mivoza.Pdf.NETStandard
{
    internal class ActionEventArgs : SolutionSettings
    {
        /// <summary>
        /// Coverage table; the index it gives for a glyph selects the row of addressHandle that
        /// ConnectPane searches.
        /// </summary>
        private ReferenceQueue handlerSet;
        /// <summary>
        /// Rule rows indexed by coverage index; a row stays null where its ruleset offset was zero.
        /// </summary>
        private ProcessTable[][] addressHandle;

        internal ActionEventArgs()
        {

        }

        internal static ActionEventArgs Read(Stream addressPosition)
        {
            // Every offset in the subtable is relative to this start, so it is captured before
            // anything is read.
            long addressQuery = addressPosition.Position;

            ActionEventArgs instance = new ActionEventArgs();
            // The leading format word goes into rootLine; each read reports failure through the
            // shared isValid flag.
            instance.rootLine = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            ushort coverageOffset = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            ushort width = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            ushort[] rulesetOffsets = new ushort[width];
            OtfTable.ReplaceAssistant(addressPosition, rulesetOffsets, ref instance.isValid);

            // A zero coverage offset leaves handlerSet null.
            if (coverageOffset > 0)
            {
                long currentSegment = addressPosition.Seek(addressQuery + coverageOffset, SeekOrigin.Begin);
                instance.handlerSet = ReferenceQueue.Read(addressPosition);
            }


            instance.addressHandle = new ProcessTable[width][];
            for (int i = 0; i < width; i++)
            {
                #region Нарушение структуры файла

                // A zero ruleset offset leaves that row null, and ConnectPane checks for null
                // before iterating it.
                if (rulesetOffsets[i] == 0)
                {
                    continue;
                }

                #endregion

                // Rule offsets are relative to their ruleset, so a rule sits at start + ruleset
                // offset + rule offset; with start 100, ruleset offset 20 and rule offset 6 the
                // seek goes to 126.
                long addressLength = addressPosition.Seek(addressQuery + rulesetOffsets[i], SeekOrigin.Begin);
                ushort ruleCount = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
                ushort[] ruleOffsets = new ushort[ruleCount];
                OtfTable.ReplaceAssistant(addressPosition, ruleOffsets, ref instance.isValid);

                instance.addressHandle[i] = new ProcessTable[ruleCount];
                for (int j = 0; j < ruleCount; j++)
                {
                    long addressPart = addressPosition.Seek(addressQuery + rulesetOffsets[i] + ruleOffsets[j], SeekOrigin.Begin);
                    instance.addressHandle[i][j] = ProcessTable.Read(addressPosition);
                }
            }

            return instance;
        }
        
        /// <summary>
        /// Builds a new array in which each matched context is substituted and every unmatched
        /// glyph is copied as it is; glyphs consumed by a match are never retested as starting
        /// points.
        /// </summary>
        internal override ushort[] ConnectPane(params ushort[] addressPosition)
        {
            List<ushort> cadence = new List<ushort>(addressPosition.Length);
            for (int i = 0; i < addressPosition.Length; i++)
            {
                bool wrapObject = false;
                
                int rulesetIndex = handlerSet.SaveControl(addressPosition[i]);
                // A coverage index of -1 means the glyph is not covered; the other checks keep the
                // index inside addressHandle and skip empty rows.
                if (rulesetIndex != -1 && rulesetIndex < addressHandle.Length && addressHandle[rulesetIndex] != null)
                {
                    foreach (ProcessTable s in addressHandle[rulesetIndex])
                    {
                        // The glyphs after i are compared with DeleteDrive, the input without its
                        // first glyph, since coverage already matched that glyph. Reaching the end
                        // of the array leaves j short, so the rule fails.
                        int j = 0;
                        int k = i + 1;
                        while (k < addressPosition.Length && j < s.DeleteDrive.Length)
                        {
                            if (addressPosition[k] != s.DeleteDrive[j])
                            {
                                break;
                            }

                            k++;
                            j++;
                        }

                        if (j == s.DeleteDrive.Length)
                        {
                            // Backtrack is compared in reverse order: FindDeployment[0] against
                            // glyph i-1, FindDeployment[1] against glyph i-2.
                            j = 0;
                            k = i - 1;
                            while (k >= 0 && j < s.FindDeployment.Length)
                            {
                                if (addressPosition[k] != s.FindDeployment[j])
                                {
                                    break;
                                }

                                k--;
                                j++;
                            }

                            if (j == s.FindDeployment.Length)
                            {
                                j = 0;
                                // Lookahead starts just past the input; with i = 1 and a two-glyph
                                // input tail it starts at index 4.
                                k = i + s.DeleteDrive.Length + 1;
                                while (k < addressPosition.Length && j < s.NavigateMenu.Length)
                                {
                                    if (addressPosition[k] != s.NavigateMenu[j])
                                    {
                                        break;
                                    }

                                    k++;
                                    j++;
                                }

                                if (j == s.NavigateMenu.Length)
                                {
                                    // For glyphs [a,x,b,c,d] with i = 1, tail [b,c], backtrack [a]
                                    // and lookahead [d], all three checks pass. sequence becomes
                                    // [x,b,c], and DisposeImage pairs of (sequence index, lookup
                                    // index) rewrite its entries.
                                    ushort[] substitutions = s.DisposeImage;
                                    ushort[] sequence = new ushort[s.DeleteDrive.Length + 1];
                                    System.Array.Copy(addressPosition, i, sequence, 0, sequence.Length);

                                    for (j = 0; j < substitutions.Length; j += 2)
                                    {
                                        ushort sequenceIndex = substitutions[j];
                                        ushort lookupIndex = substitutions[j + 1];

                                        // An index equal to the tail length addresses the last
                                        // glyph of the sequence, so only larger indexes are
                                        // skipped.
                                        if (sequenceIndex > s.DeleteDrive.Length)
                                        {
                                            continue;
                                        }

                                        ushort glyph = sequence[sequenceIndex];
                                        glyph = this.SubstituteGlyph(lookupIndex, glyph);

                                        sequence[sequenceIndex] = glyph;
                                    }

                                    cadence.AddRange(sequence);

                                    wrapObject = true;
                                    // In the example i becomes 3 and the loop increment moves to
                                    // 4, so d is handled on its own. The break means the first
                                    // matching rule in the row wins.
                                    i += s.DeleteDrive.Length;

                                    break;
                                }
                            }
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
        /// Gets the lookup list from RegisterPartition.RebuildDomain.ListStream. The glyph comes
        /// back unchanged when that is not an IList, when the index is past its end, or when the
        /// entry is not an AssistantService; otherwise DisableReference supplies the replacement.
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
            return "Chaining context lookup - format 1";
        }
    }
}
