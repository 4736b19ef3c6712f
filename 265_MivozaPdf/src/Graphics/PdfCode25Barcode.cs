/*
 * Draws Code 2 of 5 barcodes for digit data, where each symbol is a run of narrow and wide
 * elements. Initialize fills symbolPatterns with ten digit entries plus a start entry and a stop
 * entry. GetCheckSumSymbols derives one check digit from data using weights 3 and 1.
 * GetSymbolWidth and DrawSymbol both scale wide elements by wideToNarrowRatio, so the measured
 * width and the drawn width agree.
 */
using Mivoza.Pdf.NETStandard;
    
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents Code 2of5 and Code 2of5 - Interleaved barcode.
	/// </summary>
	public class PdfCode25Barcode : Pdf1DBarcode
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public PdfCode25Barcode()
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="data">Barcode source data.</param>
		public PdfCode25Barcode(string data) :
			base(data)
		{
		}

		/// <summary>
		/// Gets or sets preferred ratio of wide bars to narrow bar. Recomended ratio is 3 ... 2.
		/// </summary>
		public double WideToNarrowRatio
		{
			get
			{
				return wideToNarrowRatio;
			}
			set
			{
				// The value is not range-checked, and the next GetSymbolWidth and DrawSymbol calls
				// use it.
				wideToNarrowRatio = value;
			}
		}

		/// <override></override>
		protected override void Initialize()
		{
			startSymbol = 'þ';

			stopSymbol = 'ÿ';

			allowedSymbols = "0123456789";

			// By default a wide element is three module widths.
			wideToNarrowRatio = 3d;

			symbolPatterns['0'] = new RegistrySettings('0', 0, new byte[] { 1, 1, 1, 1, 3, 1, 3, 1, 1 });
			symbolPatterns['1'] = new RegistrySettings('1', 1, new byte[] { 3, 1, 1, 1, 1, 1, 1, 1, 3 });
			symbolPatterns['2'] = new RegistrySettings('2', 2, new byte[] { 1, 1, 3, 1, 1, 1, 1, 1, 3 });
			symbolPatterns['3'] = new RegistrySettings('3', 3, new byte[] { 3, 1, 3, 1, 1, 1, 1, 1, 1 });
			symbolPatterns['4'] = new RegistrySettings('4', 4, new byte[] { 1, 1, 1, 1, 3, 1, 1, 1, 3 });
			symbolPatterns['5'] = new RegistrySettings('5', 5, new byte[] { 3, 1, 1, 1, 3, 1, 1, 1, 1 });
			symbolPatterns['6'] = new RegistrySettings('6', 6, new byte[] { 1, 1, 3, 1, 3, 1, 1, 1, 1 });
			symbolPatterns['7'] = new RegistrySettings('7', 7, new byte[] { 1, 1, 1, 1, 1, 1, 3, 1, 3 });
			symbolPatterns['8'] = new RegistrySettings('8', 8, new byte[] { 3, 1, 1, 1, 1, 1, 3, 1, 1 });
			symbolPatterns['9'] = new RegistrySettings('9', 9, new byte[] { 1, 1, 3, 1, 1, 1, 3, 1, 1 });

            // Start and stop get check value 0. They are not part of the weighted sum, which reads
            // only data.
            symbolPatterns['þ'] = new RegistrySettings('þ', 0, new byte[] { 3, 1, 3, 1, 1 });
			symbolPatterns['ÿ'] = new RegistrySettings('ÿ', 0, new byte[] { 3, 1, 1, 1, 3 });
		}

		/// <override></override>
		protected internal override char[] GetCheckSumSymbols()
		{
			if (enableCheckSum)
			{
				char[] arr = new char[1];

				int val = 0;

				bool isEven = true;

				int wlw;

				int dig;

				for (int i = data.Length - 1; i >= 0; i--)
				{
					// Weights alternate 3, 1, 3 ... starting from the rightmost digit.
					wlw = isEven ? 3 : 1;

					// Subtracting 48, the code of '0', turns a digit char into its numeric value.
					dig = ((int)data[i]) - 48;

					val += dig * wlw;

					isEven = !isEven;
				}

				// For "123" the sum is 3×3 + 2×1 + 1×3 = 14, so the check digit is 10 − 4 = 6,
				// returned as '6'.
				if (val % 10 == 0)
				{
					// Without this branch a remainder of 0 would give char 48 + 10, a colon
					// instead of '0'.
					arr[0] = (char)48;
				}
				else
				{
					arr[0] = (char)(48 + (10 - (val % 10)));
				}

				return arr;
			}

			return null;
		}

		/// <override></override>
		internal override double GetSymbolWidth(char symbol)
		{
			RegistrySettings tuple = symbolPatterns[symbol];

			// An unknown symbol measures 0, which matches DrawSymbol drawing nothing for it and
			// returning 0.
			if (tuple == null)
			{
				return 0;
			}

			// The symbol width depends on the current ratio, so it must be measured with the same
			// ratio that DrawSymbol uses to draw.
			return tuple.GetWidth(wideToNarrowRatio);
		}

		/// <override></override>
		internal override double DrawSymbol(char symbol, double x, double y, double height, double moduleWidth)
		{
			RegistrySettings tuple = symbolPatterns[symbol];

			double startX = x;

			x += left;

			if (tuple != null)
			{
				// Even indices are bars, which are drawn and then stepped past. Odd indices are
				// spaces, which are only stepped past. Any element greater than 1 counts as wide.
				for (int i = 0; i < tuple.BarSequence.Length; i++)
				{
					if ((i % 2) == 0)
					{
						if (tuple.BarSequence[i] > 1)
						{
							// The bar is narrowed by barWidthReduction and shifted right by half
							// of that amount, so it stays centred in its slot while x still
							// advances by the full slot width.
							this.variableAvailable.ExtractProcess(x + (barWidthReduction / 2), y, (moduleWidth * wideToNarrowRatio) - barWidthReduction, height, barColor);
							
							x += moduleWidth * wideToNarrowRatio;
						}
						else
						{
							this.variableAvailable.ExtractProcess(x + (barWidthReduction / 2), y, moduleWidth - barWidthReduction, height, barColor);

							x += moduleWidth;
						}
					}
					else
					{
						if (tuple.BarSequence[i] > 1)
						{
							x += moduleWidth * wideToNarrowRatio;
						}
						else
						{
							x += moduleWidth;
						}
					}
				}
			}

			// Returns the advance width without the left offset. With ratio 3 and module width 1,
			// the start pattern measures 3+1+3+1+1 = 9.
			return x - left - startX;
		}

        /// <summary>
        /// Ratio of wide bars to narrow bars.
        /// </summary>
        protected double wideToNarrowRatio;
	}
}
