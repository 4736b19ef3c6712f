/*
 * Composites rows of pixels onto a destination buffer, weighting each pixel by its own coverage
 * byte. ConfigSerializer defines virtual row entries for five pixel layouts: packed int 32-bit,
 * four-byte 32-bit, one-byte gray, two-byte gray with alpha, and three-byte RGB. Each layout gets
 * one entry taking a per-pixel source row and one taking a single packed colour. ConnectionInfo
 * and GroupTable each override all ten entries with a different rule: ConnectionInfo mixes
 * linearly in floating point, and GroupTable chooses per channel between two integer formulas.
 * Neither class keeps fields, so calls share no state and rows can be blended in any order.
 */
using System;

namespace Mivoza.Pdf.Render.NETStandard
{

    /// <summary>
    /// Blends with a linear mix. Each channel becomes dest*(1-t) + src*t, where t is coverage times
    /// source alpha over 255*255. Where the destination carries an alpha below 255, t is divided by
    /// the new combined alpha so the colour keeps the right proportion.
    /// </summary>
    internal class ConnectionInfo : ConfigSerializer
    {
        public ConnectionInfo()
        {
        }

        /// <summary>
        /// Normal blend of a packed 0xAARRGGBB source row onto a packed destination row. Each pixel
        /// is weighted by the coverage mask at coverage[coverageOffset + p]. Arguments are (dest,
        /// destOffset, count, src, srcOffset, mask, maskOffset), and all three arrays must hold
        /// count entries from their offsets. Pixels where the mask or the source alpha is 0 are
        /// left untouched.
        /// </summary>
        internal override void Blend32BitRow(int[] destination, int destinationOffset, int count, int[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            // Throughout this class, a/b/c/e hold the destination alpha and colour bytes, f/g/h/i
            // hold the source alpha and colour bytes, t holds the source weight, k holds 1 - t and
            // l holds the combined alpha.
            byte a, b, c, e, f, g, h, i;
            double t, k, l;

            // count is a number of pixels. For int[] buffers each pixel is one element, so pixel p
            // sits at offset + p in the destination, the source and the coverage array alike.
            for (int p = 0; p < count; p++)
            {
                // A zero coverage byte skips the pixel before the source is read, so the
                // destination keeps its old value.
                if (coverage[coverageOffset + p] != 0)
                {
                    // The & 0xFF is needed because >> on an int is arithmetic. Any alpha of 0x80
                    // or more makes the packed value negative, and the shift then fills the high
                    // bits with ones.
                    f = (byte)((source[sourceOffset + p] >> 24) & 0xFF);
                    if (f != 0)
                    {
                        // Shift binds looser than +, so this is (f*cov + 255) >> 8, an integer
                        // take on f*cov/255. For f = 255 and cov = 255 it gives (65025+255)>>8 =
                        // 255; for cov = 128 it gives 32895>>8 = 128. Any nonzero f and cov give
                        // at least 1, e.g. (1+255)>>8 = 1.
                        f = (byte)(f * coverage[coverageOffset + p] + 255 >> 8);

                        // The shortcut copies the source pixel unchanged. It is reached only when
                        // source alpha and coverage are both 255, since 255*254 + 255 = 65025 and
                        // 65025 >> 8 = 254.
                        if (f == 255)
                        {
                            destination[destinationOffset + p] = source[sourceOffset + p];
                        }
                        else
                        {
                            g = (byte)((source[sourceOffset + p] >> 16) & 0xFF);
                            h = (byte)((source[sourceOffset + p] >> 8) & 0xFF);
                            i = (byte)(source[sourceOffset + p] & 0xFF);

                            a = (byte)((destination[destinationOffset + p] >> 24) & 0xFF);
                            b = (byte)((destination[destinationOffset + p] >> 16) & 0xFF);
                            c = (byte)((destination[destinationOffset + p] >> 8) & 0xFF);
                            e = (byte)(destination[destinationOffset + p] & 0xFF);

                            // t comes from the coverage-scaled alpha, not the raw source alpha, so
                            // it lies in 0..1.
                            t = f / 255.0;

                            // On a partly transparent destination, the new alpha is the union a +
                            // t - a*t, and t is divided by it. Example: destination alpha 128 and
                            // scaled alpha 128 give l = 0.502 + 0.502 - 0.252 = 0.752, stored as
                            // 191 after truncation, and t = 0.502/0.752 = 0.668. A destination
                            // alpha of 0 gives l = t, so t becomes 1 and the source colour
                            // replaces the old one.
                            if (a != 255)
                            {
                                l = a / 255.0;
                                l = l + t - l * t;
                                a = (byte)(l * 255.0);
                                t /= l;
                            }

                            // Since l >= t, t stays at most 1. k and t then sum to 1, so each
                            // mixed channel lies between the two input bytes and the byte cast
                            // cannot wrap.
                            k = 1.0 - t;
                            e = (byte)(e * k + i * t);
                            c = (byte)(c * k + h * t);
                            b = (byte)(b * k + g * t);
                            // The fields do not overlap, so + gives the same bits as |. An alpha
                            // of 128 or more makes the stored int negative, which the masked
                            // unpacking above handles.
                            destination[destinationOffset + p] = (a << 24) + (b << 16) + (c << 8) + e;
                        }
                    }
                }
            }
        }

        internal override void Blend32BitRow(int[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset)
        {
            byte a, b, c, e, f;
              // The colour bytes are unpacked once before the loop because they are the same for
              // every pixel.
              byte g = (byte)((color >> 16) & 0xFF);
            byte h = (byte)((color >> 8) & 0xFF);
            byte i = (byte)(color & 0xFF);
            double t, k, l;

            for (int p = 0; p < count; p++)
            {
                if (coverage[coverageOffset + p] != 0)
                {
                    // Alpha is re-read from the colour on every pixel because the next step
                    // overwrites f with the coverage-scaled value. Reading it once would compound
                    // the scaling along the row.
                    f = (byte)((color >> 24) & 0xFF);
                    if (f != 0)
                    {
                        f = (byte)(f * coverage[coverageOffset + p] + 255 >> 8);

                        if (f == 255)
                        {
                            // Only full alpha and full coverage reach here, so the colour is
                            // written whole with its alpha byte of 255.
                            destination[destinationOffset + p] = color;
                        }
                        else
                        {

                            a = (byte)((destination[destinationOffset + p] >> 24) & 0xFF);
                            b = (byte)((destination[destinationOffset + p] >> 16) & 0xFF);
                            c = (byte)((destination[destinationOffset + p] >> 8) & 0xFF);
                            e = (byte)(destination[destinationOffset + p] & 0xFF);

                            t = f / 255.0;

                            if (a != 255)
                            {
                                l = a / 255.0;
                                l = l + t - l * t;
                                a = (byte)(l * 255.0);
                                t /= l;
                            }

                            k = 1.0 - t;
                            e = (byte)(e * k + i * t);
                            c = (byte)(c * k + h * t);
                            b = (byte)(b * k + g * t);
                            destination[destinationOffset + p] = (a << 24) + (b << 16) + (c << 8) + e;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Four-byte pixels: offsets 0, 1 and 2 hold the channels found at &gt;&gt;16, &gt;&gt;8
        /// and the low byte in packed form, and offset 3 holds alpha, so p*4 is the pixel start.
        /// This version has no opaque shortcut and no integer scaling of alpha. Coverage and alpha
        /// are combined directly in floating point.
        /// </summary>
        internal override void Blend32BitRow(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            byte a, b, c, e, f, g, h, i;
            double t, k, l;

            for (int p = 0; p < count; p++)
            {
                if (coverage[coverageOffset + p] != 0)
                {
                    f = (source[sourceOffset + p * 4 + 3]);
                    if (f != 0)
                    {
                        g = (source[sourceOffset + p * 4]);
                        h = (source[sourceOffset + p * 4 + 1]);
                        i = (source[sourceOffset + p * 4 + 2]);

                        b = destination[destinationOffset + p * 4];
                        c = destination[destinationOffset + p * 4 + 1];
                        e = destination[destinationOffset + p * 4 + 2];
                        a = destination[destinationOffset + p * 4 + 3];

                        // t = cov*f/65025, computed in double without rounding. With cov = f = 255
                        // on an opaque destination, t = 1 and k = 0, so each channel becomes
                        // exactly the source byte.
                        t = (coverage[coverageOffset + p] * f) / 255.0 / 255.0;

                        if (a != 255)
                        {
                            l = a / 255.0;
                            l = l + t - l * t;
                            a = (byte)(l * 255.0);
                            t /= l;
                        }

                        k = 1.0 - t;
                        e = (byte)(e * k + i * t);
                        c = (byte)(c * k + h * t);
                        b = (byte)(b * k + g * t);
                        destination[destinationOffset + p * 4] = b;
                        destination[destinationOffset + p * 4 + 1] = c;
                        destination[destinationOffset + p * 4 + 2] = e;
                        destination[destinationOffset + p * 4 + 3] = a;
                    }
                }
            }
        }

        /// <summary>
        /// Single colour onto four-channel bytes. The packed colour is unpacked in the same byte
        /// order that Blend32BitRow(byte[]...) stores it: the &gt;&gt;16 byte at offset 0 and alpha
        /// at offset 3.
        /// </summary>
        internal override void Blend32BitRow(byte[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset)
        {
            byte a, b, c, e, f;
             byte g = (byte)((color >> 16) & 0xFF);
            byte h = (byte)((color >> 8) & 0xFF);
            byte i = (byte)(color & 0xFF);
            double t, k, l;

            for (int p = 0; p < count; p++)
            {
                if (coverage[coverageOffset + p] != 0)
                {
                    // Re-read per pixel because f is overwritten with the scaled value below, as
                    // in the int[] single-colour version.
                    f = (byte)((color >> 24) & 0xFF);
                    if (f != 0)
                    {
                        f = (byte)(f * coverage[coverageOffset + p] + 255 >> 8);

                        // The opaque case writes the colour bytes straight in. f is 255 here, so
                        // offset 3 gets 255.
                        if (f == 255)
                        {
                            destination[destinationOffset + p * 4] = g;
                            destination[destinationOffset + p * 4 + 1] = h;
                            destination[destinationOffset + p * 4 + 2] = i;
                            destination[destinationOffset + p * 4 + 3] = f;
                        }
                        else
                        {

                            b = destination[destinationOffset + p * 4];
                            c = destination[destinationOffset + p * 4 + 1];
                            e = destination[destinationOffset + p * 4 + 2];
                            a = destination[destinationOffset + p * 4 + 3];

                            t = f / 255.0;

                            if (a != 255)
                            {
                                l = a / 255.0;
                                l = l + t - l * t;
                                a = (byte)(l * 255.0);
                                t /= l;
                            }

                            k = 1.0 - t;
                            e = (byte)(e * k + i * t);
                            c = (byte)(c * k + h * t);
                            b = (byte)(b * k + g * t);
                            destination[destinationOffset + p * 4] = b;
                            destination[destinationOffset + p * 4 + 1] = c;
                            destination[destinationOffset + p * 4 + 2] = e;
                            destination[destinationOffset + p * 4 + 3] = a;
                        }
                    }
                }
            }
        }

                    /// <summary>
                    /// Source pixels are two bytes, value then alpha. The destination is one byte
                    /// per pixel with no alpha, so no alpha union is computed and the result is a
                    /// plain mix by cov*alpha/65025.
                    /// </summary>
                    internal override void BlendGray8Row(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            byte a, b, c;
            double e, f;

            for (int p = 0; p < count; p++)
            {
                if (coverage[coverageOffset + p] != 0)
                {
                    b = (source[sourceOffset + p * 2 + 1]);
                    if (b != 0)
                    {
                        c = (source[sourceOffset + p * 2]);
                        a = destination[destinationOffset + p];
                        // Example: destination 200, source value 0 at alpha 255, coverage 128. e =
                        // 128*255/65025 = 0.502, and the result is (byte)(200*0.498) = 99.
                        e = (coverage[coverageOffset + p] * b) / 255.0 / 255.0;
                        f = 1.0 - e;
                        a = (byte)(a * f + c * e);
                        destination[destinationOffset + p] = a;
                    }
                }
            }
        }

        internal override void BlendGray8Row(byte[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset)
        {
            byte a;
             // The colour is read as alpha in its >>8 byte and gray in its low byte; bytes above
             // those are ignored.
             byte b = (byte)((color >> 8) & 0xFF);
            byte c = (byte)(color & 0xFF);
            double e, f;

            for (int p = 0; p < count; p++)
            {
                // b is fixed for the call, so a fully transparent colour skips every pixel and
                // only coverage varies the weight.
                if (coverage[coverageOffset + p] != 0 && b != 0)
                {
                    a = destination[destinationOffset + p];
                    e = (coverage[coverageOffset + p] * b) / 255.0 / 255.0;
                    f = 1.0 - e;
                    a = (byte)(a * f + c * e);
                    destination[destinationOffset + p] = a;
                }
            }
        }

        /// <summary>
        /// Destination pixels here are two bytes, value then alpha. The alpha union and
        /// renormalisation of the 32-bit versions therefore apply, with one colour channel instead
        /// of three.
        /// </summary>
        internal override void BlendGrayAlphaRow(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            byte a, b, c, e;
            double f, g, h;

            for (int p = 0; p < count; p++)
            {
                if (coverage[coverageOffset + p] != 0)
                {
                    c = (source[sourceOffset + p * 2 + 1]);
                    if (c != 0)
                    {
                        e = (source[sourceOffset + p * 2]);

                        b = destination[destinationOffset + p * 2];
                        a = destination[destinationOffset + p * 2 + 1];

                        f = (coverage[coverageOffset + p] * c) / 255.0 / 255.0;

                        // With a destination alpha of 0, h equals f, f becomes 1, and the value is
                        // replaced by the source value. The alpha becomes the truncated scaled
                        // source alpha, e.g. coverage 255 and alpha 100 give 100.
                        if (a != 255)
                        {
                            h = a / 255.0;
                            h = h + f - h * f;
                            a = (byte)(h * 255.0);
                            f /= h;
                        }

                        g = 1.0 - f;
                        b = (byte)(b * g + e * f);

                        destination[destinationOffset + p * 2] = b;
                        destination[destinationOffset + p * 2 + 1] = a;
                    }
                }
            }
        }

        /// <summary>
        /// Same rule as the row version, with the colour's &gt;&gt;8 byte as alpha and its low byte
        /// as gray. Both stay fixed for the call.
        /// </summary>
        internal override void BlendGrayAlphaRow(byte[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset)
        {
            byte a, b;
             byte c = (byte)((color >> 8) & 0xFF);
            byte e = (byte)(color & 0xFF);
            double f, g, h;

            for (int p = 0; p < count; p++)
            {
                if (coverage[coverageOffset + p] != 0 && c != 0)
                {
                    b = destination[destinationOffset + p * 2];
                    a = destination[destinationOffset + p * 2 + 1];

                    f = (coverage[coverageOffset + p] * c) / 255.0 / 255.0;

                    if (a != 255)
                    {
                        h = a / 255.0;
                        h = h + f - h * f;
                        a = (byte)(h * 255.0);
                        f /= h;
                    }

                    g = 1.0 - f;
                    b = (byte)(b * g + e * f);

                    destination[destinationOffset + p * 2] = b;
                    destination[destinationOffset + p * 2 + 1] = a;
                }
            }
        }

        /// <summary>
        /// Source pixels are four bytes with alpha at offset 3, while destination pixels are three
        /// bytes with no alpha. p*4 and p*3 step through them in parallel. Source offsets 0..2 mix
        /// into destination offsets 0..2 by cov*alpha/65025.
        /// </summary>
        internal override void BlendRgb24Row(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            byte a, b, c, e, f, g, h;
            double i, j;

            for (int p = 0; p < count; p++)
            {
                if (coverage[coverageOffset + p] != 0)
                {
                    e = (source[sourceOffset + p * 4 + 3]);
                    if (e != 0)
                    {
                        f = (source[sourceOffset + p * 4]);
                        g = (source[sourceOffset + p * 4 + 1]);
                        h = (source[sourceOffset + p * 4 + 2]);

                        a = destination[destinationOffset + p * 3];
                        b = destination[destinationOffset + p * 3 + 1];
                        c = destination[destinationOffset + p * 3 + 2];

                        // Example: coverage 255, alpha 128, source channel 255 over destination 0
                        // gives i = 0.502 and a channel of (byte)(128.0) = 128.
                        i = (coverage[coverageOffset + p] * e) / 255.0 / 255.0;
                        j = 1.0 - i;

                        c = (byte)(c * j + h * i);
                        b = (byte)(b * j + g * i);
                        a = (byte)(a * j + f * i);
                        destination[destinationOffset + p * 3] = a;
                        destination[destinationOffset + p * 3 + 1] = b;
                        destination[destinationOffset + p * 3 + 2] = c;
                    }
                }
            }
        }

        internal override void BlendRgb24Row(byte[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset)
        {
            byte a, b, c;
            // Alpha comes from the top byte. The >>16 byte lands at destination offset 0, the >>8
            // byte at 1 and the low byte at 2, the same order the four-byte layouts use.
            byte e = (byte)((color >> 24) & 0xFF);
              byte f = (byte)((color >> 16) & 0xFF);
            byte g = (byte)((color >> 8) & 0xFF);
            byte h = (byte)(color & 0xFF);
            double i, j;

            for (int p = 0; p < count; p++)
            {
                // A colour alpha of 0 fails this test on every pixel, leaving the row untouched.
                if (coverage[coverageOffset + p] != 0 && e != 0)
                {
                    a = destination[destinationOffset + p * 3];
                    b = destination[destinationOffset + p * 3 + 1];
                    c = destination[destinationOffset + p * 3 + 2];

                    i = (coverage[coverageOffset + p] * e) / 255.0 / 255.0;
                    j = 1.0 - i;

                    c = (byte)(c * j + h * i);
                    b = (byte)(b * j + g * i);
                    a = (byte)(a * j + f * i);
                    destination[destinationOffset + p * 3] = a;
                    destination[destinationOffset + p * 3 + 1] = b;
                    destination[destinationOffset + p * 3 + 2] = c;
                }
            }
        }
    }
    /// <summary>
    /// Base for the blend modes. Each entry throws NotSupportedException unless a subclass
    /// overrides it, so calling a format a mode does not implement fails loudly. The single-colour
    /// BlendRgb24Row is the one exception: it does nothing.
    /// </summary>
    internal class ConfigSerializer
    {
        public ConfigSerializer()
        {
        }

        /// <summary>
        /// Every entry takes the same arguments in the same order. First come the destination
        /// buffer and its start offset and a pixel count. Then comes either a source buffer with
        /// its offset or one packed colour. Last come the coverage bytes and their offset. Coverage
        /// is always one byte per pixel, whatever the pixel size.
        /// </summary>
        internal virtual void Blend32BitRow(int[] destination, int destinationOffset, int count, int[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            throw new NotSupportedException();
        }

        internal virtual void Blend32BitRow(int[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset)
        {
            throw new NotSupportedException();
        }

        internal virtual void Blend32BitRow(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            throw new NotSupportedException();
        }

        internal virtual void Blend32BitRow(byte[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset)
        {
            throw new NotSupportedException();
        }

        internal virtual void BlendGray8Row(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            throw new NotSupportedException();
        }

        internal virtual void BlendGray8Row(byte[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset)
        {
            throw new NotSupportedException();
        }

        internal virtual void BlendGrayAlphaRow(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            throw new NotSupportedException();
        }

        internal virtual void BlendGrayAlphaRow(byte[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset)
        {
            throw new NotSupportedException();
        }

        internal virtual void BlendRgb24Row(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            throw new NotSupportedException();
        }

        internal virtual void BlendRgb24Row(byte[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset)
        {
        }

    }
    /// <summary>
    /// Integer blend whose per-channel arithmetic matches the colour-burn formula of the separable
    /// compositing operators. &gt;&gt; 8 stands in for division by 255. Coverage below 255 scales
    /// the source alpha, while a coverage of 255 skips that step. In the single-colour 24-bit
    /// version, coverage also scales the colour bytes.
    /// </summary>
    internal class GroupTable : ConfigSerializer
    {
        public GroupTable()
        {
        }

        internal override void Blend32BitRow(int[] destination, int destinationOffset, int count, int[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            byte a, b, c, e, f, g, h, i;

            for (int p = 0; p < count; p++)
            {
                if (coverage[coverageOffset + p] != 0)
                {
                    f = (byte)((source[sourceOffset + p] >> 24) & 0xFF);
                    g = (byte)((source[sourceOffset + p] >> 16) & 0xFF);
                    h = (byte)((source[sourceOffset + p] >> 8) & 0xFF);
                    i = (byte)(source[sourceOffset + p] & 0xFF);

                    // Coverage 255 leaves alpha as is; lower coverage scales it by (f*cov + 255)
                    // >> 8. Example: f = 200 and cov = 100 give 20255 >> 8 = 79. A nonzero alpha
                    // stays nonzero, so only a raw alpha of 0 reaches the skip below.
                    if (coverage[coverageOffset + p] < 255)
                    {
                        f = (byte)(f * coverage[coverageOffset + p] + 255 >> 8);
                    }

                    if (f != 0)
                    {
                        a = (byte)((destination[destinationOffset + p] >> 24) & 0xFF);
                        b = (byte)((destination[destinationOffset + p] >> 16) & 0xFF);
                        c = (byte)((destination[destinationOffset + p] >> 8) & 0xFF);
                        e = (byte)(destination[destinationOffset + p] & 0xFF);

                        // iA and iF take the part of 1 - Da and 1 - Sa on a 0..255 scale.
                        byte iA = (byte)(255 - a);
                        byte iF = (byte)(255 - f);

                        // red, green and blue hold destination channel times source alpha. cg3,
                        // cg5 and cg7 hold source channel times destination alpha, and cg6 holds
                        // the product of the alphas. Each is at most 65025, so f times the largest
                        // possible excess, below 255*130050, fits easily in an int.
                        int red = b * f;
                        int green = c * f;
                        int blue = e * f;

                        int cg3 = g * a;
                        int cg5 = h * a;
                        int cg7 = i * a;

                        int cg6 = f * a;

                        // Each channel takes one of two branches. When src*dstAlpha + dst*srcAlpha
                        // <= srcAlpha*dstAlpha, the branch is plain src*(255-dstA) +
                        // dst*(255-srcA). Otherwise it adds srcA*(excess)/src to that. The
                        // division by g only happens when the test fails, and that needs g*a + b*f
                        // > f*a. Because g and b are bytes, this can in principle hold with g = 0,
                        // if b*f > f*a. That case takes the first branch.
                        b = (byte)((g == 0 || cg3 + red <= cg6 ? (g * iA + b * iF) : (f * (cg3 + red - cg6)) / g + (g * iA + b * iF) + 255) >> 8);
                        // Worked example for one channel with both alphas 255, source 128 and
                        // destination 200. 32640 + 51000 = 83640 exceeds 65025, so the second
                        // branch gives 255*18615/128 = 37084, plus 0 + 0 + 255, and >> 8 gives
                        // 145. With destination 64 the test passes (48960 <= 65025) and the result
                        // is 0. The first branch adds nothing before the shift, so it rounds down.
                        c = (byte)((h == 0 || cg5 + green <= cg6 ? (h * iA + c * iF) : (f * (cg5 + green - cg6)) / h + (h * iA + c * iF) + 255) >> 8);
                        e = (byte)((i == 0 || cg7 + blue <= cg6 ? (i * iA + e * iF) : (f * (cg7 + blue - cg6)) / i + (i * iA + e * iF) + 255) >> 8);
                        // Result alpha is the union f + a - f*a/255, with the product rounded up.
                        // f = a = 128 gives 256 - (16639 >> 8) = 192, and f = a = 255 gives 510 -
                        // 255 = 255.
                        a = (byte)((f + a) - ((f * a + 255) >> 8));
                        destination[destinationOffset + p] = (a << 24) + (b << 16) + (c << 8) + e;
                    }
                }
            }
        }

        internal override void Blend32BitRow(int[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset)
        {
            byte a, b, c, e, f, g, h, i;

            // The colour channels never change, so they are unpacked once.
            g = (byte)((color >> 16) & 0xFF);
            h = (byte)((color >> 8) & 0xFF);
            i = (byte)(color & 0xFF);

            for (int p = 0; p < count; p++)
            {
                if (coverage[coverageOffset + p] != 0)
                {
                    // Alpha is re-read per pixel because the coverage step below overwrites f;
                    // reusing the scaled value would compound along the row.
                    f = (byte)((color >> 24) & 0xFF);

                    if (coverage[coverageOffset + p] < 255)
                    {
                        f = (byte)(f * coverage[coverageOffset + p] + 255 >> 8);
                    }

                    if (f != 0)
                    {
                        a = (byte)((destination[destinationOffset + p] >> 24) & 0xFF);
                        b = (byte)((destination[destinationOffset + p] >> 16) & 0xFF);
                        c = (byte)((destination[destinationOffset + p] >> 8) & 0xFF);
                        e = (byte)(destination[destinationOffset + p] & 0xFF);

                        byte iA = (byte)(255 - a);
                        byte iF = (byte)(255 - f);

                        int red = b * f;
                        int green = c * f;
                        int blue = e * f;

                        int cg3 = g * a;
                        int cg5 = h * a;
                        int cg7 = i * a;

                        int cg6 = f * a;

                        b = (byte)((g == 0 || cg3 + red <= cg6 ? (g * iA + b * iF) : (f * (cg3 + red - cg6)) / g + (g * iA + b * iF) + 255) >> 8);
                        c = (byte)((h == 0 || cg5 + green <= cg6 ? (h * iA + c * iF) : (f * (cg5 + green - cg6)) / h + (h * iA + c * iF) + 255) >> 8);
                        e = (byte)((i == 0 || cg7 + blue <= cg6 ? (i * iA + e * iF) : (f * (cg7 + blue - cg6)) / i + (i * iA + e * iF) + 255) >> 8);
                        a = (byte)((f + a) - ((f * a + 255) >> 8));
                        destination[destinationOffset + p] = (a << 24) + (b << 16) + (c << 8) + e;
                    }
                }
            }
        }

        internal override void Blend32BitRow(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {

            byte a, b, c, e, f, g, h, i;

            for (int p = 0; p < count; p++)
            {
                if (coverage[coverageOffset + p] != 0)
                {
                    // Offsets 0..2 hold the channels that sit at >>16, >>8 and the low byte in
                    // packed form, and offset 3 holds alpha, matching the single-colour byte
                    // version.
                    g = (source[sourceOffset + p * 4]);
                    h = (source[sourceOffset + p * 4 + 1]);
                    i = (source[sourceOffset + p * 4 + 2]);
                    f = (source[sourceOffset + p * 4 + 3]);
                    if (coverage[coverageOffset + p] < 255)
                    {
                        f = (byte)(f * coverage[coverageOffset + p] + 255 >> 8);
                    }
                    if (f != 0)
                    {
                        b = destination[destinationOffset + p * 4];
                        c = destination[destinationOffset + p * 4 + 1];
                        e = destination[destinationOffset + p * 4 + 2];
                        a = destination[destinationOffset + p * 4 + 3];

                        byte iA = (byte)(255 - a);
                        byte iF = (byte)(255 - f);

                        int red = b * f;
                        int green = c * f;
                        int blue = e * f;

                        int cg3 = g * a;
                        int cg5 = h * a;
                        int cg7 = i * a;

                        int cg6 = f * a;

                        b = (byte)((g == 0 || cg3 + red <= cg6 ? (g * iA + b * iF) : (f * (cg3 + red - cg6)) / g + (g * iA + b * iF) + 255) >> 8);
                        c = (byte)((h == 0 || cg5 + green <= cg6 ? (h * iA + c * iF) : (f * (cg5 + green - cg6)) / h + (h * iA + c * iF) + 255) >> 8);
                        e = (byte)((i == 0 || cg7 + blue <= cg6 ? (i * iA + e * iF) : (f * (cg7 + blue - cg6)) / i + (i * iA + e * iF) + 255) >> 8);
                        a = (byte)((f + a) - ((f * a + 255) >> 8));
                        destination[destinationOffset + p * 4] = b;
                        destination[destinationOffset + p * 4 + 1] = c;
                        destination[destinationOffset + p * 4 + 2] = e;
                        destination[destinationOffset + p * 4 + 3] = a;
                    }
                }
            }
        }

        /// <summary>
        /// Same rule on four-byte destination pixels. The colour's &gt;&gt;16 byte goes to offset 0
        /// and alpha to offset 3, the order the row version reads.
        /// </summary>
        internal override void Blend32BitRow(byte[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset)
        {
            byte a, b, c, e, f, g, h, i;

            g = (byte)((color >> 16) & 0xFF);
            h = (byte)((color >> 8) & 0xFF);
            i = (byte)(color & 0xFF);

            for (int p = 0; p < count; p++)
            {
                if (coverage[coverageOffset + p] != 0)
                {
                    f = (byte)((color >> 24) & 0xFF);

                    if (coverage[coverageOffset + p] < 255)
                    {
                        f = (byte)(f * coverage[coverageOffset + p] + 255 >> 8);
                    }

                    if (f != 0)
                    {
                        b = destination[destinationOffset + p * 4];
                        c = destination[destinationOffset + p * 4 + 1];
                        e = destination[destinationOffset + p * 4 + 2];

                        a = destination[destinationOffset + p * 4 + 3];

                        byte iA = (byte)(255 - a);
                        byte iF = (byte)(255 - f);

                        int red = b * f;
                        int green = c * f;
                        int blue = e * f;

                        int cg3 = g * a;
                        int cg5 = h * a;
                        int cg7 = i * a;

                        int cg6 = f * a;

                        b = (byte)((g == 0 || cg3 + red <= cg6 ? (g * iA + b * iF) : (f * (cg3 + red - cg6)) / g + (g * iA + b * iF) + 255) >> 8);
                        c = (byte)((h == 0 || cg5 + green <= cg6 ? (h * iA + c * iF) : (f * (cg5 + green - cg6)) / h + (h * iA + c * iF) + 255) >> 8);
                        e = (byte)((i == 0 || cg7 + blue <= cg6 ? (i * iA + e * iF) : (f * (cg7 + blue - cg6)) / i + (i * iA + e * iF) + 255) >> 8);
                        a = (byte)((f + a) - ((f * a + 255) >> 8));
                        destination[destinationOffset + p * 4] = b;
                        destination[destinationOffset + p * 4 + 1] = c;
                        destination[destinationOffset + p * 4 + 2] = e;
                        destination[destinationOffset + p * 4 + 3] = a;
                    }
                }
            }
        }

        /// <summary>
        /// The destination has three bytes per pixel and no alpha, so a is fixed at 255. iA is then
        /// 0, the source's own term drops out, cg6 equals f*255, and no result alpha is written.
        /// Source pixels are four bytes with alpha at offset 3.
        /// </summary>
        internal override void BlendRgb24Row(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            byte b, c, e, f, g, h, i;
            byte a = 255;

            for (int p = 0; p < count; p++)
            {
                if (coverage[coverageOffset + p] != 0)
                {
                    g = (source[sourceOffset + p * 4]);
                    h = (source[sourceOffset + p * 4 + 1]);
                    i = (source[sourceOffset + p * 4 + 2]);
                    f = (source[sourceOffset + p * 4 + 3]);
                    if (coverage[coverageOffset + p] < 255)
                    {
                        f = (byte)(f * coverage[coverageOffset + p] + 255 >> 8);
                    }
                    if (f != 0)
                    {
                        b = destination[destinationOffset + p * 3];
                        c = destination[destinationOffset + p * 3 + 1];
                        e = destination[destinationOffset + p * 3 + 2];

                        byte iA = (byte)(255 - a);
                        byte iF = (byte)(255 - f);

                        int red = b * f;
                        int green = c * f;
                        int blue = e * f;

                        int cg3 = g * a;
                        int cg5 = h * a;
                        int cg7 = i * a;

                        int cg6 = f * a;

                        // Example with f = 64, source 100, destination 50: 25500 + 3200 = 28700
                        // exceeds 16320. The second branch gives 64*12380/100 = 7923, plus 0 +
                        // 50*191 + 255 = 17728, and >> 8 gives 69.
                        b = (byte)((g == 0 || cg3 + red <= cg6 ? (g * iA + b * iF) : (f * (cg3 + red - cg6)) / g + (g * iA + b * iF) + 255) >> 8);
                        c = (byte)((h == 0 || cg5 + green <= cg6 ? (h * iA + c * iF) : (f * (cg5 + green - cg6)) / h + (h * iA + c * iF) + 255) >> 8);
                        e = (byte)((i == 0 || cg7 + blue <= cg6 ? (i * iA + e * iF) : (f * (cg7 + blue - cg6)) / i + (i * iA + e * iF) + 255) >> 8);
                        destination[destinationOffset + p * 3] = b;
                        destination[destinationOffset + p * 3 + 1] = c;
                        destination[destinationOffset + p * 3 + 2] = e;
                    }
                }
            }
        }

        internal override void BlendRgb24Row(byte[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset)
        {
            byte b, c, e, f;
            byte a = 255;
              byte g = (byte)((color >> 16) & 0xFF);
            byte h = (byte)((color >> 8) & 0xFF);
            byte i = (byte)(color & 0xFF);

            for (int p = 0; p < count; p++)
            {
                if (coverage[coverageOffset + p] != 0)
                {
                    f = (byte)((color >> 24) & 0xFF);
                    // Re-extracted on every pixel because the coverage step below overwrites g, h
                    // and i. Reusing the values unpacked before the loop would scale them again on
                    // each partly covered pixel.
                    g = (byte)((color >> 16) & 0xFF);
                    h = (byte)((color >> 8) & 0xFF);
                    i = (byte)(color & 0xFF);

                    if (coverage[coverageOffset + p] < 255)
                    {
                        // Here coverage scales the colour bytes as well as alpha, e.g. g = 200 at
                        // cov = 128 becomes (25600+255)>>8 = 100.
                        g = (byte)((g * coverage[coverageOffset + p] + 255) >> 8);
                        h = (byte)((h * coverage[coverageOffset + p] + 255) >> 8);
                        i = (byte)((i * coverage[coverageOffset + p] + 255) >> 8);
                        f = (byte)((f * coverage[coverageOffset + p] + 255) >> 8);
                    }

                    if (f != 0)
                    {
                        b = destination[destinationOffset + p * 3];
                        c = destination[destinationOffset + p * 3 + 1];
                        e = destination[destinationOffset + p * 3 + 2];

                        byte iA = (byte)(255 - a);
                        byte iF = (byte)(255 - f);

                        int red = b * f;
                        int green = c * f;
                        int blue = e * f;

                        int cg3 = g * a;
                        int cg5 = h * a;
                        int cg7 = i * a;

                        int cg6 = f * a;

                        b = (byte)((g == 0 || cg3 + red <= cg6 ? (g * iA + b * iF) : (f * (cg3 + red - cg6)) / g + (g * iA + b * iF) + 255) >> 8);
                        c = (byte)((h == 0 || cg5 + green <= cg6 ? (h * iA + c * iF) : (f * (cg5 + green - cg6)) / h + (h * iA + c * iF) + 255) >> 8);
                        e = (byte)((i == 0 || cg7 + blue <= cg6 ? (i * iA + e * iF) : (f * (cg7 + blue - cg6)) / i + (i * iA + e * iF) + 255) >> 8);
                        destination[destinationOffset + p * 3] = b;
                        destination[destinationOffset + p * 3 + 1] = c;
                        destination[destinationOffset + p * 3 + 2] = e;
                    }
                }
            }
        }

        /// <summary>
        /// One-byte destination with a fixed alpha of 255, so iA is 0 and no alpha is stored, as in
        /// the 24-bit versions. Source pixels are value then alpha.
        /// </summary>
        internal override void BlendGray8Row(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            byte a = 255;
            byte b, c, e;

            for (int p = 0; p < count; p++)
            {
                if (coverage[coverageOffset + p] != 0)
                {
                    e = (source[sourceOffset + p * 2]);
                    c = (source[sourceOffset + p * 2 + 1]);
                    if (coverage[coverageOffset + p] < 255)
                    {
                        c = (byte)(c * coverage[coverageOffset + p] + 255 >> 8);
                    }
                    if (c != 0)
                    {
                        b = destination[destinationOffset + p];
                        byte iA = (byte)(255 - a);
                        byte iF = (byte)(255 - c);

                        int red = b * c;
                        int cg3 = e * a;
                        int cg6 = c * a;

                        // With a = 255 the test reduces to e*255 + b*c <= c*255, which only a dark
                        // enough source value passes.
                        b = (byte)((e == 0 || cg3 + red <= cg6 ? (e * iA + b * iF) : (c * (cg3 + red - cg6)) / e + (e * iA + b * iF) + 255) >> 8);
                        destination[destinationOffset + p] = b;
                    }
                }
            }
        }

        internal override void BlendGray8Row(byte[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset)
        {
            byte a = 255;
            byte b;
            byte c = (byte)((color >> 8) & 0xFF);
            byte e = (byte)(color & 0xFF);

            for (int p = 0; p < count; p++)
            {
                if (coverage[coverageOffset + p] != 0)
                {
                    // The colour's >>8 byte is alpha and its low byte is gray. c is re-read per
                    // pixel because the coverage step scales it in place.
                    c = (byte)((color >> 8) & 0xFF);

                    if (coverage[coverageOffset + p] < 255)
                    {
                        c = (byte)(c * coverage[coverageOffset + p] + 255 >> 8);
                    }

                    if (c != 0)
                    {

                        b = destination[destinationOffset + p];
                        byte iA = (byte)(255 - a);
                        byte iF = (byte)(255 - c);

                        int red = b * c;
                        int cg3 = e * a;
                        int cg6 = c * a;

                        b = (byte)((e == 0 || cg3 + red <= cg6 ? (e * iA + b * iF) : (c * (cg3 + red - cg6)) / e + (e * iA + b * iF) + 255) >> 8);
                        destination[destinationOffset + p] = b;
                    }
                }
            }
        }

        /// <summary>
        /// Two-byte destination, value then alpha. Its alpha is read per pixel and feeds both the
        /// channel test and the alpha union, which the Gray8 versions do not have.
        /// </summary>
        internal override void BlendGrayAlphaRow(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            byte a, b, c, e;

            for (int p = 0; p < count; p++)
            {
                if (coverage[coverageOffset + p] != 0)
                {
                    e = (source[sourceOffset + p * 2]);
                    c = (source[sourceOffset + p * 2 + 1]);
                    if (coverage[coverageOffset + p] < 255)
                    {
                        c = (byte)(c * coverage[coverageOffset + p] + 255 >> 8);
                    }

                    if (c != 0)
                    {
                        b = destination[destinationOffset + p * 2];
                        a = destination[destinationOffset + p * 2 + 1];

                        byte iA = (byte)(255 - a);
                        byte iF = (byte)(255 - c);

                        int red = b * c;
                        int cg3 = e * a;
                        int cg6 = c * a;

                        b = (byte)((e == 0 || cg3 + red <= cg6 ? (e * iA + b * iF) : (c * (cg3 + red - cg6)) / e + (e * iA + b * iF) + 255) >> 8);
                        // Same union as the 32-bit versions: a scaled alpha of 128 over 128 gives
                        // 192.
                        a = (byte)((c + a) - ((c * a + 255) >> 8));

                        destination[destinationOffset + p * 2] = b;
                        destination[destinationOffset + p * 2 + 1] = a;
                    }
                }
            }
        }

        internal override void BlendGrayAlphaRow(byte[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset)
        {
            byte a = 255;
            byte b;
            byte c = (byte)((color >> 8) & 0xFF);
            byte e = (byte)(color & 0xFF);

            for (int p = 0; p < count; p++)
            {
                if (coverage[coverageOffset + p] != 0)
                {
                    // Re-read per pixel because the coverage step scales c in place, as in the
                    // single-colour Gray8 version.
                    c = (byte)((color >> 8) & 0xFF);

                    if (coverage[coverageOffset + p] < 255)
                    {
                        c = (byte)(c * coverage[coverageOffset + p] + 255 >> 8);
                    }

                    if (c != 0)
                    {

                        b = destination[destinationOffset + p * 2];
                        a = destination[destinationOffset + p * 2 + 1];

                        byte iA = (byte)(255 - a);
                        byte iF = (byte)(255 - c);

                        int red = b * c;
                        int cg3 = e * a;
                        int cg6 = c * a;

                        b = (byte)((e == 0 || cg3 + red <= cg6 ? (e * iA + b * iF) : (c * (cg3 + red - cg6)) / e + (e * iA + b * iF) + 255) >> 8);
                        a = (byte)((c + a) - ((c * a + 255) >> 8));

                        destination[destinationOffset + p * 2] = b;
                        destination[destinationOffset + p * 2 + 1] = a;
                    }
                }
            }
        }
    }
}
