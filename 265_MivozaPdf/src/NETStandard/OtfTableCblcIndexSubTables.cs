/*
 * Offers several ways of turning a pair of 16-bit values into a 32-bit result, all behind the
 * FreeImage override of BitmapList. TemplateStack and StubStream index a dense array by the
 * difference of the two arguments, and ComponentProvider multiplies that difference by a stored
 * constant. StreamType looks the first argument up in a key/value map, and ContextService
 * multiplies the first argument's position in an array by a constant. Each Read records short data
 * on the shared isValid flag, and each FreeImage returns 0 when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;


namespace Mivoza.Pdf.NetStandard
{
    internal class TemplateStack : BitmapList
    {
        private uint[] wrapperID;
        internal TemplateStack()
        {
        }

        internal static TemplateStack Read(Stream captionHandle, uint lastColor)
        {
            TemplateStack table = new TemplateStack();
            // The array length comes straight from the count argument, so the read consumes
            // lastColor four-byte values.
            table.wrapperID = new uint[(int)lastColor];
            OtfTable.ReadUInt32Array(captionHandle, table.wrapperID, ref table.isValid);
            return table;
        }

        internal override uint FreeImage(ushort captionHandle, ushort lastColor)
        {
            // Example: arguments 12 and 10 give index 2, and with a two-entry array that is out of
            // range, so the method returns 0.
            if (captionHandle - lastColor >= this.wrapperID.Length)
            {
                return 0;
            }
            else
            {
                return this.wrapperID[captionHandle - lastColor];
            }
        }
    }

    internal class ComponentProvider : BitmapList
    {
        private uint parentLog;
        private ViewList propStoreMap;
        internal ComponentProvider()
        {
        }

        internal static ComponentProvider Read(Stream captionHandle)
        {
            ComponentProvider table = new ComponentProvider();
            table.parentLog = OtfTable.PrintDirectory(captionHandle, ref table.isValid);
            table.propStoreMap = ViewList.Read(captionHandle, 0);
            return table;
        }

        internal override uint FreeImage(ushort captionHandle, ushort lastColor)
        {
            // No table lookup here: arguments 12 and 10 with a constant of 20 give (12 - 10) * 20
            // = 40.
            return (uint)((captionHandle - lastColor) * this.parentLog);
        }
    }

    internal class StubStream : BitmapList
    {
        private ushort[] wrapperID;
        internal StubStream()
        {
        }

        internal static StubStream Read(Stream captionHandle, uint lastColor)
        {
            StubStream table = new StubStream();
            table.wrapperID = new ushort[(int)lastColor];
            OtfTable.ReadUInt16Array(captionHandle, table.wrapperID, ref table.isValid);
            return table;
        }

        internal override uint FreeImage(ushort captionHandle, ushort lastColor)
        {
            if (captionHandle - lastColor >= this.wrapperID.Length)
            {
                return 0;
            }
            else
            {
                return this.wrapperID[captionHandle - lastColor];
            }
        }
    }

    internal class StreamType : BitmapList
    {
        private Dictionary<ushort, ushort> variableCount;
        internal StreamType()
        {
        }

        internal static StreamType Read(Stream captionHandle)
        {
            StreamType table = new StreamType();
            uint count = OtfTable.PrintDirectory(captionHandle, ref table.isValid);
            ushort[] pairs;
            // The stream holds count + 1 pairs of 16-bit values, four bytes per pair, and the long
            // cast keeps the product from overflowing for a count near the uint maximum. Example:
            // count 2 needs 12 bytes remaining.
            if (((long)count + 1) * 4 > captionHandle.Length - captionHandle.Position)
            {
                table.isValid = false;
                // With too little data the map stays empty, so every later lookup returns 0.
                pairs = new ushort[0];
            }
            else
            {
                pairs = new ushort[((int)count + 1) * 2];
                OtfTable.ReadUInt16Array(captionHandle, pairs, ref table.isValid);
            }
            table.variableCount = new Dictionary<ushort, ushort>();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                // Indexer assignment means a repeated key keeps the value from its last pair
                // instead of throwing.
                table.variableCount[pairs[i]] = pairs[i + 1];
            }
            return table;
        }

        internal override uint FreeImage(ushort captionHandle, ushort lastColor)
        {
            // Only the first argument is used as the key; the second is ignored.
            if (!this.variableCount.ContainsKey(captionHandle))
            {
                return 0;
            }
            else
            {
                return this.variableCount[captionHandle];
            }
        }
    }

    internal class ContextService : BitmapList
    {
        private uint parentLog;
        private ViewList propStoreMap;
        private ushort[] sessionHandle;
        internal ContextService()
        {
        }

        internal static ContextService Read(Stream captionHandle)
        {
            ContextService table = new ContextService();
            table.parentLog = OtfTable.PrintDirectory(captionHandle, ref table.isValid);
            table.propStoreMap = ViewList.Read(captionHandle, 0);
            uint count = OtfTable.PrintDirectory(captionHandle, ref table.isValid);
            // Each entry is two bytes. If the remaining stream cannot hold them, the count drops
            // to 0 and the table is marked invalid.
            if ((long)count * 2 > captionHandle.Length - captionHandle.Position)
            {
                table.isValid = false;
                count = 0;
            }

            table.sessionHandle = new ushort[count];
            OtfTable.ReadUInt16Array(captionHandle, table.sessionHandle, ref table.isValid);
            return table;
        }

        internal override uint FreeImage(ushort captionHandle, ushort lastColor)
        {
            int index = Array.IndexOf<ushort>(this.sessionHandle, captionHandle);
            // Array.IndexOf finds the first match, so with a constant of 20 a value at position 3
            // gives 60. A value at position 0 and a missing value both give 0.
            return (uint)(index != -1 ? index * this.parentLog : 0);
        }
    }
}
