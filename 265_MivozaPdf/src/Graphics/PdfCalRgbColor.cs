using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents device-independent CalRGB colorspace. 
	/// </summary>
	public class PdfCalRgbColor : PdfColor
	{
		private double red;
		private double green;
		private double blue;

		/// <summary>
		/// Initializes a new Instance of the PdfCalRgbColor class with specified color space.
		/// </summary>
		/// <param name="colorSpace">Represents the color space</param>
		public PdfCalRgbColor(PdfCalRgbColorSpace colorSpace) : base(colorSpace) { }

		/// <summary>
		/// Gets or sets red component.
		/// </summary>
		/// <value>
		/// Value of red component. Must be in the range [0:1].
		/// </value>
		public double Red
		{
			get
			{
				return red;
			}
			set
			{
				// Each channel rejects values outside 0 to 1 with an exception.
				if (value < 0 || value > 1)
				{
					throw new System.ArgumentOutOfRangeException("Red", "Red cannot be less than 0 or greater than 1");
				}

				red = value;
			}
		}

		/// <summary>
		/// Gets or sets green component.
		/// </summary>
		/// <value>
		/// Value of green component. Must be in the range [0:1].
		/// </value>
		public double Green
		{
			get
			{
				return green;
			}
			set
			{
				if (value < 0 || value > 1)
				{
					throw new System.ArgumentOutOfRangeException("Green", "Green cannot be less than 0 or greater than 1");
				}

				green = value;
			}
		}

		/// <summary>
		/// Gets or sets blue component.
		/// </summary>
		/// <value>
		/// Value of blue component. Must be in the range [0:1].
		/// </value>
		public double Blue
		{
			get
			{
				return blue;
			}
			set
			{
				if (value < 0 || value > 1)
				{
					throw new System.ArgumentOutOfRangeException("Blue", "Blue cannot be less than 0 or greater than 1");
				}

				blue = value;
			}
		}

		/// <summary>
		/// Determines whether two PdfCalRgbColor instances are equal.
		/// </summary>
		/// <param name="obj">The object to be compared with the current instance.</param>
		/// <returns>true if the specified object is the same as the current instance; otherwise, false.</returns>
		public override bool Equals(object obj)
		{
			PdfCalRgbColor pdfCalRgbColor = obj as PdfCalRgbColor;

			if (pdfCalRgbColor == null)
			{
				return false;
			}

			// Colors from different color spaces are never equal.
			if (!this.ColorSpace.Equals(pdfCalRgbColor.ColorSpace))
			{
				return false;
			}

			if (pdfCalRgbColor.Red == this.Red && pdfCalRgbColor.Green == this.Green && pdfCalRgbColor.Blue == this.Blue)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns the hash code of the color.
		/// </summary>
		/// <returns>The hash code.</returns>
		public override int GetHashCode()
		{
			// The weighted sum can collide, for example red 0.1 with green 0 equals red 0 with
			// green 1, but equal colors always hash the same.
			return (red * 100 + green * 10 + blue).GetHashCode();
		}

		/// <summary>
		/// Returns copy of the color.
		/// </summary>
		/// <returns></returns>
		public override PdfColor Copy()
		{
			// The copy shares the same color space instance.
			return new PdfCalRgbColor(this.ColorSpace as PdfCalRgbColorSpace) { Red = Red, Green = Green, Blue = Blue };
		}

		internal override int WriteComponents(double[] values, int offset)
		{
			values[offset] = this.red;
			values[offset + 1] = this.green;
			values[offset + 2] = this.blue;

			// Three slots are written in red, green, blue order; the caller must provide room for
			// them at offset.
			return 3;
		}
	}
}
