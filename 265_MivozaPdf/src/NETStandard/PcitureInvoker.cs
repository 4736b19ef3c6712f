/*
 * Reads an alternate substitution subtable and applies it by choosing the first alternate for each
 * covered glyph. Read keeps the coverage offset in timerPosition, builds the coverage table, and
 * reads one ushort array of alternates per coverage index. ConnectPane maps each glyph through the
 * coverage table into those arrays. The properties expose the read state directly.
 */
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NETStandard
{
    internal class PcitureInvoker : SolutionService
    {
        private ushort rootLine;
        private ushort timerPosition;
        private ReferenceQueue handlerSet;
        private ushort[][] nameInstance;

        public PcitureInvoker()
        {

        }

        internal ushort DisposePartition
        {
            get
            {
                return this.rootLine;
            }
            set
            {
                this.rootLine = value;
            }
        }

        /// <summary>
        /// Coverage offset as read, relative to the subtable start.
        /// </summary>
        internal ushort ReduceServer
        {
            get
            {
                return this.timerPosition;
            }
            set
            {
                this.timerPosition = value;
            }
        }

        internal ReferenceQueue DisposeQueue
        {
            get
            {
                return this.handlerSet;
            }
            set
            {
                this.handlerSet = value;
            }
        }

        /// <summary>
        /// Alternate glyph ids, one array per coverage index.
        /// </summary>
        internal ushort[][] EnableDevice
        {
            get
            {
                return this.nameInstance;
            }
            set
            {
                this.nameInstance = value;
            }
        }

        internal static PcitureInvoker Read(Stream addressPosition)
        {
            long addressQuery = addressPosition.Position;
            PcitureInvoker instance = new PcitureInvoker();
            instance.rootLine = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            instance.timerPosition = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            ushort usage = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
            ushort[] alternateSetOffsets = new ushort[usage];
            // All set offsets are read before any seek moves the stream.
            OtfTable.ReplaceAssistant(addressPosition, alternateSetOffsets, ref instance.isValid);

            // Coverage is read before the sets; the order is free because both are reached by
            // seeking from addressQuery.
            if (instance.timerPosition > 0)
            {
                long currentSegment = addressPosition.Seek(addressQuery + instance.timerPosition, SeekOrigin.Begin);
                instance.handlerSet = ReferenceQueue.Read(addressPosition);
            }
            instance.nameInstance = new ushort[usage][];
            for (int i = 0; i < usage; i++)
            {
                // Each set holds a glyph count followed by that many glyph ids.
                long addressLength = addressPosition.Seek(addressQuery + alternateSetOffsets[i], SeekOrigin.Begin);
                ushort glyphCount = OtfTable.ReadUInt16(addressPosition, ref instance.isValid);
                instance.nameInstance[i] = new ushort[glyphCount];
                OtfTable.ReplaceAssistant(addressPosition, instance.nameInstance[i], ref instance.isValid);
            }

            return instance;
        }

        /// <summary>
        /// Returns an array of the same length as the input. A covered glyph with at least one
        /// alternate is replaced by its first alternate, and any other glyph is copied; glyph 50 at
        /// coverage index 2 with alternates [70, 71] becomes 70. Without a coverage table the
        /// argument array itself is returned.
        /// </summary>
        internal override ushort[] ConnectPane(params ushort[] addressPosition)
        {
            List<ushort> c = new List<ushort>(addressPosition.Length);

            if (this.handlerSet != null)
            {
                for (int i = 0; i < addressPosition.Length; i++)
                {
                    int index = this.handlerSet.SaveControl(addressPosition[i]);

                    // An out-of-range index or an empty alternate set leaves the glyph unchanged.
                    if (index >= 0 && index < this.nameInstance.Length && this.nameInstance[index].Length > 0)
                    {
                        c.Add(this.nameInstance[index][0]);
                    }
                    else
                    {
                        c.Add(addressPosition[i]);
                    }
                }

                addressPosition = c.ToArray();
            }

            return addressPosition;
        }

        public virtual string GetLookupDescription()
        {
            return "Alternate lookup";
        }
    }
}
