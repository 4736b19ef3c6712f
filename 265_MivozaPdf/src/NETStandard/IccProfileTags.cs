/*
 * Parses fixed-layout records out of a profile byte array and turns curve data into lookup tables.
 * Each ConnectionManager subclass reads a header of 4-byte fields starting at its offset.
 * BitmapEditor reads an entry table of signature/offset/length triples and builds one element per
 * entry through ConnectionManager.OpenFunction. It can also write that table and the element bytes
 * back to a stream. DomainManager holds 16-bit curve entries. Directory and StubProvider
 * subclasses turn such a curve into integer or double tables of a requested size, either from a
 * single power value or by linear interpolation between entries.
 */
namespace Mivoza.Pdf.NETStandard
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;


    /// <summary>
    /// Holds three int components; its serialized size is the 12 bytes that DeleteBuilder writes.
    /// </summary>
    internal class NetworkDictionary
    {
        /// <summary>
        /// Byte size of one record: three 4-byte ints, matching the three writes in DeleteBuilder.
        /// </summary>
        internal static readonly int addressPosition = 12;

        internal int x;
        internal int y;
        internal int z;


        internal NetworkDictionary(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }


        /// <summary>
        /// Scales by 65536 and rounds half up; e.g. 1.5 gives 98304, and -0.5 gives floor(-32767.5)
        /// = -32768.
        /// </summary>
        internal static int DoubleToS15Fixed16(double value)
        {
            return (int)System.Math.Floor((value * 65536.0d) + 0.5d);
        }


        /// <summary>
        /// Inverse of DoubleToS15Fixed16 without rounding; 98304 gives 1.5.
        /// </summary>
        internal static double S15Fixed16ToDouble(int value)
        {
            return (double)value / 65536.0d;
        }


        /// <summary>
        /// Writes x, y and z in that order, 12 bytes in all; the BinaryWriter instances are never
        /// disposed, so the stream stays open and positioned after the last value.
        /// </summary>
        internal virtual void DeleteBuilder(System.IO.Stream stream)
        {
            new System.IO.BinaryWriter(stream).Write(this.x);


            new System.IO.BinaryWriter(stream).Write(this.y);


            new System.IO.BinaryWriter(stream).Write(this.z);
        }
    }


    internal partial class DomainManager : ConnectionManager
    {
        /// <summary>
        /// Curve entries, each a 16-bit value widened to a non-negative int by the 0xffff mask; the
        /// array length equals activeWrapper.
        /// </summary>
        internal int[] addressPosition;


        /// <summary>
        /// Entry count from the third header field; the SortGroup methods treat a count of 1 as a
        /// single exponent rather than a sampled curve.
        /// </summary>
        internal int activeWrapper;
        internal int activeSyncObject;
        internal int previousValues;


        /// <summary>
        /// The header holds three 4-byte fields at offset, offset+4 and offset+8, and the 2-byte
        /// entries start at offset+12. The count is checked in long arithmetic so a huge count
        /// cannot overflow before the comparison; e.g. offset 100 with 10 entries needs a
        /// data.Length of at least 132. A negative count or too-short data throws ArgumentException
        /// before the array is allocated.
        /// </summary>
        protected internal DomainManager(int tagType, byte[] data, int offset) : base(tagType, data, offset, offset + 8)
        {
            this.previousValues = NetworkInfo.FormatTextFile(data, offset);


            offset += 4;
            this.activeSyncObject = NetworkInfo.FormatTextFile(data, offset);


            offset += 4;
            this.activeWrapper = NetworkInfo.FormatTextFile(data, offset);


            offset += 4;
            if (this.activeWrapper < 0 || (long)offset + ((long)this.activeWrapper * 2) > data.Length)
                throw new System.ArgumentException("Curve entry count exceeds the profile data.");
            int index;
            this.addressPosition = new int[this.activeWrapper];
            for (index = 0; index < this.activeWrapper; index++)
            {
                // The mask keeps each entry in 0..65535 even if EnableResource returns a
                // sign-extended value.
                this.addressPosition[index] = (NetworkInfo.EnableResource(data, offset + (index * 2)) & 0xffff);
            }
        }


        /// <summary>
        /// Normalizes a 16-bit entry to 0..1 by dividing by 65535; 65535 gives 1.0 and 32768 gives
        /// about 0.500008.
        /// </summary>
        internal static double RemoveTextFile(int value)
        {
            return (double)value / 65535.0d;
        }


        /// <summary>
        /// Inverse of RemoveTextFile, rounding half up. Results above 32767 do not fit a short, so
        /// 1.0 gives 65535, whose bit pattern is stored as -1; masking with 0xffff recovers 65535.
        /// </summary>
        internal static short ExtractIcon(double value)
        {
            return (short)System.Math.Floor((value * 65535.0d) + 0.5d);
        }


        /// <summary>
        /// Reads an entry as 8.8 fixed point by dividing by 256; e.g. 563 gives 2.19921875, which
        /// is the exponent used when a curve has a single entry.
        /// </summary>
        internal static double SearchToolbox(int value)
        {
            return (double)value / 256.0d;
        }


        /// <summary>
        /// Throws IndexOutOfRangeException for an index outside 0..activeWrapper-1.
        /// </summary>
        internal int ResolveDialog(int index)
        {
            return this.addressPosition[index];
        }
    }


    /// <summary>
    /// Parses the same layout as DomainManager: a header of three 4-byte fields, then activeWrapper
    /// 16-bit entries, with identical bounds checks. Its conversion helpers delegate to
    /// DomainManager, so both types share one rounding rule.
    /// </summary>
    internal class ImageHelper : ConnectionManager
    {
        internal int[] addressPosition;


        internal int activeWrapper;
        internal int activeSyncObject;
        internal int previousValues;


        protected internal ImageHelper(int tagType, byte[] data, int offset) : base(tagType, data, offset, offset + 8)
        {
            this.previousValues = NetworkInfo.FormatTextFile(data, offset);


            offset += 4;
            this.activeSyncObject = NetworkInfo.FormatTextFile(data, offset);


            offset += 4;
            this.activeWrapper = NetworkInfo.FormatTextFile(data, offset);


            offset += 4;
            if (this.activeWrapper < 0 || (long)offset + ((long)this.activeWrapper * 2) > data.Length)
                throw new System.ArgumentException("Curve entry count exceeds the profile data.");
            int index;
            this.addressPosition = new int[this.activeWrapper];
            for (index = 0; index < this.activeWrapper; index++)
            {
                this.addressPosition[index] = (NetworkInfo.EnableResource(data, offset + (index * 2)) & 0xffff);
            }
        }


        internal static double RemoveTextFile(int value)
        {
            return DomainManager.RemoveTextFile(value);
        }


        internal static short ExtractIcon(int value)
        {
            return DomainManager.ExtractIcon(value);
        }


        internal static double SearchToolbox(int value)
        {
            return DomainManager.SearchToolbox(value);
        }


        internal int ResolveDialog(int index)
        {
            return this.addressPosition[index];
        }
    }


    /// <summary>
    /// Reads three consecutive 4-byte fields; the third one lands in handlerLength.
    /// </summary>
    internal class ViewStream : ConnectionManager
    {
        internal int handlerLength;


        internal int activeSyncObject;
        internal int previousValues;


        protected internal ViewStream(int tagType, byte[] data, int offset) : base(tagType, data, offset, offset + 8)
        {
            this.previousValues = NetworkInfo.FormatTextFile(data, offset);


            offset += 4;
            this.activeSyncObject = NetworkInfo.FormatTextFile(data, offset);


            offset += 4;
            this.handlerLength = NetworkInfo.FormatTextFile(data, offset);
        }
    }


    /// <summary>
    /// Reads a 36-byte header at fixed offsets: fields at 0, 4 and 8, a three-int NetworkDictionary
    /// at 12 ending at 24, then fields at 24, 28 and 32.
    /// </summary>
    internal class AssemblyDesigner : ConnectionManager
    {
        internal NetworkDictionary outputCache;
        internal int nextColor;
        internal int optionsList;


        internal int windowCache;
        internal int queryCollection;


        internal int activeSyncObject;
        internal int previousValues;


        protected internal AssemblyDesigner(int tagType, byte[] data, int offset) : base(tagType, data, offset, offset + 8)
        {
            this.previousValues = NetworkInfo.FormatTextFile(data, offset);


            this.activeSyncObject = NetworkInfo.FormatTextFile(data, offset + 4);


            this.queryCollection = NetworkInfo.FormatTextFile(data, offset + 8);


            this.outputCache = NetworkInfo.CleanEmulator(data, offset + 12);


            this.optionsList = NetworkInfo.FormatTextFile(data, offset + 24);


            this.nextColor = NetworkInfo.FormatTextFile(data, offset + 28);


            this.windowCache = NetworkInfo.FormatTextFile(data, offset + 32);
        }
    }


    /// <summary>
    /// Reads three consecutive 4-byte fields, the same header shape as ViewStream, with the third
    /// kept in previousLog.
    /// </summary>
    internal class StubAttribute : ConnectionManager
    {
        internal int activeSyncObject;
        internal int previousLog;
        internal int previousValues;


        protected internal StubAttribute(int tagType, byte[] data, int offset) : base(tagType, data, offset, offset + 8)
        {
            this.previousValues = NetworkInfo.FormatTextFile(data, offset);


            offset += 4;
            this.activeSyncObject = NetworkInfo.FormatTextFile(data, offset);


            offset += 4;
            this.previousLog = NetworkInfo.FormatTextFile(data, offset);
        }
    }


    /// <summary>
    /// Maps each element's previousLog value to the element built from its entry. previousValues
    /// keeps the entries in file order, so DeleteBuilder writes them back in that order.
    /// </summary>
    internal class BitmapEditor : Dictionary<object, object>
    {
        private static readonly int addressPosition;
        private static readonly int activeWrapper;


        /// <summary>
        /// The entry count sits at TextFileList.namesLength, and the 12-byte entries start right
        /// after it.
        /// </summary>
        static BitmapEditor()
        {
            addressPosition = (int)Mivoza.Pdf.NetStandard.TextFileList.namesLength;


            activeWrapper = addressPosition + 4;
        }


        private readonly int activeSyncObject;
        private readonly List<object> previousValues = new List<object>(10);


        /// <summary>
        /// Reads activeSyncObject entries of three 4-byte fields (signature, offset, length) from
        /// activeWrapper onward; e.g. 3 entries occupy 36 bytes after the count. Elements are built
        /// only after the whole list has been read.
        /// </summary>
        protected internal BitmapEditor(byte[] data)
        {
            int position, index, entrySignature, entryOffset;


            activeSyncObject = NetworkInfo.FormatTextFile(data, BitmapEditor.addressPosition);


            position = activeWrapper;
            // A count of zero or less skips the loop and leaves the dictionary empty.
            for (index = 0; index < activeSyncObject; index++)
            {
                entrySignature = NetworkInfo.FormatTextFile(data, position);


                entryOffset = NetworkInfo.FormatTextFile(data, position + 4);


                int entryLength = NetworkInfo.FormatTextFile(data, position + 8);


                this.previousValues.Add(new DialogHelper(entrySignature, entryOffset, entryLength));


                position += 12;
            }


            IEnumerator enumerator = ((IEnumerator)this.previousValues.GetEnumerator());
            {
                while (enumerator.MoveNext())
                {
                    DialogHelper entry = (DialogHelper)enumerator.Current;


                    // Each element is built from the entry's signature and its offset/length range
                    // of the same data array.
                    ConnectionManager element = ConnectionManager.OpenFunction(entry.signature, data, entry.offset, entry.length);


                    // The indexer overwrites, so when two elements share a previousLog value the
                    // later entry replaces the earlier one, while both stay in previousValues.
                    this[element.previousLog] = element;
                }
            }
        }


        internal static BitmapEditor DisconnectOutline(byte[] data)
        {
            return new BitmapEditor(data);
        }


        /// <summary>
        /// Rewrites the count at countOffset, then the table of 12-byte entries after it, then the
        /// element bytes packed back to back right after the table. E.g. with 2 entries, data
        /// starts at countOffset + 28, and the second element begins where the first one's
        /// cancelInstance bytes end.
        /// </summary>
        internal virtual void DeleteBuilder(System.IO.Stream stream)
        {
            int count = this.previousValues.Count;


            int countOffset = (int)Mivoza.Pdf.NetStandard.TextFileList.namesLength;


            int tableOffset = countOffset + 4;


            // sizeOfObjectTable = objectTable.Count * 3 * sizeOfUint32
            int dataStart = tableOffset + (3 * count * 4);
            {
                long s = stream.Seek((long)countOffset, System.IO.SeekOrigin.Begin);
            }


            new System.IO.BinaryWriter(stream).Write(count);


            int entryPosition = tableOffset;
            int dataPosition = dataStart;


            IEnumerator enumerator = ((IEnumerator)this.previousValues.GetEnumerator());
            {
                while (enumerator.MoveNext())
                {
                    DialogHelper entry = (DialogHelper)enumerator.Current;
                    // Looks up by the entry's signature, so the element must be stored under that
                    // same key; otherwise the Dictionary indexer throws KeyNotFoundException.
                    ConnectionManager element = (ConnectionManager)this[entry.signature];


                    // Each pass seeks back to the table slot and then forward to the data area, so
                    // the two regions are written interleaved and the stream must support seeking.
                    long s = stream.Seek((long)entryPosition, System.IO.SeekOrigin.Begin);


                    // The table entry records the newly computed data position, not the offset the
                    // element was read from, so offsets are recomputed on every write.
                    new System.IO.BinaryWriter(stream).Write(element.previousLog);


                    new System.IO.BinaryWriter(stream).Write(dataPosition);


                    new System.IO.BinaryWriter(stream).Write(element.cancelInstance);


                    entryPosition += DialogHelper.addressPosition;


                    long u = stream.Seek((long)dataPosition, System.IO.SeekOrigin.Begin);


                    // Writes cancelInstance bytes of dataEnabled, starting at index previousName.
                    stream.Write(element.dataEnabled, element.previousName, element.cancelInstance);


                    dataPosition += element.cancelInstance;
                }
            }
        }


        /// <summary>
        /// One parsed entry, kept as read so the constructor can build elements after the whole
        /// table is in; addressPosition is its 12-byte size, the step DeleteBuilder uses between
        /// table slots.
        /// </summary>
        private class DialogHelper
        {
            internal static readonly int addressPosition = 12;


            internal readonly int length;
            internal readonly int offset;
            internal readonly int signature;


            internal DialogHelper(int signature, int offset, int length)
            {
                this.signature = signature;
                this.offset = offset;
                this.length = length;
            }
        }
    }


    /// <summary>
    /// Reads two 4-byte header fields and a length at offset+8 that counts a trailing terminator
    /// byte. It then copies that length minus one bytes from offset+12; e.g. a length of 6 copies 5
    /// bytes. A length below 1, or a range past the end of data, throws ArgumentException.
    /// </summary>
    internal class BitmapResolver : ConnectionManager
    {
        internal byte[] rootVariable;


        internal int activeSyncObject;
        internal int reasonHeader;
        internal int previousValues;


        protected internal BitmapResolver(int tagType, byte[] data, int offset, int end) : base(tagType, data, offset, end)
        {
            this.previousValues = NetworkInfo.FormatTextFile(data, offset);


            offset += 4;
            this.activeSyncObject = NetworkInfo.FormatTextFile(data, offset);


            offset += 4;
            this.reasonHeader = NetworkInfo.FormatTextFile(data, offset);


            offset += 4;
            if (this.reasonHeader < 1 || (long)offset + ((long)this.reasonHeader - 1) > data.Length)
                throw new System.ArgumentException("Text length exceeds the profile data.");
            this.rootVariable = new byte[this.reasonHeader - 1];
            System.Array.Copy(data, offset, this.rootVariable, 0, this.reasonHeader - 1);
        }
    }


    internal class PathDictionary : ConnectionManager
    {
        internal byte[] rootVariable;


        internal int activeSyncObject;
        internal int previousValues;


        protected internal PathDictionary(int tagType, byte[] data, int offset, int end) : base(tagType, data, offset, end)
        {
            this.previousValues = NetworkInfo.FormatTextFile(data, offset);


            offset += 4;
            this.activeSyncObject = NetworkInfo.FormatTextFile(data, offset);


            offset += 4;
            int length;
            // Scans from offset+8 to the first zero byte and leaves that byte out of rootVariable;
            // data with no zero byte before its end throws IndexOutOfRangeException from the scan.
            for (length = 0; data[offset + length] != 0; length++) { }


            this.rootVariable = new byte[length];
            System.Array.Copy(data, offset, this.rootVariable, 0, length);
        }
    }


    /// <summary>
    /// Reads 36 bytes: fields at 0 and 4, two 12-byte NetworkDictionary values at 8 and 20, and a
    /// field at 32.
    /// </summary>
    internal class AssemblyOptions : ConnectionManager
    {
        internal NetworkDictionary logHeader;
        internal NetworkDictionary rootTimer;


        internal int windowCache;
        internal int activeSyncObject;
        internal int previousValues;


        protected internal AssemblyOptions(int tagType, byte[] data, int offset) : base(tagType, data, offset, offset + 8)
        {
            this.previousValues = NetworkInfo.FormatTextFile(data, offset);


            this.activeSyncObject = NetworkInfo.FormatTextFile(data, offset + 4);


            this.logHeader = NetworkInfo.CleanEmulator(data, offset + 8);


            this.rootTimer = NetworkInfo.CleanEmulator(data, offset + 20);


            this.windowCache = NetworkInfo.FormatTextFile(data, offset + 32);
        }
    }


    /// <summary>
    /// Skips the first 8 bytes at offset and reads three 4-byte values from offset+8, +12 and +16
    /// into long fields.
    /// </summary>
    internal class AddinSite : ConnectionManager
    {
        internal long syncObjectInitialized;
        internal long containerPosition;
        internal long nameSet;


        protected internal AddinSite(int tagType, byte[] data, int offset, int end) : base(tagType, data, offset, end)
        {
            this.syncObjectInitialized = NetworkInfo.FormatTextFile(data, offset + 8);


            this.containerPosition = NetworkInfo.FormatTextFile(data, offset + 12);


            this.nameSet = NetworkInfo.FormatTextFile(data, offset + 16);
        }


        /// <summary>
        /// Same 15.16 rounding as NetworkDictionary.DoubleToS15Fixed16 but kept in a long, so 1.5
        /// gives 98304 and values beyond the int range do not wrap.
        /// </summary>
        internal static long AttachPackage(double value)
        {
            return (long)System.Math.Floor((value * 65536.0d) + 0.5d);
        }


        internal static double FormatSolution(long value)
        {
            return (double)value / 65536.0d;
        }


        /// <summary>
        /// Writes only the first 4 bytes of each EditActivator result, 12 bytes in all, in the
        /// order the constructor read them.
        /// </summary>
        internal virtual void CopyPlugin(Stream stream)
        {
            byte[] first = NetworkInfo.EditActivator(this.syncObjectInitialized);
            byte[] second = NetworkInfo.EditActivator(this.containerPosition);
            byte[] third = NetworkInfo.EditActivator(this.nameSet);


            stream.Write(first, 0, 4);


            stream.Write(second, 0, 4);


            stream.Write(third, 0, 4);
        }
    }


    /// <summary>
    /// Its three fields hide AddinSite's same-named ones and are filled in reverse order: offset+8
    /// into nameSet and offset+16 into syncObjectInitialized. The base constructor has already
    /// filled the base copies, and CopyPlugin, declared on AddinSite, writes those base copies.
    /// </summary>
    internal class AssemblyType : AddinSite
    {
        internal long syncObjectInitialized;
        internal long containerPosition;
        internal long nameSet;


        protected internal AssemblyType(int tagType, byte[] data, int offset, int end) : base(tagType, data, offset, end)
        {
            this.nameSet = NetworkInfo.FormatTextFile(data, offset + 8);


            this.containerPosition = NetworkInfo.FormatTextFile(data, offset + 12);


            this.syncObjectInitialized = NetworkInfo.FormatTextFile(data, offset + 16);
        }
    }


    /// <summary>
    /// Base for lookup tables built from a DomainManager curve; it keeps the curve and the table
    /// size.
    /// </summary>
    internal abstract class ActivityEditor
    {
        internal DomainManager activeWrapper;
        internal int activeSyncObject;


        protected internal ActivityEditor(DomainManager curve, int size)
        {
            this.activeWrapper = curve;
            this.activeSyncObject = size;
        }


        protected internal static readonly string addressPosition = System.Environment.NewLine;
    }


    /// <summary>
    /// Integer lookup table of size entries scaled to maxValue; derived constructors fill
    /// handlerLength after the base constructor allocates it.
    /// </summary>
    internal abstract class Directory : ActivityEditor
    {
        internal int previousValues;
        internal int[] handlerLength;


        /// <summary>
        /// Used without a curve, as EmulatorSite does, so activeWrapper stays null.
        /// </summary>
        protected internal Directory(int size, int maxValue) : base(null, size)
        {
            this.handlerLength = new int[size];
            this.previousValues = maxValue;
        }


        protected internal Directory(DomainManager curve, int size, int maxValue) : base(curve, size)
        {
            this.previousValues = maxValue;
            this.handlerLength = new int[size];
        }


        /// <summary>
        /// A one-entry curve is a single exponent, handled by PartitionTable; any other count goes
        /// to ContextSet, which interpolates between entries.
        /// </summary>
        internal static Directory SortGroup(DomainManager curve, int size, int maxValue)
        {
            if (curve.activeWrapper == 1)
                return new PartitionTable(curve, size, maxValue);
            else
                return new ContextSet(curve, size, maxValue);
        }


        internal int DeployDatabase(int index)
        {
            return this.handlerLength[index];
        }
    }


    internal class PartitionTable : Directory
    {
        internal PartitionTable(DomainManager curve, int size, int maxValue) : base(curve, size, maxValue)
        {
            double normSize = DomainManager.SearchToolbox(curve.ResolveDialog(0));


            // Computes round((i/(size-1))^gamma × maxValue), and the float cast keeps the division
            // fractional. E.g. size 256, entry 563 (gamma 2.19921875) and maxValue 255: i = 128
            // gives 0.50196^2.1992 ≈ 0.2196, times 255 ≈ 56.0, stored as 56.
            for (int i = 0; i < size; i++)
                this.handlerLength[i] =
                    (int)System.Math.Floor((System.Math.Pow((float)i / (size - 1), normSize) * maxValue) + (0.5));
        }
    }


    internal class ContextSet : Directory
    {
        internal ContextSet(DomainManager curve, int size, int maxValue) : base(curve, size, maxValue)
        {
            // Step through the curve per output slot, so slot 0 maps to entry 0 and slot size-1
            // maps to the last entry.
            double normSizeReferenceProfile = (float)(curve.activeWrapper - 1) / (size - 1);


            // E.g. entries 0, 32768 and 65535 with size 5 and maxValue 255 give a step of 0.5.
            // Slot 1 falls between entries 0 and 1 and interpolates to 0.2500038, giving
            // floor(63.751 + 0.5) = 64. Slot 2 lands exactly on entry 1 and gives 128.
            for (int i = 0; i < size; i++)
            {
                double indexReferenceProfile = i * normSizeReferenceProfile;
                double minIndex = System.Math.Floor(indexReferenceProfile);
                int minIndexInt = (int)minIndex;
                int maxIndexInt = (int)System.Math.Ceiling(indexReferenceProfile);


                double normalizedInputValue;
                // When the position is a whole number both indices match and the entry is used
                // directly; this also avoids reading past the last entry at the final slot.
                if (minIndexInt == maxIndexInt)
                    normalizedInputValue = DomainManager.RemoveTextFile(curve.ResolveDialog(minIndexInt));
                else
                {
                    double minValue = DomainManager.RemoveTextFile(curve.ResolveDialog(minIndexInt));
                    double maxNormValue = DomainManager.RemoveTextFile(curve.ResolveDialog(maxIndexInt));


                    normalizedInputValue = minValue + ((maxNormValue - minValue) * (indexReferenceProfile - minIndex));
                }


                this.handlerLength[i] = (int)System.Math.Floor((normalizedInputValue * maxValue) + 0.5);
            }
        }
    }


    /// <summary>
    /// Builds count+1 signed values: a straight line up to breakPoint and a power curve after it.
    /// Both parts are scaled by range and shifted down by (range+1)/2, so the output is centered on
    /// zero.
    /// </summary>
    internal class EmulatorSite : Directory
    {
        protected internal EmulatorSite(int count, int range, double breakPoint,
            double slope, double scale, double gamma, double offset)
            : base(count + 1, range)
        {
            double normSize = 1.0d / count;
            // Last index of the linear part; e.g. count 4 and breakPoint 0.5 give limit 2, so
            // indices 0..2 are linear and 3..4 use the power curve.
            int limit = (int)System.Math.Floor(breakPoint * count);


            slope *= (range);


            // With range 255 this is 128, so outputs start at -128; e.g. scale 1, gamma 1 and
            // offset 0 give floor(255 + 0.5) - 128 = 127 at i = 4.
            int rounding = (range + 1) / 2;


            int i;
            for (i = 0; i <= limit; i++)
                this.handlerLength[i] = (int)(System.Math.Floor(slope * (i * normSize) + 0.5) - rounding);


            scale *= (range);
            offset *= (range);


            // Continues from the first index after limit, so each index is filled exactly once.
            for (; i <= count; i++)
                this.handlerLength[i] = (int)(System.Math.Floor(scale * System.Math.Pow((i * normSize), gamma) - offset + 0.5) - rounding);
        }


        internal static EmulatorSite SortGroup(int count, int range, double breakPoint, double slope, double scale, double gamma, double offset)
        {
            return new EmulatorSite(count, range, breakPoint, slope, scale, gamma, offset);
        }
    }


    /// <summary>
    /// Double-valued counterpart of Directory, holding values in 0..1 rather than scaled integers.
    /// SortGroup picks Selection for a one-entry curve and MethodAttribute otherwise.
    /// </summary>
    internal abstract class StubProvider : ActivityEditor
    {
        protected internal StubProvider(DomainManager curve, int size) : base(curve, size)
        {
            this.handlerLength = new double[size];
        }


        internal static StubProvider SortGroup(DomainManager curve, int size)
        {
            if (curve.activeWrapper == 1)
                return new Selection(curve, size);
            else
                return new MethodAttribute(curve, size);
        }


        internal double DeployDatabase(int index)
        {
            return this.handlerLength[index];
        }


        internal double[] handlerLength;
    }


    internal class Selection : StubProvider
    {
        /// <summary>
        /// Holds -1 until the constructor stores the exponent read from the curve's only entry.
        /// </summary>
        internal double outputCache = -1.0d;


        internal Selection(DomainManager curve, int size) : base(curve, size)
        {
            this.outputCache = DomainManager.SearchToolbox(curve.ResolveDialog(0));


            // Each value is rounded to float precision before being stored as a double; e.g. gamma
            // 2.19921875 at slot 128 of 256 gives about 0.2196.
            for (int i = 0; i < size; i++)
                this.handlerLength[i] = (float)System.Math.Pow((((float)i / (size - 1))), outputCache);
        }
    }


    internal class MethodAttribute : StubProvider
    {
        internal MethodAttribute(DomainManager curve, int size) : base(curve, size)
        {
            // Same interpolation as ContextSet, but the normalized 0..1 values are stored at float
            // precision instead of being scaled to an integer range.
            double normSizeInput = (float)(curve.activeWrapper - 1) / (size - 1);


            for (int i = 0; i < size; i++)
            {
                double indexInput = i * normSizeInput;


                double minIndex = System.Math.Floor(indexInput);
                int minIndexInt = (int)minIndex;
                int maxIndexInt = (int)System.Math.Ceiling(indexInput);


                if (minIndexInt == maxIndexInt)
                    this.handlerLength[i] =
                        (float)DomainManager.RemoveTextFile(curve.ResolveDialog(minIndexInt));
                else
                {
                    double minValue = DomainManager.RemoveTextFile(curve.ResolveDialog(minIndexInt));
                    double maxValue = DomainManager.RemoveTextFile(curve.ResolveDialog(maxIndexInt));


                    this.handlerLength[i] = (float)(minValue + ((maxValue - minValue) * (indexInput - minIndex)));
                }
            }
        }
    }
}
