/*
 * Per-pixel row blenders for a scanline renderer: two stateless ConfigSerializer subclasses, each
 * overriding the same eight row methods, CommandSettings with a dodge rule and SymbolSet with a
 * min-based (darken-style) rule. Every method walks count pixels and skips any pixel whose
 * coverage byte is 0. It then scales source alpha by coverage, skips again if that alpha is 0,
 * mixes source into destination in 0–255 integer math with +255>>8 rounding, and writes the result
 * back in place. Overloads differ only in pixel layout (packed int ARGB, 4-byte, opaque 3-byte or
 * 1-byte gray rows) and in taking either a source row or one packed color.
 */
using System;

namespace Mivoza.Pdf.Render.NETStandard {
  /// <summary>
  /// Holds no fields, and every override reads only its arguments, so one instance can serve any
  /// number of calls. The dodge formula and its rounding are written out inline in each of the
  /// eight overloads, so a change to the rule has to be repeated in all of them.
  /// </summary>
  internal class CommandSettings : ConfigSerializer {
    public CommandSettings() {
    }

    /// <summary>
    /// Dodge blend of a per-pixel packed ARGB source row onto a packed ARGB destination row of count
    /// pixels, starting at destinationOffset, sourceOffset and coverageOffset in the destination, source and mask.
    /// </summary>
    internal override void Blend32BitRow(int[] destination, int destinationOffset, int count, int[] source, int sourceOffset, byte[] coverage, int coverageOffset) {
      // Locals follow one scheme in this class: a, b, c, e are destination alpha and the three
      // color channels, and f, g, h, i are source alpha and colors. b, c, e and a are overwritten
      // with the results before packing.
      byte a, b, c, e, f, g, h, i;
      // With count ≤ 0 nothing is read or written. Arrays are indexed directly, so a row shorter
      // than its offset plus count throws IndexOutOfRangeException partway, after earlier pixels
      // have already been blended and stored.
      for (int j = 0; j < count; j++) {
        // Coverage 0 means the pixel lies outside the shape, so it is skipped without reading
        // source or destination.
        if (coverage[coverageOffset + j] != 0) { 
          f = (byte)(source[sourceOffset + j] >> 24 & 0xff); 
          g = (byte)(source[sourceOffset + j] >> 16 & 0xff); 
          h = (byte)(source[sourceOffset + j] >> 8 & 0xff); 
          i = (byte)(source[sourceOffset + j] & 0xff); 
          // Only alpha is scaled by partial coverage; the color channels are left as they are. At
          // 255 the step is skipped because (f*255+255)>>8 equals f for every byte f. Example: f =
          // 255 with coverage 128 gives (32640+255)>>8 = 128.
          if (coverage[coverageOffset + j] < 255) { 
            f = (byte)(f * coverage[coverageOffset + j] + 255 >> 8);
          }

          // A zero effective alpha leaves the destination pixel exactly as it was.
          if (f != 0) { 
            a = (byte)(destination[destinationOffset + j] >> 24 & 0xff); 
            b = (byte)(destination[destinationOffset + j] >> 16 & 0xff); 
            c = (byte)(destination[destinationOffset + j] >> 8 & 0xff); 
            e = (byte)(destination[destinationOffset + j] & 0xff); 

            // e1 and fa are 255 minus destination alpha and 255 minus source alpha, weighting the
            // part of each layer's color that the other layer does not cover.
            byte e1 = (byte)(255 - a); 
            byte fa = (byte)(255 - f); 

            // The channel products and d1 = f*a are computed once so the branch test and both
            // result forms share them; each is at most 255*255 = 65025, far inside int range.
            int i1 = b * f;
            int j1 = c * f;
            int k1 = e * f;
            int g1 = g * a;
            int h1 = h * a;
            int l1 = i * a;
            int d1 = f * a;

            // If g*a + b*f ≥ f*a the channel saturates to d1 plus the uncovered parts; otherwise
            // b*f is divided by 255 − (g<<8)/f. That branch runs only when a > 0 and g < f, so
            // (g<<8)/f is at most 254 and the divisor stays ≥ 1. Example with both alphas 255 and
            // g = b = 100: 51000 < 65025, 25600/255 = 100, 25500/155 = 164, and the uncovered term
            // (0+0+255)>>8 is 0, giving 164.
            b = (byte)(g1 + i1 >= d1 ? d1 + g * e1 + b * fa + 255 >> 8 : i1 / (255 - (g << 8) / f) + (g * e1 + b * fa + 255 >> 8)); 
            c = (byte)(h1 + j1 >= d1 ? d1 + h * e1 + c * fa + 255 >> 8 : j1 / (255 - (h << 8) / f) + (h * e1 + c * fa + 255 >> 8)); 
            e = (byte)(l1 + k1 >= d1 ? d1 + i * e1 + e * fa + 255 >> 8 : k1 / (255 - (i << 8) / f) + (i * e1 + e * fa + 255 >> 8)); 
            // Result alpha is the union f + a − f*a/255 with rounding; f = a = 128 gives 256 −
            // ((16384+255)>>8) = 256 − 64 = 192.
            a = (byte)(f + a - (f * a + 255 >> 8)); 

            // Alpha goes back into the top byte; an alpha of 128 or more makes the packed int
            // negative, which is the same layout the shifts and masks above read.
            destination[destinationOffset + j] = (a << 24) + (b << 16) + (c << 8) + e; 
          } 
        } 
      } 
    }

    /// <summary>
    /// Same dodge per pixel as the row-source overload, but the source is one packed ARGB color, so
    /// along the row only the coverage mask and the destination vary.
    /// </summary>
    internal override void Blend32BitRow(int[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset) {
      byte a, b, c, e, f, g, h, i;
      for (int j = 0; j < count; j++) { 
        if (coverage[coverageOffset + j] != 0) { 
          // The color is unpacked again for each covered pixel because the partial-coverage step
          // overwrites f; reading it once before the loop would carry one pixel's scaled alpha
          // into the next.
          f = (byte)(color >> 24 & 0xff); 
          g = (byte)(color >> 16 & 0xff); 
          h = (byte)(color >> 8 & 0xff); 
          i = (byte)(color & 0xff); 
          if (coverage[coverageOffset + j] < 255) { 
            f = (byte)(f * coverage[coverageOffset + j] + 255 >> 8);
          } 

          if (f != 0) { 
            a = (byte)(destination[destinationOffset + j] >> 24 & 0xff); 
            b = (byte)(destination[destinationOffset + j] >> 16 & 0xff); 
            c = (byte)(destination[destinationOffset + j] >> 8 & 0xff); 
            e = (byte)(destination[destinationOffset + j] & 0xff); 

            byte e1 = (byte)(255 - a); 
            byte fa = (byte)(255 - f); 

            int i1 = b * f;
            int j1 = c * f;
            int k1 = e * f;
            int g1 = g * a;
            int h1 = h * a;
            int l1 = i * a;
            int d1 = f * a; 

            // Same branch rule and rounding as the row-source overload; the divisor bound holds
            // here too, since it depends only on a > 0 and g < f.
            b = (byte)(g1 + i1 >= d1 ? d1 + g * e1 + b * fa + 255 >> 8 : i1 / (255 - (g << 8) / f) + (g * e1 + b * fa + 255 >> 8)); 
            c = (byte)(h1 + j1 >= d1 ? d1 + h * e1 + c * fa + 255 >> 8 : j1 / (255 - (h << 8) / f) + (h * e1 + c * fa + 255 >> 8)); 
            e = (byte)(l1 + k1 >= d1 ? d1 + i * e1 + e * fa + 255 >> 8 : k1 / (255 - (i << 8) / f) + (i * e1 + e * fa + 255 >> 8)); 
            a = (byte)(f + a - (f * a + 255 >> 8)); 

            destination[destinationOffset + j] = (a << 24) + (b << 16) + (c << 8) + e; 
          } 
        } 
      } 
    }

    /// <summary>
    /// Byte-row form with four bytes per pixel: the first three bytes play the roles of bits 16–23,
    /// 8–15 and 0–7 of the packed int, and the fourth byte holds alpha. Source and destination
    /// share this layout, while coverage stays one byte per pixel.
    /// </summary>
    internal override void Blend32BitRow(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset) {
      byte a, b, c, e, f, g, h, i;
      for (int j = 0; j < count; j++) { 
        if (coverage[coverageOffset + j] != 0) { 
          // Offsets count bytes, so pixel j of source and destination starts 4*j bytes past its
          // offset, while coverage uses j directly.
          g = source[sourceOffset + 4 * j]; 
          h = source[sourceOffset + 4 * j + 1]; 
          i = source[sourceOffset + 4 * j + 2]; 
          f = source[sourceOffset + 4 * j + 3]; 
          if (coverage[coverageOffset + j] < 255) { 
            f = (byte)(f * coverage[coverageOffset + j] + 255 >> 8);
          } 

          if (f != 0) { 
            b = destination[destinationOffset + 4 * j]; 
            c = destination[destinationOffset + 4 * j + 1]; 
            e = destination[destinationOffset + 4 * j + 2]; 
            a = destination[destinationOffset + 4 * j + 3]; 

            byte e1 = (byte)(255 - a); 
            byte fa = (byte)(255 - f); 

            int i1 = b * f;
            int j1 = c * f;
            int k1 = e * f;
            int g1 = g * a;
            int h1 = h * a;
            int l1 = i * a;
            int d1 = f * a;

            b = (byte)(g1 + i1 >= d1 ? d1 + g * e1 + b * fa + 255 >> 8 : i1 / (255 - (g << 8) / f) + (g * e1 + b * fa + 255 >> 8)); 
            c = (byte)(h1 + j1 >= d1 ? d1 + h * e1 + c * fa + 255 >> 8 : j1 / (255 - (h << 8) / f) + (h * e1 + c * fa + 255 >> 8)); 
            e = (byte)(l1 + k1 >= d1 ? d1 + i * e1 + e * fa + 255 >> 8 : k1 / (255 - (i << 8) / f) + (i * e1 + e * fa + 255 >> 8)); 
            a = (byte)(f + a - (f * a + 255 >> 8)); 

            // Channels are stored in the byte order they were read, and the fourth byte receives
            // the union alpha.
            destination[destinationOffset + 4 * j] = b; 
            destination[destinationOffset + 4 * j + 1] = c; 
            destination[destinationOffset + 4 * j + 2] = e; 
            destination[destinationOffset + 4 * j + 3] = a; 
          } 
        } 
      } 
    }

    /// <summary>
    /// Four-byte destination fed by one packed color: the color's alpha sits in its top byte but in
    /// the destination's fourth byte, so unpacking maps between the two layouts.
    /// </summary>
    internal override void Blend32BitRow(byte[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset) {
      byte a, b, c, e, f, g, h, i;
      for (int j = 0; j < count; j++) { 
        if (coverage[coverageOffset + j] != 0) { 
          // Unpacked again per covered pixel for the same reason as in the int overload: partial
          // coverage overwrites f.
          f = (byte)(color >> 24 & 0xff); 
          g = (byte)(color >> 16 & 0xff); 
          h = (byte)(color >> 8 & 0xff); 
          i = (byte)(color & 0xff); 
          if (coverage[coverageOffset + j] < 255) { 
            f = (byte)(f * coverage[coverageOffset + j] + 255 >> 8);
          } 

          if (f != 0) { 
            b = destination[destinationOffset + 4 * j]; 
            c = destination[destinationOffset + 4 * j + 1]; 
            e = destination[destinationOffset + 4 * j + 2]; 
            a = destination[destinationOffset + 4 * j + 3]; 

            byte e1 = (byte)(255 - a); 
            byte fa = (byte)(255 - f); 

            int i1 = b * f;
            int j1 = c * f;
            int k1 = e * f;
            int g1 = g * a;
            int h1 = h * a;
            int l1 = i * a;
            int d1 = f * a; 

            b = (byte)(g1 + i1 >= d1 ? d1 + g * e1 + b * fa + 255 >> 8 : i1 / (255 - (g << 8) / f) + (g * e1 + b * fa + 255 >> 8)); 
            c = (byte)(h1 + j1 >= d1 ? d1 + h * e1 + c * fa + 255 >> 8 : j1 / (255 - (h << 8) / f) + (h * e1 + c * fa + 255 >> 8)); 
            e = (byte)(l1 + k1 >= d1 ? d1 + i * e1 + e * fa + 255 >> 8 : k1 / (255 - (i << 8) / f) + (i * e1 + e * fa + 255 >> 8)); 
            a = (byte)(f + a - (f * a + 255 >> 8)); 

            destination[destinationOffset + 4 * j] = b; 
            destination[destinationOffset + 4 * j + 1] = c; 
            destination[destinationOffset + 4 * j + 2] = e; 
            destination[destinationOffset + 4 * j + 3] = a; 
          } 
        } 
      } 
    }

    /// <summary>
    /// Opaque three-byte destination at stride 3 with no alpha byte, while the source row keeps
    /// four bytes per pixel at stride 4. Destination alpha is fixed at 255, so e1 is 0, the source
    /// term weighted by it drops out, and no alpha is stored.
    /// </summary>
    internal override void BlendRgb24Row(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset) {
      byte fa = 0xff; 
      byte b, c, e, f, g, h, i;
      for (int j = 0; j < count; j++) { 
        if (coverage[coverageOffset + j] != 0) { 		  
          g = source[sourceOffset + 4 * j]; 
          h = source[sourceOffset + 4 * j + 1]; 
          i = source[sourceOffset + 4 * j + 2]; 
          f = source[sourceOffset + 4 * j + 3]; 
          if (coverage[coverageOffset + j] < 255) {
            f = (byte)(f * coverage[coverageOffset + j] + 255 >> 8);
          } 

          if (f != 0) { 
            // The two strides differ, so destination pixel j sits 3*j bytes past its offset and
            // source pixel j 4*j bytes past its own.
            b = destination[destinationOffset + 3 * j]; 
            c = destination[destinationOffset + 3 * j + 1]; 
            e = destination[destinationOffset + 3 * j + 2]; 

            byte e1 = (byte)(255 - fa); 
            byte fb = (byte)(255 - f); 

            int i1 = b * f;
            int j1 = c * f;
            int k1 = e * f;
            int g1 = g * fa;
            int h1 = h * fa;
            int l1 = i * fa;
            int d1 = f * fa;

            // With fa at 255 the test is g*255 + b*f ≥ f*255. Example with f = 255, g = 200, b =
            // 100: 76500 ≥ 65025, so the channel becomes (65025+0+0+255)>>8 = 255.
            b = (byte)(g1 + i1 >= d1 ? d1 + g * e1 + b * fb + 255 >> 8 : i1 / (255 - (g << 8) / f) + (g * e1 + b * fb + 255 >> 8)); 
            c = (byte)(h1 + j1 >= d1 ? d1 + h * e1 + c * fb + 255 >> 8 : j1 / (255 - (h << 8) / f) + (h * e1 + c * fb + 255 >> 8)); 
            e = (byte)(l1 + k1 >= d1 ? d1 + i * e1 + e * fb + 255 >> 8 : k1 / (255 - (i << 8) / f) + (i * e1 + e * fb + 255 >> 8)); 

            destination[destinationOffset + 3 * j] = b; 
            destination[destinationOffset + 3 * j + 1] = c; 
            destination[destinationOffset + 3 * j + 2] = e; 
          } 
        } 
      } 
    }

    /// <summary>
    /// Opaque three-byte destination fed by one packed ARGB color: the color's top byte is its
    /// alpha, and its lower three bytes map in order, from bits 16–23 down, onto the destination's
    /// three bytes.
    /// </summary>
    internal override void BlendRgb24Row(byte[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset) {
      byte fa = 0xff; 
      byte b, c, e, f, g, h, i;
      for (int j = 0; j < count; j++) { 
        if (coverage[coverageOffset + j] != 0) { 
          // Unpacked again for every covered pixel because partial coverage overwrites f.
          f = (byte)(color >> 24 & 0xff); 
          g = (byte)(color >> 16 & 0xff); 
          h = (byte)(color >> 8 & 0xff); 
          i = (byte)(color & 0xff); 
          if (coverage[coverageOffset + j] < 255) { 
            f = (byte)(f * coverage[coverageOffset + j] + 255 >> 8);
          } 

          if (f != 0) { 
            b = destination[destinationOffset + 3 * j]; 
            c = destination[destinationOffset + 3 * j + 1]; 
            e = destination[destinationOffset + 3 * j + 2]; 

            byte e1 = (byte)(255 - fa); 
            byte fb = (byte)(255 - f); 

            int i1 = b * f;
            int j1 = c * f;
            int k1 = e * f;
            int g1 = g * fa;
            int h1 = h * fa;
            int l1 = i * fa;
            int d1 = f * fa;

            b = (byte)(g1 + i1 >= d1 ? d1 + g * e1 + b * fb + 255 >> 8 : i1 / (255 - (g << 8) / f) + (g * e1 + b * fb + 255 >> 8)); 
            c = (byte)(h1 + j1 >= d1 ? d1 + h * e1 + c * fb + 255 >> 8 : j1 / (255 - (h << 8) / f) + (h * e1 + c * fb + 255 >> 8)); 
            e = (byte)(l1 + k1 >= d1 ? d1 + i * e1 + e * fb + 255 >> 8 : k1 / (255 - (i << 8) / f) + (i * e1 + e * fb + 255 >> 8)); 

            destination[destinationOffset + 3 * j] = b; 
            destination[destinationOffset + 3 * j + 1] = c; 
            destination[destinationOffset + 3 * j + 2] = e; 
          } 
        } 
      } 
    }

    /// <summary>
    /// One-byte gray destination treated as opaque (fa = 255), fed by a source row of two bytes per
    /// pixel, gray first and alpha second, read at 2*f. Here the loop index is f, c holds source
    /// alpha, e source gray and b destination gray.
    /// </summary>
    internal override void BlendGray8Row(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset) {
      byte fa = 0xff; 
      byte b, c, e;
      for (int f = 0; f < count; f++) { 
        if (coverage[coverageOffset + f] != 0) { 
          e = source[sourceOffset + 2 * f]; 
          c = source[sourceOffset + 2 * f + 1]; 
          if (coverage[coverageOffset + f] < 255) { 
            c = (byte)(c * coverage[coverageOffset + f] + 255 >> 8);
          } 

          if (c != 0) { 
            b = destination[destinationOffset + f]; 

            byte e1 = (byte)(255 - fa); 
            byte fb = (byte)(255 - c); 

            int g = b * c;
            int i = e * fa;
            int h = c * fa; 
            // Same dodge test with one channel: g is destination gray times source alpha, i the
            // source gray weighted by 255, h the alpha product; e1 is 0, so the e*e1 term adds
            // nothing.
            b = (byte)(i + g >= h ? h + e * e1 + b * fb + 255 >> 8 : g / (255 - (e << 8) / c) + (e * e1 + b * fb + 255 >> 8)); 

            destination[destinationOffset + f] = b; 
          } 
        } 
      } 
    }

    /// <summary>
    /// One-byte gray destination blended with a single color whose bits 8–15 are alpha and bits 0–7
    /// gray; bits above 15 are not read.
    /// </summary>
    internal override void BlendGray8Row(byte[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset) {
      byte fa = 0xff; 
      byte b, c, e;
      for (int f = 0; f < count; f++) { 
        if (coverage[coverageOffset + f] != 0) { 
          // Unpacked again per covered pixel because partial coverage overwrites c.
          c = (byte)(color >> 8 & 0xff); 
          e = (byte)(color & 0xff); 
          if (coverage[coverageOffset + f] < 255) { 
            c = (byte)(c * coverage[coverageOffset + f] + 255 >> 8);
          } 

          if (c != 0) { 
            b = destination[destinationOffset + f]; 

            byte e1 = (byte)(255 - fa); 
            byte fb = (byte)(255 - c); 

            int g = b * c;
            int i = e * fa;
            int h = c * fa; 
            b = (byte)(i + g >= h ? h + e * e1 + b * fb + 255 >> 8 : g / (255 - (e << 8) / c) + (e * e1 + b * fb + 255 >> 8)); 

            destination[destinationOffset + f] = b; 
          } 
        } 
      } 
    }
  }		

  /// <summary>
  /// Holds no fields and overrides the same eight methods with the same layouts as the dodge class,
  /// but each channel takes min(source*destAlpha, dest*srcAlpha) plus the uncovered parts. In its
  /// six color overloads, partial coverage scales all four source channels, not only alpha, so at
  /// shape edges the two classes weight source color differently.
  /// </summary>
  internal class SymbolSet : ConfigSerializer {
    public SymbolSet() {
    }

    /// <summary>
    /// Packed int ARGB rows for both source and destination, with alpha in the top byte.
    /// </summary>
    internal override void Blend32BitRow(int[] destination, int destinationOffset, int count, int[] source, int sourceOffset, byte[] coverage, int coverageOffset) {
      byte a, b, c, e, f, g, h, i;
      for (int j = 0; j < count; j++) {
        if (coverage[coverageOffset + j] != 0) { 
          f = (byte)(source[sourceOffset + j] >> 24 & 0xff); 
          g = (byte)(source[sourceOffset + j] >> 16 & 0xff); 
          h = (byte)(source[sourceOffset + j] >> 8 & 0xff); 
          i = (byte)(source[sourceOffset + j] & 0xff); 
          // Every source channel is scaled by coverage with the same +255>>8 rounding as alpha; g
          // = 200 with coverage 128 gives (25600+255)>>8 = 100.
          if (coverage[coverageOffset + j] < 255) { 
            g = (byte)(g * coverage[coverageOffset + j] + 255 >> 8); 
            h = (byte)(h * coverage[coverageOffset + j] + 255 >> 8); 
            i = (byte)(i * coverage[coverageOffset + j] + 255 >> 8); 
            f = (byte)(f * coverage[coverageOffset + j] + 255 >> 8); 
          } 

          if (f != 0) { 
            a = (byte)(destination[destinationOffset + j] >> 24 & 0xff); 
            b = (byte)(destination[destinationOffset + j] >> 16 & 0xff); 
            c = (byte)(destination[destinationOffset + j] >> 8 & 0xff); 
            e = (byte)(destination[destinationOffset + j] & 0xff); 

            // ca and cb are 255 minus destination alpha and 255 minus source alpha.
            byte ca = (byte)(255 - a); 
            byte cb = (byte)(255 - f); 

            // The min keeps the smaller weighted channel for the area both layers cover, and the
            // uncovered parts are added before rounding. Both alphas 255, g = 100, b = 200:
            // min(25500, 51000) = 25500, both complements are 0, and (25500+255)>>8 = 100.
            b = (byte)(Math.Min(g * a, b * f) + g * ca + b * cb + 255 >> 8); 
            c = (byte)(Math.Min(h * a, c * f) + h * ca + c * cb + 255 >> 8); 
            e = (byte)(Math.Min(i * a, e * f) + i * ca + e * cb + 255 >> 8); 
            // Same rounded union of alphas as in the dodge class.
            a = (byte)(f + a - (f * a + 255 >> 8)); 

            destination[destinationOffset + j] = (a << 24) + (b << 16) + (c << 8) + e; 
          } 
        } 
      } 
    }

    /// <summary>
    /// Single packed color per row; all four channels are unpacked again per covered pixel because
    /// partial coverage overwrites every one of them.
    /// </summary>
    internal override void Blend32BitRow(int[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset) {
      byte a, b, c, e, f, g, h, i;
      for (int j = 0; j < count; j++) { 
        if (coverage[coverageOffset + j] != 0) { 
          f = (byte)(color >> 24 & 0xff); 
          g = (byte)(color >> 16 & 0xff); 
          h = (byte)(color >> 8 & 0xff); 
          i = (byte)(color & 0xff); 
          if (coverage[coverageOffset + j] < 255) { 
            g = (byte)(g * coverage[coverageOffset + j] + 255 >> 8); 
            h = (byte)(h * coverage[coverageOffset + j] + 255 >> 8); 
            i = (byte)(i * coverage[coverageOffset + j] + 255 >> 8); 
            f = (byte)(f * coverage[coverageOffset + j] + 255 >> 8); 
          } 

          if (f != 0) { 
            a = (byte)(destination[destinationOffset + j] >> 24 & 0xff); 
            b = (byte)(destination[destinationOffset + j] >> 16 & 0xff); 
            c = (byte)(destination[destinationOffset + j] >> 8 & 0xff); 
            e = (byte)(destination[destinationOffset + j] & 0xff); 

            byte ca = (byte)(255 - a); 
            byte cb = (byte)(255 - f); 

            b = (byte)(Math.Min(g * a, b * f) + g * ca + b * cb + 255 >> 8); 
            c = (byte)(Math.Min(h * a, c * f) + h * ca + c * cb + 255 >> 8); 
            e = (byte)(Math.Min(i * a, e * f) + i * ca + e * cb + 255 >> 8); 
            a = (byte)(f + a - (f * a + 255 >> 8)); 

            destination[destinationOffset + j] = (a << 24) + (b << 16) + (c << 8) + e; 
          } 
        } 
      } 
    }

    /// <summary>
    /// Four-byte rows with the same byte roles as the dodge class: three color bytes, then alpha in
    /// the fourth.
    /// </summary>
    internal override void Blend32BitRow(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset) {
      byte a, b, c, e, f, g, h, i;
      for (int j = 0; j < count; j++) { 
        if (coverage[coverageOffset + j] != 0) { 
          g = source[sourceOffset + 4 * j]; 
          h = source[sourceOffset + 4 * j + 1]; 
          i = source[sourceOffset + 4 * j + 2]; 
          f = source[sourceOffset + 4 * j + 3]; 
          if (coverage[coverageOffset + j] < 255) { 
            g = (byte)(g * coverage[coverageOffset + j] + 255 >> 8); 
            h = (byte)(h * coverage[coverageOffset + j] + 255 >> 8); 
            i = (byte)(i * coverage[coverageOffset + j] + 255 >> 8); 
            f = (byte)(f * coverage[coverageOffset + j] + 255 >> 8); 
          } 

          if (f != 0) { 
            b = destination[destinationOffset + 4 * j]; 
            c = destination[destinationOffset + 4 * j + 1]; 
            e = destination[destinationOffset + 4 * j + 2]; 
            a = destination[destinationOffset + 4 * j + 3]; 

            byte ca = (byte)(255 - a); 
            byte cb = (byte)(255 - f); 

            b = (byte)(Math.Min(g * a, b * f) + g * ca + b * cb + 255 >> 8); 
            c = (byte)(Math.Min(h * a, c * f) + h * ca + c * cb + 255 >> 8); 
            e = (byte)(Math.Min(i * a, e * f) + i * ca + e * cb + 255 >> 8); 
            a = (byte)(f + a - (f * a + 255 >> 8)); 

            destination[destinationOffset + 4 * j] = b; 
            destination[destinationOffset + 4 * j + 1] = c; 
            destination[destinationOffset + 4 * j + 2] = e; 
            destination[destinationOffset + 4 * j + 3] = a; 
          } 
        } 
      } 
    }

    /// <summary>
    /// Four-byte destination with one packed ARGB color, mapping the color's top alpha byte to the
    /// destination's fourth byte.
    /// </summary>
    internal override void Blend32BitRow(byte[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset) {
      byte a, b, c, e, f, g, h, i;
      for (int j = 0; j < count; j++) { 
        if (coverage[coverageOffset + j] != 0) { 
          f = (byte)(color >> 24 & 0xff); 
          g = (byte)(color >> 16 & 0xff); 
          h = (byte)(color >> 8 & 0xff); 
          i = (byte)(color & 0xff); 
          if (coverage[coverageOffset + j] < 255) { 
            g = (byte)(g * coverage[coverageOffset + j] + 255 >> 8); 
            h = (byte)(h * coverage[coverageOffset + j] + 255 >> 8); 
            i = (byte)(i * coverage[coverageOffset + j] + 255 >> 8); 
            f = (byte)(f * coverage[coverageOffset + j] + 255 >> 8); 
          } 

          if (f != 0) { 
            b = destination[destinationOffset + 4 * j]; 
            c = destination[destinationOffset + 4 * j + 1]; 
            e = destination[destinationOffset + 4 * j + 2]; 
            a = destination[destinationOffset + 4 * j + 3]; 

            byte ca = (byte)(255 - a); 
            byte cb = (byte)(255 - f); 

            b = (byte)(Math.Min(g * a, b * f) + g * ca + b * cb + 255 >> 8); 
            c = (byte)(Math.Min(h * a, c * f) + h * ca + c * cb + 255 >> 8); 
            e = (byte)(Math.Min(i * a, e * f) + i * ca + e * cb + 255 >> 8); 
            a = (byte)(f + a - (f * a + 255 >> 8)); 

            destination[destinationOffset + 4 * j] = b; 
            destination[destinationOffset + 4 * j + 1] = c; 
            destination[destinationOffset + 4 * j + 2] = e; 
            destination[destinationOffset + 4 * j + 3] = a; 
          } 
        } 
      } 
    }

    /// <summary>
    /// Opaque three-byte destination at stride 3 from a four-byte source row at stride 4; setting a
    /// to 0xff makes ca 0, so each channel reduces to min(g*255, b*f) + b*(255−f), rounded.
    /// </summary>
    internal override void BlendRgb24Row(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset) {
      byte a, b, c, e, f, g, h, i;
      for (int j = 0; j < count; j++) { 
        if (coverage[coverageOffset + j] != 0) { 
          g = source[sourceOffset + 4 * j]; 
          h = source[sourceOffset + 4 * j + 1]; 
          i = source[sourceOffset + 4 * j + 2]; 
          f = source[sourceOffset + 4 * j + 3]; 
          if (coverage[coverageOffset + j] < 255) { 
            g = (byte)(g * coverage[coverageOffset + j] + 255 >> 8); 
            h = (byte)(h * coverage[coverageOffset + j] + 255 >> 8); 
            i = (byte)(i * coverage[coverageOffset + j] + 255 >> 8); 
            f = (byte)(f * coverage[coverageOffset + j] + 255 >> 8); 
          } 

          if (f != 0) { 
            b = destination[destinationOffset + 3 * j]; 
            c = destination[destinationOffset + 3 * j + 1]; 
            e = destination[destinationOffset + 3 * j + 2]; 
            // Example with a fully covered, opaque source and g = 80, b = 150: min(20400, 38250) +
            // 0 + 0 = 20400, and (20400+255)>>8 = 80.
            a = 0xff; 

            byte ca = (byte)(255 - a); 
            byte cb = (byte)(255 - f); 

            b = (byte)(Math.Min(g * a, b * f) + g * ca + b * cb + 255 >> 8); 
            c = (byte)(Math.Min(h * a, c * f) + h * ca + c * cb + 255 >> 8); 
            e = (byte)(Math.Min(i * a, e * f) + i * ca + e * cb + 255 >> 8); 

            destination[destinationOffset + 3 * j] = b; 
            destination[destinationOffset + 3 * j + 1] = c; 
            destination[destinationOffset + 3 * j + 2] = e; 
          } 
        } 
      } 
    }

    /// <summary>
    /// Opaque three-byte destination with one packed color; all four color channels are unpacked
    /// again per covered pixel because coverage scaling overwrites them.
    /// </summary>
    internal override void BlendRgb24Row(byte[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset) {
      byte a, b, c, e, f, g, h, i;
      for (int j = 0; j < count; j++) { 
        if (coverage[coverageOffset + j] != 0) { 
          f = (byte)(color >> 24 & 0xff); 
          g = (byte)(color >> 16 & 0xff); 
          h = (byte)(color >> 8 & 0xff); 
          i = (byte)(color & 0xff); 
          if (coverage[coverageOffset + j] < 255) { 
            g = (byte)(g * coverage[coverageOffset + j] + 255 >> 8); 
            h = (byte)(h * coverage[coverageOffset + j] + 255 >> 8); 
            i = (byte)(i * coverage[coverageOffset + j] + 255 >> 8); 
            f = (byte)(f * coverage[coverageOffset + j] + 255 >> 8); 
          } 

          if (f != 0) { 
            b = destination[destinationOffset + 3 * j]; 
            c = destination[destinationOffset + 3 * j + 1]; 
            e = destination[destinationOffset + 3 * j + 2]; 
            a = 0xff; 

            byte ca = (byte)(255 - a); 
            byte cb = (byte)(255 - f); 

            b = (byte)(Math.Min(g * a, b * f) + g * ca + b * cb + 255 >> 8); 
            c = (byte)(Math.Min(h * a, c * f) + h * ca + c * cb + 255 >> 8); 
            e = (byte)(Math.Min(i * a, e * f) + i * ca + e * cb + 255 >> 8); 

            destination[destinationOffset + 3 * j] = b; 
            destination[destinationOffset + 3 * j + 1] = c; 
            destination[destinationOffset + 3 * j + 2] = e; 
          } 
        } 
      } 
    }

    /// <summary>
    /// Gray rows: a two-byte source (gray, then alpha) onto an opaque one-byte destination. Unlike
    /// the color overloads of this class, only alpha c is scaled by coverage; gray e is used as
    /// read.
    /// </summary>
    internal override void BlendGray8Row(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset) {
      byte fa = 0xff; 
      byte b, c, e;
      for (int f = 0; f < count; f++) { 
        if (coverage[coverageOffset + f] != 0) { 
          e = source[sourceOffset + 2 * f]; 
          c = source[sourceOffset + 2 * f + 1]; 
          if (coverage[coverageOffset + f] < 255) { 
            c = (byte)(c * coverage[coverageOffset + f] + 255 >> 8); 
          } 

          if (c != 0) { 
            b = destination[destinationOffset + f]; 

            byte e1 = (byte)(255 - fa); 
            byte fb = (byte)(255 - c); 
            // With fa = 255, e1 is 0, so the result is min(e*255, b*c) + b*(255−c), rounded.
            // Example with c = 255, e = 50, b = 120: min(12750, 30600) = 12750, and (12750+255)>>8
            // = 50.
            b = (byte)(Math.Min(e * fa, b * c) + e * e1 + b * fb + 255 >> 8); 

            destination[destinationOffset + f] = b; 
          } 
        } 
      } 
    }

    /// <summary>
    /// Gray destination with one color whose bits 8–15 are alpha and bits 0–7 gray; as in the gray
    /// row overload, only alpha is scaled by coverage.
    /// </summary>
    internal override void BlendGray8Row(byte[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset) {
      byte fa = 0xff; 
      byte b, c, e;
      for (int f = 0; f < count; f++) { 
        if (coverage[coverageOffset + f] != 0) { 
          c = (byte)(color >> 8 & 0xff); 
          e = (byte)(color & 0xff); 
          if (coverage[coverageOffset + f] < 255) { 
            c = (byte)(c * coverage[coverageOffset + f] + 255 >> 8); 
          } 

          if (c != 0) { 
            b = destination[destinationOffset + f]; 

            byte e1 = (byte)(255 - fa); 
            byte fb = (byte)(255 - c); 
            b = (byte)(Math.Min(e * fa, b * c) + e * e1 + b * fb + 255 >> 8); 

            destination[destinationOffset + f] = b; 
          } 
        } 
      } 
    }
  }	
}
