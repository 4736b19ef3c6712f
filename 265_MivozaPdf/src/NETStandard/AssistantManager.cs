/*
 * Parses and applies a contextual substitution in which each input position has its own coverage
 * instead of a shared rule set. Read takes the format, the input glyph count, the record count,
 * the coverage offsets and the substitution records in that order, and then seeks to each
 * coverage. SearchConnection checks whether the run starting at each glyph falls, position by
 * position, within those coverages. On a hit it runs each record's lookup, taken from the lookup
 * list in RebuildDisk, on the glyph the record addresses. Each matched glyph is replaced by
 * exactly one glyph, so the output has the input's length.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard {
    internal class AssistantManager : MemoryConverter {
        /// <summary>
        /// One coverage per input position; an entry stays null when its offset is zero.
        /// </summary>
        private EmulatorStack[] lineInstance;
        /// <summary>
        /// Substitution records flattened into pairs. Even slots hold a position within the matched
        /// run, and odd slots hold a lookup index.
        /// </summary>
        private ushort[] lockHeader;

        internal AssistantManager() {
        }

        internal static AssistantManager Read(Stream captionHandle) {
            long lockVocab = captionHandle.Position;
            AssistantManager lookup = new AssistantManager();
            lookup.previousLock = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref lookup.isValid);
            ushort glyphCount = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref lookup.isValid);
            ushort recordCount = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref lookup.isValid);
            ushort[] coverageOffsets = new ushort[(int)glyphCount];
            Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16Array(captionHandle, coverageOffsets, ref lookup.isValid);
            lookup.lineInstance = new EmulatorStack[(int)glyphCount];
            lookup.lockHeader = new ushort[(int)(recordCount * (ushort)2)];
            // The records follow the offsets directly, so they must be read before any seek to a
            // coverage. The size recordCount * 2 is computed in int, so 65535 records give 131070
            // slots without wrapping.
            Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16Array(captionHandle, lookup.lockHeader, ref lookup.isValid);
            for (int coverageIndex = 0; coverageIndex < coverageOffsets.Length; coverageIndex++) {
                if (coverageOffsets[coverageIndex] > 0) {
                    captionHandle.Seek(lockVocab + (long)coverageOffsets[coverageIndex], SeekOrigin.Begin);
                    lookup.lineInstance[coverageIndex] = EmulatorStack.Read(captionHandle);
                }
            }
            return lookup;
        }

        internal override ushort[] SearchConnection(params ushort[] captionHandle) {
            List<ushort> list = new List<ushort>(captionHandle.Length);
            for (int i = 0; i < captionHandle.Length; i++) {
                bool render = false;
                int matched = 0;
                // Every position from i onward has to fall within its own coverage. An empty
                // coverage list never matches.
                for (int j = i; j < captionHandle.Length && matched < lineInstance.Length; j++, matched++) {
                    if (lineInstance[matched].InsertToolbox(captionHandle[j]) == -1)
                        break;
                }
                if (lineInstance.Length > 0 && matched == lineInstance.Length) {
                    ushort[] glyphs = new ushort[lineInstance.Length];
                    System.Array.Copy(captionHandle, i, glyphs, 0, glyphs.Length);
                    matched = 0;
                    // Records apply in order, so a later record addressing the same position
                    // receives the glyph an earlier one produced.
                    while (matched < lockHeader.Length) {
                        ushort sequenceIndex = lockHeader[matched];
                        ushort lookupIndex = lockHeader[matched + 1];
                        if (sequenceIndex < glyphs.Length) {
                            ushort glyph = glyphs[sequenceIndex];
                            // ElementAtOrDefault yields null past the end of the list, and a
                            // lookup of another type fails the as cast. In either case the glyph
                            // stays as it is.
                            SelectionCollection substitution = (object)RebuildDisk.GenerateNetwork.Lookups.ElementAtOrDefault((int)lookupIndex) as SelectionCollection;
                            if (substitution != null)
                                glyph = (ushort)substitution.QuotePlugin(glyph);
                            glyphs[sequenceIndex] = glyph;
                        }
                        matched += 2;
                    }
                    list.AddRange(glyphs);
                    render = true;
                    // Offsets the loop increment so that scanning resumes after the input run.
                    i = i + lineInstance.Length - 1;
                }
                if (!render) {
                    list.Add(captionHandle[i]);
                }
            }
            return list.ToArray();
        }

        public override string IncreaseLine() {
            return "Context lookup - format 3";
        }
    }
}
