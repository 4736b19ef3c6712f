/*
 * Composites a row of source pixels, or one fixed colour, onto a destination row under a per-pixel
 * coverage mask, for 32-bit ARGB ints, 4-byte pixels, 3-byte pixels and 1-byte gray. Every
 * overload follows the same path: skip zero coverage, scale the source by coverage, skip if its
 * alpha is then zero, premultiply colour by alpha, combine each channel with the destination as s
 * + d − s·d, and join the alphas the same way. The 32-bit variants then divide colour by the new
 * alpha to store it straight. The 24-bit and gray variants treat the destination as opaque and
 * write the result directly. The methods share no state.
 */
using System.Security.Principal ;

namespace Mivoza.Pdf.Render.NETStandard
{
	class ActivityLoader : ConfigSerializer
	{
		/// <summary>
		/// Blends a row of ARGB ints from a source row into a destination row, one mask byte per
		/// pixel; count is the pixel count.
		/// </summary>
		internal override void Blend32BitRow ( int [ ] destination , int destinationOffset , int count , int [ ] source , int sourceOffset , byte [ ] coverage , int coverageOffset )
		{
			// Per-pixel scratch bytes: m12–m15 hold the source alpha and colours, m16–m18 the
			// premultiplied source colours, m6–m9 the destination alpha and colours, and m10, m11
			// and m19 the premultiplied destination colours.
			byte m6 , m7 , m8 , m9 , m10 , m11 , m12 , m13 , m14 , m15 , m16 , m17 , m18 , m19 ;

			// m5 indexes the pixel: each step reads one mask byte at coverageOffset + m5 and one
			// int at sourceOffset + m5 and destinationOffset + m5, so all three arrays must hold
			// count entries past their offsets.
			for ( int m5 = 0 ; m5 < count ; m5 ++ )
			{
				// Zero coverage leaves the destination pixel exactly as it was.
				if ( coverage [ coverageOffset + m5 ] != 0 )
				{
					// Unpacks the int as alpha in bits 24–31, then the three colour channels from
					// the high byte to the low byte.
					m12 = ( byte ) ( source [ sourceOffset + m5 ] >> 24 & 0xff ) ;
					m13 = ( byte ) ( source [ sourceOffset + m5 ] >> 16 & 0xff ) ;
					m14 = ( byte ) ( source [ sourceOffset + m5 ] >> 8 & 0xff ) ;
					m15 = ( byte ) ( source [ sourceOffset + m5 ] & 0xff ) ;
					// Full coverage skips the scaling, since (c·255 + 255) >> 8 already returns c.
					// Below 255, each channel and the alpha are multiplied by coverage/255.
					// Example: c = 200, coverage = 128 gives (25600 + 255) >> 8 = 100.
					if ( coverage [ coverageOffset + m5 ] < 255 )
					{
						m13 = ( byte ) ( ( m13 * coverage [ coverageOffset + m5 ] + 255 ) >> 8 ) ;
						m14 = ( byte ) ( ( m14 * coverage [ coverageOffset + m5 ] + 255 ) >> 8 ) ;
						m15 = ( byte ) ( ( m15 * coverage [ coverageOffset + m5 ] + 255 ) >> 8 ) ;
						m12 = ( byte ) ( ( m12 * coverage [ coverageOffset + m5 ] + 255 ) >> 8 ) ;
					}

					// A source alpha of zero after scaling contributes nothing, so the pixel is
					// left unchanged. This check also makes the new alpha computed below at least
					// 1, which keeps the later division by m6 from dividing by zero.
					if ( m12 != 0 )
					{
						// Premultiplies the source colours by the source alpha, using (a·b + 255)
						// >> 8 as a fast a·b/255 that keeps 0 and 255 exact. Example: 128·128
						// gives (16384 + 255) >> 8 = 64, against an exact 64.25.
						m16 = ( byte ) ( ( m13 * m12 + 255 ) >> 8 ) ;
						m17 = ( byte ) ( ( m14 * m12 + 255 ) >> 8 ) ;
						m18 = ( byte ) ( ( m15 * m12 + 255 ) >> 8 ) ;
						// The destination pixel is read only here, after the early exits, with the
						// same bit layout as the source.
						m6 = ( byte ) ( destination [ destinationOffset + m5 ] >> 24 & 0xff ) ;
						m7 = ( byte ) ( destination [ destinationOffset + m5 ] >> 16 & 0xff ) ;
						m8 = ( byte ) ( destination [ destinationOffset + m5 ] >> 8 & 0xff ) ;
						m9 = ( byte ) ( destination [ destinationOffset + m5 ] & 0xff ) ;
						// The destination colour is stored straight, so it is premultiplied by its
						// own alpha before combining; a fully transparent destination therefore
						// contributes nothing.
						m10 = ( byte ) ( ( m7 * m6 + 255 ) >> 8 ) ;
						m11 = ( byte ) ( ( m8 * m6 + 255 ) >> 8 ) ;
						m19 = ( byte ) ( ( m9 * m6 + 255 ) >> 8 ) ;
						// Each premultiplied channel becomes s + d − s·d, which never falls below
						// the larger input. Example: s = 100, d = 50 gives 150 − ((5000 + 255) >>
						// 8) = 150 − 20 = 130.
						m7 = ( byte ) ( m16 + m10 - ( ( m16 * m10 + 255 ) >> 8 ) ) ;
						m8 = ( byte ) ( m17 + m11 - ( ( m17 * m11 + 255 ) >> 8 ) ) ;
						m9 = ( byte ) ( m18 + m19 - ( ( m18 * m19 + 255 ) >> 8 ) ) ;
						// Alphas join by the same rule, so the result is at least as opaque as
						// either input. This overwrites m6, which the destination
						// premultiplication above had to use first.
						m6 = ( byte ) ( m12 + m6 - ( ( m12 * m6 + 255 ) >> 8 ) ) ;
						// The stored colour is divided back by the new alpha so it is straight
						// again.
						m7 = ( byte ) System.Math.Min ( 255 , ( m7 * 255 + m6 / 2 ) / m6 ) ;
						m8 = ( byte ) System.Math.Min ( 255 , ( m8 * 255 + m6 / 2 ) / m6 ) ;
						m9 = ( byte ) System.Math.Min ( 255 , ( m9 * 255 + m6 / 2 ) / m6 ) ;
						// Repacks alpha into the top byte. An alpha of 128 or more sets the sign
						// bit, which makes the int negative but keeps the bit pattern.
						destination [ destinationOffset + m5 ] = ( m6 << 24 ) + ( m7 << 16 ) + ( m8 << 8 ) + m9 ;
					}
				}
			}
		}

		/// <summary>
		/// Same blend as the int-source overload, but the source is one packed ARGB colour applied
		/// to every pixel, so only the mask varies along the row.
		/// </summary>
		internal override void Blend32BitRow ( int [ ] destination , int destinationOffset , int count , int color , byte [ ] coverage , int coverageOffset )
		{
			byte m6 , m7 , m8 , m9 , m10 , m11 , m12 , m13 , m14 , m15 , m16 , m17 , m18 , m19 ;

			for ( int m5 = 0 ; m5 < count ; m5 ++ )
			{
				if ( coverage [ coverageOffset + m5 ] != 0 )
				{
					// The colour is unpacked again for each covered pixel, because the coverage
					// scaling below overwrites m12–m15 in place.
					m12 = ( byte ) ( color >> 24 & 0xff ) ;
					m13 = ( byte ) ( color >> 16 & 0xff ) ;
					m14 = ( byte ) ( color >> 8 & 0xff ) ;
					m15 = ( byte ) ( color & 0xff ) ;
					if ( coverage [ coverageOffset + m5 ] < 255 )
					{
						m13 = ( byte ) ( ( m13 * coverage [ coverageOffset + m5 ] + 255 ) >> 8 ) ;
						m14 = ( byte ) ( ( m14 * coverage [ coverageOffset + m5 ] + 255 ) >> 8 ) ;
						m15 = ( byte ) ( ( m15 * coverage [ coverageOffset + m5 ] + 255 ) >> 8 ) ;
						m12 = ( byte ) ( ( m12 * coverage [ coverageOffset + m5 ] + 255 ) >> 8 ) ;
					}

					if ( m12 != 0 )
					{
						m16 = ( byte ) ( ( m13 * m12 + 255 ) >> 8 ) ;
						m17 = ( byte ) ( ( m14 * m12 + 255 ) >> 8 ) ;
						m18 = ( byte ) ( ( m15 * m12 + 255 ) >> 8 ) ;
						m6 = ( byte ) ( destination [ destinationOffset + m5 ] >> 24 & 0xff ) ;
						m7 = ( byte ) ( destination [ destinationOffset + m5 ] >> 16 & 0xff ) ;
						m8 = ( byte ) ( destination [ destinationOffset + m5 ] >> 8 & 0xff ) ;
						m9 = ( byte ) ( destination [ destinationOffset + m5 ] & 0xff ) ;
						m10 = ( byte ) ( ( m7 * m6 + 255 ) >> 8 ) ;
						m11 = ( byte ) ( ( m8 * m6 + 255 ) >> 8 ) ;
						m19 = ( byte ) ( ( m9 * m6 + 255 ) >> 8 ) ;
						m7 = ( byte ) ( m16 + m10 - ( ( m16 * m10 + 255 ) >> 8 ) ) ;
						m8 = ( byte ) ( m17 + m11 - ( ( m17 * m11 + 255 ) >> 8 ) ) ;
						m9 = ( byte ) ( m18 + m19 - ( ( m18 * m19 + 255 ) >> 8 ) ) ;
						m6 = ( byte ) ( m12 + m6 - ( ( m12 * m6 + 255 ) >> 8 ) ) ;
						// Divides back by the new alpha with rounding, (c·255 + a/2) / a, capped
						// at 255. Example: c = 64, a = 128 gives (16320 + 64) / 128 = 128.
						m7 = ( byte ) System.Math.Min ( 255 , ( m7 * 255 + m6 / 2 ) / m6 ) ;
						m8 = ( byte ) System.Math.Min ( 255 , ( m8 * 255 + m6 / 2 ) / m6 ) ;
						m9 = ( byte ) System.Math.Min ( 255 , ( m9 * 255 + m6 / 2 ) / m6 ) ;
						destination [ destinationOffset + m5 ] = ( m6 << 24 ) + ( m7 << 16 ) + ( m8 << 8 ) + m9 ;
					}
				}
			}
		}

		/// <summary>
		/// Each pixel occupies four bytes, three colour bytes then alpha at offset 3, in both
		/// source and destination. Offsets count bytes, so each array needs 4·count bytes past its
		/// offset.
		/// </summary>
		internal override void Blend32BitRow ( byte [ ] destination , int destinationOffset , int count , byte [ ] source , int sourceOffset , byte [ ] coverage , int coverageOffset )
		{
			byte m6 , m7 , m8 , m9 , m10 , m11 , m12 , m13 , m14 , m15 , m16 , m17 , m18 , m19 ;

			for ( int m5 = 0 ; m5 < count ; m5 ++ )
			{
				if ( coverage [ coverageOffset + m5 ] != 0 )
				{
					m12 = source [ sourceOffset + 4 * m5 ] ;
					m13 = source [ sourceOffset + 4 * m5 + 1 ] ;
					m14 = source [ sourceOffset + 4 * m5 + 2 ] ;
					m15 = source [ sourceOffset + 4 * m5 + 3 ] ;
					if ( coverage [ coverageOffset + m5 ] < 255 )
					{
						m12 = ( byte ) ( ( m12 * coverage [ coverageOffset + m5 ] + 255 ) >> 8 ) ;
						m13 = ( byte ) ( ( m13 * coverage [ coverageOffset + m5 ] + 255 ) >> 8 ) ;
						m14 = ( byte ) ( ( m14 * coverage [ coverageOffset + m5 ] + 255 ) >> 8 ) ;
						m15 = ( byte ) ( ( m15 * coverage [ coverageOffset + m5 ] + 255 ) >> 8 ) ;
					}

					// Here the alpha is m15, the byte at offset 3, unlike the int overloads where
					// alpha is the top byte.
					if ( m15 != 0 )
					{
						m16 = ( byte ) ( ( m12 * m15 + 255 ) >> 8 ) ;
						m17 = ( byte ) ( ( m13 * m15 + 255 ) >> 8 ) ;
						m18 = ( byte ) ( ( m14 * m15 + 255 ) >> 8 ) ;
						// Register use differs from the int overloads: m8–m10 hold the destination
						// colours, m6 its alpha, and m11, m12 and m19 the premultiplied
						// destination colours. m12 can be reused because the source colours are
						// already folded into m16–m18.
						m8 = destination [ destinationOffset + 4 * m5 ] ;
						m9 = destination [ destinationOffset + 4 * m5 + 1 ] ;
						m10 = destination [ destinationOffset + 4 * m5 + 2 ] ;
						m6 = destination [ destinationOffset + 4 * m5 + 3 ] ;
						m11 = ( byte ) ( ( m8 * m6 + 255 ) >> 8 ) ;
						m12 = ( byte ) ( ( m9 * m6 + 255 ) >> 8 ) ;
						m19 = ( byte ) ( ( m10 * m6 + 255 ) >> 8 ) ;
						m8 = ( byte ) ( m16 + m11 - ( ( m16 * m11 + 255 ) >> 8 ) ) ;
						m9 = ( byte ) ( m17 + m12 - ( ( m17 * m12 + 255 ) >> 8 ) ) ;
						m10 = ( byte ) ( m18 + m19 - ( ( m18 * m19 + 255 ) >> 8 ) ) ;
						// The new alpha joins the source alpha m15 with the destination alpha;
						// since m15 is nonzero here, m6 is at least 1 for the divisions that
						// follow.
						m6 = ( byte ) ( m15 + m6 - ( ( m15 * m6 + 255 ) >> 8 ) ) ;
						m8 = ( byte ) System.Math.Min ( 255 , ( m8 * 255 + m6 / 2 ) / m6 ) ;
						m9 = ( byte ) System.Math.Min ( 255 , ( m9 * 255 + m6 / 2 ) / m6 ) ;
						m10 = ( byte ) System.Math.Min ( 255 , ( m10 * 255 + m6 / 2 ) / m6 ) ;
						// Writes the straight colours back to bytes 0–2 and the alpha to byte 3,
						// the same layout they were read in.
						destination [ destinationOffset + 4 * m5 ] = m8 ;
						destination [ destinationOffset + 4 * m5 + 1 ] = m9 ;
						destination [ destinationOffset + 4 * m5 + 2 ] = m10 ;
						destination [ destinationOffset + 4 * m5 + 3 ] = m6 ;
					}
				}
			}
		}

		internal override void Blend32BitRow ( byte [ ] destination , int destinationOffset , int count , int color , byte [ ] coverage , int coverageOffset )
		{
			byte m6 , m7 , m8 , m9 , m10 , m11 , m12 , m13 , m14 , m15 , m16 , m17 , m18 , m19 ;

			for ( int m5 = 0 ; m5 < count ; m5 ++ )
			{
				if ( coverage [ coverageOffset + m5 ] != 0 )
				{
					// The packed colour maps onto byte pixels as follows: bits 16–23 go to byte 0,
					// bits 8–15 to byte 1 and the low byte to byte 2, while the top byte is alpha
					// and is blended into byte 3.
					m12 = ( byte ) ( color >> 24 & 0xff ) ;
					m13 = ( byte ) ( color >> 16 & 0xff ) ;
					m14 = ( byte ) ( color >> 8 & 0xff ) ;
					m15 = ( byte ) ( color & 0xff ) ;
					if ( coverage [ coverageOffset + m5 ] < 255 )
					{
						m13 = ( byte ) ( ( m13 * coverage [ coverageOffset + m5 ] + 255 ) >> 8 ) ;
						m14 = ( byte ) ( ( m14 * coverage [ coverageOffset + m5 ] + 255 ) >> 8 ) ;
						m15 = ( byte ) ( ( m15 * coverage [ coverageOffset + m5 ] + 255 ) >> 8 ) ;
						m12 = ( byte ) ( ( m12 * coverage [ coverageOffset + m5 ] + 255 ) >> 8 ) ;
					}

					if ( m12 != 0 )
					{
						m16 = ( byte ) ( ( m13 * m12 + 255 ) >> 8 ) ;
						m17 = ( byte ) ( ( m14 * m12 + 255 ) >> 8 ) ;
						m18 = ( byte ) ( ( m15 * m12 + 255 ) >> 8 ) ;
						m8 = destination [ destinationOffset + 4 * m5 ] ;
						m9 = destination [ destinationOffset + 4 * m5 + 1 ] ;
						m10 = destination [ destinationOffset + 4 * m5 + 2 ] ;
						m6 = destination [ destinationOffset + 4 * m5 + 3 ] ;
						m11 = ( byte ) ( ( m8 * m6 + 255 ) >> 8 ) ;
						// m7 is otherwise unused in this overload and holds the second
						// premultiplied destination colour.
						m7 = ( byte ) ( ( m9 * m6 + 255 ) >> 8 ) ;
						m19 = ( byte ) ( ( m10 * m6 + 255 ) >> 8 ) ;
						m8 = ( byte ) ( m16 + m11 - ( ( m16 * m11 + 255 ) >> 8 ) ) ;
						m9 = ( byte ) ( m17 + m7 - ( ( m17 * m7 + 255 ) >> 8 ) ) ;
						m10 = ( byte ) ( m18 + m19 - ( ( m18 * m19 + 255 ) >> 8 ) ) ;
						m6 = ( byte ) ( m12 + m6 - ( ( m12 * m6 + 255 ) >> 8 ) ) ;
						m8 = ( byte ) System.Math.Min ( 255 , ( m8 * 255 + m6 / 2 ) / m6 ) ;
						m9 = ( byte ) System.Math.Min ( 255 , ( m9 * 255 + m6 / 2 ) / m6 ) ;
						m10 = ( byte ) System.Math.Min ( 255 , ( m10 * 255 + m6 / 2 ) / m6 ) ;
						destination [ destinationOffset + 4 * m5 ] = m8 ;
						destination [ destinationOffset + 4 * m5 + 1 ] = m9 ;
						destination [ destinationOffset + 4 * m5 + 2 ] = m10 ;
						destination [ destinationOffset + 4 * m5 + 3 ] = m6 ;
					}
				}
			}
		}

		internal override void BlendRgb24Row ( byte [ ] destination , int destinationOffset , int count , byte [ ] source , int sourceOffset , byte [ ] coverage , int coverageOffset )
		{
			// Destination pixels are three bytes with no alpha, and m5 = 0xFF treats every one of
			// them as fully opaque. Source pixels are four bytes with alpha at offset 3.
			byte m5 = 0xFF ;
			byte m6 , m7 , m8 , m9 , m10 , m11 , m12 , m13 , m14 , m15 , m16 , m17 , m18 ;
			for ( int m19 = 0 ; m19 < count ; m19 ++ )
			{
				if ( coverage [ coverageOffset + m19 ] != 0 )
				{
					m10 = source [ sourceOffset + 4 * m19 ] ;
					m11 = source [ sourceOffset + 4 * m19 + 1 ] ;
					m12 = source [ sourceOffset + 4 * m19 + 2 ] ;
					m9 = source [ sourceOffset + 4 * m19 + 3 ] ;
					if ( coverage [ coverageOffset + m19 ] < 255 )
					{
						m10 = ( byte ) ( ( m10 * coverage [ coverageOffset + m19 ] + 255 ) >> 8 ) ;
						m11 = ( byte ) ( ( m11 * coverage [ coverageOffset + m19 ] + 255 ) >> 8 ) ;
						m12 = ( byte ) ( ( m12 * coverage [ coverageOffset + m19 ] + 255 ) >> 8 ) ;
						m9 = ( byte ) ( ( m9 * coverage [ coverageOffset + m19 ] + 255 ) >> 8 ) ;
					}

					if ( m9 != 0 )
					{
						m13 = ( byte ) ( ( m10 * m9 + 255 ) >> 8 ) ;
						m14 = ( byte ) ( ( m11 * m9 + 255 ) >> 8 ) ;
						m15 = ( byte ) ( ( m12 * m9 + 255 ) >> 8 ) ;
						m6 = destination [ destinationOffset + 3 * m19 ] ;
						m7 = destination [ destinationOffset + 3 * m19 + 1 ] ;
						m8 = destination [ destinationOffset + 3 * m19 + 2 ] ;
						// Multiplying by m5 = 255 returns the byte unchanged, since (d·255 + 255)
						// >> 8 = d for every d from 0 to 255. Example: d = 200 gives 51255 >> 8 =
						// 200.
						m16 = ( byte ) ( ( m6 * m5 + 255 ) >> 8 ) ;
						m17 = ( byte ) ( ( m7 * m5 + 255 ) >> 8 ) ;
						m18 = ( byte ) ( ( m8 * m5 + 255 ) >> 8 ) ;
						// With an opaque destination, no alpha is kept or divided out, so the
						// premultiplied result is written straight back, three bytes per pixel.
						// The destination therefore needs 3·count bytes past its offset.
						m6 = ( byte ) ( m13 + m16 - ( ( m13 * m16 + 255 ) >> 8 ) ) ;
						m7 = ( byte ) ( m14 + m17 - ( ( m14 * m17 + 255 ) >> 8 ) ) ;
						m8 = ( byte ) ( m15 + m18 - ( ( m15 * m18 + 255 ) >> 8 ) ) ;
						destination [ destinationOffset + 3 * m19 ] = m6 ;
						destination [ destinationOffset + 3 * m19 + 1 ] = m7 ;
						destination [ destinationOffset + 3 * m19 + 2 ] = m8 ;
					}
				}
			}
		}

		internal override void BlendRgb24Row ( byte [ ] destination , int destinationOffset , int count , int color , byte [ ] coverage , int coverageOffset )
		{
			byte m5 = 0xFF ;
			byte m6 , m7 , m8 , m9 , m10 , m11 , m12 , m13 , m14 , m15 , m16 , m17 , m18 ;
			for ( int m19 = 0 ; m19 < count ; m19 ++ )
			{
				if ( coverage [ coverageOffset + m19 ] != 0 )
				{
					// Bits 16–23 go to destination byte 0, bits 8–15 to byte 1 and the low byte to
					// byte 2. The top byte is read last into m9 as the alpha that weights them.
					m10 = ( byte ) ( color >> 16 & 0xff ) ;
					m11 = ( byte ) ( color >> 8 & 0xff ) ;
					m12 = ( byte ) ( color & 0xff ) ;
					m9 = ( byte ) ( color >> 24 & 0xff ) ;
					if ( coverage [ coverageOffset + m19 ] < 255 )
					{
						m10 = ( byte ) ( ( m10 * coverage [ coverageOffset + m19 ] + 255 ) >> 8 ) ;
						m11 = ( byte ) ( ( m11 * coverage [ coverageOffset + m19 ] + 255 ) >> 8 ) ;
						m12 = ( byte ) ( ( m12 * coverage [ coverageOffset + m19 ] + 255 ) >> 8 ) ;
						m9 = ( byte ) ( ( m9 * coverage [ coverageOffset + m19 ] + 255 ) >> 8 ) ;
					}

					if ( m9 != 0 )
					{
						m13 = ( byte ) ( ( m10 * m9 + 255 ) >> 8 ) ;
						m14 = ( byte ) ( ( m11 * m9 + 255 ) >> 8 ) ;
						m15 = ( byte ) ( ( m12 * m9 + 255 ) >> 8 ) ;
						m6 = destination [ destinationOffset + 3 * m19 ] ;
						m7 = destination [ destinationOffset + 3 * m19 + 1 ] ;
						m8 = destination [ destinationOffset + 3 * m19 + 2 ] ;
						m16 = ( byte ) ( ( m6 * m5 + 255 ) >> 8 ) ;
						m17 = ( byte ) ( ( m7 * m5 + 255 ) >> 8 ) ;
						m18 = ( byte ) ( ( m8 * m5 + 255 ) >> 8 ) ;
						m6 = ( byte ) ( m13 + m16 - ( ( m13 * m16 + 255 ) >> 8 ) ) ;
						m7 = ( byte ) ( m14 + m17 - ( ( m14 * m17 + 255 ) >> 8 ) ) ;
						m8 = ( byte ) ( m15 + m18 - ( ( m15 * m18 + 255 ) >> 8 ) ) ;
						destination [ destinationOffset + 3 * m19 ] = m6 ;
						destination [ destinationOffset + 3 * m19 + 1 ] = m7 ;
						destination [ destinationOffset + 3 * m19 + 2 ] = m8 ;
					}
				}
			}
		}

		internal override void BlendGray8Row ( byte [ ] destination , int destinationOffset , int count , byte [ ] source , int sourceOffset , byte [ ] coverage , int coverageOffset )
		{
			// Source pixels are two bytes, gray then alpha. Destination pixels are one gray byte
			// treated as opaque through m5 = 0xFF, so only the gray value is updated.
			byte m5 = 0xFF ;
			byte m6 , m7 , m8 , m9 , m10 ;
			for ( int m11 = 0 ; m11 < count ; m11 ++ )
			{
				if ( coverage [ coverageOffset + m11 ] != 0 )
				{
					m9 = source [ sourceOffset + 2 * m11 ] ;
					m8 = source [ sourceOffset + 2 * m11 + 1 ] ;
					if ( coverage [ coverageOffset + m11 ] < 255 )
					{
						m9 = ( byte ) ( ( m9 * coverage [ coverageOffset + m11 ] + 255 ) >> 8 ) ;
						m8 = ( byte ) ( ( m8 * coverage [ coverageOffset + m11 ] + 255 ) >> 8 ) ;
					}

					// Example with full coverage: source gray 200 and alpha 128 give m10 = (25600
					// + 255) >> 8 = 100. A destination of 100 then becomes 100 + 100 − ((10000 +
					// 255) >> 8) = 200 − 40 = 160.
					if ( m8 != 0 )
					{
						m10 = ( byte ) ( ( m9 * m8 + 255 ) >> 8 ) ;
						m6 = destination [ destinationOffset + m11 ] ;
						m7 = ( byte ) ( ( m6 * m5 + 255 ) >> 8 ) ;
						m6 = ( byte ) ( m10 + m7 - ( ( m10 * m7 + 255 ) >> 8 ) ) ;
						destination [ destinationOffset + m11 ] = m6 ;
					}
				}
			}
		}

		internal override void BlendGray8Row ( byte [ ] destination , int destinationOffset , int count , int color , byte [ ] coverage , int coverageOffset )
		{
			byte m5 = 0xFF ;
			byte m6 , m7 , m8 , m9 , m10 ;
			for ( int m11 = 0 ; m11 < count ; m11 ++ )
			{
				if ( coverage [ coverageOffset + m11 ] != 0 )
				{
					// The colour packs alpha in bits 8–15 and gray in the low byte; bits above 15
					// are ignored.
					m8 = ( byte ) ( color >> 8 & 0xff ) ;
					m9 = ( byte ) ( color & 0xff ) ;
					if ( coverage [ coverageOffset + m11 ] < 255 )
					{
						m9 = ( byte ) ( ( m9 * coverage [ coverageOffset + m11 ] + 255 ) >> 8 ) ;
						m8 = ( byte ) ( ( m8 * coverage [ coverageOffset + m11 ] + 255 ) >> 8 ) ;
					}

					if ( m8 != 0 )
					{
						m10 = ( byte ) ( ( m9 * m8 + 255 ) >> 8 ) ;
						m6 = destination [ destinationOffset + m11 ] ;
						m7 = ( byte ) ( ( m6 * m5 + 255 ) >> 8 ) ;
						m6 = ( byte ) ( m10 + m7 - ( ( m10 * m7 + 255 ) >> 8 ) ) ;
						destination [ destinationOffset + m11 ] = m6 ;
					}
				}
			}
		}
	}
}
