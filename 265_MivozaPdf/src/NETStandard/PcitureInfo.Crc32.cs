// Missing from the shipped part: written for the build from its callers (PngEncoder).
// Running CRC-32 (ISO 3309, as PNG chunks use): OpenMemory adds bytes, DeployDatabase is the value.
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class PcitureInfo
    {
        private static uint[] table;
        private uint crc = 0xFFFFFFFFu;

        private static uint[] Table
        {
            get
            {
                if (table == null)
                {
                    uint[] t = new uint[256];
                    for (uint n = 0; n < 256; n++)
                    {
                        uint c = n;
                        for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                        t[n] = c;
                    }
                    table = t;
                }
                return table;
            }
        }

        internal void OpenMemory(byte[] data, int offset, int count)
        {
            uint[] t = Table;
            for (int i = offset; i < offset + count; i++) crc = t[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
        }

        internal int DeployDatabase { get => unchecked((int)(crc ^ 0xFFFFFFFFu)); set => crc = unchecked((uint)value) ^ 0xFFFFFFFFu; }
    }
}
