/*
 * Checks a password string against character tables held in MenuItemManager and rewrites it.
 * SaslPrep rejects input containing any character of one table, deletes characters of a second and
 * turns characters of a third into spaces. It then passes the result through
 * FunctionList.DisconnectDomain, rejects it if any prohibited table matches, and applies the
 * left-to-right and right-to-left rules. The private helpers scan a StringBuilder against a flat
 * array of characters, or against a table whose entries are single characters or two-character
 * inclusive ranges.
 */
using System;
using System.Text;

namespace Mivoza.Pdf.NETStandard
{
	internal class TextFileAttribute
	{
		public TextFileAttribute()
		{
		}

		/// <summary>
		/// Throws ArgumentException at the first failed check, so a returned string has passed
		/// every table test. Null input throws ArgumentNullException before any table is read.
		/// </summary>
		internal static string SaslPrep(string input)
		{
			if (input == null)
				throw new ArgumentNullException("input");

			StringBuilder password = new StringBuilder(input);

			if (ContainsAny(password, MenuItemManager.addressPosition))
				throw new ArgumentException("Password contains unassigned codepoints.");

			RemoveAll(password, MenuItemManager.activeWrapper);

			// convert rest of mapped characters to spaces.

			for (int i = 0; i < password.Length; i++)
			{
				if (Array.IndexOf(MenuItemManager.optionsList, password[i]) != -1)
					password[i] = ' ';
			}

			password = new StringBuilder(FunctionList.DisconnectDomain(password.ToString()));

			// check prohibited characters

			if (ContainsAny(password, MenuItemManager.optionsList) ||
				 ContainsAny(password, MenuItemManager.windowCache) ||
				 ContainsAny(password, MenuItemManager.queryCollection) ||
				 ContainsAny(password, MenuItemManager.previousLog) ||
				 ContainsAny(password, MenuItemManager.parentUri) ||
				 ContainsAny(password, MenuItemManager.sessionLength) ||
				 ContainsAny(password, MenuItemManager.keywordsMap) ||
				 ContainsAny(password, MenuItemManager.childHandler) ||
				ContainsAny(password, MenuItemManager.rootLine))
				throw new ArgumentException("Password contains prohibited characters.");

			// if right-to-left characters are present, the password must begin and end with one
			bool rightToLeft = ContainsAny(password, MenuItemManager.generatorCount);
			bool leftToRight = ContainsAny(password, MenuItemManager.currentTimer);

			// Characters from both generatorCount and currentTimer in one string are rejected.
			// Characters from generatorCount alone require the first and last characters to come
			// from generatorCount too.
			if (rightToLeft && leftToRight)
				throw new ArgumentException("Password contains an invalid combination or LTR and RTL characters.");

			if (rightToLeft)
			{
				// rightToLeft being true means at least one character matched, so index 0 and
				// Length - 1 both exist.
				if ((!IsInTable(password[0], MenuItemManager.generatorCount)) ||
					(!IsInTable(password[password.Length - 1], MenuItemManager.generatorCount)))
					throw new ArgumentException("Password contains an invalid combination or LTR and RTL characters.");
			}

			return password.ToString();
		}

		private static bool ContainsAny(StringBuilder text, char[] table)
		{
			for (int i = 0; i < table.Length; i++)
			{
				char c = table[i];
				int j = 0;
				while (j < text.Length)
				{
					if (c == text[j])
						return true;
					j++;
				}
			}
			return false;
		}

		/// <summary>
		/// Each entry is one character or an inclusive range of two, so {'a','f'} matches 'c'.
		/// Entries of any other length are ignored, and so are they in IsInTable and the table form
		/// of RemoveAll.
		/// </summary>
		private static bool ContainsAny(StringBuilder text, char[][] table)
		{
			for (int i = 0; i < table.Length; i++)
			{
				char[] c = table[i];
				if (1 == c.Length)
				{
					char single = c[0];
					int j = 0;
					while (j < text.Length)
					{
						if (single == text[j])
							return true;
						j++;
					}
				}
				else if (2 == c.Length)
				{
					char first = c[0];
					char last = c[1];

					int j = 0;
					while (j < text.Length)
					{
						if ((first <= text[j]) && (last >= text[j]))
							return true;
						j++;
					}
				}
			}
			return false;
		}

		private static bool IsInTable(char value, char[][] table)
		{
			for (int i = 0; i < table.Length; i++)
			{
				char[] c = table[i];

				if (1 == c.Length)
				{
					if (value == c[0])
						return true;
				}
				else if (2 == c.Length)
				{
					char
						first = c[0] ,
						last  = c[1];

					if ((first <= value) && (last >= value))
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// j advances only when nothing is removed, because Remove shifts the next character into
		/// position j. Removing 'x' from "axxb" therefore leaves "ab".
		/// </summary>
		private static void RemoveAll(StringBuilder text, char[] table)
		{
			for (int i = 0; i < table.Length; i++)
			{
				char c = table[i];
				int j = 0;
				while (j < text.Length)
				{
					if (c == text[j])
						text.Remove(j, 1);
					else
						j++;
				}
			}
		}

		private static void RemoveAll(StringBuilder text, char[][] table)
		{
			for (int i = 0; i < table.Length; i++)
			{
				char[] c = table[i];
				if (1 == c.Length)
				{
					char single = c[0];
					int j = 0;
					while (j < text.Length)
					{
						if (single == text[j])
							text.Remove(j, 1);
						else
							j++;
					}
				}
				else if (2 == c.Length)
				{
					char first = c[0];
					char last = c[1];

					int j = 0;
					while (j < text.Length)
					{
						if ((first <= text[j]) && (last >= text[j]))
							text.Remove(j, 1);
						else
							j++;
					}
				}

			}
		}

		/// <summary>
		/// Deletes each occurrence of table[i] and inserts replacements[i] at the same spot. A null
		/// replacement only deletes, and the replacements array is indexed in step with table.
		/// </summary>
		private static void ReplaceAll(StringBuilder text, char[] table, string[] replacements)
		{
			for (int i = 0; i < table.Length; i++)
			{
				char c = table[i];
				int j = 0;
				while (j < text.Length)
				{
					if (c == text[j])
					{
						text.Remove(j, 1);
						if (replacements[i] != null)
						{
							text.Insert(j, replacements[i]);
							j += replacements[i].Length - 1;
						}
					}
					else
						j++;
				}
			}
		}
	}
}
