/*
 * Validates and prepares a password string. GenerateContext rejects characters from the
 * MemoryEditor table named in the "unassigned codepoints" error, deletes the characters in
 * lastColor, and turns those in syncObjectMap into spaces. It then passes the text through
 * TextFileTable.IncreaseQueue and rejects prohibited characters or a bad mix of the two direction
 * tables. The private ContainsAny, RemoveAll and MapAll helpers scan a StringBuilder against
 * either a flat character list or a table whose entries hold one character (exact match) or two
 * (an inclusive range).
 */
using MemoryEditor = Mivoza.Pdf.NETStandard.MemoryEditor;
using System;
using System.Text;

namespace Mivoza.Pdf.NetStandard
{
	class AssemblyEditor
	{
		/// <summary>
		/// Returns the prepared string or throws at the first failed check. The prohibited and
		/// direction checks run on the text exactly as IncreaseQueue returns it, so they judge the
		/// final result rather than the raw input.
		/// </summary>
		internal static string GenerateContext(string input)
		{
			if (input == null)
				throw new System.ArgumentNullException("input");

			System.Text.StringBuilder builder = new System.Text.StringBuilder(input);

			if (ContainsAny(builder, MemoryEditor.captionHandle))
				throw new System.ArgumentException("Password contains unassigned codepoints.");

			RemoveAll(builder, MemoryEditor.lastColor);

			// The prohibited check below also lists syncObjectMap, so these characters pass only
			// because they are turned into spaces here first.
			for (int i = 0; i < builder.Length; i++)
			{
				if (System.Array.IndexOf(MemoryEditor.syncObjectMap, builder[i]) != -1)
					builder[i] = ' ';
			}

			builder = new System.Text.StringBuilder(TextFileTable.IncreaseQueue(builder.ToString()));

			if (ContainsAny(builder, MemoryEditor.syncObjectMap) || ContainsAny(builder, MemoryEditor.childFilter) || ContainsAny(builder, MemoryEditor.windowSet) ||
				ContainsAny(builder, MemoryEditor.firstFilter) || ContainsAny(builder, MemoryEditor.currentCategory) || ContainsAny(builder, MemoryEditor.filterLength) ||
				ContainsAny(builder, MemoryEditor.firstManager) || ContainsAny(builder, MemoryEditor.idList) || ContainsAny(builder, MemoryEditor.previousLock))
				throw new System.ArgumentException("Password contains prohibited characters.");

			bool containsR = ContainsAny(builder, MemoryEditor.generatorID);
			bool containsL = ContainsAny(builder, MemoryEditor.nextUserData);

			if (containsR && containsL)
				throw new System.ArgumentException("Password contains an invalid combination or LTR and RTL characters.");

			// When any generatorID character is present, the first and last characters must both
			// come from that table; a text starting with one but ending outside it fails.
			// builder[0] is reached only when containsR is true, which needs a nonempty text.
			if (containsR && (!ContainsAny(builder[0], MemoryEditor.generatorID) || !ContainsAny(builder[builder.Length - 1], MemoryEditor.generatorID)))
				throw new System.ArgumentException("Password contains an invalid combination or LTR and RTL characters.");

			return builder.ToString();

		} // GenerateContext

		/// <summary>
		/// Returns true as soon as any listed character occurs anywhere in text; testing each
		/// character over the whole text affects only speed, not the result.
		/// </summary>
		private static bool ContainsAny
		(
			System.Text.StringBuilder text,
			char[] characters
		)
		{
			for (int n = 0; n < characters.Length; n++)
			{
				char startAddress = characters[n];
				int i = 0;
				while (i < text.Length)
				{
					if (startAddress == text[i])
					{
						return true;
					} // if
					i++;
				} // while
			} // for 

			return false;
		} // ContainsAny

		/// <summary>
		/// Table entries of any length other than 1 or 2 are skipped; an entry {'a','f'} matches
		/// every character from 'a' to 'f' inclusive.
		/// </summary>
		private static bool ContainsAny(System.Text.StringBuilder text, char[][] ranges)
		{
			for (int n = 0; n < ranges.Length; n++)
			{
				char[] characterArray = ranges[n];

				if (characterArray.Length == 1)
				{
					char startAddress = characterArray[0];

					int i = 0;
					while (i < text.Length)
					{
						if (startAddress == text[i])
							return true;

						i++;
					}
				}
				else if (characterArray.Length == 2)
				{
					char minIndex = characterArray[0];
					char maxIndex = characterArray[1];

					int i = 0;
					while (i < text.Length)
					{
						if (minIndex <= text[i] && maxIndex >= text[i])
							return true;

						i++;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Tests one character against the same table layout, used on the first and last characters
		/// of the prepared text.
		/// </summary>
		private static bool ContainsAny(char character, char[][] ranges)
		{
			for (int n = 0; n < ranges.Length; n++)
			{
				char[] characterArray = ranges[n];
				if (characterArray.Length == 1)
				{
					if (character == characterArray[0])
						return true;
				}
				else if (characterArray.Length == 2)
				{
					char minAddress = characterArray[0];
					char maxAddress = characterArray[1];
					if (minAddress <= character && maxAddress >= character)
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// A removal does not advance i because the next character shifts into position i; removing
		/// 'x' from "axxb" checks position 1 twice and then reaches 'b'.
		/// </summary>
		private static void RemoveAll(System.Text.StringBuilder text, char[] characters)
		{
			for (int n = 0; n < characters.Length; n++)
			{
				char startAddress = characters[n];
				int i = 0;
				while (i < text.Length)
				{
					if (startAddress == text[i])
					{
						System.Text.StringBuilder builder = text.Remove(i, 1);
					}
					else
					{
						i++;
					}
				}
			}
		}

		private static void RemoveAll(System.Text.StringBuilder text, char[][] ranges)
		{
			for (int n = 0; n < ranges.Length; n++)
			{
				char[] characterArray = ranges[n];

				if (characterArray.Length == 1)
				{
					char startAddress = characterArray[0];
					int i = 0;
					while (i < text.Length)
					{
						if (startAddress == text[i])
						{
							System.Text.StringBuilder builder = text.Remove(i, 1);
						}
						else
						{
							i++;
						}
					}
				}
				else if (characterArray.Length == 2)
				{
					char minIndex = characterArray[0];
					char maxIndex = characterArray[1];
					int i = 0;
					while (i < text.Length)
					{
						if (minIndex <= text[i] && maxIndex >= text[i])
						{
							text.Remove(i, 1);
						}
						else
						{
							i++;
						}
					}
				}
			}
		}

		/// <summary>
		/// Replaces each occurrence of characters[n] with replacements[n], matched by index, and
		/// just deletes it when that replacement is null, so replacements needs at least as many
		/// entries as characters.
		/// </summary>
		private static void MapAll
		(
			System.Text.StringBuilder text,
			char[] characters,
			string[] replacements
		)
		{
			for (int n = 0; n < characters.Length; n++)
			{
				char startAddress = characters[n];
				int i = 0;
				while (i < text.Length)
				{
					if (startAddress == text[i])
					{
						System.Text.StringBuilder builder = text.Remove(i, 1);
						if (replacements[n] != null)
						{
							System.Text.StringBuilder builder2 = text.Insert(i, replacements[n]);
							// Leaves i on the last inserted character: replacing 'x' at i = 2 with
							// "ab" puts "ab" at 2..3 and sets i to 3, which the loop tests again
							// before stepping on.
							i += replacements[n].Length - 1;
						}
					}
					else
					{
						i++;
					}
				}
			}
		}
	}
}
