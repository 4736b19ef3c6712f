// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
// The Type 2 charstring interpreter of a CFF font program (FontFile3 /Type1C, /CIDFontType0C,
// /OpenType): it runs the charstring of one glyph, with its local and global subroutines, and
// returns the outline in glyph space scaled by the font matrix (one em = 1.0). Hints are counted
// only to skip the hint masks; the advance width that a charstring may start with is dropped
// (the PDF's widths are used).
#pragma warning disable
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.Core.Fonts;

namespace Mivoza.Pdf.Render.NETStandard
{
    partial class PathEventArgs
    {
        /// <summary>
        /// Source of everything the interpreter reads: the top-level object, the optional
        /// code-to-glyph mapping, the charstrings, the FD select index, and the local and global
        /// subroutines.
        /// </summary>
        private readonly PluginDictionary font;
        /// <summary>
        /// Operand stack shared by all subroutine levels. Numbers are pushed as doubles, and almost
        /// every path or hint operator clears it after consuming its operands.
        /// </summary>
        private readonly List<double> stack = new List<double>();
        private GraphicPath path;
        /// <summary>
        /// Current point in charstring units. It starts at (0, 0) in a new instance, and every
        /// moveto, lineto and curveto adds its operands to it, because all Type 2 path operands are
        /// relative.
        /// </summary>
        private double x, y;
        /// <summary>
        /// Running total of stem hints declared. It is needed only to know how many mask bytes
        /// follow hintmask or cntrmask.
        /// </summary>
        private int hintCount;
        /// <summary>
        /// Becomes true at the first stack-clearing operator. After that an extra leading operand
        /// is never taken as a width.
        /// </summary>
        private bool widthSeen;
        /// <summary>
        /// True from a moveto until the contour is closed. MoveTo closes the previous contour
        /// before starting a new one, and ExtractProcess closes the last one.
        /// </summary>
        private bool open;
        /// <summary>
        /// Font DICT index used to pick local subroutines when the font is CID-keyed; it is -1
        /// otherwise.
        /// </summary>
        private int fdIndex;
        /// <summary>
        /// Set by endchar. Every level of Run checks it in its loop condition, so endchar inside a
        /// subroutine also stops all its callers.
        /// </summary>
        private bool ended;

        internal PathEventArgs(PluginDictionary p0)
        {
            // Only the font is stored; the path and all interpreter state are set while a glyph is
            // run.
            font = p0;
        }

        internal GlyphDefinition ExtractProcess(int p0)
        {
            // The result stays empty, with no paths, when the glyph has no charstring.
            GlyphDefinition glyph = new GlyphDefinition();
            // gid starts as the incoming code and changes only for a CID-keyed font that has a
            // mapping.
            int gid = p0;
            ServerLoader top = font.UpdateSolution;
            // The font counts as CID-keyed when top exists and its activeOptions is anything other
            // than 0xFFFF. A null top therefore also leaves fdIndex at -1.
            bool cidKeyed = top != null && top.activeOptions != 0xFFFF;
            // The code is cast to ushort before the mapping, so values above 65535 wrap: 70000
            // becomes 70000 − 65536 = 4464.
            if (cidKeyed && font.CopyDockingPane?.activeSyncObject != null)
                gid = font.CopyDockingPane.DeleteBuilder((ushort)p0);
            byte[] charString = font.GetCharString(gid);
            // A missing charstring returns the empty glyph before any interpreter state is
            // touched.
            if (charString == null)
                return glyph;
            fdIndex = cidKeyed ? font.GetFDSelectIndex(gid) : -1;
            path = new GraphicPath();
            // Starts at depth 0. Subroutine calls raise the depth, and Run stops at the end of the
            // bytes or at endchar.
            Run(charString, 0);
            // A charstring that ends without another moveto leaves its last contour open, so it is
            // closed here.
            if (open)
                path.ClosePath();
            // RemoveFirst is called after closing and before the transform, so it sees the path
            // still in charstring units.
            path.RemoveFirst();
            // A null top, or a null sessionLength, falls back to a 0.001 scale. For example, a
            // point at (500, 700) in charstring units ends at (0.5, 0.7) in glyph space.
            PdfMatrix matrix = top?.sessionLength ?? new PdfMatrix(0.001, 0, 0, 0.001, 0, 0);
            path.Transform(matrix);
            glyph.Paths.Add(path);
            return glyph;
        }

        private void MoveTo(double dx, double dy)
        {
            // Closing first keeps contours apart: a second moveto never draws a line from the end
            // of the previous contour.
            if (open)
                path.ClosePath();
            // Deltas are relative to the current point. From (100, 50), rmoveto 20 −10 moves to
            // (120, 40).
            x += dx;
            y += dy;
            path.MoveTo(x, y);
            open = true;
        }

        private void LineTo(double dx, double dy)
        {
            // The line runs from the current point by (dx, dy), and its end becomes the new
            // current point.
            x += dx;
            y += dy;
            path.LineTo(x, y);
        }

        private void CurveTo(double dx1, double dy1, double dx2, double dy2, double dx3, double dy3)
        {
            // Each point is relative to the one before it. From (0, 0) the operands 10 0 20 10 0
            // 30 give control points (10, 0) and (30, 10) and the end point (30, 40).
            double x1 = x + dx1, y1 = y + dy1;
            double x2 = x1 + dx2, y2 = y1 + dy2;
            x = x2 + dx3;
            y = y2 + dy3;
            path.CurveTo(x1, y1, x2, y2, x, y);
        }

        /// <summary>The first stack-clearing operator may carry the advance width as an extra first operand.</summary>
        private int Width(bool extra)
        {
            // Returns the index of the first real operand: 1 only at the first stack-clearing
            // operator, and only when it carries the extra operand. For example, a first rmoveto
            // with three operands reads dx and dy from stack[1] and stack[2], and the width in
            // stack[0] is dropped.
            int first = !widthSeen && extra ? 1 : 0;
            // Set even when no width was present, so later operators never treat an extra operand
            // as a width.
            widthSeen = true;
            return first;
        }

        private void Stems()
        {
            // Stems come in pairs, so an odd count means a leading width. Five operands give first
            // = 1 and (5 − 1) / 2 = 2 stems.
            int first = Width(stack.Count % 2 == 1);
            hintCount += (stack.Count - first) / 2;
            // The stem values themselves are not kept; only the count matters, for skipping masks.
            stack.Clear();
        }

        private void Run(byte[] code, int depth)
        {
            // Nesting deeper than 10 returns at once and skips that subroutine, so subroutines
            // that call each other cannot recurse without bound.
            if (depth > 10)
                return;
            int i = 0;
            // The loop also stops once endchar has set ended, even while inside a subroutine.
            while (i < code.Length && !ended)
            {
                int b0 = code[i++];
                // Byte 28 and bytes 32 to 255 push numbers. Bytes 32–246 push b0 − 139, so 139 → 0
                // and 239 → 100. Bytes 247–250 read one more byte as (b0 − 247)·256 + b1 + 108, so
                // 250 followed by 255 → 1131. Bytes 251–254 give the negative of the same form.
                if (b0 >= 32 || b0 == 28)
                {
                    if (b0 == 28 && i + 1 < code.Length)
                    {
                        // Byte 28 is followed by a big-endian 16-bit value, read signed through
                        // the short cast: 0xFF 0x9C → −100.
                        stack.Add((short)((code[i] << 8) | code[i + 1]));
                        i += 2;
                    }
                    else if (b0 <= 246)
                        stack.Add(b0 - 139);
                    else if (b0 <= 250 && i < code.Length)
                        stack.Add((b0 - 247) * 256 + code[i++] + 108);
                    else if (b0 <= 254 && i < code.Length)
                        stack.Add(-(b0 - 251) * 256 - code[i++] - 108);
                    else if (b0 == 255 && i + 3 < code.Length)
                    {
                        // Byte 255 is followed by a 16.16 fixed-point value. The shift into the
                        // sign bit makes high bytes of 0x80 and above negative, and 00 01 80 00
                        // gives 98304 / 65536 = 1.5.
                        stack.Add(((code[i] << 24) | (code[i + 1] << 16) | (code[i + 2] << 8) | code[i + 3]) / 65536.0);
                        i += 4;
                    }
                    // Numbers only build up the stack; the operator switch runs only for operator
                    // bytes.
                    continue;
                }
                // k is the index of the first operand the operator reads. Width-aware operators
                // advance it past a leading width.
                int k = 0;
                switch (b0)
                {
                    case 1: // hstem
                    case 3: // vstem
                    case 18: // hstemhm
                    case 23: // vstemhm
                        // Stem operators only count hints and clear the stack; no hint geometry is
                        // used.
                        Stems();
                        break;
                    case 19: // hintmask
                    case 20: // cntrmask
                        // Operands left before hintmask are implicit vstems, so they are counted
                        // before the mask length is taken from hintCount.
                        Stems();
                        // The mask has one bit per hint, rounded up to whole bytes, and those
                        // bytes are skipped: 10 hints → (10 + 7) / 8 = 2 bytes.
                        i += (hintCount + 7) / 8;
                        break;
                    case 21: // rmoveto
                        // rmoveto takes two operands, so a third one can only be the width. A
                        // missing operand reads as 0 through Arg.
                        k = Width(stack.Count > 2);
                        MoveTo(Arg(k), Arg(k + 1));
                        stack.Clear();
                        break;
                    case 22: // hmoveto
                        // hmoveto and vmoveto take one operand, so a second one marks a width.
                        k = Width(stack.Count > 1);
                        MoveTo(Arg(k), 0);
                        stack.Clear();
                        break;
                    case 4: // vmoveto
                        k = Width(stack.Count > 1);
                        MoveTo(0, Arg(k));
                        stack.Clear();
                        break;
                    case 5: // rlineto
                        // rlineto consumes pairs. An odd leftover operand is ignored when the
                        // stack is cleared.
                        for (; k + 1 < stack.Count; k += 2)
                            LineTo(stack[k], stack[k + 1]);
                        stack.Clear();
                        break;
                    case 6: // hlineto
                    case 7: // vlineto
                        // The direction alternates with each operand: hlineto 10 20 30 draws by
                        // (10, 0), then (0, 20), then (30, 0). vlineto starts vertical.
                        bool horizontal = b0 == 6;
                        for (; k < stack.Count; k++, horizontal = !horizontal)
                        {
                            if (horizontal) LineTo(stack[k], 0); else LineTo(0, stack[k]);
                        }
                        stack.Clear();
                        break;
                    case 8: // rrcurveto
                        // Each curve uses six operands, and a partial group at the end is dropped.
                        for (; k + 5 < stack.Count; k += 6)
                            CurveTo(stack[k], stack[k + 1], stack[k + 2], stack[k + 3], stack[k + 4], stack[k + 5]);
                        stack.Clear();
                        break;
                    case 24: // rcurveline
                        // Curves are drawn while at least eight operands remain, keeping the last
                        // two for the final line. With eight operands: one curve from 0–5, then a
                        // line from 6–7.
                        for (; k + 7 < stack.Count; k += 6)
                            CurveTo(stack[k], stack[k + 1], stack[k + 2], stack[k + 3], stack[k + 4], stack[k + 5]);
                        if (k + 1 < stack.Count)
                            LineTo(stack[k], stack[k + 1]);
                        stack.Clear();
                        break;
                    case 25: // rlinecurve
                        // Lines are drawn while at least eight operands remain, keeping the last
                        // six for the closing curve. With ten operands: lines from 0–1 and 2–3,
                        // then a curve from 4–9.
                        for (; k + 7 < stack.Count; k += 2)
                            LineTo(stack[k], stack[k + 1]);
                        if (k + 5 < stack.Count)
                            CurveTo(stack[k], stack[k + 1], stack[k + 2], stack[k + 3], stack[k + 4], stack[k + 5]);
                        stack.Clear();
                        break;
                    case 26: // vvcurveto
                    {
                        double dx1 = 0;
                        // A count of 4n + 1 means an extra dx for the first curve only; the loop
                        // resets dx1 to 0 after each curve.
                        if (stack.Count % 4 == 1)
                            dx1 = stack[k++];
                        for (; k + 3 < stack.Count; k += 4, dx1 = 0)
                            CurveTo(dx1, stack[k], stack[k + 1], stack[k + 2], 0, stack[k + 3]);
                        stack.Clear();
                        break;
                    }
                    case 27: // hhcurveto
                    {
                        double dy1 = 0;
                        // In the same way, a count of 4n + 1 gives the first curve a starting dy,
                        // which is reset to 0 after it.
                        if (stack.Count % 4 == 1)
                            dy1 = stack[k++];
                        for (; k + 3 < stack.Count; k += 4, dy1 = 0)
                            CurveTo(stack[k], dy1, stack[k + 1], stack[k + 2], stack[k + 3], 0);
                        stack.Clear();
                        break;
                    }
                    case 30: // vhcurveto
                    case 31: // hvcurveto
                    {
                        // hvcurveto starts with a horizontal tangent and vhcurveto with a vertical
                        // one, and the direction flips for each curve. With the five operands a b
                        // c d e, hvcurveto draws CurveTo(a, 0, b, c, e, d).
                        bool startHorizontal = b0 == 31;
                        for (; k + 3 < stack.Count; k += 4, startHorizontal = !startHorizontal)
                        {
                            // The last curve may take a fifth operand for its other end coordinate.
                            double last = k + 5 == stack.Count ? stack[k + 4] : 0;
                            if (startHorizontal)
                                CurveTo(stack[k], 0, stack[k + 1], stack[k + 2], last, stack[k + 3]);
                            else
                                CurveTo(0, stack[k], stack[k + 1], stack[k + 2], stack[k + 3], last);
                        }
                        stack.Clear();
                        break;
                    }
                    case 10: // callsubr
                    case 29: // callgsubr
                    {
                        // A call with no number on the stack is ignored, and the byte after it is
                        // read as usual.
                        if (stack.Count == 0)
                            break;
                        // The subroutine number is popped and truncated to int, then passed to the
                        // font with true. Any adjustment of the number happens there.
                        int number = (int)stack[stack.Count - 1];
                        stack.RemoveAt(stack.Count - 1);
                        byte[] subr = b0 == 10 ? font.GetLocalSubr(fdIndex, number, true) : font.GetGlobalSubr(number, true);
                        if (subr != null)
                            Run(subr, depth + 1);
                        break;
                    }
                    case 11: // return
                        // Ends only this level; the caller's loop resumes after its callsubr.
                        return;
                    case 14: // endchar
                        // One or five operands mean a leading width. The return value is not
                        // needed; only widthSeen is updated.
                        Width(stack.Count == 1 || stack.Count == 5);
                        stack.Clear();
                        // Setting ended before returning stops every enclosing Run loop, so no
                        // byte after endchar is read.
                        ended = true;
                        return;
                    case 12:
                        // Escape operators take two bytes, and an escape byte at the very end of
                        // the code is ignored.
                        if (i < code.Length)
                            Escape(code[i++]);
                        break;
                    default:
                        // Operators not handled here discard their operands, so stale values
                        // cannot reach the next operator.
                        stack.Clear();
                        break;
                }
            }
        }

        /// <summary>
        /// A missing operand reads as 0 instead of throwing, which lets a short moveto still move
        /// along the given axis.
        /// </summary>
        private double Arg(int index) => index < stack.Count ? stack[index] : 0;

        private void Escape(int op)
        {
            // The flex cases fall out of the switch to the clear at the end. The arithmetic and
            // stack cases return early, so their results stay on the stack.
            List<double> s = stack;
            switch (op)
            {
                case 35: // flex
                    // Two curves are built from the first twelve operands, and a thirteenth (the
                    // flex depth) is ignored.
                    if (s.Count >= 12)
                    {
                        CurveTo(s[0], s[1], s[2], s[3], s[4], s[5]);
                        CurveTo(s[6], s[7], s[8], s[9], s[10], s[11]);
                    }
                    break;
                case 34: // hflex
                    if (s.Count >= 7)
                    {
                        // The second curve's dy of −s[2] cancels the first curve's rise, so the
                        // flex ends at the y where it began.
                        CurveTo(s[0], 0, s[1], s[2], s[3], 0);
                        CurveTo(s[4], 0, s[5], -s[2], s[6], 0);
                    }
                    break;
                case 36: // hflex1
                    if (s.Count >= 9)
                    {
                        CurveTo(s[0], s[1], s[2], s[3], s[4], 0);
                        // The final dy, −(s[1] + s[3] + s[7]), cancels every earlier vertical
                        // delta, so the curve ends back at the starting y.
                        CurveTo(s[5], 0, s[6], s[7], s[8], -(s[1] + s[3] + s[7]));
                    }
                    break;
                case 37: // flex1
                    if (s.Count >= 11)
                    {
                        // The summed deltas decide which axis the last operand applies to, and the
                        // other axis returns to its start. With dx = 100 and dy = 5 the end delta
                        // is (s[10], −5).
                        double dx = s[0] + s[2] + s[4] + s[6] + s[8];
                        double dy = s[1] + s[3] + s[5] + s[7] + s[9];
                        bool horizontal = Math.Abs(dx) > Math.Abs(dy);
                        CurveTo(s[0], s[1], s[2], s[3], s[4], s[5]);
                        CurveTo(s[6], s[7], s[8], s[9], horizontal ? s[10] : -dx, horizontal ? -dy : s[10]);
                    }
                    break;
                case 9: Unary(Math.Abs); return;
                case 14: Unary(v => -v); return;
                case 26: Unary(Math.Sqrt); return;
                case 10: Binary((a, b) => a + b); return;
                case 11: Binary((a, b) => a - b); return;
                // Division by zero yields 0 instead of an infinity.
                case 12: Binary((a, b) => b == 0 ? 0 : a / b); return;
                case 24: Binary((a, b) => a * b); return;
                case 18: // drop
                    // drop and dup do nothing on an empty stack, and exch needs at least two
                    // entries.
                    if (s.Count > 0) s.RemoveAt(s.Count - 1);
                    return;
                case 27: // dup
                    if (s.Count > 0) s.Add(s[s.Count - 1]);
                    return;
                case 28: // exch
                    if (s.Count > 1) { double t = s[s.Count - 1]; s[s.Count - 1] = s[s.Count - 2]; s[s.Count - 2] = t; }
                    return;
            }
            // Reached after a flex or an unknown escape: the operands are discarded.
            s.Clear();
        }

        private void Unary(Func<double, double> f)
        {
            // Replaces the top entry in place and does nothing on an empty stack.
            if (stack.Count > 0)
                stack[stack.Count - 1] = f(stack[stack.Count - 1]);
        }

        private void Binary(Func<double, double, double> f)
        {
            // With fewer than two entries the stack is left as it is.
            if (stack.Count < 2)
                return;
            // Pops b and replaces a with f(a, b), keeping operand order: a stack of [6, 3] divided
            // becomes [2].
            double b = stack[stack.Count - 1];
            stack.RemoveAt(stack.Count - 1);
            stack[stack.Count - 1] = f(stack[stack.Count - 1], b);
        }
    }
}
