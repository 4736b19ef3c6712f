/*
 * Blends rows of pixels into a destination buffer: per channel it keeps the larger of two
 * cross-weighted premultiplied products, then adds the part each side covers alone. The overloads
 * differ only in pixel layout: packed 32-bit ints, four-byte red-green-blue-alpha, three-byte
 * red-green-blue over an opaque destination, one-byte gray over an opaque destination, and
 * two-byte gray-alpha. Each layout has a per-pixel source form and a solid-colour form. Every
 * overload scales source alpha by a one-byte-per-pixel mask, premultiplies both sides, combines
 * the channels and, where the layout stores alpha, merges alpha by the union rule. No fields are
 * kept, so calls never depend on one another.
 */
using System;
using Mivoza.Pdf;

namespace Mivoza.Pdf.Render.NETStandard
{
	/// <summary>
	/// Blend rule where each channel keeps the larger of the two premultiplied products, with the
	/// parts each side covers alone added on top. Every overload walks count pixels and
	/// skips any pixel whose mask byte is zero, so a zero count or an all-zero mask leaves the
	/// destination untouched.
	/// </summary>
	internal class PaneInfo : ConfigSerializer	
	{
		public PaneInfo() : base() 
		{
		}


		/// <summary>
		/// Packed 32-bit pixels with alpha in bits 24-31, then red, green and blue. The source is
		/// per-pixel from source at offset sourceOffset, the mask is coverage at offset
		/// coverageOffset, and the destination is destination at offset destinationOffset.
		/// </summary>
		internal override void Blend32BitRow(int[] destination, int destinationOffset, int count, int[] source, int sourceOffset, byte[] coverage, int coverageOffset)
		{
			byte dstAlpha, dstRed, dstGreen, dstBlue, dstPremulRed, dstPremulGreen, dstPremulBlue;
			byte srcAlpha, srcRed, srcGreen, srcBlue, srcPremulRed, srcPremulGreen, srcPremulBlue;
			// Pixel i uses index i in every buffer offset, so source, mask and destination must
			// each hold at least count entries past their offsets.
			for (int i = 0; i < count; i++)
			{
				// A zero mask byte skips the pixel before anything is read from source or
				// destination, so that pixel keeps its exact bytes with no rounding drift.
				if (coverage[coverageOffset + i] != 0)
				{
					srcAlpha = (byte)((source[sourceOffset + i] >> 24) & 0xFF);
					srcRed = (byte)((source[sourceOffset + i] >> 16) & 0xFF);
					srcGreen = (byte)((source[sourceOffset + i] >> 8) & 0xFF);
					srcBlue = (byte)((source[sourceOffset + i]) & 0xFF);

					// A full mask leaves alpha as it is. Scaling by 255 with this rounding would
					// also return the same value, since (a * 255 + 255) >> 8 equals a for every
					// byte, so the test only saves work.
					if (coverage[coverageOffset + i] < 0xFF)
					{
						// A partial mask scales alpha, rounding upward. Alpha 200 with mask 128
						// gives (25600 + 255) >> 8 = 100.
						srcAlpha = (byte)((srcAlpha * coverage[coverageOffset + i] + 0xFF) >> 8);
					}

					// Scaled alpha can be zero only when source alpha is already zero, because the
					// +0xFF term keeps any nonzero product at 1 or more. Such pixels leave the
					// destination as it is.
					if (srcAlpha != 0)
					{
						// Premultiplies each colour by the scaled alpha, so that partly covered
						// edges carry less colour. Red 200 at alpha 128 gives (25600 + 255) >> 8 =
						// 100.
						srcPremulRed = (byte)((srcRed * srcAlpha + 0xFF) >> 8);
						srcPremulGreen = (byte)((srcGreen * srcAlpha + 0xFF) >> 8);
						srcPremulBlue = (byte)((srcBlue * srcAlpha + 0xFF) >> 8);


						// The masks drop the sign bits that >> copies in when the packed int is
						// negative, which it is whenever alpha is 128 or more.
						dstAlpha = (byte)((destination[destinationOffset + i] >> 24) & 0xFF);
						dstRed = (byte)((destination[destinationOffset + i] >> 16) & 0xFF);
						dstGreen = (byte)((destination[destinationOffset + i] >> 8) & 0xFF);
						dstBlue = (byte)((destination[destinationOffset + i]) & 0xFF);

						dstPremulRed = (byte)((dstRed * dstAlpha + 0xFF) >> 8);
						dstPremulGreen = (byte)((dstGreen * dstAlpha + 0xFF) >> 8);
						dstPremulBlue = (byte)((dstBlue * dstAlpha + 0xFF) >> 8);


						// The inverse alphas weight the share that only one side covers: source
						// colour where the destination is clear, and destination colour where the
						// source is clear.
						byte dstInverse = (byte)(0xFF - dstAlpha);
						byte srcInverse = (byte)(0xFF - srcAlpha);

						// Every term is an int product of two bytes, so there is no overflow
						// before the shift. Example: source premultiplied red 100 at alpha 128
						// over destination red 50 at alpha 255 (premultiplied 50) gives max(25500,
						// 6400) + 100 * 0 + 50 * 127 + 255 = 32105, and 32105 >> 8 = 125.
						dstRed = (byte)((Math.Max(srcPremulRed * dstAlpha, dstPremulRed * srcAlpha) + srcPremulRed * dstInverse + dstPremulRed * srcInverse + 0xFF) >> 8);
						dstGreen = (byte)((Math.Max(srcPremulGreen * dstAlpha, dstPremulGreen * srcAlpha) + srcPremulGreen * dstInverse + dstPremulGreen * srcInverse + 0xFF) >> 8);
						dstBlue = (byte)((Math.Max(srcPremulBlue * dstAlpha, dstPremulBlue * srcAlpha) + srcPremulBlue * dstInverse + dstPremulBlue * srcInverse + 0xFF) >> 8);
        
						// Union of coverage, a + b - a*b with rounding, which stays within 0 to
						// 255. Alpha 128 over 255 gives 128 + 255 - ((32640 + 255) >> 8) = 383 -
						// 128 = 255.
						dstAlpha = (byte)(srcAlpha + dstAlpha - ((srcAlpha * dstAlpha + 0xFF) >> 8));

						// The four fields do not overlap, so + gives the same bits as |. An alpha
						// of 128 or more makes the stored int negative with the intended bit
						// pattern.
						destination[destinationOffset + i] = (dstAlpha << 24) + (dstRed << 16) + (dstGreen << 8) + (dstBlue);
					}
				}
			}
		}		


		/// <summary>
		/// The same blend with one solid source colour. The packed colour is color,
		/// coverage is the mask and coverageOffset is the mask offset. Red, green and blue are
		/// unpacked once outside the loop because they never change.
		/// </summary>
		internal override void Blend32BitRow(int[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset)
		{
			byte dstAlpha, dstRed, dstGreen, dstBlue, dstPremulRed, dstPremulGreen, dstPremulBlue;
			byte srcAlpha, srcPremulRed, srcPremulGreen, srcPremulBlue;
			// Colour channels are unpacked once, before the loop, because the colour is the same
			// for every pixel.
			byte srcRed = (byte)((color >> 16) & 0xFF);
			byte srcGreen = (byte)((color >> 8) & 0xFF);
			byte srcBlue = (byte)((color) & 0xFF);
			for (int i = 0; i < count; i++)
			{
				if (coverage[coverageOffset + i] != 0)
				{
					// Alpha is read again for each pixel because the mask scaling below overwrites
					// srcAlpha. Reading it once, outside the loop, would carry one pixel's scaled
					// value into the next.
					srcAlpha = (byte)((color >> 24) & 0xFF);

					if (coverage[coverageOffset + i] < 0xFF)
					{
						srcAlpha = (byte)((srcAlpha * coverage[coverageOffset + i] + 0xFF) >> 8);
					}

					if (srcAlpha != 0)
					{
						srcPremulRed = (byte)((srcRed * srcAlpha + 0xFF) >> 8);
						srcPremulGreen = (byte)((srcGreen * srcAlpha + 0xFF) >> 8);
						srcPremulBlue = (byte)((srcBlue * srcAlpha + 0xFF) >> 8);


						// The destination is still packed ints here, unpacked exactly as in the
						// per-pixel overload.
						dstAlpha = (byte)((destination[destinationOffset + i] >> 24) & 0xFF);
						dstRed = (byte)((destination[destinationOffset + i] >> 16) & 0xFF);
						dstGreen = (byte)((destination[destinationOffset + i] >> 8) & 0xFF);
						dstBlue = (byte)((destination[destinationOffset + i]) & 0xFF);

						dstPremulRed = (byte)((dstRed * dstAlpha + 0xFF) >> 8);
						dstPremulGreen = (byte)((dstGreen * dstAlpha + 0xFF) >> 8);
						dstPremulBlue = (byte)((dstBlue * dstAlpha + 0xFF) >> 8);
						byte dstInverse = (byte)(0xFF - dstAlpha);
						byte srcInverse = (byte)(0xFF - srcAlpha);

						dstRed = (byte)((Math.Max(srcPremulRed * dstAlpha, dstPremulRed * srcAlpha) + srcPremulRed * dstInverse + dstPremulRed * srcInverse + 0xFF) >> 8);
						dstGreen = (byte)((Math.Max(srcPremulGreen * dstAlpha, dstPremulGreen * srcAlpha) + srcPremulGreen * dstInverse + dstPremulGreen * srcInverse + 0xFF) >> 8);
						dstBlue = (byte)((Math.Max(srcPremulBlue * dstAlpha, dstPremulBlue * srcAlpha) + srcPremulBlue * dstInverse + dstPremulBlue * srcInverse + 0xFF) >> 8);
        
						dstAlpha = (byte)(srcAlpha + dstAlpha - ((srcAlpha * dstAlpha + 0xFF) >> 8));

						// Written back in the same alpha, red, green, blue bit order it was read
						// in.
						destination[destinationOffset + i] = (dstAlpha << 24) + (dstRed << 16) + (dstGreen << 8) + (dstBlue);
					}
				}
			}
		}



		/// <summary>
		/// Byte form of the 32-bit blend. Source and destination store four bytes per pixel in the
		/// order red, green, blue, alpha, so pixel i starts at offset + 4 * i. The mask still has
		/// one byte per pixel at coverageOffset + i.
		/// </summary>
		internal override void Blend32BitRow(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset)
		{
			byte dstAlpha, dstRed, dstGreen, dstBlue, dstPremulRed, dstPremulGreen, dstPremulBlue;
			byte srcAlpha, srcRed, srcGreen, srcBlue, srcPremulRed, srcPremulGreen, srcPremulBlue;
			for (int i = 0; i < count; i++)
			{
				if (coverage[coverageOffset + i] != 0)
				{
					srcRed = (byte)source[sourceOffset + 4 * i];
					srcGreen = (byte)source[sourceOffset + 4 * i + 1];
					srcBlue = (byte)source[sourceOffset + 4 * i + 2];
					srcAlpha = (byte)source[sourceOffset + 4 * i + 3];


					if (coverage[coverageOffset + i] < 0xFF)
					{
						srcAlpha = (byte)((srcAlpha * coverage[coverageOffset + i] + 0xFF) >> 8);
					}

					if (srcAlpha != 0)
					{
						srcPremulRed = (byte)((srcRed * srcAlpha + 0xFF) >> 8);
						srcPremulGreen = (byte)((srcGreen * srcAlpha + 0xFF) >> 8);
						srcPremulBlue = (byte)((srcBlue * srcAlpha + 0xFF) >> 8);

						dstRed = (byte)destination[destinationOffset + 4 * i];
						dstGreen = (byte)destination[destinationOffset + 4 * i + 1];
						dstBlue = (byte)destination[destinationOffset + 4 * i + 2];
						// Unlike the packed overloads, alpha is the last of the four bytes, not
						// the top bits of an int.
						dstAlpha = (byte)destination[destinationOffset + 4 * i + 3];

						dstPremulRed = (byte)((dstRed * dstAlpha + 0xFF) >> 8);
						dstPremulGreen = (byte)((dstGreen * dstAlpha + 0xFF) >> 8);
						dstPremulBlue = (byte)((dstBlue * dstAlpha + 0xFF) >> 8);


						byte dstInverse = (byte)(0xFF - dstAlpha);
						byte srcInverse = (byte)(0xFF - srcAlpha);

						dstRed = (byte)((Math.Max(srcPremulRed * dstAlpha, dstPremulRed * srcAlpha) + srcPremulRed * dstInverse + dstPremulRed * srcInverse + 0xFF) >> 8);
						dstGreen = (byte)((Math.Max(srcPremulGreen * dstAlpha, dstPremulGreen * srcAlpha) + srcPremulGreen * dstInverse + dstPremulGreen * srcInverse + 0xFF) >> 8);
						dstBlue = (byte)((Math.Max(srcPremulBlue * dstAlpha, dstPremulBlue * srcAlpha) + srcPremulBlue * dstInverse + dstPremulBlue * srcInverse + 0xFF) >> 8);
        
						// Alpha is merged by the same union rule and written into the fourth byte
						// of the pixel.
						dstAlpha = (byte)(srcAlpha + dstAlpha - ((srcAlpha * dstAlpha + 0xFF) >> 8));


						destination[destinationOffset + 4 * i] = dstRed;
						destination[destinationOffset + 4 * i + 1] = dstGreen;
						destination[destinationOffset + 4 * i + 2] = dstBlue;
						destination[destinationOffset + 4 * i + 3] = dstAlpha;
					}
				}
			}

		}		


		/// <summary>
		/// The colour argument is packed with alpha in the top byte, but the destination bytes are
		/// in red, green, blue, alpha order. The unpacking below maps one layout onto the other.
		/// </summary>
		internal override void Blend32BitRow(byte[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset)
		{
			byte dstAlpha, dstRed, dstGreen, dstBlue, dstPremulRed, dstPremulGreen, dstPremulBlue;
			byte srcAlpha, srcPremulRed, srcPremulGreen, srcPremulBlue;
			byte srcRed = (byte)((color >> 16) & 0xFF);
			byte srcGreen = (byte)((color >> 8) & 0xFF);
			byte srcBlue = (byte)((color) & 0xFF);

			for (int i = 0; i < count; i++)
			{
				if (coverage[coverageOffset + i] != 0)
				{
					// Read again for each pixel, for the same reason as in the packed solid-colour
					// overload.
					srcAlpha = (byte)((color >> 24) & 0xFF);

					if (coverage[coverageOffset + i] < 0xFF)
					{
						srcAlpha = (byte)((srcAlpha * coverage[coverageOffset + i] + 0xFF) >> 8);
					}

					if (srcAlpha != 0)
					{
						srcPremulRed = (byte)((srcRed * srcAlpha + 0xFF) >> 8);
						srcPremulGreen = (byte)((srcGreen * srcAlpha + 0xFF) >> 8);
						srcPremulBlue = (byte)((srcBlue * srcAlpha + 0xFF) >> 8);


						dstRed = (byte)destination[destinationOffset + 4 * i];
						dstGreen = (byte)destination[destinationOffset + 4 * i + 1];
						dstBlue = (byte)destination[destinationOffset + 4 * i + 2];
						dstAlpha = (byte)destination[destinationOffset + 4 * i + 3];

						dstPremulRed = (byte)((dstRed * dstAlpha + 0xFF) >> 8);
						dstPremulGreen = (byte)((dstGreen * dstAlpha + 0xFF) >> 8);
						dstPremulBlue = (byte)((dstBlue * dstAlpha + 0xFF) >> 8);

						byte dstInverse = (byte)(0xFF - dstAlpha);
						byte srcInverse = (byte)(0xFF - srcAlpha);

						dstRed = (byte)((Math.Max(srcPremulRed * dstAlpha, dstPremulRed * srcAlpha) + srcPremulRed * dstInverse + dstPremulRed * srcInverse + 0xFF) >> 8);
						dstGreen = (byte)((Math.Max(srcPremulGreen * dstAlpha, dstPremulGreen * srcAlpha) + srcPremulGreen * dstInverse + dstPremulGreen * srcInverse + 0xFF) >> 8);
						dstBlue = (byte)((Math.Max(srcPremulBlue * dstAlpha, dstPremulBlue * srcAlpha) + srcPremulBlue * dstInverse + dstPremulBlue * srcInverse + 0xFF) >> 8);
        
						dstAlpha = (byte)(srcAlpha + dstAlpha - ((srcAlpha * dstAlpha + 0xFF) >> 8));

						destination[destinationOffset + 4 * i] = dstRed;
						destination[destinationOffset + 4 * i + 1] = dstGreen;
						destination[destinationOffset + 4 * i + 2] = dstBlue;
						destination[destinationOffset + 4 * i + 3] = dstAlpha;
					}
				}
			}

		}


		/// <summary>
		/// Blends four-byte red-green-blue-alpha source pixels, read at stride 4, into a three-byte
		/// red-green-blue destination, read at stride 3. Destination alpha is fixed at 0xFF and is
		/// never written.
		/// </summary>
		internal override void BlendRgb24Row(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset)
		{
			// With destination alpha fixed at 255, dstInverse is zero, so the source-only term
			// drops out. Premultiplying by 255 also returns the stored byte unchanged: (c * 255 +
			// 255) >> 8 equals c for 0 to 255.
			byte dstAlpha = (byte)0xFF;
			byte dstRed, dstGreen, dstBlue, dstPremulRed, dstPremulGreen, dstPremulBlue;
			byte srcAlpha, srcRed, srcGreen, srcBlue, srcPremulRed, srcPremulGreen, srcPremulBlue;

			for (int i = 0; i < count; i++)
			{
				if (coverage[coverageOffset + i] != 0)
				{
					srcRed = (byte)source[sourceOffset + 4 * i];
					srcGreen = (byte)source[sourceOffset + 4 * i + 1];
					srcBlue = (byte)source[sourceOffset + 4 * i + 2];
					srcAlpha = (byte)source[sourceOffset + 4 * i + 3];

					if (coverage[coverageOffset + i] < 0xFF)
					{
						srcAlpha = (byte)((srcAlpha * coverage[coverageOffset + i] + 0xFF) >> 8);
					}

					if (srcAlpha != 0)
					{
						srcPremulRed = (byte)((srcRed * srcAlpha + 0xFF) >> 8);
						srcPremulGreen = (byte)((srcGreen * srcAlpha + 0xFF) >> 8);
						srcPremulBlue = (byte)((srcBlue * srcAlpha + 0xFF) >> 8);

						dstRed = (byte)destination[destinationOffset + 3 * i];
						dstGreen = (byte)destination[destinationOffset + 3 * i + 1];
						dstBlue = (byte)destination[destinationOffset + 3 * i + 2];

						dstPremulRed = (byte)((dstRed * dstAlpha + 0xFF) >> 8);
						dstPremulGreen = (byte)((dstGreen * dstAlpha + 0xFF) >> 8);
						dstPremulBlue = (byte)((dstBlue * dstAlpha + 0xFF) >> 8);


						byte dstInverse = (byte)(0xFF - dstAlpha);
						byte srcInverse = (byte)(0xFF - srcAlpha);

						// With dstAlpha 255 this becomes (max(Sp * 255, D * Sa) + D * (255 - Sa) +
						// 255) >> 8. Source red 255 at alpha 255 over destination red 0 gives
						// (65025 + 0 + 0 + 255) >> 8 = 255.
						dstRed = (byte)((Math.Max(srcPremulRed * dstAlpha, dstPremulRed * srcAlpha) + srcPremulRed * dstInverse + dstPremulRed * srcInverse + 0xFF) >> 8);
						dstGreen = (byte)((Math.Max(srcPremulGreen * dstAlpha, dstPremulGreen * srcAlpha) + srcPremulGreen * dstInverse + dstPremulGreen * srcInverse + 0xFF) >> 8);
						dstBlue = (byte)((Math.Max(srcPremulBlue * dstAlpha, dstPremulBlue * srcAlpha) + srcPremulBlue * dstInverse + dstPremulBlue * srcInverse + 0xFF) >> 8);

						// Only the three colour bytes are stored; the layout has no alpha byte to
						// update.
						destination[destinationOffset + 3 * i] = dstRed;
						destination[destinationOffset + 3 * i + 1] = dstGreen;
						destination[destinationOffset + 3 * i + 2] = dstBlue;
					}
				}
			}
		}	
	


		/// <summary>
		/// Solid-colour form of the three-byte blend. The colour's top byte is the alpha that the
		/// mask scales for each pixel, and the destination is treated as opaque.
		/// </summary>
		internal override void BlendRgb24Row(byte[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset)
		{
			byte dstAlpha = (byte)0xFF;
			byte dstRed, dstGreen, dstBlue, dstPremulRed, dstPremulGreen, dstPremulBlue, srcAlpha;
			byte srcRed = (byte)((color >> 16) & 0xFF);
			byte srcGreen = (byte)((color >> 8) & 0xFF);
			byte srcBlue = (byte)((color) & 0xFF);
			byte srcPremulRed, srcPremulGreen, srcPremulBlue;

			for (int i = 0; i < count; i++)
			{
				if (coverage[coverageOffset + i] != 0)
				{
					// Taken from the colour again on every pixel because the mask scaling below
					// overwrites it.
					srcAlpha = (byte)((color >> 24) & 0xFF);

					if (coverage[coverageOffset + i] < 0xFF)
					{
						srcAlpha = (byte)((srcAlpha * coverage[coverageOffset + i] + 0xFF) >> 8);
					}

					if (srcAlpha != 0)
					{
						srcPremulRed = (byte)((srcRed * srcAlpha + 0xFF) >> 8);
						srcPremulGreen = (byte)((srcGreen * srcAlpha + 0xFF) >> 8);
						srcPremulBlue = (byte)((srcBlue * srcAlpha + 0xFF) >> 8);


						dstRed = (byte)destination[destinationOffset + 3 * i];
						dstGreen = (byte)destination[destinationOffset + 3 * i + 1];
						dstBlue = (byte)destination[destinationOffset + 3 * i + 2];

						dstPremulRed = (byte)((dstRed * dstAlpha + 0xFF) >> 8);
						dstPremulGreen = (byte)((dstGreen * dstAlpha + 0xFF) >> 8);
						dstPremulBlue = (byte)((dstBlue * dstAlpha + 0xFF) >> 8);

						byte dstInverse = (byte)(0xFF - dstAlpha);
						byte srcInverse = (byte)(0xFF - srcAlpha);

						// The same reduced formula as the per-pixel three-byte overload, because
						// destination alpha is constant.
						dstRed = (byte)((Math.Max(srcPremulRed * dstAlpha, dstPremulRed * srcAlpha) + srcPremulRed * dstInverse + dstPremulRed * srcInverse + 0xFF) >> 8);
						dstGreen = (byte)((Math.Max(srcPremulGreen * dstAlpha, dstPremulGreen * srcAlpha) + srcPremulGreen * dstInverse + dstPremulGreen * srcInverse + 0xFF) >> 8);
						dstBlue = (byte)((Math.Max(srcPremulBlue * dstAlpha, dstPremulBlue * srcAlpha) + srcPremulBlue * dstInverse + dstPremulBlue * srcInverse + 0xFF) >> 8);

						destination[destinationOffset + 3 * i] = dstRed;
						destination[destinationOffset + 3 * i + 1] = dstGreen;
						destination[destinationOffset + 3 * i + 2] = dstBlue;
					}
				}
			}
		}



		/// <summary>
		/// Source pixels are two bytes, gray then alpha, at stride 2. The destination is one gray
		/// byte per pixel at stride 1 and is treated as opaque.
		/// </summary>
		internal override void BlendGray8Row(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset)
		{
			byte dstAlpha = (byte)0xFF;
			byte dstGray, dstPremulGray, srcAlpha, srcGray, srcPremulGray;

			for (int i = 0; i < count; i++)
			{
				if (coverage[coverageOffset + i] != 0)
				{
					srcGray = (byte)source[sourceOffset + 2 * i];
					srcAlpha = (byte)source[sourceOffset + 2 * i + 1];

					if (coverage[coverageOffset + i] < 0xFF)
					{
						srcAlpha = (byte)((srcAlpha * coverage[coverageOffset + i] + 0xFF) >> 8);
					}

					if (srcAlpha != 0)
					{
						srcPremulGray = (byte)((srcGray * srcAlpha + 0xFF) >> 8);

						// The destination index uses stride 1 while the source above uses stride
						// 2. The two buffers advance at different rates.
						dstGray = (byte)destination[destinationOffset + i];

						dstPremulGray = (byte)((dstGray * dstAlpha + 0xFF) >> 8);


						byte dstInverse = (byte)(0xFF - dstAlpha);
						byte srcInverse = (byte)(0xFF - srcAlpha);

						// One channel with the same rule. dstInverse is zero here, so the
						// source-only term adds nothing.
						dstGray = (byte)((Math.Max(srcPremulGray * dstAlpha, dstPremulGray * srcAlpha) + srcPremulGray * dstInverse + dstPremulGray * srcInverse + 0xFF) >> 8);

						destination[destinationOffset + i] = dstGray;
					}
				}
			}
		}	
	


		/// <summary>
		/// Solid gray form over a one-byte opaque destination. Gray sits in bits 0 to 7 of color
		/// and alpha in bits 8 to 15, unlike the 32-bit forms, where alpha is the top byte.
		/// </summary>
		internal override void BlendGray8Row(byte[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset)
		{
			byte dstAlpha = (byte)0xFF;
			byte dstGray, dstPremulGray, srcAlpha, srcPremulGray;
			byte srcGray = (byte)((color) & 0xFF);

			for (int i = 0; i < count; i++)
			{
				if (coverage[coverageOffset + i] != 0)
				{
					// Alpha comes from the second byte of the colour and is re-read on each pixel
					// because the scaling below overwrites it.
					srcAlpha = (byte)((color >> 8) & 0xFF);

					if (coverage[coverageOffset + i] < 0xFF)
					{
						srcAlpha = (byte)((srcAlpha * coverage[coverageOffset + i] + 0xFF) >> 8);
					}

					if (srcAlpha != 0)
					{
						srcPremulGray = (byte)((srcGray * srcAlpha + 0xFF) >> 8);

						dstGray = (byte)destination[destinationOffset + i];
						dstPremulGray = (byte)((dstGray * dstAlpha + 0xFF) >> 8);

						byte dstInverse = (byte)(0xFF - dstAlpha);
						byte srcInverse = (byte)(0xFF - srcAlpha);

						// Gray 255 at full mask and alpha 255, over any destination gray, gives
						// (65025 + 0 + 0 + 255) >> 8 = 255.
						dstGray = (byte)((Math.Max(srcPremulGray * dstAlpha, dstPremulGray * srcAlpha) + srcPremulGray * dstInverse + dstPremulGray * srcInverse + 0xFF) >> 8);

						destination[destinationOffset + i] = dstGray;
					}
				}
			}
		}


		/// <summary>
		/// Source and destination both store two bytes per pixel, gray then alpha, at stride 2.
		/// This is the only gray form whose destination alpha varies and is written back.
		/// </summary>
		internal override void BlendGrayAlphaRow(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset)
		{
			byte dstAlpha;
			byte dstGray, dstPremulGray, srcAlpha, srcGray, srcPremulGray;

			for (int i = 0; i < count; i++)
			{
				if (coverage[coverageOffset + i] != 0)
				{
					srcGray = (byte)source[sourceOffset + 2 * i];
					srcAlpha = (byte)source[sourceOffset + 2 * i + 1];


					if (coverage[coverageOffset + i] < 0xFF)
					{
						srcAlpha = (byte)((srcAlpha * coverage[coverageOffset + i] + 0xFF) >> 8);
					}

					if (srcAlpha != 0)
					{
						srcPremulGray = (byte)((srcGray * srcAlpha + 0xFF) >> 8);

						dstGray = (byte)(destination[destinationOffset + 2 * i]);
						// Destination alpha is read from the pixel rather than fixed, so
						// dstInverse can be nonzero and the source-only term takes part.
						dstAlpha = (byte)(destination[destinationOffset + 2 * i + 1]);

						dstPremulGray = (byte)((dstGray * dstAlpha + 0xFF) >> 8);


						byte dstInverse = (byte)(0xFF - dstAlpha);
						byte srcInverse = (byte)(0xFF - srcAlpha);

						// Example: source gray 200 at alpha 128 (premultiplied 100) over a clear
						// destination (alpha 0) gives (max(0, 0) + 100 * 255 + 0 + 255) >> 8 =
						// 100.
						dstGray = (byte)((Math.Max(srcPremulGray * dstAlpha, dstPremulGray * srcAlpha) + srcPremulGray * dstInverse + dstPremulGray * srcInverse + 0xFF) >> 8);

						// Union alpha. In the clear-destination example it becomes 128 + 0 - ((0 +
						// 255) >> 8) = 128.
						dstAlpha = (byte)(srcAlpha + dstAlpha - ((srcAlpha * dstAlpha + 0xFF) >> 8));

						destination[destinationOffset + 2 * i] = dstGray;
						destination[destinationOffset + 2 * i + 1] = dstAlpha;

					}
				}
			}
		}	
	


		/// <summary>
		/// Solid-colour form of the gray-alpha blend. Gray sits in bits 0 to 7 of color and alpha
		/// in bits 8 to 15, as in the one-byte gray overload.
		/// </summary>
		internal override void BlendGrayAlphaRow(byte[] destination, int destinationOffset, int count, int color, byte[] coverage, int coverageOffset)
		{
			byte dstAlpha, dstGray, dstPremulGray, srcAlpha, srcPremulGray;
			byte srcGray = (byte)((color) & 0xFF);

			for (int i = 0; i < count; i++)
			{
				if (coverage[coverageOffset + i] != 0)
				{
					// Re-read on each pixel because the mask scaling below overwrites srcAlpha.
					srcAlpha = (byte)((color >> 8) & 0xFF);

					if (coverage[coverageOffset + i] < 0xFF)
					{
						srcAlpha = (byte)((srcAlpha * coverage[coverageOffset + i] + 0xFF) >> 8);
					}

					if (srcAlpha != 0)
					{
						srcPremulGray = (byte)((srcGray * srcAlpha + 0xFF) >> 8);

						dstGray = (byte)(destination[destinationOffset + 2 * i]);
						dstAlpha = (byte)(destination[destinationOffset + 2 * i + 1]);

						dstPremulGray = (byte)((dstGray * dstAlpha + 0xFF) >> 8);


						byte dstInverse = (byte)(0xFF - dstAlpha);
						byte srcInverse = (byte)(0xFF - srcAlpha);

						dstGray = (byte)((Math.Max(srcPremulGray * dstAlpha, dstPremulGray * srcAlpha) + srcPremulGray * dstInverse + dstPremulGray * srcInverse + 0xFF) >> 8);

						// Merged by the union rule. The result is written back with the gray byte
						// as the pixel's second byte.
						dstAlpha = (byte)(srcAlpha + dstAlpha - ((srcAlpha * dstAlpha + 0xFF) >> 8));

						destination[destinationOffset + 2 * i] = dstGray;
						destination[destinationOffset + 2 * i + 1] = dstAlpha;
					}
				}
			}
		}
	}
}
