// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
// The TIFF reader's view of the file: the stream and its byte order (II little-endian, MM
// big-endian); DisconnectOutline reads a LONG (32 bits), ExtractProcess a SHORT (16 bits), as
// EditorResolver picks them by the field type.
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class DiskOptions
    {
        internal DiskOptions(global::System.IO.Stream stream, bool bigEndian)
        {
            DeployDatabase = stream;
            BigEndian = bigEndian;
        }

        internal global::System.IO.Stream DeployDatabase { get; set; }

        internal bool BigEndian { get; set; }

        internal uint DisconnectOutline()
        {
            uint b0 = ReadByte(), b1 = ReadByte(), b2 = ReadByte(), b3 = ReadByte();
            return BigEndian ? (b0 << 24) | (b1 << 16) | (b2 << 8) | b3 : (b3 << 24) | (b2 << 16) | (b1 << 8) | b0;
        }

        internal uint ExtractProcess()
        {
            uint b0 = ReadByte(), b1 = ReadByte();
            return BigEndian ? (b0 << 8) | b1 : (b1 << 8) | b0;
        }

        private uint ReadByte()
        {
            int b = DeployDatabase.ReadByte();
            if (b < 0)
                throw new global::Mivoza.Pdf.Imaging.Tiff.TiffDecodeException("Unexpected end of TIFF data.");
            return (uint)b;
        }
    }
}
