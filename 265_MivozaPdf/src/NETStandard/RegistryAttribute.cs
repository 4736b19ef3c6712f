/*
 * Parses and applies a chaining contextual substitution in which every backtrack, input and
 * lookahead position has its own coverage. Read reads the three counted offset lists and the
 * records in sequence, and then seeks to each coverage. At each position, SearchConnection first
 * tests the input run, then the glyphs before it going leftward, then the glyphs after it. Only
 * when all three pass does it copy the input run, run each record's lookup on its glyph, and skip
 * past the run. Unmatched glyphs are copied, so the output length equals the input length.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard {
    internal class RegistryAttribute : IconService {
        /// <summary>
        /// Backtrack coverages; index 0 is tested against the glyph just before the input run.
        /// </summary>
        private EmulatorStack[] managerInitialized;
        /// <summary>
        /// Input coverages, one per glyph of the run, starting with the glyph at i.
        /// </summary>
        private EmulatorStack[] lastFilter;
        /// <summary>
        /// Lookahead coverages; index 0 is tested against the first glyph after the run.
        /// </summary>
        private EmulatorStack[] activeValues;
        /// <summary>
        /// Records flattened as pairs of position and lookup index.
        /// </summary>
        private ushort[] lockHeader;

        internal RegistryAttribute() {
        }

        internal static RegistryAttribute Read(Stream captionHandle) {
            long lockVocab = captionHandle.Position;
            RegistryAttribute lookup = new RegistryAttribute();
            lookup.previousLock = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref lookup.isValid);
            ushort backtrackCount = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref lookup.isValid);
            ushort[] shape = new ushort[(int)backtrackCount];
            Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16Array(captionHandle, shape, ref lookup.isValid);
            // The coverage arrays are allocated now but filled only after all header fields have
            // been read.
            lookup.managerInitialized = new EmulatorStack[(int)backtrackCount];
            ushort inputCount = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref lookup.isValid);
            ushort[] inputOffsets = new ushort[(int)inputCount];
            Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16Array(captionHandle, inputOffsets, ref lookup.isValid);
            lookup.lastFilter = new EmulatorStack[(int)inputCount];
            ushort lookaheadCount = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref lookup.isValid);
            ushort[] lookaheadOffsets = new ushort[(int)lookaheadCount];
            Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16Array(captionHandle, lookaheadOffsets, ref lookup.isValid);
            lookup.activeValues = new EmulatorStack[(int)lookaheadCount];
            ushort recordCount = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref lookup.isValid);
            lookup.lockHeader = new ushort[(int)(recordCount * (ushort)2)];
            Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16Array(captionHandle, lookup.lockHeader, ref lookup.isValid);
            // The header ends with the records, so coverages are read only after them. Seeking
            // earlier would move the stream away from the fields still to be read.
            for (int backtrackIndex = 0; (ushort)backtrackIndex < backtrackCount; backtrackIndex++) {
                if (shape[backtrackIndex] > 0) {
                    captionHandle.Seek(lockVocab + (long)shape[backtrackIndex], SeekOrigin.Begin);
                    lookup.managerInitialized[backtrackIndex] = EmulatorStack.Read(captionHandle);
                }
            }
            for (int inputIndex = 0; (ushort)inputIndex < inputCount; inputIndex++) {
                if (inputOffsets[inputIndex] > 0) {
                    captionHandle.Seek(lockVocab + (long)inputOffsets[inputIndex], SeekOrigin.Begin);
                    lookup.lastFilter[inputIndex] = EmulatorStack.Read(captionHandle);
                }
            }
            for (int lookaheadIndex = 0; (ushort)lookaheadIndex < lookaheadCount; lookaheadIndex++) {
                if (lookaheadOffsets[lookaheadIndex] > 0) {
                    captionHandle.Seek(lockVocab + (long)lookaheadOffsets[lookaheadIndex], SeekOrigin.Begin);
                    lookup.activeValues[lookaheadIndex] = EmulatorStack.Read(captionHandle);
                }
            }
            return lookup;
        }

        internal override ushort[] SearchConnection(params ushort[] captionHandle) {
            List<ushort> list = new List<ushort>(captionHandle.Length);
            for (int i = 0; i < captionHandle.Length; i++) {
                bool render = false;
                int matched = 0;
                int position = i;
                while (position < captionHandle.Length && matched < lastFilter.Length) {
                    if (lastFilter[matched].InsertToolbox(captionHandle[position]) == -1) {
                        break;
                    }
                    position++;
                    matched++;
                }
                // An empty input list never matches, even though matched then equals zero.
                if (lastFilter.Length > 0 && matched == lastFilter.Length) {
                    matched = 0;
                    position = i - 1;
                    // With fewer preceding glyphs than backtrack coverages the loop stops early
                    // and the rule fails, so two backtrack coverages need i of at least 2.
                    while (position >= 0 && matched < managerInitialized.Length) {
                        if (managerInitialized[matched].InsertToolbox(captionHandle[position]) == -1) {
                            break;
                        }
                        position--;
                        matched++;
                    }
                    if (matched == managerInitialized.Length) {
                        matched = 0;
                        // With three input coverages at i=4, the lookahead check starts at 7.
                        position = i + lastFilter.Length;
                        while (position < captionHandle.Length && matched < activeValues.Length) {
                            if (activeValues[matched].InsertToolbox(captionHandle[position]) == -1) {
                                break;
                            }
                            position++;
                            matched++;
                        }
                        if (matched == activeValues.Length) {
                            // Only the input run is replaced here. Backtrack glyphs were emitted
                            // on earlier iterations, and lookahead glyphs are processed on later
                            // ones.
                            ushort[] sequence = captionHandle.Skip(i).Take(lastFilter.Length).ToArray();
                            matched = 0;
                            while (matched < lockHeader.Length) {
                                ushort sequenceIndex = lockHeader[matched];
                                ushort lookupIndex = lockHeader[matched + 1];
                                // Records that point past the end of the input run are skipped.
                                if (sequenceIndex < sequence.Length) {
                                    ushort glyph = sequence[sequenceIndex];
                                    // Out-of-range lookup indices and lookups of another type
                                    // leave the glyph as it is.
                                    SelectionCollection substitution = (object)RebuildDisk.GenerateNetwork.Lookups.ElementAtOrDefault((int)lookupIndex) as SelectionCollection;
                                    if (substitution != null)
                                        glyph = (ushort)substitution.QuotePlugin(glyph);
                                    sequence[sequenceIndex] = glyph;
                                }
                                matched += 2;
                            }
                            list.AddRange(sequence);
                            render = true;
                            // Subtracting one offsets the loop increment, so the next i is the
                            // first glyph after the input run.
                            i = i + lastFilter.Length - 1;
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
            return "Chaining context lookup - format 3";
        }
    }
}
