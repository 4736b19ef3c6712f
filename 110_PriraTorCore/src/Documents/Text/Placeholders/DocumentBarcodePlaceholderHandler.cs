/*
 * Answers four document barcode placeholders, value 1 and value 2 for each of two barcodes, from
 * strings fixed at construction, matching the short code or the spelled-out name and returning
 * null otherwise. The static helpers translate between the two spellings, one direction each.
 */
using PriraTor.Placeholders;

namespace PriraTor.Core.Documents.Text.Placeholders
{
	public class DocumentBarcodePlaceholderHandler : IPlaceholderHandler
	{
		public readonly string _barcode1Value1;
		public readonly string _barcode1Value2;
		public readonly string _barcode2Value1;
		public readonly string _barcode2Value2;

		public DocumentBarcodePlaceholderHandler(string barcode1_value1, string barcode1_value2, string barcode2_value1, string barcode2_value2)
		{
			_barcode1Value1 = barcode1_value1;
			_barcode1Value2 = barcode1_value2;
			_barcode2Value1 = barcode2_value1;
			_barcode2Value2 = barcode2_value2;
		}

		/// <summary>
		/// The digit after D picks the barcode and the digit after V picks its value, e.g. BD2V1
		/// returns _barcode2Value1; a null stored string still yields a result object, unlike an
		/// unknown name, which yields null.
		/// </summary>
		public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
		{
			switch (uppercase_placeholder_text)
			{
				case "BD1V1":
				case "BARCODE DOCUMENT 1 VALUE 1":
					return new ReplaceResult() { Value = _barcode1Value1 };
				case "BD1V2":
				case "BARCODE DOCUMENT 1 VALUE 2":
					return new ReplaceResult() { Value = _barcode1Value2 };
				case "BD2V1":
				case "BARCODE DOCUMENT 2 VALUE 1":
					return new ReplaceResult() { Value = _barcode2Value1 };
				case "BD2V2":
				case "BARCODE DOCUMENT 2 VALUE 2":
					return new ReplaceResult() { Value = _barcode2Value2 };
				default:
					return null;
			}
		}

		public static string GetLongName(string placeholder_text, string uppercase_placeholder_text)
		{
			switch (uppercase_placeholder_text)
			{
				case "BD1V1":
					return "Barcode Document 1 Value 1";
				case "BD1V2":
					return "Barcode Document 1 Value 2";
				case "BD2V1":
					return "Barcode Document 2 Value 1";
				case "BD2V2":
					return "Barcode Document 2 Value 2";
				default:
					return null;
			}
		}

		/// <summary>
		/// Only long names convert, e.g. BARCODE DOCUMENT 1 VALUE 2 gives BD1V2; a short code
		/// passed here returns null.
		/// </summary>
		public static string GetShortName(string placeholder_text, string uppercase_placeholder_text)
		{
			switch (uppercase_placeholder_text)
			{
				case "BARCODE DOCUMENT 1 VALUE 1":
					return "BD1V1";
				case "BARCODE DOCUMENT 1 VALUE 2":
					return "BD1V2";
				case "BARCODE DOCUMENT 2 VALUE 1":
					return "BD2V1";
				case "BARCODE DOCUMENT 2 VALUE 2":
					return "BD2V2";
				default:
					return null;
			}
		}
	}
}
