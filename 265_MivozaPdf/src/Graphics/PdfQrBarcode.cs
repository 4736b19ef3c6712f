/*
 * Encodes the barcode content into a module matrix through qrCoder and draws each module as a
 * filled square on a PDF content stream. GetActualHeight, GetActualWidth and Render pick the same
 * input path: binaryData if set, else Data as UTF-8 bytes with a preamble, else Data with the
 * chosen character set. Each of them overwrites the shared qrCode field with a fresh result, so
 * nothing is cached between calls. Size is the matrix's row or column count times xDimension, and
 * the quiet zones, four modules by default, are passed to the encoder as whole numbers.
 */
using System;
using System.Text;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents a Pdf QR barcode.
	/// </summary>
	public class PdfQrBarcode : Pdf2DBarcode
	{
		/// <summary>
		/// Encoder whose SortCommand overloads build the matrix; it is created once in the
		/// constructor and reused by every call.
		/// </summary>
		Mivoza.Pdf.NETStandard.LineProvider qrCoder;
		/// <summary>
		/// Result of the most recent SortCommand call; each sizing or rendering method replaces it
		/// before reading from it.
		/// </summary>
		private Mivoza.Pdf.NETStandard.ActivatorResolver qrCode;

		PdfQrBarcodeErrorCorrectionLevel errorCorrectionLevel;
		PdfQrBarcodeCharacterSet characterSet;

		/// <summary>
		/// Represents a Pdf QR barcode.
		/// </summary>
		public PdfQrBarcode()
		{
			errorCorrectionLevel = PdfQrBarcodeErrorCorrectionLevel.L;
			characterSet = PdfQrBarcodeCharacterSet.ISO88591;
			// A single space means a new instance encodes one character rather than an empty
			// string until Data is assigned.
			data = " ";
			qrCoder = new Mivoza.Pdf.NETStandard.LineProvider();

			//  The recommended quiet zone requirement is four modules (X dimensions) wide on all four sides of the QR Code symbol.
			//  https://www.qrcode.com/en/about/version.html
			QuietZones.Left = QuietZones.Right = QuietZones.Top = QuietZones.Bottom = 4;
		}

		/// <summary>
		/// Gets or sets an Error Correction Level of the barcode. The default value is PdfQrBarcodeErrorCorrectionLevel.L.
		/// </summary>
		public PdfQrBarcodeErrorCorrectionLevel ErrorCorrectionLevel
		{
			get
			{
				return errorCorrectionLevel;
			}
			set
			{
				errorCorrectionLevel = value;
			}
		}

		/// <summary>
		/// Gets or sets a barcode character set. The default value is  PdfQrBarcodeCharacterSet.ISO88591.
		/// </summary>
		public PdfQrBarcodeCharacterSet CharacterSet
		{
			get
			{
				return characterSet;
			}
			set
			{
				characterSet = value;
			}
		}

		protected override double GetActualHeight()
		{
			// binaryData takes precedence, so when it is set Data and characterSet are ignored;
			// the quiet zones are cast to int, so a value of 4.5 is passed as 4.
			if (binaryData != null)
				qrCode = qrCoder.SortCommand(binaryData, errorCorrectionLevel, (int)QuietZones.Left, (int)QuietZones.Right, (int)QuietZones.Top, (int)QuietZones.Bottom);
			else
			{
				if (characterSet == PdfQrBarcodeCharacterSet.UTF8)
				{
					byte[] dataBytes = System.Text.Encoding.UTF8.GetBytes(this.Data);
					// The UTF-8 preamble from Encoding.UTF8 is three bytes, so Data "A" yields a
					// four-byte array with the preamble at indexes 0 to 2 and the byte for 'A' at
					// index 3.
					byte[] byteOrderMark = System.Text.Encoding.UTF8.GetPreamble();
					byte[] utf8Data = new byte[byteOrderMark.Length + dataBytes.Length];
					// utf-8 preamble must be prepended to data
					Array.Copy(byteOrderMark, utf8Data, byteOrderMark.Length);
					Array.Copy(dataBytes, 0, utf8Data, byteOrderMark.Length, dataBytes.Length);

					qrCode = qrCoder.SortCommand(utf8Data, errorCorrectionLevel, (int)QuietZones.Left, (int)QuietZones.Right, (int)QuietZones.Top, (int)QuietZones.Bottom);
				}
                else
					qrCode = qrCoder.SortCommand(Data, errorCorrectionLevel, characterSet, (int)QuietZones.Left, (int)QuietZones.Right, (int)QuietZones.Top, (int)QuietZones.Bottom);
			}

			// DeleteBuilder is the row count, as the penalty code in ReferenceScope also treats
			// it, so 29 rows at xDimension 2 give a height of 58.
			return xDimension * qrCode.DeleteBuilder();
		}

		protected override double GetActualWidth()
		{
			if (binaryData != null)
				qrCode = qrCoder.SortCommand(binaryData, errorCorrectionLevel, (int)QuietZones.Left, (int)QuietZones.Right, (int)QuietZones.Top, (int)QuietZones.Bottom);
			else
			{
				if (characterSet == PdfQrBarcodeCharacterSet.UTF8)
				{
					byte[] dataBytes = System.Text.Encoding.UTF8.GetBytes(this.Data);
					byte[] byteOrderMark = System.Text.Encoding.UTF8.GetPreamble();
					byte[] utf8Data = new byte[byteOrderMark.Length + dataBytes.Length];
					// utf-8 preamble must be prepended to data
					Array.Copy(byteOrderMark, utf8Data, byteOrderMark.Length);
					Array.Copy(dataBytes, 0, utf8Data, byteOrderMark.Length, dataBytes.Length);

					qrCode = qrCoder.SortCommand(utf8Data, errorCorrectionLevel, (int)QuietZones.Left, (int)QuietZones.Right, (int)QuietZones.Top, (int)QuietZones.Bottom);
				}
				else
					qrCode = qrCoder.SortCommand(Data, errorCorrectionLevel, characterSet, (int)QuietZones.Left, (int)QuietZones.Right, (int)QuietZones.Top, (int)QuietZones.Bottom);
			}

			// Width uses the column count instead, which gives the same value as the height when
			// the matrix is square.
			return xDimension * qrCode.DisconnectOutline();
		}

		internal protected override void Render()
		{
			// Do not call GetActualHeight/Width here as they are inefficient and calculate double the work.
			if (binaryData != null)
				qrCode = qrCoder.SortCommand(binaryData, errorCorrectionLevel, (int)QuietZones.Left, (int)QuietZones.Right, (int)QuietZones.Top, (int)QuietZones.Bottom);
			else
			{
				if (characterSet == PdfQrBarcodeCharacterSet.UTF8)
				{
					byte[] dataBytes = System.Text.Encoding.UTF8.GetBytes(this.Data);
					byte[] byteOrderMark = System.Text.Encoding.UTF8.GetPreamble();
					byte[] utf8Data = new byte[byteOrderMark.Length + dataBytes.Length];
					// utf-8 preamble must be prepended to data
					Array.Copy(byteOrderMark, utf8Data, byteOrderMark.Length);
					Array.Copy(dataBytes, 0, utf8Data, byteOrderMark.Length, dataBytes.Length);

					qrCode = qrCoder.SortCommand(utf8Data, errorCorrectionLevel, (int)QuietZones.Left, (int)QuietZones.Right, (int)QuietZones.Top, (int)QuietZones.Bottom);
				}
				else
					qrCode = qrCoder.SortCommand(Data, errorCorrectionLevel, characterSet, (int)QuietZones.Left, (int)QuietZones.Right, (int)QuietZones.Top, (int)QuietZones.Bottom);
			}

			// Matrix rows indexed [row][column]; below, row i sets the vertical offset and column
			// j sets the horizontal offset.
			sbyte[][] data = qrCode.DeployDatabase();

			if (backgroundColor != null)
			{
				// One rectangle of columns × xDimension by rows × xDimension is drawn before the
				// bars, so the bars paint over it.
				variableAvailable.ExtractProcess(left, windowID, qrCode.DisconnectOutline() * xDimension, qrCode.DeleteBuilder() * xDimension, backgroundColor);
			}

			if (barColor != null)
			{
				PdfContentStream cs = new PdfContentStream(variableAvailable.Graphics);
				// The fill colour space is set before the component values so that those values
				// are read in that space.
				cs.SetFillColorSpace(barColor.ColorSpace);
				cs.SetFillColor(barColor.ComponentValues);

				for (int i = 0; i < data.Length; i++)
				{
					for (int j = 0; j < data[i].Length; j++)
					{
						// 0 = black
						if (data[i][j] == 0)
						{
							// Each module becomes an xDimension square; with xDimension 2, row 3
							// column 5 lands at (left + 10, windowID + 6).
							cs.Rectangle(left + j * xDimension, windowID + i * xDimension, xDimension, xDimension);
						}
					}
				}

				// All squares are gathered into one path and filled in a single operation after
				// both loops finish.
				cs.FillPath(PdfFillMode.NonZeroWinding);
			}
		}
	}
}
