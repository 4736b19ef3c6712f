/*
 * Reads and applies a class-based chaining context subtable. Read builds a coverage table, three
 * class definition tables (backtrack, input and lookahead) and one row of MemoryEventArgs rules
 * per input class, each reached by seeking from the subtable start. ConnectPane requires the
 * current glyph to be covered and uses its input class to pick a row. It compares each rule's
 * arrays with the class values of neighbouring glyphs rather than with glyph ids. A full match
 * rewrites glyphs through nested lookups from RegisterPartition.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using System.IO;


namespace Mivoza.Pdf.NETStandard
{
    internal class SymbolSettings : SolutionSettings
    {
        /// <summary>
        /// Coverage table, used only as a gate on the current glyph.
        /// </summary>
        private ReferenceQueue handlerSet;
        /// <summary>
        /// Class definitions applied to backtrack glyphs.
        /// </summary>
        private EditorManager nameCount;
        /// <summary>
        /// Class definitions applied to the first input glyph and the input tail.
        /// </summary>
        private EditorManager propStoreDisposed;
        /// <summary>
        /// Class definitions applied to lookahead glyphs.
        /// </summary>
        private EditorManager lineEnabled;
        /// <summary>
        /// Rule rows indexed by input class; a row is null where its ruleset offset was zero.
        /// </summary>
        private MemoryEventArgs[][] timerMap;

        internal SymbolSettings()
        {

        }

        internal static SymbolSettings Read(Stream addressPosition)
        {
            long addressQuery = addressPosition.Position;

            SymbolSettings instance = new SymbolSettings();
            instance.rootLine = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            ushort coverageOffset = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            ushort backtrackClassDefOffset = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            ushort inputClassDefOffset = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            ushort lookaheadClassDefOffset = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            ushort width = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            ushort[] rulesetSetOffsets = new ushort[width];
            // All ruleset offsets are read before any seek moves the stream away from them.
            OtfTable.ReplaceAssistant(addressPosition, rulesetSetOffsets, ref instance.isValid);

            // Each table is optional; a zero offset leaves its field null.
            if (coverageOffset > 0)
            {
                long currentSegment = addressPosition.Seek(addressQuery + coverageOffset, SeekOrigin.Begin);
                instance.handlerSet = ReferenceQueue.Read(addressPosition);
            }
            if (backtrackClassDefOffset > 0)
            {
                long inputState = addressPosition.Seek(addressQuery + backtrackClassDefOffset, SeekOrigin.Begin);
                instance.nameCount = EditorManager.SelectNode(addressPosition);
            }
            if (inputClassDefOffset > 0)
            {
                long nowPosition = addressPosition.Seek(addressQuery + inputClassDefOffset, SeekOrigin.Begin);
                instance.propStoreDisposed = EditorManager.SelectNode(addressPosition);
            }
            if (lookaheadClassDefOffset > 0)
            {
                long winterElements = addressPosition.Seek(addressQuery + lookaheadClassDefOffset, SeekOrigin.Begin);
                instance.lineEnabled = EditorManager.SelectNode(addressPosition);
            }
            instance.timerMap = new MemoryEventArgs[width][];
            for (int i = 0; i < width; i++)
            {
                // A zero offset means no rules for that class, so the row stays null.
                if (rulesetSetOffsets[i] != 0)
                {
                    long addressLength = addressPosition.Seek(addressQuery + rulesetSetOffsets[i], SeekOrigin.Begin);
                    ushort ruleCount = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
                    ushort[] ruleOffsets = new ushort[ruleCount];
                    OtfTable.ReplaceAssistant(addressPosition, ruleOffsets, ref instance.isValid);
                    instance.timerMap[i] = new MemoryEventArgs[ruleCount];

                    for (int j = 0; j < ruleCount; j++)
                    {
                        // A rule sits at start + ruleset offset + rule offset; with start 500,
                        // ruleset offset 30 and rule offset 8 it is read at 538.
                        long addressPart = addressPosition.Seek(addressQuery + rulesetSetOffsets[i] + ruleOffsets[j], SeekOrigin.Begin);

                        instance.timerMap[i][j] = MemoryEventArgs.Read(addressPosition);
                    }
                }
            }

            return instance;
        }
        
        /// <summary>
        /// Builds a new array in which matched contexts are substituted and unmatched glyphs are
        /// copied. Glyphs consumed by a match are never retested as starting points.
        /// </summary>
        internal override ushort[] ConnectPane(params ushort[] addressPosition)
        {
            List<ushort> cadence = new List<ushort>(addressPosition.Length);
            for (int i = 0; i < addressPosition.Length; i++)
            {
                bool wrapObject = false;
                
                // The coverage index only decides whether the glyph is eligible; it must be
                // non-negative and below the row count. The row itself comes from the input class.
                int rulesetIndex = this.handlerSet.SaveControl(addressPosition[i]);

                if (rulesetIndex != -1 && rulesetIndex < this.timerMap.Length)
                {
                    // The input class of the current glyph chooses the row; a glyph of input class
                    // 1 is matched against the rules in timerMap[1].
                    int index = this.propStoreDisposed.ResolveActivator(addressPosition[i]);

                    if (index != -1 && index < this.timerMap.Length && this.timerMap[index] != null)
                    {
                        foreach (MemoryEventArgs s in this.timerMap[index])
                        {
                            int j = 0;
                            int k = i + 1;
                            // The rest of the input is compared by input class: DeleteDrive[0]
                            // against the class of glyph i+1, and so on. Running off the end fails
                            // the rule.
                            while (k < addressPosition.Length && j < s.DeleteDrive.Length)
                            {
                                index = this.propStoreDisposed.ResolveActivator(addressPosition[k]);

                                if (index != s.DeleteDrive[j])
                                {
                                    break;
                                }

                                k++;
                                j++;
                            }

                            if (j == s.DeleteDrive.Length)
                            {
                                j = 0;
                                k = i - 1;
                                // Backtrack uses the backtrack class definitions and walks left:
                                // FindDeployment[0] against the class of glyph i-1.
                                while (k >= 0 && j < s.FindDeployment.Length)
                                {
                                    index = this.nameCount.ResolveActivator(addressPosition[k]);

                                    if (index != s.FindDeployment[j])
                                    {
                                        break;
                                    }

                                    k--;
                                    j++;
                                }

                                if (j == s.FindDeployment.Length)
                                {
                                    j = 0;
                                    // Lookahead uses the lookahead class definitions, starting
                                    // right after the input.
                                    k = i + s.DeleteDrive.Length + 1;
                                    while (k < addressPosition.Length && j < s.NavigateMenu.Length)
                                    {
                                        index = this.lineEnabled.ResolveActivator(addressPosition[k]);

                                        if (index != s.NavigateMenu[j])
                                        {
                                            break;
                                        }

                                        k++;
                                        j++;
                                    }

                                    if (j == s.NavigateMenu.Length)
                                    {
                                        // For glyphs g0 to g4 with i = 1 and a rule whose
                                        // DeleteDrive is [2], FindDeployment is [1] and
                                        // NavigateMenu is [3], the rule matches when g2 has input
                                        // class 2, g0 has backtrack class 1 and g3 has lookahead
                                        // class 3. sequence is then [g1, g2].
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
                                        // The input tail is skipped, and the break means the first
                                        // matching rule in the row wins.
                                        i += s.DeleteDrive.Length;

                                        break;
                                    }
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
        /// Gets the lookup list from RegisterPartition.RebuildDomain.ListStream. A non-list, an
        /// index past its end or an entry that is not an AssistantService returns the glyph
        /// unchanged; otherwise DisableReference supplies the replacement.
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
            return "Chaining context lookup - format 2";
        }
    }
}
