/*
 * Parses and applies a glyph-based contextual substitution. Read loads a coverage and rule sets
 * indexed by coverage index. Each rule lists the glyph IDs that must follow the first glyph, and
 * the substitution records to run on a match. SearchConnection takes a covered glyph's rule set
 * and tries its rules in order, comparing glyph IDs directly. On the first match it rewrites the
 * run and continues after it.
 */
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using System.Linq;

namespace Mivoza.Pdf.NetStandard {
    internal class OutlineLayout : MemoryConverter {
        /// <summary>
        /// Coverage; a zero offset leaves it null.
        /// </summary>
        private EmulatorStack managerCollection;
        /// <summary>
        /// Rule sets indexed by the coverage index of the first glyph; entries with a zero offset
        /// stay null.
        /// </summary>
        private NetworkManager[][] namesLength;

        internal OutlineLayout() {
        }

        internal static OutlineLayout Read(Stream captionHandle) {
            long lockVocab = captionHandle.Position;
            OutlineLayout lookup = new OutlineLayout();
            lookup.previousLock = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref lookup.isValid);
            ushort coverageOffset = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref lookup.isValid);
            ushort ruleSetCount = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref lookup.isValid);
            ushort[] ruleSetOffsets = new ushort[(int)ruleSetCount];
            // The offsets directly follow the header, so they are read before any seek.
            Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16Array(captionHandle, ruleSetOffsets, ref lookup.isValid);
            if (coverageOffset > 0) {
                captionHandle.Seek(lockVocab + (long)coverageOffset, SeekOrigin.Begin);
                lookup.managerCollection = EmulatorStack.Read(captionHandle);
            }
            lookup.namesLength = new NetworkManager[(int)ruleSetCount][];
            for (int setIndex = 0; (ushort)setIndex < ruleSetCount; setIndex++) {
                if (ruleSetOffsets[setIndex] != 0) {
                    captionHandle.Seek(lockVocab + (long)ruleSetOffsets[setIndex], SeekOrigin.Begin);
                    ushort ruleCount = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref lookup.isValid);
                    ushort[] scope = new ushort[(int)ruleCount];
                    Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16Array(captionHandle, scope, ref lookup.isValid);
                    lookup.namesLength[setIndex] = new NetworkManager[(int)ruleCount];
                    for (int ruleIndex = 0; (ushort)ruleIndex < ruleCount; ruleIndex++) {
                        // Rule offsets are relative to their rule set, so both offsets are added
                        // to the subtable start.
                        captionHandle.Seek(lockVocab + (long)ruleSetOffsets[setIndex] + (long)scope[ruleIndex], SeekOrigin.Begin);
                        lookup.namesLength[setIndex][ruleIndex] = NetworkManager.Read(captionHandle);
                    }
                }
            }
            return lookup;
        }

        /// <summary>
        /// Glyphs that no rule matched are copied unchanged. A match emits every matched glyph, each
        /// substituted by the lookups its records name.
        /// </summary>
        internal override ushort[] SearchConnection(params ushort[] captionHandle) {
            List<ushort> list = new List<ushort>(captionHandle.Length);
            for (int i = 0; i < captionHandle.Length; i++) {
                bool render = false;
                int coverageIndex = managerCollection.InsertToolbox(captionHandle[i]);
                // Three guards: the glyph must be covered, its coverage index must be within the
                // rule sets, and that set must have been read.
                if (coverageIndex != -1 && coverageIndex < namesLength.Length && namesLength[coverageIndex] != null) {
                    NetworkManager[] rules = namesLength[coverageIndex];
                    for (int j = 0; j < rules.Length; j++) {
                        int matched = 0;
                        // A run that reaches the end of the input leaves matched short, so a rule
                        // never matches across the end.
                        for (int position = i + 1; position < captionHandle.Length && matched < rules[j].GenerateImage.Length; position++, matched++) {
                            if (captionHandle[position] != rules[j].GenerateImage[matched])
                                break;
                        }
                        if (matched == rules[j].GenerateImage.Length) {
                            ushort[] records = rules[j].PublishOptions;
                            ushort[] sequence = new ushort[rules[j].GenerateImage.Length + 1];
                            // The copy holds the first glyph plus its matched followers, so a rule
                            // with 2 glyph IDs copies 3 glyphs.
                            System.Array.Copy(captionHandle, i, sequence, 0, sequence.Length);
                            for (matched = 0; matched < records.Length; matched += 2) {
                                ushort sequenceIndex = records[matched];
                                ushort lookupIndex = records[matched + 1];
                                // A position equal to the rule length is the last glyph of the run
                                // and is still valid. With 2 glyph IDs, positions 0 to 2 apply and
                                // 3 is skipped.
                                if (sequenceIndex > rules[j].GenerateImage.Length)
                                    continue;
                                ushort glyph = sequence[sequenceIndex];
                                // Lookup indices past the list, or lookups that are not a
                                // SelectionCollection, leave the glyph unchanged.
                                SelectionCollection substitution = (object)RebuildDisk.GenerateNetwork.Lookups.ElementAtOrDefault(lookupIndex) as SelectionCollection;
                                if (substitution != null)
                                    glyph = (ushort)substitution.QuotePlugin(glyph);
                                sequence[sequenceIndex] = glyph;
                            }
                            list.AddRange(sequence);
                            render = true;
                            // Skips the followers, and the loop increment then moves past the run.
                            i += rules[j].GenerateImage.Length;
                            break;
                        }
                    }
                }
                if (!render) {
                    list.Add(captionHandle[i]);
                }
            }
            return list.ToArray();
        }

        public override string IncreaseLine() {
            return "Context lookup - format 1";
        }
    }
}
