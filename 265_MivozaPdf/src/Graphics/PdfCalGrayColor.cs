using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents device-independent CalGray colorspace. 
	/// </summary>
	public class PdfCalGrayColor : PdfColor
	{
		private double gray;
        
		/// <summary>
		/// Initializes a new Instance of the PdfCalGrayColor class with specified color space.
		/// </summary>
		/// <param name="colorSpace">Represents the color space</param>
		public PdfCalGrayColor(PdfCalGrayColorSpace colorSpace) : base(colorSpace) { }
        
		/// <summary>
		/// Gets or sets gray component.
		/// </summary>
		/// <value>
		/// Value of gray conponent. Must be in the range [0:1].
		/// </value>
		public double Gray
		{
			get
			{
				return gray;
			}
			set
			{
				// Values outside 0 to 1 throw, so the field always stays within the valid range.
				if (value < 0 || value > 1)
				{
					throw new System.ArgumentOutOfRangeException("Gray", "Gray cannot be less than 0 or greater than 1");
				}

				gray = value;
			}
		}

		/// <summary>
		/// Determines whether two PdfCalGrayColor instances are equal.
		/// </summary>
		/// <param name="obj">The object to be compared with the current instance.</param>
		/// <returns>true if the specified object is the same as the current instance; otherwise, false.</returns>
		public override bool Equals(object obj)
		{
			PdfCalGrayColor pdfCalGrayColor = obj as PdfCalGrayColor;

			if (pdfCalGrayColor == null)
			{
				return false;
			}

			// Colors in different color spaces are unequal even with the same gray value.
			if (!this.ColorSpace.Equals(pdfCalGrayColor.ColorSpace))
			{
				return false;
			}

			return pdfCalGrayColor.Gray == this.Gray;
		}

		/// <summary>
		/// Returns the hash code of the color.
		/// </summary>
		/// <returns>The hash code.</returns>
		public override int GetHashCode()
		{
			// Only the gray value is hashed; equal colors always share it because Equals requires
			// equal gray.
			return gray.GetHashCode();
		}
		
		/// <summary>
		/// Returns copy of the color.
		/// </summary>
		/// <returns></returns>
		public override PdfColor Copy()
		{
			// The color space object is shared with the copy, not duplicated.
			return new PdfCalGrayColor(this.ColorSpace as PdfCalGrayColorSpace) { Gray = Gray };
		}
        
		internal override int WriteComponents(double[] values, int offset)
		{
			values[offset] = gray;
            
			// Returns the number of slots written, one for a single gray component.
			return 1;
		}
	}
}
