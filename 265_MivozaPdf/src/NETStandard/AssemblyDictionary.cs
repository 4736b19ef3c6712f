/*
 * Parses a ligature substitution subtable and applies it to a glyph array. Read notes where the
 * subtable starts and reads the format, the coverage offset and the ligature-set offsets. It then
 * seeks to the coverage and to each ligature, all located from that start. SearchConnection walks
 * the input left to right; a glyph found in the coverage selects the ligature set at its coverage
 * index. The first ligature whose component IDs equal the following glyphs replaces the whole run
 * with one glyph. Glyphs with no coverage entry or no matching ligature pass through unchanged, so
 * the output is never longer than the input.
 */
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using System.Linq;

namespace Mivoza.Pdf.NetStandard {
    internal class AssemblyDictionary : ComponentSite {
        private ushort previousLock;
        /// <summary>
        /// Coverage offset, relative to the subtable start. Zero means no coverage is read, and
        /// SearchConnection then returns its input untouched.
        /// </summary>
        private ushort propStoreToken;
        private EmulatorStack managerCollection;
        /// <summary>
        /// Ligatures grouped by set. The outer index is the coverage index of the first glyph, and
        /// the inner order is the order in which SearchConnection tries them.
        /// </summary>
        private TextFileInvoker[][] addressEnabled;

        public AssemblyDictionary() {
        }

        internal ushort GenerateActivator {
            get {
                return previousLock;
            }
            set {
                previousLock = value;
            }
        }

        internal ushort JoinLine {
            get {
                return propStoreToken;
            }
            set {
                propStoreToken = value;
            }
        }

        internal EmulatorStack ProcessMenu {
            get {
                return managerCollection;
            }
            set {
                managerCollection = value;
            }
        }

        internal TextFileInvoker[][] HideDomain {
            get {
                return addressEnabled;
            }
            set {
                addressEnabled = value;
            }
        }

        internal static AssemblyDictionary Read(Stream captionHandle) {
            // Start of the subtable; every offset read below is added to it.
            long lockVocab = captionHandle.Position;
            AssemblyDictionary lookup = new AssemblyDictionary();
            lookup.previousLock = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref lookup.isValid);
            lookup.propStoreToken = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref lookup.isValid);
            ushort ligatureSetCount = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref lookup.isValid);
            // All set offsets are read before any seek, because they sit directly after the header
            // and the later seeks move the stream elsewhere.
            ushort[] ligatureSetOffsets = new ushort[(int)ligatureSetCount];
            Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16Array(captionHandle, ligatureSetOffsets, ref lookup.isValid);
            // A zero coverage offset leaves managerCollection null.
            if (lookup.propStoreToken > 0) {
                captionHandle.Seek(lockVocab + (long)lookup.propStoreToken, SeekOrigin.Begin);
                lookup.managerCollection = EmulatorStack.Read(captionHandle);
            }
            lookup.addressEnabled = new TextFileInvoker[(int)ligatureSetCount][];
            for (int setIndex = 0; (ushort)setIndex < ligatureSetCount; setIndex++) {
                captionHandle.Seek(lockVocab + (long)ligatureSetOffsets[setIndex], SeekOrigin.Begin);
                ushort ligatureCount = Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment(captionHandle, ref lookup.isValid);
                ushort[] scope = new ushort[(int)ligatureCount];
                Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16Array(captionHandle, scope, ref lookup.isValid);
                lookup.addressEnabled[setIndex] = new TextFileInvoker[(int)ligatureCount];
                for (int ligatureIndex = 0; (ushort)ligatureIndex < ligatureCount; ligatureIndex++) {
                    // Ligature offsets are relative to their own ligature set, so the set offset
                    // is added too: a set at 40 and a ligature at 6, in a subtable starting at
                    // 1000, seeks to 1046.
                    captionHandle.Seek(lockVocab + (long)ligatureSetOffsets[setIndex] + (long)scope[ligatureIndex], SeekOrigin.Begin);
                    lookup.addressEnabled[setIndex][ligatureIndex] = TextFileInvoker.Read(captionHandle);
                }
            }
            return lookup;
        }

        /// <summary>
        /// Builds a new glyph list in which each matched run becomes the ligature's SplitResource
        /// glyph, and copies every other glyph as it is.
        /// </summary>
        internal override ushort[] SearchConnection(params ushort[] captionHandle) {
            List<ushort> list = new List<ushort>();
            // Without a coverage the same array that came in is returned, not a copy.
            if (managerCollection != null) {
                for (int i = 0; i < captionHandle.Length; i++) {
                    int coverageIndex = managerCollection.InsertToolbox(captionHandle[i]);
                    // The upper bound makes a glyph whose coverage index is past the number of
                    // ligature sets get copied instead of failing.
                    if (coverageIndex >= 0 && coverageIndex < addressEnabled.Length) {
                        TextFileInvoker[] ligatures = addressEnabled[coverageIndex];
                        bool render = false;
                        int j = 0;
                        while (j < ligatures.Length) {
                            int matched = 0;
                            int position = i + 1;
                            // Component IDs are compared with the glyphs after i, because the
                            // glyph at i has already matched through the coverage. Running off the
                            // end of the input leaves matched short, so that ligature fails.
                            while (position < captionHandle.Length && matched < ligatures[j].ComponentGlyphIDs.Length) {
                                if (captionHandle[position] != ligatures[j].ComponentGlyphIDs[matched])
                                    break;
                                position++;
                                matched++;
                            }
                            if (matched == ligatures[j].ComponentGlyphIDs.Length) {
                                render = true;
                                list.Add(ligatures[j].SplitResource);
                                // Skips the component glyphs, and the loop's own increment moves
                                // past the run: for i=2 and two components, i becomes 4 and the
                                // next glyph read is at 5.
                                i += matched;
                                break;
                            }
                            j++;
                        }
                        if (!render) {
                            list.Add(captionHandle[i]);
                        }
                    }
                    else {
                        list.Add(captionHandle[i]);
                    }
                }
                captionHandle = list.ToArray();
            }
            return captionHandle;
        }

        public virtual string IncreaseLine() {
            return "Ligature lookup";
        }
    }
}
