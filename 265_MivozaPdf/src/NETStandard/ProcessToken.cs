/*
 * Parses a format 1 chaining context subtable and applies it to a run of glyphs. EnableBookmark
 * reads a coverage table and an array of rule sets, each a list of rules, all located by offsets
 * from the subtable start. SearchConnection walks the run and uses coverage to pick a rule set for
 * the current glyph. It tries that set's rules in order and stops at the first one whose input,
 * backtrack and lookahead sequences all match. For that rule it runs the listed nested lookups
 * from the attached lookup collection over the matched input glyphs. Glyphs that match no rule are
 * copied through.
 */
using System;

namespace Mivoza.Pdf.NetStandard
{
    internal class ProcessToken : IconService
    {
        private EmulatorStack managerCollection;
        /// <summary>
        /// Indexed by coverage index; a rule set whose offset is zero stays null.
        /// </summary>
        private DirectoryInfo[][] uriEnabled;

        internal ProcessToken ()
        {
        }

        internal static ProcessToken EnableBookmark (global::System.IO.Stream captionHandle)
        {
            var position = captionHandle.Position;
            var handle = new ProcessToken ();
            handle.previousLock = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            var coverageOffset = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            var ruleSetCount = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
            var ruleSetOffsets = new global::System.UInt16[ruleSetCount];
            global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16Array (captionHandle, ruleSetOffsets, ref handle.isValid);

            if (coverageOffset > 0) {
                captionHandle.Seek (position + coverageOffset, global::System.IO.SeekOrigin.Begin);
                handle.managerCollection = global::Mivoza.Pdf.NetStandard.EmulatorStack.Read (captionHandle);
            }
            handle.uriEnabled = new global::Mivoza.Pdf.NetStandard.DirectoryInfo[ruleSetCount][];
            for (int i = 0; i < ruleSetCount; i++) {
                if (ruleSetOffsets [i] != 0) {
                    var ruleSetOffset = captionHandle.Seek (position + ruleSetOffsets [i], global::System.IO.SeekOrigin.Begin);
                    var ruleCount = global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.AttachDeployment (captionHandle, ref handle.isValid);
                    var ruleOffsets = new global::System.UInt16[ruleCount];
                    global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfTable.ReadUInt16Array (captionHandle, ruleOffsets, ref handle.isValid);
                    handle.uriEnabled [i] = new global::Mivoza.Pdf.NetStandard.DirectoryInfo[ruleCount];
                    for (int j = 0; j < ruleCount; j++) {
                        // Rule offsets are relative to their rule set, so both offsets are added
                        // to the subtable start.
                        var ruleOffset = captionHandle.Seek (position + ruleSetOffsets [i] + ruleOffsets [j], global::System.IO.SeekOrigin.Begin);
                        handle.uriEnabled [i] [j] = global::Mivoza.Pdf.NetStandard.DirectoryInfo.Read (captionHandle);
                    }
                }
            }
            return handle;
        }

        internal override ushort[] SearchConnection (params ushort[] captionHandle)
        {
            // The output can be built from substituted sequences, so it is collected in a list
            // rather than written in place.
            var ids = new System.Collections.Generic.List<ushort> (captionHandle.Length);

            for (int i = 0; i < captionHandle.Length; i++) {
                var isMatch = false;
                var index = managerCollection.InsertToolbox (captionHandle [i]);
                if (index != -1 && index < uriEnabled.Length && uriEnabled [index] != null) {
                    foreach (var rule in uriEnabled[index]) {
                        int j = 0;
                        int next = i + 1;
                        // The input glyphs after the first must follow position i exactly.
                        // Example: at i = 1 in [a, b, c, d], a rule with input [c] matches c at
                        // index 2.
                        while (next < captionHandle.Length && j < rule.GenerateImage.Length) {
                            if (captionHandle [next] != rule.GenerateImage [j]) {
                                break;
                            }
                            next++;
                            j++;
                        }
                        if (j == rule.GenerateImage.Length) {
                            j = 0;
                            next = i - 1;
                            // Backtrack glyphs are compared moving left from i - 1, so element 0
                            // is the glyph nearest the current one; in the example, [a] matches at
                            // index 0.
                            while (next >= 0 && j < rule.PrintReference.Length) {
                                if (captionHandle [next] != rule.PrintReference [j]) {
                                    break;
                                }
                                next--;
                                j++;
                            }
                            if (j == rule.PrintReference.Length) {
                                j = 0;
                                // Lookahead starts right after the matched input; in the example i
                                // + 1 + 1 = 3, so [d] must match d.
                                next = i + rule.GenerateImage.Length + 1;
                                while (next < captionHandle.Length && j < rule.ExtractEmulator.Length) {
                                    if (captionHandle [next] != rule.ExtractEmulator [j]) {
                                        break;
                                    }
                                    next++;
                                    j++;
                                }
                                if (j == rule.ExtractEmulator.Length) {
                                    var seqLookupRecords = rule.PublishOptions;
                                    var length = seqLookupRecords.Length;
                                    // The copy stays in bounds because the forward match already
                                    // reached index i + GenerateImage.Length.
                                    var sequence = new ushort [rule.GenerateImage.Length + 1];
                                    System.Array.Copy (captionHandle, i, sequence, 0, sequence.Length);
                                    j = 0;
                                    // Records are flat pairs of sequence index and lookup index. A
                                    // trailing unpaired value is ignored, and out-of-range
                                    // sequence indices are skipped.
                                    while (j + 1 < length) {
                                        var sequenceIndex = seqLookupRecords [j++];
                                        var lookupIndex = seqLookupRecords [j++];
                                        if (sequenceIndex < 0 || sequenceIndex > rule.GenerateImage.Length) {
                                            continue;
                                        }
                                        var id = sequence [sequenceIndex];
                                        // A missing lookup, or one that is not a
                                        // SelectionCollection, leaves the glyph unchanged.
                                        var lookup = System.Linq.Enumerable.ElementAtOrDefault (RebuildDisk.GenerateNetwork.Lookups, lookupIndex) as SelectionCollection;
                                        if (lookup != null) {
                                            id = (ushort)lookup.QuotePlugin (id);
                                        }
                                        sequence [sequenceIndex] = id;
                                    }
                                    ids.AddRange (sequence);
                                    isMatch = true;
                                    // Skips the glyphs consumed by the match. With the loop
                                    // increment, scanning resumes at i + GenerateImage.Length + 1,
                                    // which is index 3 in the example.
                                    i += rule.GenerateImage.Length;
                                    // Only the first matching rule is applied.
                                    break;
                                }
                            }
                        }
                    }
                }
                if (!isMatch) {
                    ids.Add (captionHandle [i]);
                }
            }
            return ids.ToArray ();
        }

        public override string IncreaseLine ()
		{
			return "Chaining context lookup - format 1";
		}
	}
}
