// Missing from the shipped part: written for the build from its callers. An Indexed color space
// [/Indexed base hival lookup]: each sample is an index into a table of colors in the base space.
using System;
using System.ComponentModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Holds a base space, a raw byte table and an entry count, keeps its COS array rewritten to
    /// match them, and builds an RGB table lazily on demand.
    /// </summary>
    public class PdfIndexedColorSpace : PdfColorSpace
    {
        /// <summary>
        /// The default base is RGB, so an indexed space made without an array reads three bytes per
        /// entry.
        /// </summary>
        private PdfColorSpace baseColorSpace = new PdfRgbColorSpace();
        private byte[] colorTable = new byte[0];
        private int colorCount;
        /// <summary>
        /// Cached RGB bytes, three per entry; null marks the cache stale, and RgbColorTable then
        /// rebuilds it through Init.
        /// </summary>
        private byte[] rgbTable;

        public PdfIndexedColorSpace()
            : base(new PdfCosArray())
        {
            type = PdfColorSpaceType.Indexed;
            // Fills the empty COS array so it holds the Indexed name, base, hival and table from
            // the start.
            Rebuild();
        }

        internal PdfIndexedColorSpace(PdfCosArray array)
            : base(array)
        {
            type = PdfColorSpaceType.Indexed;
            if (array.Length > 1)
                baseColorSpace = CreateFromCosColorSpace(array[1]) ?? baseColorSpace;
            // The array stores hival, the highest valid index, so the count is one more: hival 255
            // gives 256 entries; with no such entry the count is zero.
            colorCount = array.Length > 2 ? (int)array.GetElementAsNumber(2) + 1 : 0;
            if (array.Length > 3)
            {
                // The lookup may be a string or a stream; any other object leaves the table empty.
                if (array[3] is PdfCosString s)
                    colorTable = s.BinaryValue ?? new byte[0];
                else if (array[3] is PdfCosStream stream)
                    colorTable = stream.DecodedStream?.ToArray() ?? new byte[0];
            }
        }

        private PdfCosArray Array => CosColorSpace as PdfCosArray;

        public PdfColorSpace BaseColorSpace
        {
            get => baseColorSpace;
            set
            {
                baseColorSpace = value ?? throw new ArgumentNullException(nameof(value));
                // Clearing the cache forces the RGB table to be rebuilt against the new base on
                // its next read.
                rgbTable = null;
                Rebuild();
            }
        }

        /// <summary>The table of base-space components, one byte each, colorCount entries.</summary>
        public byte[] ColorTable
        {
            get => colorTable;
            set
            {
                colorTable = value ?? new byte[0];
                rgbTable = null;
                Rebuild();
            }
        }

        public int ColorCount
        {
            get => colorCount;
            set
            {
                colorCount = value;
                // Rewrites the COS array so its hival entry becomes the new count minus one.
                Rebuild();
            }
        }

        /// <summary>The table scaled to 0..1 components.</summary>
        public double[] Palette
        {
            get
            {
                // Each byte maps to byte/255, so 255 gives 1.0; the result is as long as the raw
                // table, whatever the count.
                var result = new double[colorTable.Length];
                for (int i = 0; i < result.Length; i++)
                    result[i] = colorTable[i] / 255.0;
                return result;
            }
        }

        /// <summary>The table as RGB bytes, three per entry (built by Init).</summary>
        public byte[] RgbColorTable
        {
            get
            {
                if (rgbTable == null)
                    Init();
                return rgbTable;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Init()
        {
            int n = baseColorSpace.ColorComponentCount;
            // A negative count is treated as zero, so the array length is never negative.
            rgbTable = new byte[Math.Max(colorCount, 0) * 3];
            var components = new double[n];
            for (int i = 0; i < colorCount; i++)
            {
                for (int k = 0; k < n; k++)
                {
                    int at = i * n + k;
                    // Entry i occupies bytes i*n through i*n+n-1; bytes past the table end read as
                    // 0 rather than throwing.
                    components[k] = at < colorTable.Length ? colorTable[at] / 255.0 : 0;
                }
                // The base space converts each entry into three bytes written at offset i*3.
                baseColorSpace.ConvertToRgb(components, 0, rgbTable, i * 3);
            }
        }

        private void Rebuild()
        {
            PdfCosArray array = Array;
            // The array is cleared and refilled in full, so every setter leaves a complete
            // four-element array.
            array.Clear();
            array.Add(PdfNames.Indexed);
            // A base with no COS object is written by its name instead.
            array.Add(baseColorSpace.CosColorSpace ?? new PdfCosName(baseColorSpace.Name));
            // hival is count minus one, floored at zero, so an empty space still writes 0.
            array.Add(new PdfCosNumber(Math.Max(colorCount - 1, 0)));
            array.Add(new PdfCosString(colorTable));
        }

        public override int ColorComponentCount => 1;

        internal override PdfColorSpaceType NavigateWindow => baseColorSpace.NavigateWindow;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
        {
            byte[] table = RgbColorTable;
            // The component is truncated to an int and clamped to 0..count-1, e.g. 7.9 with 4
            // entries gives index 3.
            int index = Math.Clamp((int)color[colorOffset], 0, Math.Max(colorCount - 1, 0));
            // If the table is too short for that index, the output bytes are left as they were.
            if (index * 3 + 2 < table.Length)
            {
                rgb[rgbOffset] = table[index * 3];
                rgb[rgbOffset + 1] = table[index * 3 + 1];
                rgb[rgbOffset + 2] = table[index * 3 + 2];
            }
        }

        internal override void UncheckTreeNode(double[] color, int colorOffset, double[] deviceColor, int deviceColorOffset)
        {
            int n = baseColorSpace.ColorComponentCount;
            // Indexing matches ConvertToRgb; the entry's base components, scaled by 1/255, are
            // then handed to the base space's UncheckTreeNode.
            int index = Math.Clamp((int)color[colorOffset], 0, Math.Max(colorCount - 1, 0));
            var components = new double[n];
            for (int k = 0; k < n; k++)
            {
                int at = index * n + k;
                components[k] = at < colorTable.Length ? colorTable[at] / 255.0 : 0;
            }
            baseColorSpace.UncheckTreeNode(components, 0, deviceColor, deviceColorOffset);
        }
    }
}
