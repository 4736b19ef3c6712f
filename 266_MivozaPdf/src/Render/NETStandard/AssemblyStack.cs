/*
 * Turns a font's stored outline bytes into a scaled vector path for one character code. GetGlyph
 * fetches the bytes, DecodeOutline replays them as path commands, and the path is then scaled into
 * font units and added to the returned glyph.
 */
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.Core.Fonts;

namespace Mivoza.Pdf.Render.NetStandard
{
    class AssemblyStack
    {
        private readonly AspectAttribute font;

        internal AssemblyStack(AspectAttribute captionHandle)
        {
            this.font = captionHandle;
        }

        /// <summary>
        /// Returns an empty glyph for codes of 256 or more, or when the font has no outline data
        /// for the code.
        /// </summary>
        internal GlyphDefinition GetGlyph(int captionHandle)
        {
            GlyphDefinition glyph = new GlyphDefinition();
            if (captionHandle >= 256)
            {
                return glyph;
            }

            byte[] outline = this.font.GetGlyphData(captionHandle);
            if (outline != null && outline.Length != 0)
            {
                // The path begins with a command-1 item at (0, 0) before the decoded commands are
                // added.
                GraphicPathItem startItem = new GraphicPathItem();
                startItem.ItemCommand = 1;
                startItem.Points = new double[2];
                GraphicPath path = new GraphicPath(startItem);
                DecodeOutline(outline, path);
                path.ConnectGroup();
                // Divides every coordinate by the font's ReduceRegistry: with 1000, a point at 500
                // becomes 0.5.
                PdfMatrix matrix = new PdfMatrix(1.0 / this.font.ReduceRegistry, 0.0, 0.0, 1.0 / this.font.ReduceRegistry, 0.0, 0.0);
                path.InsertDevice(matrix);
                glyph.BuildDrive.Add(path);
            }

            return glyph;
        }

        /// <summary>
        /// Walks the bytes as records of one opcode byte followed by its operands, and moves
        /// position by the record length.
        /// </summary>
        private void DecodeOutline(byte[] captionHandle, GraphicPath lastColor)
        {
            int position = 0;
            while (position < captionHandle.Length)
            {
                switch (captionHandle[position])
                {
                    // Opcode 109 takes one point; each coordinate is two bytes, high byte first,
                    // read as signed 16-bit: 0xFF 0x38 gives 65336, which becomes -200.
                    case 109:
                        {
                            double x = (short)((int)captionHandle[position + 1] * 256 + captionHandle[position + 2]);
                            double y = (short)((int)captionHandle[position + 3] * 256 + captionHandle[position + 4]);
                            lastColor.DisableEmulator(x, y);
                            position += 5;
                            break;
                        }
                    // Opcode 108 takes one point, in the same five-byte layout.
                    case 108:
                        {
                            double x = (short)((int)captionHandle[position + 1] * 256 + captionHandle[position + 2]);
                            double y = (short)((int)captionHandle[position + 3] * 256 + captionHandle[position + 4]);
                            lastColor.TestContext(x, y);
                            position += 5;
                            break;
                        }
                    // Opcode 99 takes three points, so twelve operand bytes make 13 in all.
                    case 99:
                        {
                            double x1 = (short)((int)captionHandle[position + 1] * 256 + captionHandle[position + 2]);
                            double y1 = (short)((int)captionHandle[position + 3] * 256 + captionHandle[position + 4]);
                            double x2 = (short)((int)captionHandle[position + 5] * 256 + captionHandle[position + 6]);
                            double y2 = (short)((int)captionHandle[position + 7] * 256 + captionHandle[position + 8]);
                            double x3 = (short)((int)captionHandle[position + 9] * 256 + captionHandle[position + 10]);
                            double y3 = (short)((int)captionHandle[position + 11] * 256 + captionHandle[position + 12]);
                            lastColor.ReduceEmulator(x1, y1, x2, y2, x3, y3);
                            position += 13;
                            break;
                        }
                    // Opcode 104 has no operands, so it consumes one byte.
                    case 104:
                        lastColor.IncreaseControl();
                        position++;
                        break;
                }
            }
        }
    }
}
