/*
 * Packs a barcode as ten characters: one type character, two database id characters and a
 * seven-digit base 36 uri. It also unpacks and checks such values. EncodeValue and DecodeValue
 * share the digit alphabet through the private integer and string converters. Validate builds on
 * DecodeValue and compares the prefix fields without regard to case. EncodeValue checks no
 * lengths, so the ten-character layout holds only when the type is one character, the id two, and
 * the uri fits in seven digits.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.TrimNet.Library
{
    internal class BarcodeUtil
    {
        private const string BASE36_CHARACTERS = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        /// <summary>
        /// Accepts only values exactly ten characters long; for any other length it returns false
        /// and leaves the ref arguments as they were.
        /// </summary>
        public static bool DecodeValue(string barcode_value, ref string barcode_type, ref string database_id, ref int uri)
        {
            var valid_barcode = barcode_value.Length == 10;
            var encoded_uri = "";

            if (valid_barcode)
            {
                barcode_type = barcode_value.Substring(0, 1);
                database_id = barcode_value.Substring(1, 2);
                encoded_uri = barcode_value.Substring(3, 7);

                uri = StringToInteger(encoded_uri, BASE36_CHARACTERS.ToCharArray());
            }

            return valid_barcode;
        }

        /// <summary>
        /// Reads the uri from characters 3 to 9 without checking length, so a value shorter than
        /// ten characters makes Substring throw, and characters past the tenth are ignored.
        /// </summary>
        public static int ExtractUri(string barcode_value)
        {
            var encoded_uri = barcode_value.Substring(3, 7);
            var uri = StringToInteger(encoded_uri, BASE36_CHARACTERS.ToCharArray());

            return uri;
        }

        public static string EncodeValue(string barcode_type, string database_id, long uri)
        {
            var base36_value = IntegerToString(uri, BASE36_CHARACTERS.ToCharArray());

            // PadLeft fills the uri to seven digits so the decode offsets line up; for example
            // type R, id AB and uri 1295 give "ZZ", then "00000ZZ", then "RAB00000ZZ".
            return String.Format("{0}{1}{2}", barcode_type, database_id, base36_value.PadLeft(7, '0'));
        }

        public static bool Validate(string barcode_value, string type_code, string database_id, ref string error_message)
        {
            var valid_barcode = true;

            error_message = "";
            var barcode_type = "";
            var barcode_dbid = "";
            var barcode_uri = 0;

            // Barcodes contain a type and database id, these are validated 
            if (DecodeValue(barcode_value, ref barcode_type, ref barcode_dbid, ref barcode_uri))
            {
                if (String.Compare(barcode_type, type_code, ignoreCase: true) != 0)
                {
                    error_message = string.Format("The barcode type '{0}' is invalid - '{1}' is required", barcode_type, type_code);
                    valid_barcode = false;
                }

                // Both checks run, so when the type and the database id both differ, the DBID
                // message replaces the type message and only it is returned.
                if (String.Compare(barcode_dbid, database_id, ignoreCase: true) != 0)
                {
                    error_message = string.Format("The barcode DBID '{0}' is invalid - '{1}' is required", barcode_dbid, database_id);
                    valid_barcode = false;
                }
            }
            else
            {
                error_message = "Invalid barcode detected - value should be 10 characters in length";
                valid_barcode = false;
            }

            return valid_barcode;
        }

        private static string IntegerToString(long value, char[] target_base_chars)
        {
            string result = string.Empty;
            var targetBase = target_base_chars.Length;

            do
            {
                // Builds digits from least significant upward by repeated remainder and division,
                // prepending each one. For 1295: 1295 % 36 = 35 ('Z'), then 35 % 36 = 35 ('Z'),
                // then the value reaches 0, giving "ZZ"; the do-while yields "0" for zero.
                result = target_base_chars[value % targetBase] + result;
                value = value / targetBase;
            }
            while (value > 0);

            return result;
        }

        private static int StringToInteger(string value, char[] original_base_chars)
        {
            int result = 0;
            int multiplier = 0;

            int original_base = original_base_chars.Length;

            // Upper-casing lets lowercase digits decode too. Trimming leading zeros leaves the sum
            // unchanged, and an all-zero string becomes empty and yields 0.
            value = value.ToUpper().TrimStart('0');

            List<char> charList = new List<char>(value);
            charList.Reverse();
            // Walks the digits from the right so multiplier is each digit's place: for "ZZ", 35×1
            // + 35×36 = 1295.
            foreach (char c in charList)
            {
                int lookupIndex = Array.IndexOf(original_base_chars, c);
                result += lookupIndex * (int)Math.Pow(original_base, multiplier);
                multiplier++;
            }

            return result;
        }
    }
}
