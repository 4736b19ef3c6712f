/*
 * Converts patient ids to and from a shifted text form, one character at a time. A seed selects
 * the new scheme, which is applied twice in each direction. No seed selects the old scheme, which
 * uses an offset based on position.
 */
using System;

namespace PriraTor.Connectors.Melviria.Library
{
	public class PatientUtil
	{
		# region Public Functions

		public static long DecryptPatientId(string encrypted_id, int? seed)
		{
			string converted_text = "";

			// New Version
			if (seed != null)
			{
				// Decrypt \ Encrypt
				converted_text = DecryptTextNew(encrypted_id, seed.Value);
				// Each pass subtracts the same seed digit at each position, mirroring the two
				// additive passes in EncryptPatientId, so two passes are needed to undo them.
				converted_text = DecryptTextNew(converted_text, seed.Value);
			}
			// Old Version
			else
				converted_text = DecryptTextOld(encrypted_id);


			// Convert
			if (long.TryParse(converted_text, out long id) == true)
				return id;


			// Thrown whenever the decoded text does not parse as a long; both Encryption actions
			// catch it.
			throw new Exception($"Unable to decrypt patient id '{encrypted_id}'");


		}
		public static string DecryptTextOld(string encypted_text)
		{
			string converted_text = "";
			// Character i is shifted by 10 + i. EncryptTextOld therefore turns "12" into ";=" ('1'
			// 49+10=59, '2' 50+11=61), and this method reverses that.
			int offset = 10;

			for (int i = 0; i < encypted_text.Length; i++)
			{
				// Get the Char Code
				int char_code = Microsoft.VisualBasic.Strings.Asc(encypted_text[i]);

				char_code -= offset;

				converted_text += Microsoft.VisualBasic.Strings.Chr(char_code);

				offset++;
			}

			return converted_text;
		}

		public static string DecryptTextNew(string encrypted_text, int seed)
		{
			// Variables
			string seed_string = seed.ToString();
			string converted_text = "";

			for (int n = 1; n <= encrypted_text.Length; n++)
			{
				// Position n uses seed digit n % length, so the first character takes the second
				// digit: seed 42 gives '2','4','2'. For a negative seed, the seed text includes
				// the minus sign.
				int char_code = Microsoft.VisualBasic.Strings.Asc(encrypted_text[n - 1]);
				//Modulus 
				char_code -= Microsoft.VisualBasic.Strings.Asc(seed_string.Substring(n % seed_string.Length, 1));

				// Masking with 255 wraps results into 0–255, which makes this subtraction the
				// exact inverse of the masked addition in EncryptTextNew.
				converted_text += Microsoft.VisualBasic.Strings.Chr(char_code & 255);
			}

			return converted_text;
		}

		public static string EncryptPatientId(long patient_id, int? seed)
		{
			string converted_text = "";

			// New Version
			if (seed != null)
			{
				// Decrypt \ Encrypt
				converted_text = EncryptTextNew(patient_id.ToString(), seed.Value);
				converted_text = EncryptTextNew(converted_text, seed.Value);
			}
			// Old Version
			else
				converted_text = EncryptTextOld(patient_id.ToString());


			// Return the converted text
			return converted_text;
		}

		public static string EncryptTextOld(string decrypted_text)
		{
			string converted_text = "";
			int offset = 10;

			for (int i = 0; i < decrypted_text.Length; i++)
			{
				// Get the Char Code
				int char_code = Microsoft.VisualBasic.Strings.Asc(decrypted_text[i]);

				char_code += offset;

				converted_text += Microsoft.VisualBasic.Strings.Chr(char_code);

				offset++;
			}

			return converted_text;
		}

		public static string EncryptTextNew(string decrypted_text, int seed)
		{
			// Variables
			string seed_string = seed.ToString();
			string converted_text = "";

			for (int n = 1; n <= decrypted_text.Length; n++)
			{
				int char_code = Microsoft.VisualBasic.Strings.Asc(decrypted_text[n - 1]);
				//Modulus 
				char_code += Microsoft.VisualBasic.Strings.Asc(seed_string.Substring(n % seed_string.Length, 1));

				converted_text += Microsoft.VisualBasic.Strings.Chr(char_code & 255);
			}

			return converted_text;
		}

		#endregion
	}
}
