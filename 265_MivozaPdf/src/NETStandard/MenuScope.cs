/*
 * Parses and applies a class-based contextual substitution. Read loads a coverage, a class
 * definition and rule sets indexed by glyph class. Each rule holds the classes of the glyphs after
 * the first, plus substitution records. SearchConnection requires the glyph at i to be in the
 * coverage, uses its class to pick a rule set, and tries that set's rules in order against the
 * classes of the following glyphs. The first rule that matches rewrites the run through the
 * lookups its records name, and scanning continues after the run. Unmatched glyphs are copied, so
 * the output keeps the input's length.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard {
    internal class MenuScope : MemoryConverter {
        private EmulatorStack managerCollection;
        /// <summary>
        /// Class definition; BatchBuildEmulator maps a glyph to a class, and -1 is checked as no
        /// class.
        /// </summary>
        private DeploymentDictionary keywordsAvailable;
        /// <summary>
        /// Rule sets indexed by class. An entry stays null when its offset is zero, so that class
        /// has no rules.
        /// </summary>
        private NetworkManager[][] namesLength;

        internal MenuScope() {
        }

        internal static MenuScope Read(Stream captionHandle) {
            long lockVocab = captionHandle.Position;
            MenuScope lookup = new MenuScope();
            lookup.previousLock = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref lookup.isValid);
            ushort coverageOffset = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref lookup.isValid);
            ushort classOffset = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref lookup.isValid);
            ushort ruleSetCount = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref lookup.isValid);
            ushort[] ruleSetOffsets = new ushort[(int)ruleSetCount];
            Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16Array(captionHandle, ruleSetOffsets, ref lookup.isValid);
            if (coverageOffset > 0) {
                captionHandle.Seek(lockVocab + (long)coverageOffset, SeekOrigin.Begin);
                lookup.managerCollection = EmulatorStack.Read(captionHandle);
            }
            if (classOffset > 0) {
                captionHandle.Seek(lockVocab + (long)classOffset, SeekOrigin.Begin);
                lookup.keywordsAvailable = DeploymentDictionary.RegisterPage(captionHandle);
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
                        // Rule offsets count from the start of their rule set, not from the start
                        // of the subtable.
                        captionHandle.Seek(lockVocab + (long)ruleSetOffsets[setIndex] + (long)scope[ruleIndex], SeekOrigin.Begin);
                        lookup.namesLength[setIndex][ruleIndex] = NetworkManager.Read(captionHandle);
                    }
                }
            }
            return lookup;
        }

        internal override ushort[] SearchConnection(params ushort[] captionHandle) {
            List<ushort> list = new List<ushort>(captionHandle.Length);
            for (int i = 0; i < captionHandle.Length; i++) {
                bool render = false;
                int coverageIndex = managerCollection.InsertToolbox(captionHandle[i]);
                if (coverageIndex != -1) {
                    // The rule set is chosen by class, not by coverage index. The coverage only
                    // decides whether the glyph is considered at all.
                    int glyphClass = keywordsAvailable.BatchBuildEmulator(captionHandle[i]);
                    if (glyphClass != -1 && glyphClass < namesLength.Length && namesLength[glyphClass] != null) {
                        NetworkManager[] rules = namesLength[glyphClass];
                        for (int j = 0; j < rules.Length; j++) {
                            int matched = 0;
                            int position = i + 1;
                            while (position < captionHandle.Length && matched < rules[j].GenerateImage.Length) {
                                // Reusing glyphClass here does not change the rule set, which is
                                // already held in rules.
                                if ((glyphClass = keywordsAvailable.BatchBuildEmulator(captionHandle[position])) != (int)rules[j].GenerateImage[matched])
                                    break;
                                position++;
                                matched++;
                            }
                            if (matched == rules[j].GenerateImage.Length) {
                                ushort[] records = rules[j].PublishOptions;
                                // The sequence includes the first glyph, so it is one longer than
                                // the rule's class list.
                                ushort[] sequence = new ushort[rules[j].GenerateImage.Length + 1];
                                System.Array.Copy(captionHandle, i, sequence, 0, sequence.Length);
                                for (matched = 0; matched < records.Length; matched += 2) {
                                    ushort sequenceIndex = records[matched];
                                    ushort lookupIndex = records[matched + 1];
                                    // Records past the end of the matched input are skipped.
                                    if (sequenceIndex >= sequence.Length)
                                        continue;
                                    SelectionCollection substitution = (object)RebuildDisk.GenerateNetwork.Lookups.ElementAtOrDefault(lookupIndex) as SelectionCollection;
                                    if (substitution != null)
                                        sequence[sequenceIndex] = (ushort)substitution.QuotePlugin(sequence[sequenceIndex]);
                                }
                                list.AddRange(sequence);
                                render = true;
                                // For example, a rule with two classes matched at i=2 copies
                                // glyphs 2 to 4. Then i becomes 4, and the loop moves on to 5.
                                i += rules[j].GenerateImage.Length;
                                break;
                            }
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
            return "Context lookup - format 2";
        }
    }
}
