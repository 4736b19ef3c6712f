// Missing from the shipped part: written for the build from its callers (265's JBIG2 reader,
// NETStandard/Jbig2.Reader.cs). ContextAttribute opens a decoding context and takes its segment
// data; BuilderTree decodes the page (the segments after the globals) with Sdcb.SimdCodecs.Jbig2 at
// the size its page information segment gives, and returns it as 1-bit rows, 1 bits black.
using System;
using Mivoza.Pdf.NETStandard;

internal static partial class ContextAttribute
{
    internal static PcitureEditor AllocatePath(ControlTable p0, dynamic p1) => new PcitureEditor { Globals = p1 as PcitureEditor };

    internal static int ExtractProcess(PcitureEditor p0, byte[] p1)
    {
        p0.Segments.Write(p1, 0, p1.Length);
        return 0;
    }
}

internal static partial class BuilderTree
{
    internal static int NavigateWindow(PcitureEditor p0)
    {
        byte[] data = p0.Segments.ToArray();
        byte[] globals = p0.Globals?.Segments.ToArray() ?? Array.Empty<byte>();
        PageSize(data, out int width, out int height);
        var image = Sdcb.SimdCodecs.Jbig2.Jbig2Decoder.Decode(data, globals, width, height, default);
        int stride = (image.Width + 7) / 8;
        ReadOnlySpan<byte> bits = image.Bits;
        int sourceStride = image.Height > 0 ? bits.Length / image.Height : 0;
        var rows = new byte[stride * image.Height];
        for (int y = 0; y < image.Height; y++)
            for (int x = 0; x < image.Width && x < sourceStride; x++)
                if (bits[y * sourceStride + x] != 0)
                    rows[y * stride + x / 8] |= (byte)(0x80 >> (x % 8));
        p0.Page = new ActivatorToken { previousValues = rows };
        return 0;
    }

    internal static ActivatorToken SortAspect(PcitureEditor p0) => p0.Page ?? new ActivatorToken { previousValues = Array.Empty<byte>() };

    /// <summary>Reads the width and height of the first page information segment (type 48).</summary>
    private static void PageSize(byte[] data, out int width, out int height)
    {
        width = height = 0;
        int at = 0;
        while (at + 11 <= data.Length)
        {
            uint number = ReadUInt32(data, at);
            int flags = data[at + 4];
            int type = flags & 0x3F;
            at += 5;
            int referred = data[at] >> 5;
            if (referred == 7)
            {
                referred = (int)(ReadUInt32(data, at) & 0x1FFFFFFF);
                at += 4 + (referred + 8) / 8;
            }
            else
            {
                at += 1;
            }
            at += referred * (number <= 256 ? 1 : number <= 65536 ? 2 : 4);
            at += (flags & 0x40) != 0 ? 4 : 1;
            if (at + 4 > data.Length)
                return;
            uint length = ReadUInt32(data, at);
            at += 4;
            if (type == 48 && at + 8 <= data.Length)
            {
                width = (int)ReadUInt32(data, at);
                uint h = ReadUInt32(data, at + 4);
                height = h == 0xFFFFFFFF ? 0 : (int)h;
                return;
            }
            if (length == 0xFFFFFFFF)
                return;
            at += (int)length;
        }
    }

    private static uint ReadUInt32(byte[] b, int at) => ((uint)b[at] << 24) | ((uint)b[at + 1] << 16) | ((uint)b[at + 2] << 8) | b[at + 3];
}
