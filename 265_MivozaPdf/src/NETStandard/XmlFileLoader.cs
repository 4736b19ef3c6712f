/*
 * Reads and applies the third context substitution format, where each position of the matched run
 * has its own ReferenceQueue. Read loads the ReferenceQueue array and the pairs of position and
 * lookup index. ConnectPane tries to match the queues against consecutive glyphs starting at each
 * position. On success it runs the paired nested lookups on the run through ApplyLookup.
 */
using System.Collections.Generic;
using System.IO;

namespace Mivoza.Pdf.NETStandard
{
    using Pdf.Graphics.Fonts.Otf;

    /// <summary>
    /// Context table - format 3
    /// </summary>
    internal class XmlFileLoader : TextFileSet
    {
        #region Private Fields

        /// <summary>
        /// One ReferenceQueue per position in the run, in order. An entry stays null when its
        /// offset is 0.
        /// </summary>
        private ReferenceQueue[] queryHandle;
        private ushort[] previousQuery;

        #endregion

        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        internal XmlFileLoader()
        {
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Read the table and move forward the data offset.
        /// </summary>
        /// <param name="addressPosition">Stream from where the data needs to be loaded.</param>
        internal static XmlFileLoader Read(Stream addressPosition)
        {
            long startPos = addressPosition.Position;
            XmlFileLoader node = new XmlFileLoader();
       
            node.rootLine = ReadUInt16(addressPosition, ref node.isValid);
            // The count of ReferenceQueue offsets, which is also the length of a matching run.
            ushort addressIndex = ReadUInt16(addressPosition, ref node.isValid);
            ushort packetFields = ReadUInt16(addressPosition, ref node.isValid);
            ushort[] offset = new ushort[addressIndex];
            ReplaceAssistant(addressPosition, offset, ref node.isValid);
            
            node.queryHandle = new ReferenceQueue[addressIndex];
            // The pairs follow the offsets directly, so they are read before any seek moves the
            // stream.
            node.previousQuery = new ushort[packetFields * 2];
            ReplaceAssistant(addressPosition, node.previousQuery, ref node.isValid);

            for (int i = 0; i < offset.Length; i++)
            {
                if (offset[i] > 0)
                {
                    // Offsets are relative to the subtable start, e.g. start 800 and offset 20
                    // seek to 820.
                    long seek = addressPosition.Seek(startPos + offset[i], SeekOrigin.Begin);

                    node.queryHandle[i] = ReferenceQueue.Read(addressPosition);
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
            List<ushort> displayThread = new List<ushort>(addressPosition.Length);

            for (int startIndex = 0; startIndex < addressPosition.Length; startIndex++)
            {
                bool stateMenu = false;

                int line = 0;
                // Tests glyph startIndex + line against queue line. The loop stops at the first -1
                // or when the input runs out.
                for (int offset = startIndex; offset < addressPosition.Length && line < queryHandle.Length; offset++, line++)
                {
                    int result = queryHandle[line].SaveControl(addressPosition[offset]);
                    if (result == - 1)
                    {
                        break;
                    }
                }

                // A match needs every queue to accept a glyph, so running out of input leaves line
                // short. An empty queue array never matches.
                if (queryHandle.Length > 0 && line == queryHandle.Length)
                {
                    //found a match
                    ushort[] matched = new ushort[queryHandle.Length];
                    // The run length equals the number of queues, e.g. 3 queues at startIndex 5
                    // copy glyphs 5 to 7.
                    System.Array.Copy(addressPosition, startIndex, matched, 0, matched.Length);
                    for (line = 0; line < previousQuery.Length; line += 2)
                    {
                        ushort deviceIndex = previousQuery[line];
                        ushort flag = previousQuery[line + 1];

                        // Unlike the other two formats, this run has no extra first glyph, so
                        // valid positions are 0 to length minus 1.
                        if (deviceIndex >= matched.Length)
                        {
                            continue;
                        }

                        ushort compare = matched[deviceIndex];
                        compare = ApplyLookup(flag, compare);
                        matched[deviceIndex] = compare;
                    }

                    displayThread.AddRange(matched);
                    stateMenu = true;
                    // The minus one leaves room for the loop increment, e.g. a 3-glyph run at 5
                    // resumes at 8.
                    startIndex = startIndex + queryHandle.Length - 1;
                }

                if (!stateMenu)
                {
                    displayThread.Add(addressPosition[startIndex]);
                }
            }

            return displayThread.ToArray();
        }

        /// <summary>
        /// Resolves lookup flag from RegisterPartition.RebuildDomain.ListStream. An index at or
        /// past Count, when ListStream is an ICollection, or an entry that is not an
        /// AssistantService keeps the glyph.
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
            return "Context lookup - format 3";
        }

        #endregion
    }
}
