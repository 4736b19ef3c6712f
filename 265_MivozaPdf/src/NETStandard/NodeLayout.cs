/*
 * Parses and applies a class-based chaining contextual substitution, in which a rule checks glyph
 * classes before, within and after the run it rewrites. Read loads a coverage, three class
 * definitions for backtrack, input and lookahead, and rule sets indexed by input class.
 * SearchConnection gates each glyph on the coverage and picks a rule set from the glyph's input
 * class. For each rule it then checks the following input glyphs, the preceding glyphs and the
 * glyphs past the input run, each against its own class definition. The first rule that passes all
 * three checks rewrites the run through its records, and scanning resumes after the run. Other
 * glyphs are copied, so the output length equals the input length.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard {
    internal class NodeLayout : IconService {
        private EmulatorStack managerCollection;
        /// <summary>
        /// Class definition applied only to glyphs before the run.
        /// </summary>
        private DeploymentDictionary rootVersion;
        /// <summary>
        /// Class definition for the first glyph and the rest of the input run.
        /// </summary>
        private DeploymentDictionary queryCollection;
        /// <summary>
        /// Class definition applied only to glyphs after the input run.
        /// </summary>
        private DeploymentDictionary activeKeywords;
        /// <summary>
        /// Rule sets indexed by input class; null where the offset was zero.
        /// </summary>
        private TextFileCollection[][] optionsID;

        internal NodeLayout() {
        }

        internal static NodeLayout Read(Stream captionHandle) {
            long lockVocab = captionHandle.Position;
            NodeLayout lookup = new NodeLayout();
            lookup.previousLock = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref lookup.isValid);
            ushort coverageOffset = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref lookup.isValid);
            ushort backtrackClassOffset = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref lookup.isValid);
            ushort inputClassOffset = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref lookup.isValid);
            ushort lookaheadClassOffset = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref lookup.isValid);
            ushort ruleSetCount = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref lookup.isValid);
            // All rule-set offsets are read before any seek, since they sit directly after the
            // header.
            ushort[] theme = new ushort[ruleSetCount];
            Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16Array(captionHandle, theme, ref lookup.isValid);
            if (coverageOffset > 0) {
                captionHandle.Seek(lockVocab + (long)coverageOffset, SeekOrigin.Begin);
                lookup.managerCollection = EmulatorStack.Read(captionHandle);
            }
            if (backtrackClassOffset > 0) {
                captionHandle.Seek(lockVocab + (long)backtrackClassOffset, SeekOrigin.Begin);
                lookup.rootVersion = DeploymentDictionary.RegisterPage(captionHandle);
            }
            if (inputClassOffset > 0) {
                captionHandle.Seek(lockVocab + (long)inputClassOffset, SeekOrigin.Begin);
                lookup.queryCollection = DeploymentDictionary.RegisterPage(captionHandle);
            }
            if (lookaheadClassOffset > 0) {
                captionHandle.Seek(lockVocab + (long)lookaheadClassOffset, SeekOrigin.Begin);
                lookup.activeKeywords = DeploymentDictionary.RegisterPage(captionHandle);
            }
            lookup.optionsID = new TextFileCollection[(int)ruleSetCount][];
            for (int setIndex = 0; (ushort)setIndex < ruleSetCount; setIndex++) {
                if (theme[setIndex] != 0) {
                    captionHandle.Seek(lockVocab + (long)theme[setIndex], SeekOrigin.Begin);
                    ushort ruleCount = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref lookup.isValid);
                    ushort[] scope = new ushort[(int)ruleCount];
                    Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16Array(captionHandle, scope, ref lookup.isValid);
                    lookup.optionsID[setIndex] = new TextFileCollection[(int)ruleCount];
                    for (int ruleIndex = 0; (ushort)ruleIndex < ruleCount; ruleIndex++) {
                        // Rule offsets count from the start of their rule set.
                        captionHandle.Seek(lockVocab + (long)theme[setIndex] + (long)scope[ruleIndex], SeekOrigin.Begin);
                        lookup.optionsID[setIndex][ruleIndex] = TextFileCollection.Read(captionHandle);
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
                // The coverage index only gates the glyph, including the bound on the number of
                // rule sets. The rule set itself comes from the input class below.
                if (coverageIndex != -1 && coverageIndex < optionsID.Length) {
                    int glyphClass = queryCollection.BatchBuildEmulator(captionHandle[i]);
                    if (glyphClass != -1 && glyphClass < optionsID.Length && optionsID[glyphClass] != null) {
                        foreach (TextFileCollection rule in optionsID[glyphClass]) {
                            int matched = 0;
                            int position = i + 1;
                            while (position < captionHandle.Length && matched < rule.GenerateImage.Length) {
                                // glyphClass is reused for each compared glyph; the foreach
                                // already holds the chosen rule set.
                                glyphClass = queryCollection.BatchBuildEmulator(captionHandle[position]);
                                if (glyphClass != rule.GenerateImage[matched])
                                    break;
                                position++;
                                matched++;
                            }
                            if (matched == rule.GenerateImage.Length) {
                                matched = 0;
                                // Backtrack runs leftward from the glyph before i, so
                                // PrintReference[0] is compared with glyph i-1, PrintReference[1]
                                // with i-2, and so on. Reaching the start of the input before the
                                // list ends leaves matched short, and the rule fails.
                                position = i - 1;
                                while (position >= 0 && matched < rule.PrintReference.Length) {
                                    glyphClass = rootVersion.BatchBuildEmulator(captionHandle[position]);
                                    if (glyphClass != rule.PrintReference[matched]) {
                                        break;
                                    }
                                    position--;
                                    matched++;
                                }
                                if (matched == rule.PrintReference.Length) {
                                    matched = 0;
                                    // Lookahead starts right after the input run: for i=3 and two
                                    // input classes, the first lookahead glyph is at 6.
                                    position = i + rule.GenerateImage.Length + 1;
                                    while (position < captionHandle.Length && matched < rule.ExtractEmulator.Length) {
                                        glyphClass = activeKeywords.BatchBuildEmulator(captionHandle[position]);
                                        if (glyphClass != rule.ExtractEmulator[matched])
                                            break;
                                        position++;
                                        matched++;
                                    }
                                    if (matched == rule.ExtractEmulator.Length) {
                                        ushort[] records = rule.PublishOptions;
                                        // Skip and Take copy the first glyph and the matched input
                                        // glyphs into a new array, so the records change the copy,
                                        // not the input.
                                        ushort[] sequence = captionHandle.Skip(i).Take(rule.GenerateImage.Length + 1).ToArray();
                                        for (matched = 0; matched < records.Length; matched += 2) {
                                            ushort sequenceIndex = records[matched];
                                            ushort lookupIndex = records[matched + 1];
                                            // A record that points past the end of the input run
                                            // is skipped.
                                            if (sequenceIndex >= sequence.Length)
                                                continue;
                                            ushort glyph = sequence[sequenceIndex];
                                            SelectionCollection substitution = (object)RebuildDisk.GenerateNetwork.Lookups.ElementAtOrDefault(lookupIndex) as SelectionCollection;
                                            if (substitution != null)
                                                glyph = (ushort)substitution.QuotePlugin(glyph);
                                            sequence[sequenceIndex] = glyph;
                                        }
                                        list.AddRange(sequence);
                                        render = true;
                                        // For example, backtrack [1], input [5] and lookahead [2]
                                        // at i=3 require glyph 2 in backtrack class 1, glyph 4 in
                                        // input class 5 and glyph 5 in lookahead class 2. Glyphs 3
                                        // and 4 are emitted, i moves to 4, and the loop continues
                                        // at 5.
                                        i += rule.GenerateImage.Length;
                                        break;
                                    }
                                }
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
            return "Chaining context lookup - format 2";
        }
    }
}
