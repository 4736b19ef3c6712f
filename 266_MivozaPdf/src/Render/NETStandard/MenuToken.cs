/*
 * Composites a row of pixels, or one fixed colour, onto a destination row under a coverage mask,
 * using the three-branch soft-light formula computed per channel in doubles. For each covered
 * pixel, the source colour and alpha are scaled by coverage into fractions of 1. The destination
 * colour is taken straight as a fraction, with its alpha forced to at least 1/255. Each channel
 * picks a branch by comparing the source colour with half the source alpha and the destination
 * colour with an eighth of the destination alpha. The colours are rounded back to bytes, and the
 * new alpha is the integer union a + b − a·b/255. Four overloads cover int ARGB and 4-byte pixels,
 * each taking either a source row or a single colour.
 */
using System ;
using System.Security.Principal ;

namespace Mivoza.Pdf.Render.NETStandard
{
	internal class MenuToken : ConfigSerializer
	{
		internal override void Blend32BitRow ( int [ ] destination , int destinationOffset , int count , int [ ] source , int sourceOffset , byte [ ] coverage , int coverageOffset )
		{
			// m11 is the source alpha and m12, m7 and m8 the source colours. m7 is reused for the
			// destination's low byte once its fraction m14 has been taken.
			byte m6 , m7 , m8 , m9 , m10 , m11 , m12 ;

			for ( int m5 = 0 ; m5 < count ; m5 ++ )
			{
				if ( coverage [ coverageOffset + m5 ] != 0 )
				{
					m11 = ( byte ) ( source [ sourceOffset + m5 ] >> 24 & 0xff ) ;
					m12 = ( byte ) ( source [ sourceOffset + m5 ] >> 16 & 0xff ) ;
					m7 = ( byte ) ( source [ sourceOffset + m5 ] >> 8 & 0xff ) ;
					m8 = ( byte ) ( source [ sourceOffset + m5 ] & 0xff ) ;
					// Each fraction is c·coverage/65025, that is (c/255)·(coverage/255). Colour
					// and alpha are both scaled by coverage, but colour is not multiplied by
					// alpha. Example: c = 255, coverage = 128 gives 32640/65025 ≈ 0.502.
					double m13 = m12 * coverage [ coverageOffset + m5 ] / 65025d ;
					double m14 = m7 * coverage [ coverageOffset + m5 ] / 65025d ;
					double m15 = m8 * coverage [ coverageOffset + m5 ] / 65025d ;
					double m16 = m11 * coverage [ coverageOffset + m5 ] / 65025d ;
					// A zero source alpha after scaling leaves the pixel unchanged.
					if ( m16 > 0 )
					{
						m6 = ( byte ) ( destination [ destinationOffset + m5 ] >> 24 & 0xff ) ;
						m9 = ( byte ) ( destination [ destinationOffset + m5 ] >> 16 & 0xff ) ;
						m10 = ( byte ) ( destination [ destinationOffset + m5 ] >> 8 & 0xff ) ;
						m7 = ( byte ) ( destination [ destinationOffset + m5 ] & 0xff ) ;
						double m17 = m9 / 255d ;
						double m18 = m10 / 255d ;
						double m19 = m7 / 255d ;
						// A zero destination alpha is replaced by 1 so that m20 is never zero,
						// which keeps the divisions by m20 below finite; the stored alpha m6
						// itself stays 0.
						double m20 = ( m6 == 0 ? 1 : m6 ) / 255d ;
						// The integer source alpha is scaled by coverage separately, with (a·c +
						// 255) >> 8, for the alpha union below. The double m16 was already scaled
						// above.
						if ( coverage [ coverageOffset + m5 ] < 255 )
						{
							m11 = ( byte ) ( ( m11 * coverage [ coverageOffset + m5 ] + 255 ) >> 8 ) ;
						}

						// Branch 1 is taken when the source colour is below half the source alpha.
						// Example: Sc = 0.25, Sa = 1, Dc = 0.5, Da = 1 gives 0.5·(1 + 0.5·(−0.5))
						// = 0.375.
						if ( 2 * m13 < m16 )
						{
							m17 = m17 * ( m16 + ( 1 - m17 / m20 ) * ( 2 * m13 - m16 ) ) + m13 * ( 1 - m20 ) + m17 * ( 1 - m16 ) ;
						}
						else if ( 8 * m17 <= m20 )
						{
							m17 = m17 * ( m16 + ( 1 - m17 / m20 ) * ( 2 * m13 - m16 ) * ( 3 - 8 * m17 / m20 ) ) + m13 * ( 1 - m20 ) + m17 * ( 1 - m16 ) ;
						}
						else
						{
							m17 = m17 * m16 + ( Math.Sqrt ( m17 / m20 ) * m20 - m17 ) * ( 2 * m13 - m16 ) + m13 * ( 1 - m20 ) + m17 * ( 1 - m16 ) ;
						}

						// The second and third channels repeat the same three branches with their
						// own fractions.
						if ( 2 * m14 < m16 )
						{
							m18 = m18 * ( m16 + ( 1 - m18 / m20 ) * ( 2 * m14 - m16 ) ) + m14 * ( 1 - m20 ) + m18 * ( 1 - m16 ) ;
						}
						else if ( 8 * m18 <= m20 )
						{
							m18 = m18 * ( m16 + ( 1 - m18 / m20 ) * ( 2 * m14 - m16 ) * ( 3 - 8 * m18 / m20 ) ) + m14 * ( 1 - m20 ) + m18 * ( 1 - m16 ) ;
						}
						else
						{
							m18 = m18 * m16 + ( Math.Sqrt ( m18 / m20 ) * m20 - m18 ) * ( 2 * m14 - m16 ) + m14 * ( 1 - m20 ) + m18 * ( 1 - m16 ) ;
						}

						if ( 2 * m15 < m16 )
						{
							m19 = m19 * ( m16 + ( 1 - m19 / m20 ) * ( 2 * m15 - m16 ) ) + m15 * ( 1 - m20 ) + m19 * ( 1 - m16 ) ;
						}
						else if ( 8 * m19 <= m20 )
						{
							m19 = m19 * ( m16 + ( 1 - m19 / m20 ) * ( 2 * m15 - m16 ) * ( 3 - 8 * m19 / m20 ) ) + m15 * ( 1 - m20 ) + m19 * ( 1 - m16 ) ;
						}
						else
						{
							m19 = m19 * m16 + ( Math.Sqrt ( m19 / m20 ) * m20 - m19 ) * ( 2 * m15 - m16 ) + m15 * ( 1 - m20 ) + m19 * ( 1 - m16 ) ;
						}

						// Adding 0.5 before the byte cast rounds to nearest. Example: 0.375·255 +
						// 0.5 = 96.125, stored as 96.
						m9 = ( byte ) (m17 * 255 + 0.5) ;
						m10 = ( byte ) (m18 * 255 + 0.5) ;
						m7 = ( byte ) (m19 * 255 + 0.5) ;
						// The new alpha uses the integer union a + b − ((a·b + 255) >> 8), with
						// the coverage-scaled source alpha and the original destination alpha
						// rather than the substituted 1.
						m6 = ( byte ) ( m11 + m6 - ( ( m11 * m6 + 255 ) >> 8 ) ) ;
						destination [ destinationOffset + m5 ] = ( m6 << 24 ) + ( m9 << 16 ) + ( m10 << 8 ) + m7 ;
					}
				}
			}
		}

		/// <summary>
		/// Same soft-light blend as the row overload, but with one packed ARGB colour for every
		/// pixel.
		/// </summary>
		internal override void Blend32BitRow ( int [ ] destination , int destinationOffset , int count , int color , byte [ ] coverage , int coverageOffset )
		{
			byte m6 , m7 , m8 , m9 ;
			// The fixed colour is unpacked once before the loop, so these four bytes must not be
			// overwritten inside it.
			byte m10 = ( byte ) ( color >> 24 & 0xff ) ;
			byte m11 = ( byte ) ( color >> 16 & 0xff ) ;
			byte m12 = ( byte ) ( color >> 8 & 0xff ) ;
			byte m13 = ( byte ) ( color & 0xff ) ;
			for ( int m5 = 0 ; m5 < count ; m5 ++ )
			{
				if ( coverage [ coverageOffset + m5 ] != 0 )
				{
					double m14 = m11 * coverage [ coverageOffset + m5 ] / 65025d ;
					double m15 = m12 * coverage [ coverageOffset + m5 ] / 65025d ;
					double m16 = m13 * coverage [ coverageOffset + m5 ] / 65025d ;
					double m17 = m10 * coverage [ coverageOffset + m5 ] / 65025d ;
					if ( m17 > 0 )
					{
						m6 = ( byte ) ( destination [ destinationOffset + m5 ] >> 24 & 0xff ) ;
						m7 = ( byte ) ( destination [ destinationOffset + m5 ] >> 16 & 0xff ) ;
						m8 = ( byte ) ( destination [ destinationOffset + m5 ] >> 8 & 0xff ) ;
						m9 = ( byte ) ( destination [ destinationOffset + m5 ] & 0xff ) ;
						double m18 = m7 / 255d ;
						double m19 = m8 / 255d ;
						double m20 = m9 / 255d ;
						// As in the row overload, a zero destination alpha becomes 1/255 only for
						// the divisions; m6 still holds 0 for the alpha union.
						double m21 = ( m6 == 0 ? 1 : m6 ) / 255d ;
						// m22 takes the coverage-scaled alpha, so m10 keeps the unscaled alpha for
						// the next pixel.
						byte m22 = m10 ;
						if ( coverage [ coverageOffset + m5 ] < 255 )
						{
							m22 = ( byte ) ( ( m10 * coverage [ coverageOffset + m5 ] + 255 ) >> 8 ) ;
						}

						if ( 2 * m14 < m17 )
						{
							m18 = m18 * ( m17 + ( 1 - m18 / m21 ) * ( 2 * m14 - m17 ) ) + m14 * ( 1 - m21 ) + m18 * ( 1 - m17 ) ;
						}
						else if ( 8 * m18 <= m21 )
						{
							m18 = m18 * ( m17 + ( 1 - m18 / m21 ) * ( 2 * m14 - m17 ) * ( 3 - 8 * m18 / m21 ) ) + m14 * ( 1 - m21 ) + m18 * ( 1 - m17 ) ;
						}
						else
						{
							m18 = m18 * m17 + ( Math.Sqrt ( m18 / m21 ) * m21 - m18 ) * ( 2 * m14 - m17 ) + m14 * ( 1 - m21 ) + m18 * ( 1 - m17 ) ;
						}

						if ( 2 * m15 < m17 )
						{
							m19 = m19 * ( m17 + ( 1 - m19 / m21 ) * ( 2 * m15 - m17 ) ) + m15 * ( 1 - m21 ) + m19 * ( 1 - m17 ) ;
						}
						else if ( 8 * m19 <= m21 )
						{
							m19 = m19 * ( m17 + ( 1 - m19 / m21 ) * ( 2 * m15 - m17 ) * ( 3 - 8 * m19 / m21 ) ) + m15 * ( 1 - m21 ) + m19 * ( 1 - m17 ) ;
						}
						else
						{
							m19 = m19 * m17 + ( Math.Sqrt ( m19 / m21 ) * m21 - m19 ) * ( 2 * m15 - m17 ) + m15 * ( 1 - m21 ) + m19 * ( 1 - m17 ) ;
						}

						if ( 2 * m16 < m17 )
						{
							m20 = m20 * ( m17 + ( 1 - m20 / m21 ) * ( 2 * m16 - m17 ) ) + m16 * ( 1 - m21 ) + m20 * ( 1 - m17 ) ;
						}
						else if ( 8 * m20 <= m21 )
						{
							m20 = m20 * ( m17 + ( 1 - m20 / m21 ) * ( 2 * m16 - m17 ) * ( 3 - 8 * m20 / m21 ) ) + m16 * ( 1 - m21 ) + m20 * ( 1 - m17 ) ;
						}
						else
						{
							m20 = m20 * m17 + ( Math.Sqrt ( m20 / m21 ) * m21 - m20 ) * ( 2 * m16 - m17 ) + m16 * ( 1 - m21 ) + m20 * ( 1 - m17 ) ;
						}

						m7 = ( byte ) (m18 * 255 + 0.5) ;
						m8 = ( byte ) (m19 * 255 + 0.5) ;
						m9 = ( byte ) (m20 * 255 + 0.5) ;
						// The alpha union uses m22, the coverage-scaled colour alpha, with the
						// destination alpha read for this pixel.
						m6 = ( byte ) ( m22 + m6 - ( ( m22 * m6 + 255 ) >> 8 ) ) ;
						destination [ destinationOffset + m5 ] = ( m6 << 24 ) + ( m7 << 16 ) + ( m8 << 8 ) + m9 ;
					}
				}
			}
		}

		internal override void Blend32BitRow ( byte [ ] destination , int destinationOffset , int count , byte [ ] source , int sourceOffset , byte [ ] coverage , int coverageOffset )
		{
			byte m6 , m7 , m8 , m9 , m10 , m11 , m12 ;

			for ( int m5 = 0 ; m5 < count ; m5 ++ )
			{
				if ( coverage [ coverageOffset + m5 ] != 0 )
				{
					// Byte layout: three colour bytes then alpha at offset 3, four bytes per
					// pixel, so offsets and array sizes count bytes.
					m11 = source [ sourceOffset + 4 * m5 ] ;
					m7 = source [ sourceOffset + 4 * m5 + 1 ] ;
					m8 = source [ sourceOffset + 4 * m5 + 2 ] ;
					m12 = source [ sourceOffset + 4 * m5 + 3 ] ;
					double m13 = m11 * coverage [ coverageOffset + m5 ] / 65025d ;
					double m14 = m7 * coverage [ coverageOffset + m5 ] / 65025d ;
					double m15 = m8 * coverage [ coverageOffset + m5 ] / 65025d ;
					double m16 = m12 * coverage [ coverageOffset + m5 ] / 65025d ;
					if ( m16 > 0 )
					{
						m9 = destination [ destinationOffset + 4 * m5 ] ;
						m10 = destination [ destinationOffset + 4 * m5 + 1 ] ;
						m6 = destination [ destinationOffset + 4 * m5 + 2 ] ;
						// m8, the source's third colour, is reused for the destination alpha; its
						// fraction m15 was already taken above.
						m8 = destination [ destinationOffset + 4 * m5 + 3 ] ;
						double m17 = m9 / 255d ;
						double m18 = m10 / 255d ;
						double m19 = m6 / 255d ;
						double m20 = ( m8 == 0 ? 1 : m8 ) / 255d ;
						if ( coverage [ coverageOffset + m5 ] < 255 )
						{
							// m12, the source alpha byte, is scaled by coverage only for the
							// integer alpha union below.
							m12 = ( byte ) ( ( m12 * coverage [ coverageOffset + m5 ] + 255 ) >> 8 ) ;
						}

						if ( 2 * m13 < m16 )
						{
							m17 = m17 * ( m16 + ( 1 - m17 / m20 ) * ( 2 * m13 - m16 ) ) + m13 * ( 1 - m20 ) + m17 * ( 1 - m16 ) ;
						}
						else if ( 8 * m17 <= m20 )
						{
							m17 = m17 * ( m16 + ( 1 - m17 / m20 ) * ( 2 * m13 - m16 ) * ( 3 - 8 * m17 / m20 ) ) + m13 * ( 1 - m20 ) + m17 * ( 1 - m16 ) ;
						}
						else
						{
							m17 = m17 * m16 + ( Math.Sqrt ( m17 / m20 ) * m20 - m17 ) * ( 2 * m13 - m16 ) + m13 * ( 1 - m20 ) + m17 * ( 1 - m16 ) ;
						}

						if ( 2 * m14 < m16 )
						{
							m18 = m18 * ( m16 + ( 1 - m18 / m20 ) * ( 2 * m14 - m16 ) ) + m14 * ( 1 - m20 ) + m18 * ( 1 - m16 ) ;
						}
						else if ( 8 * m18 <= m20 )
						{
							m18 = m18 * ( m16 + ( 1 - m18 / m20 ) * ( 2 * m14 - m16 ) * ( 3 - 8 * m18 / m20 ) ) + m14 * ( 1 - m20 ) + m18 * ( 1 - m16 ) ;
						}
						else
						{
							m18 = m18 * m16 + ( Math.Sqrt ( m18 / m20 ) * m20 - m18 ) * ( 2 * m14 - m16 ) + m14 * ( 1 - m20 ) + m18 * ( 1 - m16 ) ;
						}

						if ( 2 * m15 < m16 )
						{
							m19 = m19 * ( m16 + ( 1 - m19 / m20 ) * ( 2 * m15 - m16 ) ) + m15 * ( 1 - m20 ) + m19 * ( 1 - m16 ) ;
						}
						else if ( 8 * m19 <= m20 )
						{
							m19 = m19 * ( m16 + ( 1 - m19 / m20 ) * ( 2 * m15 - m16 ) * ( 3 - 8 * m19 / m20 ) ) + m15 * ( 1 - m20 ) + m19 * ( 1 - m16 ) ;
						}
						else
						{
							m19 = m19 * m16 + ( Math.Sqrt ( m19 / m20 ) * m20 - m19 ) * ( 2 * m15 - m16 ) + m15 * ( 1 - m20 ) + m19 * ( 1 - m16 ) ;
						}

						m9 = ( byte ) (m17 * 255 + 0.5) ;
						m10 = ( byte ) (m18 * 255 + 0.5) ;
						m6 = ( byte ) (m19 * 255 + 0.5) ;
						// The colours go back to bytes 0–2 and the joined alpha to byte 3.
						m8 = ( byte ) ( m12 + m8 - ( ( m12 * m8 + 255 ) >> 8 ) ) ;
						destination [ destinationOffset + 4 * m5 ] = m9 ;
						destination [ destinationOffset + 4 * m5 + 1 ] = m10 ;
						destination [ destinationOffset + 4 * m5 + 2 ] = m6 ;
						destination [ destinationOffset + 4 * m5 + 3 ] = m8 ;
					}
				}
			}
		}

		internal override void Blend32BitRow ( byte [ ] destination , int destinationOffset , int count , int color , byte [ ] coverage , int coverageOffset )
		{
			byte m6 , m7 , m8 , m9 ;
			// Packed colour bits 16–23, 8–15 and 0–7 pair with destination bytes 0, 1 and 2. The
			// top byte is alpha and is blended into byte 3.
			byte m10 = ( byte ) ( color >> 24 & 0xff ) ;
			byte m11 = ( byte ) ( color >> 16 & 0xff ) ;
			byte m12 = ( byte ) ( color >> 8 & 0xff ) ;
			byte m13 = ( byte ) ( color & 0xff ) ;
			for ( int m5 = 0 ; m5 < count ; m5 ++ )
			{
				if ( coverage [ coverageOffset + m5 ] != 0 )
				{
					double m14 = m11 * coverage [ coverageOffset + m5 ] / 65025d ;
					double m15 = m12 * coverage [ coverageOffset + m5 ] / 65025d ;
					double m16 = m13 * coverage [ coverageOffset + m5 ] / 65025d ;
					double m17 = m10 * coverage [ coverageOffset + m5 ] / 65025d ;
					if ( m17 > 0 )
					{
						m9 = destination [ destinationOffset + 4 * m5 ] ;
						m6 = destination [ destinationOffset + 4 * m5 + 1 ] ;
						m7 = destination [ destinationOffset + 4 * m5 + 2 ] ;
						m8 = destination [ destinationOffset + 4 * m5 + 3 ] ;
						double m18 = m9 / 255d ;
						double m19 = m6 / 255d ;
						double m20 = m7 / 255d ;
						double m21 = ( m8 == 0 ? 1 : m8 ) / 255d ;
						// m22 receives the coverage-scaled alpha so that m10, unpacked once
						// outside the loop, stays unscaled for later pixels.
						byte m22 = m10 ;
						if ( coverage [ coverageOffset + m5 ] < 255 )
						{
							m22 = ( byte ) ( ( m10 * coverage [ coverageOffset + m5 ] + 255 ) >> 8 ) ;
						}

						if ( 2 * m14 < m17 )
						{
							m18 = m18 * ( m17 + ( 1 - m18 / m21 ) * ( 2 * m14 - m17 ) ) + m14 * ( 1 - m21 ) + m18 * ( 1 - m17 ) ;
						}
						else if ( 8 * m18 <= m21 )
						{
							m18 = m18 * ( m17 + ( 1 - m18 / m21 ) * ( 2 * m14 - m17 ) * ( 3 - 8 * m18 / m21 ) ) + m14 * ( 1 - m21 ) + m18 * ( 1 - m17 ) ;
						}
						else
						{
							m18 = m18 * m17 + ( Math.Sqrt ( m18 / m21 ) * m21 - m18 ) * ( 2 * m14 - m17 ) + m14 * ( 1 - m21 ) + m18 * ( 1 - m17 ) ;
						}

						if ( 2 * m15 < m17 )
						{
							m19 = m19 * ( m17 + ( 1 - m19 / m21 ) * ( 2 * m15 - m17 ) ) + m15 * ( 1 - m21 ) + m19 * ( 1 - m17 ) ;
						}
						else if ( 8 * m19 <= m21 )
						{
							m19 = m19 * ( m17 + ( 1 - m19 / m21 ) * ( 2 * m15 - m17 ) * ( 3 - 8 * m19 / m21 ) ) + m15 * ( 1 - m21 ) + m19 * ( 1 - m17 ) ;
						}
						else
						{
							m19 = m19 * m17 + ( Math.Sqrt ( m19 / m21 ) * m21 - m19 ) * ( 2 * m15 - m17 ) + m15 * ( 1 - m21 ) + m19 * ( 1 - m17 ) ;
						}

						if ( 2 * m16 < m17 )
						{
							m20 = m20 * ( m17 + ( 1 - m20 / m21 ) * ( 2 * m16 - m17 ) ) + m16 * ( 1 - m21 ) + m20 * ( 1 - m17 ) ;
						}
						else if ( 8 * m20 <= m21 )
						{
							m20 = m20 * ( m17 + ( 1 - m20 / m21 ) * ( 2 * m16 - m17 ) * ( 3 - 8 * m20 / m21 ) ) + m16 * ( 1 - m21 ) + m20 * ( 1 - m17 ) ;
						}
						else
						{
							m20 = m20 * m17 + ( Math.Sqrt ( m20 / m21 ) * m21 - m20 ) * ( 2 * m16 - m17 ) + m16 * ( 1 - m21 ) + m20 * ( 1 - m17 ) ;
						}

						m9 = ( byte ) (m18 * 255 + 0.5) ;
						m6 = ( byte ) (m19 * 255 + 0.5) ;
						m7 = ( byte ) (m20 * 255 + 0.5) ;
						m8 = ( byte ) ( m22 + m8 - ( ( m22 * m8 + 255 ) >> 8 ) ) ;
						destination [ destinationOffset + 4 * m5 ] = m9 ;
						destination [ destinationOffset + 4 * m5 + 1 ] = m6 ;
						destination [ destinationOffset + 4 * m5 + 2 ] = m7 ;
						destination [ destinationOffset + 4 * m5 + 3 ] = m8 ;
					}
				}
			}
		}
	}
}
