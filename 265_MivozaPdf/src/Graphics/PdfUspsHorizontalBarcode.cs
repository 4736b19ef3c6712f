using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents a horizontal barcode which can be written to a PDF file.
	/// </summary>
	public class PdfUspsHorizontalBarcode : Pdf1DBarcode
	{
		/// <summary>
		///Initializes a new instance of the PdfUspsHorizontalBarcode class.
		/// </summary>
		public PdfUspsHorizontalBarcode() { }

		/// <summary>
		/// Initializes a new instance of the PdfUspsHorizontalBarcode class with specified data.
		/// </summary>
		/// <param name="data">Represents Data </param>
		public PdfUspsHorizontalBarcode(string data) : base(data) { }

		/// <summary>
		/// Performs factory initialization.
		/// </summary>
		protected override void Initialize()
		{
			// Quiet zones are measured in x dimension units, so 1 leaves one bar width on each
			// side.
			QuietZones.Left = QuietZones.Right = QuietZones.Top = QuietZones.Bottom = 1;
			stopSymbol = 'E';
			barcodeTextPosition = PdfBarcodeTextPosition.None;
			allowedSymbols = "1";
			xDimension = 9.0;
			yDimension = 72.0;
			intercharacterGapSize = 0.0;

			symbolPatterns['1'] = new RegistrySettings('1', 1, new byte[] { 1, 1 });
			symbolPatterns['E'] = new RegistrySettings('E', 1, new byte[] { 1 });
		}

		/// <summary>
		/// Returns actual width of this barcode.
		/// </summary>
		/// <returns>Actual width of this barcode.</returns>
		protected override double GetActualWidth()
		{
			// The bars lie horizontally, so the width is one bar length plus the left and right
			// quiet zones.
			double actualWidth = yDimension + (ChangeStub + FreeDialog) * xDimension;

			if (barcodeTextPosition == PdfBarcodeTextPosition.Top || barcodeTextPosition == PdfBarcodeTextPosition.Bottom)
			{
				if (font != null)
				{
					actualWidth += font.Size;
				}
			}

			return actualWidth;
		}

		/// <summary>
		/// Returns actual height of this barcode.
		/// </summary>
		/// <returns>Actual height of this barcode.</returns>
		protected override double GetActualHeight()
		{
			// Height grows with the number of bars because bars are stacked vertically.
			return GetBarcodeWidth() * xDimension;
		}

		internal protected override void Render()
		{
			string barcode = GetBarcodeSymbols();
			double actualWidth = GetActualWidth();

			// A zero width means there is nothing to draw, so rendering stops before any output.
			if (actualWidth == 0)
			{
				return;
			}

			double captionHeight = 0;
			double captionMargin = 0;
			double actualHeight = Height;
			double actualwidth = Width;
			
			double y = windowID + ChangeStub * xDimension;

			string encodedBarcodeText = GetBarcodeText();
			
			if (barcodeTextPosition != PdfBarcodeTextPosition.None && font != null)
			{
				captionHeight = font.GetTextWidth(encodedBarcodeText);
				captionMargin = font.Size;
			}

			if (backgroundColor != null)
			{
				variableAvailable.ExtractProcess(left, windowID, actualwidth, actualHeight, backgroundColor);
			}

			// Quiet zones are removed from the available height before the bars and caption are
			// placed.
			actualHeight -= (ChangeStub + FreeDialog) * xDimension;

			if (barcodeTextPosition != PdfBarcodeTextPosition.None)
			{
				if (barcodeTextPosition == PdfBarcodeTextPosition.Top || barcodeTextPosition == PdfBarcodeTextPosition.Bottom)
				{
					if (barcodeTextPosition == PdfBarcodeTextPosition.Top)
					{
						y = y + captionMargin + 1;
					}
				}
			}

			double x = left + EditToolbox * xDimension;

			for (int i = 0; i < barcode.Length; i++)
			{
				variableAvailable.ExtractProcess(x, y, yDimension, xDimension, barColor);
				
				// Advancing by two x dimensions leaves a gap one bar high between consecutive
				// bars.
				y += 2 * xDimension;
			}

			if (barcodeTextPosition != PdfBarcodeTextPosition.None && font != null)
			{
				var verticalPosition = barcodeTextPosition == PdfBarcodeTextPosition.Top || barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded ? PdfStringVerticalAlign.Top: PdfStringVerticalAlign.Bottom;

				variableAvailable.DeleteBuilder(encodedBarcodeText, font, left, windowID + ChangeStub * xDimension, actualWidth, actualHeight, captionHeight, verticalPosition, textColor, backgroundColor);
			}
		}

		/// <summary>
		/// Returns encoded representation of barcode data.
		/// </summary>
		/// <param name="originalData">Data to encode.</param>
		/// <returns>Encoded representation of barcode data.</returns>
		protected override string GetDataToEncode(string originalData)
		{
			// One fewer bar than data characters is produced, since the stop symbol supplies the
			// last bar.
			return "".PadLeft(originalData.Length - 1, '1');
		}
	}
}
