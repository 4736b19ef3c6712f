/*
 * Answers the two batch header barcode placeholders with values fixed at construction, accepting
 * either the short code or the spelled-out name, and returns null for any other name. The two
 * static helpers convert between the short and long spellings, each in one direction only.
 */
using PriraTor.Placeholders;

namespace PriraTor.Core.Documents.Text.Placeholders
{
	public class BatchBarcodePlaceholderHandler : IPlaceholderHandler
	{
		public readonly string _barcodeValue1;
		public readonly string _barcodeValue2;

		public BatchBarcodePlaceholderHandler(string barcode_value1, string barcode_value2)
		{
			_barcodeValue1 = barcode_value1;
			_barcodeValue2 = barcode_value2;
		}

		public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
		{
			switch (uppercase_placeholder_text)
			{
				case "BBHV1":
				case "BARCODE BATCH HEADER VALUE 1":
					return new ReplaceResult() { Value = _barcodeValue1 };
				case "BBHV2":
				case "BARCODE BATCH HEADER VALUE 2":
					return new ReplaceResult() { Value = _barcodeValue2 };
				default:
					return null;
			}
		}

		/// <summary>
		/// Only short codes convert, e.g. BBHV2 gives Barcode Batch Header Value 2; a long name
		/// passed here returns null.
		/// </summary>
		public static string GetLongName(string placeholder_text, string uppercase_placeholder_text)
		{
			switch (uppercase_placeholder_text)
			{
				case "BBHV1":
					return "Barcode Batch Header Value 1";
				case "BBHV2":
					return "Barcode Batch Header Value 2";
				default:
					return null;
			}
		}

		public static string GetShortName(string placeholder_text, string uppercase_placeholder_text)
		{
			switch (uppercase_placeholder_text)
			{
				case "BARCODE BATCH HEADER VALUE 1":
					return "BBHV1";
				case "BARCODE BATCH HEADER VALUE 2":
					return "BBHV2";
				default:
					return null;
			}
		}
	}
}
