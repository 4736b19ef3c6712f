/*
 * Reads and applies the second context substitution format, where rules compare glyph classes
 * instead of glyph values. Read loads a ReferenceQueue, an EditorManager from a second offset, and
 * SolutionSite rule sets indexed by class. ConnectPane requires the current glyph to get an index
 * from the ReferenceQueue. It then uses EditorManager.ResolveActivator to pick the rule set and to
 * compare the following glyphs with each rule's DeleteDrive. On a match it applies the
 * DisposeImage lookups through ApplyLookup.
 */
using System.Collections.Generic;
using System.IO;

namespace Mivoza.Pdf.NETStandard
{
    using Pdf.Graphics.Fonts.Otf;
        
    /// <summary>
    /// Context table - format 2
    /// </summary>
    internal class SolutionConverter : TextFileSet
    {
        #region Private Fields

        private ReferenceQueue handlerSet;
        /// <summary>
        /// Gives each glyph a class value through ResolveActivator. That value both chooses a rule
        /// set and is compared during matching.
        /// </summary>
        private EditorManager logID;
        /// <summary>
        /// The rule sets, indexed by class rather than by the ReferenceQueue index. An entry is
        /// null when its offset was 0.
        /// </summary>
        private SolutionSite[][] idHeader;

        #endregion

        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        internal SolutionConverter()
        {
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Read the table and move forward the data offset.
        /// </summary>
        /// <param name="addressPosition">Stream from where the data needs to be loaded.</param>
        internal static SolutionConverter Read(Stream addressPosition)
        {
            // The coverage, class and rule-set offsets read below are all relative to this start.
            long startPos = addressPosition.Position;
            SolutionConverter node = new SolutionConverter();

            node.rootLine = ReadUInt16(addressPosition, ref node.isValid);

            ushort coverageMenu = ReadUInt16(addressPosition, ref node.isValid);

            ushort temporaryClash = ReadUInt16(addressPosition, ref node.isValid);

            ushort subRuleController = ReadUInt16(addressPosition, ref node.isValid);
            ushort[] offsetStore = new ushort[subRuleController];
            ReplaceAssistant(addressPosition, offsetStore, ref node.isValid);

            if (coverageMenu > 0)
            {
                long newPos = addressPosition.Seek(startPos + coverageMenu, SeekOrigin.Begin);
                node.handlerSet = ReferenceQueue.Read(addressPosition);
            }

            if (temporaryClash > 0)
            {
                long newPos = addressPosition.Seek(startPos + temporaryClash, SeekOrigin.Begin);
                node.logID = EditorManager.SelectNode(addressPosition);
            }

            // One slot per rule-set offset in the table, e.g. 4 offsets allow classes 0 to 3.
            node.idHeader = new SolutionSite[subRuleController][];
            for (int i = 0; i < subRuleController; i++)
            {
                if (offsetStore[i] != 0)
                {
                    long newPos = addressPosition.Seek(startPos + offsetStore[i], SeekOrigin.Begin);

                    ushort compensateCount = ReadUInt16(addressPosition, ref node.isValid);
                    ushort[] temp = new ushort[compensateCount];
                    ReplaceAssistant(addressPosition, temp, ref node.isValid);

                    node.idHeader[i] = new SolutionSite[compensateCount];
                    for (int j = 0; j < compensateCount; j++)
                    {
                        // Rule offsets are relative to their rule set, so both offsets are added
                        // to the start.
                        newPos = addressPosition.Seek(startPos + offsetStore[i] + temp[j],
                                                          SeekOrigin.Begin);

                        node.idHeader[i][j] = SolutionSite.Read(addressPosition);
                    }
                }
            }

            return node;
        }

        /// <summary>
        /// Function does the look up and substitutes.
        /// </summary>
        /// <param name="addressPosition">Characters to be processed.</param>
        /// <returns>Processed glyph string.</returns>
        internal override ushort[] ConnectPane(params ushort[] addressPosition)
        {
            // The output length equals the input length, since a match copies its run and skips
            // the same count, and the nested lookups replace glyphs one for one.
            List<ushort> displayThread = new List<ushort>(addressPosition.Length);

            for (int startIndex = 0; startIndex < addressPosition.Length; startIndex++)
            {
                bool stateMenu = false;

                int index = handlerSet.SaveControl(addressPosition[startIndex]);
                // The ReferenceQueue only decides whether the glyph may start a rule; its index is
                // not used after this check.
                if(index != -1)
                {
                    // The first glyph's class picks the rule set, e.g. class 2 tries idHeader[2].
                    // A class of -1, an out-of-range class or a null set means no rule applies.
                    int classIndex = logID.ResolveActivator(addressPosition[startIndex]);

                    if (classIndex != -1 && classIndex < idHeader.Length && idHeader[classIndex] != null)
                    {
                        foreach (SolutionSite substeTableRecord in idHeader[classIndex])
                        {
                            int i = 0;
                            int line = startIndex + 1;
                            while (line < addressPosition.Length && i < substeTableRecord.DeleteDrive.Length)
                            {
                                // classIndex is reused for each following glyph, and its value is
                                // compared with the stored class at the same position.
                                classIndex = logID.ResolveActivator(addressPosition[line]);

                                if (classIndex != substeTableRecord.DeleteDrive[i])
                                {
                                    break;
                                }

                                line++;
                                i++;
                            }

                            // All classes matched, so the run covers the current glyph plus
                            // DeleteDrive.Length followers, e.g. 3 glyphs for a length of 2.
                            if (i == substeTableRecord.DeleteDrive.Length)
                            {
                                //found a match
                                var query = substeTableRecord.DisposeImage;
                                ushort[] sequence = new ushort[substeTableRecord.DeleteDrive.Length + 1];
                                System.Array.Copy(addressPosition, startIndex, sequence, 0, sequence.Length);
                                // Each pair is a position in the run and a lookup index. Positions
                                // above DeleteDrive.Length fall outside the run and are skipped.
                                for (i = 0; i < query.Length; i += 2)
                                {
                                    ushort deviceIndex = query[i];
                                    ushort flag = query[i + 1];

                                    if (deviceIndex > substeTableRecord.DeleteDrive.Length)
                                    {
                                        continue;
                                    }

                                    sequence[deviceIndex] = ApplyLookup(flag, sequence[deviceIndex]);
                                }
                                displayThread.AddRange(sequence);

                                stateMenu = true;
                                // Skips the followers, and the loop increment then moves past the
                                // run.
                                startIndex = startIndex + substeTableRecord.DeleteDrive.Length;
                                break;
                            }
                        }
                    }
                }

                // Unmatched glyphs, including those the ReferenceQueue rejects, are copied
                // unchanged.
                if (!stateMenu)
                {
                    displayThread.Add(addressPosition[startIndex]);
                }
            }

            return displayThread.ToArray();
        }

        /// <summary>
        /// Runs DisableReference on one glyph, using entry flag of
        /// RegisterPartition.RebuildDomain.ListStream. An index at or past Count, checked only when
        /// ListStream is an ICollection, or an entry that is not an AssistantService keeps the
        /// glyph.
        /// </summary>
        private ushort ApplyLookup(ushort flag, ushort glyph)
        {
            System.Collections.ICollection lookups = RegisterPartition.RebuildDomain.ListStream as System.Collections.ICollection;
            if (lookups != null && flag >= lookups.Count)
            {
                return glyph;
            }

            AssistantService lookup = RegisterPartition.RebuildDomain.ListStream[flag] as AssistantService;
            return lookup != null ? (ushort)lookup.DisableReference(glyph) : glyph;
        }

        /// <summary>
        /// Returns string identifying the type of this lookup.
        /// </summary>
        /// <returns>A string that identifies the type of this lookup.</returns>
        public override string GetLookupDescription()
        {
            return "Context lookup - format 2";
        }

        #endregion
    }
}
