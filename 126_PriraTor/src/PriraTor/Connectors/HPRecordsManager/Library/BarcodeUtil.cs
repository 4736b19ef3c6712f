/*
 * Packs a one-character type, a two-character database id and an integer uri into a ten-character
 * barcode, with the uri written as seven base-36 digits, and unpacks it again. EncodeValue and
 * DecodeValue mirror each other through IntegerToString and StringToInteger. Validate decodes a
 * barcode and compares its parts with the expected ones.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.HPRecordsManager.Library {
	public class BarcodeUtil {
		// because of the way these characters are used, the system will not operate if a space is included (e.g. converting a space back will create an error)
		private const string BASE36_CHARACTERS = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";


		/// <summary>
		/// Builds the digits from least significant upward by prepending each remainder, and the
		/// do-while emits "0" for a value of 0. Example: 100 in base 36 gives 100 % 36 = 28 ('S'),
		/// then 2, so "2S".
		/// </summary>
		private static string IntegerToString(Int32 value, char[] target_base_chars) {
			string result_string = string.Empty;
			Int32 target_base = target_base_chars.Length;

			do {
				result_string = target_base_chars[value % target_base] + result_string;
				value /= target_base;
			} while (value > 0);

			return result_string;
		}

		static Int32 StringToInteger(string value, char[] original_base_chars) {
			Int32 result = 0, multiplier = 0;
			Int32 original_base = original_base_chars.Length;

			// We don't want leading zeros that may have been used for padding.
			value = value.ToUpper().TrimStart("0".ToCharArray());


			// Reversing lets each character's position serve as its power, so "2S" is read as 28 *
			// 36^0 + 2 * 36^1 = 100. An all-zero string trims to empty and returns 0.
			List<char> char_values = new List<char>(value);
			char_values.Reverse();

			foreach (char c in char_values) {
				Int32 index = Array.IndexOf(original_base_chars, c);

				result += index * (Int32)Math.Pow(original_base, multiplier);
				multiplier++;
			}

			return result;
		}

		/// <summary>
		/// Only a length of exactly 10 is decoded; otherwise the ref arguments stay as passed and
		/// false is returned.
		/// </summary>
		public static bool DecodeValue(string barcode_value, ref string barcode_type, ref string database_id, ref Int32 uri) {
			bool result = barcode_value.Length == 10;
			string converted_value = "";
			if (result) {
				barcode_type = barcode_value.Substring(0, 1);
				database_id = barcode_value.Substring(1, 2);
				converted_value = barcode_value.Substring(3, 7);
				uri = StringToInteger(converted_value, BASE36_CHARACTERS.ToCharArray());
			}

			return result;

		}

		public static int ExtractUri(string barcode_value) {
			// There is no length check here, so a value shorter than 10 characters makes Substring
			// throw ArgumentOutOfRangeException.
			return StringToInteger(barcode_value.Substring(3, 7), BASE36_CHARACTERS.ToCharArray());
		}

		public static string EncodeValue(string barcode_type, string database_id, Int32 uri) {
			string converted_value = IntegerToString(uri, BASE36_CHARACTERS.ToCharArray());
			// Padding to seven digits keeps the barcode at ten characters: ("A", "01", 100) gives
			// "A01000002S".
			return $"{barcode_type}{database_id}{converted_value.PadLeft(7, '0')}";
		}

		public static bool Validate(string barcode_value, string type_code, string database_id, ref string error_message) {
			bool valid = true;
			error_message = "";
			string barcode_type = "";
			string db_id = "";
			Int32 uri = 0;

			if (DecodeValue(barcode_value, ref barcode_type, ref db_id, ref uri)) {
				if (string.Compare(barcode_type, type_code, true) != 0) {
					error_message = string.Format("The barcode type '{0}' is invalid - '{1}' is required", barcode_type, type_code);
					valid = false;
				}
				// When both checks fail, this DBID message replaces the type message.
				if (string.Compare(db_id, database_id, true) != 0) {
					error_message = string.Format("The barcode DBID '{0}' is invalid - '{1}' is required", db_id, database_id);
					valid = false;
				}
			} else {
				error_message = "Invalid barcode detected - value should be 10 characters in length";
				valid = false;
			}

			return valid;
		}

	}

}
