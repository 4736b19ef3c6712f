using System.Text;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents pharmacode barcode.
	/// </summary>
	public class PdfPharmacodeBarcode : Pdf1DBarcode
	{
		/// <summary>
		/// Ratio between wide and narrow bars.
		/// </summary>
		protected double wideToNarrowRatio;

		/// <summary>
		/// Creates an instance of pharmacode barcode.
		/// </summary>
		public PdfPharmacodeBarcode()
		{
		}

		/// <summary>
		/// Creates an instance of pharmacode barcode.
		/// </summary>
		/// <param name="data">Barcode data.</param>
		public PdfPharmacodeBarcode(string data)
			: base(data)
		{
		}

		/// <summary>
		/// Gets or sets the ratio between wide and narrow bars.
		/// </summary>
		public double WideToNarrowRatio
		{
			get
			{
				return wideToNarrowRatio;
			}
			set
			{
				wideToNarrowRatio = value;
			}
		}

		/// <summary>
		/// Gets or sets the size of the space between bars.
		/// </summary>
		public double IntercharacterSpaceSize
		{
			get
			{
				return intercharacterGapSize;
			}
			set
			{
				intercharacterGapSize = value;
			}
		}

		/// <summary>
		/// Initializes barcode properties.
		/// </summary>
		protected override void Initialize()
		{
			startSymbol = stopSymbol = '\0';
			// Default sizes for this symbology; the public properties can override them
			// afterwards.
			xDimension = 1.44f;
			wideToNarrowRatio = 3;
			intercharacterGapSize = 2.8f;
			allowedSymbols = "0123456789";
			// The encoded string holds only '0' and '1'; '0' is a wide bar (width byte 3) and '1'
			// is a narrow one.
			symbolPatterns['0'] = new RegistrySettings('0', 0, new byte[] { 3 });
			symbolPatterns['1'] = new RegistrySettings('1', 1, new byte[] { 1 });
		}

		/// <summary>
		/// Draws barcode symbol using supplied parameters.
		/// </summary>
		/// <param name="symbol">Data symbol.</param>
		/// <param name="x">Starting value in a page or view box.</param>
		/// <param name="y">Starting value in a page or view box in y-axis.</param>
		/// <param name="barHeight">Bar height.</param>
		/// <param name="narrowBarWidth">Narrow bar width.</param>
		/// <returns>Returns barcode symbol width.</returns>
		internal override double DrawSymbol(char symbol, double x, double y, double barHeight, double narrowBarWidth)
		{
			RegistrySettings pattern = symbolPatterns[symbol];
			double initialLeft = x;
			// The returned width leaves out the left offset because it is subtracted again below.
			x += left;
			// The first width byte decides wide or narrow; any value above 1 draws a bar
			// wideToNarrowRatio times the narrow width.
			if (pattern.BarSequence[0] > 1)
			{
				// barWidthReduction shrinks the bar evenly, half on each side, while the advance
				// keeps the full width.
				variableAvailable.ExtractProcess(x + (barWidthReduction / 2), y, (narrowBarWidth * wideToNarrowRatio - barWidthReduction), barHeight, barColor);
				x += (narrowBarWidth * wideToNarrowRatio);
			}
			else
			{
				variableAvailable.ExtractProcess(x + (barWidthReduction / 2), y, (narrowBarWidth - barWidthReduction), barHeight, barColor);
				x += narrowBarWidth;
			}
			return (x - left - initialLeft);
		}

		/// <summary>
		/// Returns string of data to encode for the specified original barcode data.
		/// </summary>
		/// <param name="originalData">The original barcode data.</param>
		/// <returns>Returns string of data to encode.</returns>
		protected override string GetDataToEncode(string originalData)
		{
			StringBuilder builder = new StringBuilder();
			int tempData = int.Parse(originalData);
			// Digits are built from least significant to most, so each one is inserted at the
			// front. Example: 3 (odd) gives "1", then (3-1)/2 = 1 gives "11"; 4 gives "0" then 1
			// gives "1", so "10".
			while (tempData != 0)
			{
				if ((tempData % 2) == 0)
				{
					builder.Insert(0, '0');
					// Even values step down by 2 before halving, so this is not plain binary.
					tempData = (tempData - 2) / 2;
				}
				else
				{
					builder.Insert(0, '1');
					tempData = (tempData - 1) / 2;
				}
			}
			return builder.ToString();
		}

		/// <summary>
		/// Validates supplied data based on symbology rules.
		/// </summary>
		/// <param name="rawData">The raw data to validate.</param>
		/// <returns>Returns true if data is valid, otherwise false.</returns>
		protected internal override bool ValidateData(string rawData)
		{
			bool isValid = base.ValidateData(rawData);
			if (isValid)
			{
				// Runs only after base validation passes, so int.Parse gets only allowed digits.
				int number = int.Parse(rawData);
				// A value below 3 would give one bar or none; 131070 is the largest value that
				// fits in sixteen bars.
				isValid = number >= 3 && number <= 131070;
			}
			return isValid;
		}
	}
}
