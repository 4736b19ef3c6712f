using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;

namespace PriraTor.Primitives.Extensions
{
	public static class StringExtensions
	{
		// Any unicode character past ANSI 127 can cause weirdness with sites that are still using a charset of iso-8859-1
		const int MAX_ANSI_CODE = 127;

		public static string NonNull( this string value )
		{
			return value ?? string.Empty;
		}

		/// <summary>
		/// If the text starts and ends with the quoted then Strip both the start and end quote from the text
		/// </summary>
		/// <param name="text"></param>
		/// <returns>the text with out the leading or training quote</returns>
		[return: NotNullIfNotNull("text")]
		public static string StripSurroundingQuotes( this string text, string quote = "\"" )
		{
			if( !string.IsNullOrEmpty( text ) )
			{
				var quote_check = quote + quote;

				if( text.Length >= quote_check.Length && // word must be big enough to hold quote
					text.StartsWith( quote ) && // starts with quote
					text.EndsWith( quote ) ) // ends with quote
				{
					// With a single-character quote, the text "ab" (quoted) has length 4 and gives
					// Substring(1, 2), which is ab. A bare pair of quotes gives an empty string.
					text = text.Substring( quote.Length, text.Length - quote_check.Length ); // removes surrounding quotes
					// Doubled quotes inside the value are the escaped form and collapse to a
					// single quote.
					text = text.Replace( quote_check, quote ); // replace escaped quotes with character

					return text;
				}
			}

			return text;
		}

		public static string StripSurroundingText( this string text, string start_text, string end_text )
		{
			var total_size = start_text.Length + end_text.Length;

			if( text.Length >= total_size && // word must be big enough to hold surrounding text
				text.StartsWith( start_text ) && // starts with start text
				text.EndsWith( end_text ) ) // ends with end text
			{
				return text.Substring( start_text.Length, text.Length - total_size ); // removes surrounding text
			}

			return text;
		}

		/// <summary>
		/// surrounds the text with the quote - and will add an escape quote for any quotes in the text
		/// </summary>
		[return: NotNullIfNotNull("text")]
		public static string SurroundWithQuotes( this string text, string quote = "\"" )
		{
			string quote_check = quote + quote;

			if( string.IsNullOrEmpty( text ) )
				return quote_check;
			else
				return quote + text.Replace( quote, quote_check ) + quote;
		}

		/// <summary>
		/// Handles replacing a string of any length with another string using which ever search method you like
		/// </summary>
		/// <param name="value">String to be searched</param>
		/// <param name="find">String to be searched for.</param>
		/// <param name="replace_with">String to be inserted in found text.</param>
		/// <param name="comparison"></param>
		/// <param name="count">Number of replaces to do (-1) means all</param>
		/// <param name="start_index">Start of search (0) means start at the beginning</param>
		/// <returns></returns>
		public static string Replace( this string value, string find, string replace_with, StringComparison comparison, int count = -1, int start_index = 0 )
		{
			// check nullable input
			if( value == null || string.IsNullOrEmpty( find ) || replace_with == null )
				return string.Empty;

			// Count 0, or a start at or past the end, returns the input unchanged. Null input, a
			// null replacement or an empty find string return an empty string instead.
			if( count == 0 || start_index >= value.Length ) // no replacing allowed or starting off the end
				return value;

			// work out the number of replaces that could been possibly done (this is to stop the following from failing and reallocating memory)
			int possible_count = value.Length % find.Length;
			if( count > -1 && possible_count > count )
				possible_count = count;

			var replace_indexes = new List<int>( possible_count + 1 );
			int index = 0;

			// Matches are collected first so the output length is known before building. A count
			// of -1 means every match is collected.
			while( index > -1 && ( count == -1 || replace_indexes.Count < count ) )
			{
				index = value.IndexOf( find, start_index, comparison );

				if( index > -1 )
				{
					replace_indexes.Add( index );
					// The search resumes after the match, so matches never overlap.
					start_index = index + find.Length;
				}
			}

			// no replaces found return as is
			if( replace_indexes.Count == 0 )
				return value;

			// calc new length only if there is an actual change
			int new_length = value.Length + ( replace_indexes.Count * ( replace_with.Length - find.Length ) );

			// New length = old length + matches × (replacement length − find length). For example,
			// "aa" with "a" replaced by "" gives 2 + 2 × (0 − 1) = 0.
			if( new_length == 0 )
				return string.Empty;

			var builder = new StringBuilder( new_length );
			start_index = 0;

			for( int i = 0; i < replace_indexes.Count; i++ )
			{
				int current_index = replace_indexes[i];

				// Adjacent matches copy no gap text between them.
				if( current_index > start_index )
					builder.Append( value, start_index, ( current_index - start_index ) );

				builder.Append( replace_with );
				start_index = current_index + find.Length;
			}

			// copy the rest of the string back
			builder.Append( value, start_index, value.Length - start_index );

			return builder.ToString();
		}

		/// <summary>
		/// This method will split a string into it's parts, 
		/// Split on a delimiter, strip string quotes and limit the number of splits
		/// </summary>
		/// <param name="value"></param>
		/// <param name="delimiter"></param>
		/// <param name="remove_quotes"></param>
		/// <param name="limit">(-1) means all splits will be made (0) means the original string is returned (xn) means split until n splits have been made</param>
		/// <param name="comparison"></param>
		/// <param name="quote_char"></param>
		/// <returns></returns>
		public static IEnumerable<string> SplitExtended( this string value, string delimiter, bool remove_quotes = true, int limit = -1, StringComparison comparison = StringComparison.CurrentCulture, char quote_char = '"' )
		{
			// Word builders start at 256 characters or the input length, whichever is smaller. The
			// list always holds at least one entry, so an empty input or a zero limit yields a
			// single word.
			var current_word = new List<StringBuilder> { new StringBuilder( Math.Min( value.Length, 256 ) ) };
			bool escape_quote = false;
			bool quoted = false;
			int current_word_count = 0;

			if( limit != 0 )
			{
				for( int i = 0; i < value.Length; i++ )
				{
					var word = value.Substring( i, Math.Min( delimiter.Length, value.Length - i ) ); // next chars
					var current_char = word.Substring( 0, 1 ); // current char

					// Comparing the whole lookahead window against the delimiter lets
					// multi-character delimiters match, and the chosen comparison applies. Near
					// the end the window is shorter, so it cannot match a longer delimiter.
					if( string.Compare( word, delimiter, comparison ) == 0 )
					{
						// delimiter found
						escape_quote = false;

						// is in quote or has delimiter hit the limit
						if( quoted || limit > -1 && current_word_count + 1 >= limit )
						{
							if( current_word_count < current_word.Count )
								current_word[current_word_count].Append( word );
						}
						else
						{
							// add new word
							current_word_count++;
							current_word.Add( new StringBuilder( Math.Min( value.Length, 256 ) ) );

							// With limit 2, the first delimiter starts word two and the remainder
							// of the input is appended to it whole, so "a,b,c" yields "a" and
							// "b,c".
							if( limit > -1 && current_word_count + 1 >= limit ) // add the rest of the line to this word once we have hit the limit
							{
								if( current_word_count < current_word.Count )
									current_word[current_word_count].Append( value.Substring( i + delimiter.Length ) );

								// Setting i to the length ends the loop, because the remainder has
								// already been copied.
								i = value.Length; // rest of the string consumed force the for to finish
							}
						}

						// The loop's own increment adds one more, so this skips exactly past the
						// delimiter.
						if( delimiter.Length > 1 )
							i += ( delimiter.Length - 1 ); // delimiter should have more than one character
					}
					else
					{
						if( current_char[0] == quote_char )
						{
							// When quotes are removed, only the second quote of a doubled pair
							// inside a quoted section survives. For example, the input "a""b"
							// (quoted) gives a"b.
							if( escape_quote && remove_quotes || !remove_quotes /* dont remove quotes */ )
							{
								if( current_word_count < current_word.Count )
									current_word[current_word_count].Append( current_char );
							}

							// A quote that closes a quoted section arms the escape flag, so an
							// immediately following quote reopens the section and is emitted as a
							// literal.
							escape_quote = quoted;
							quoted = !quoted;
						}
						else
						{
							escape_quote = false;

							if( current_word_count < current_word.Count )
								current_word[current_word_count].Append( current_char );
						}
					}
				}
			}

			// copies the builders to strings
			return current_word.Select( sb => sb.ToString() );
		}

		public static string[] SplitLines( this string value )
		{
			// A null value yields one empty line. The "\r\n" separator is listed first so that a
			// Windows line break splits once, not twice.
			return value?.Split( new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None ) ?? new string[] { string.Empty };
		}

		/// <summary>
		/// Find a string with a specified comparison.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="value"></param>
		/// <param name="comparison"></param>
		/// <returns></returns>
		public static bool Contains( this string text, string value, StringComparison comparison )
		{
			// A null text gives null > -1, which is false.
			return text?.IndexOf( value, comparison ) > -1;
		}

		/// <summary>
		/// Determine whether a String contains any of a Set of substrings.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="values"></param>
		/// <param name="comparison"></param>
		/// <returns></returns>
		public static bool ContainsAny( this string text, IEnumerable<string> values, StringComparison comparison )
		{
			return values.Any( value => text.Contains( value, comparison ) );
		}

		public static bool ContainsNonAnsiChars( this string value )
		{
			if( !string.IsNullOrEmpty( value ) )
				return value.Any( c => c > MAX_ANSI_CODE );
			else
				return false;
		}

		/// <summary>
		/// Gets a substring of the string without buffer overruns
		/// </summary>
		/// <param name="value"></param>
		/// <param name="start_index"></param>
		/// <param name="length"></param>
		/// <returns></returns>
		public static string SafeSubstring( this string value, int start_index, int length )
		{
			// A start at or beyond the end gives an empty string rather than an exception.
			if( string.IsNullOrEmpty( value ) || start_index >= value.Length )
				return string.Empty;

			// A length that runs past the end is clamped to the rest of the string.
			if( start_index + length < value.Length )
				return value.Substring( start_index, length );
			else
				return value.Substring( start_index );
		}

		/// <summary>
		/// Gets a substring of the string without buffer overruns
		/// </summary>
		/// <param name="value"></param>
		/// <param name="start_index"></param>
		/// <returns></returns>
		public static string SafeSubstring( this string value, int start_index )
		{
			if( string.IsNullOrEmpty( value ) || start_index >= value.Length )
				return string.Empty;

			return value.Substring( start_index );
		}


		/// <summary>
		/// Finds the index of the pattern but only if the pattern is not in some double quotes
		/// This pattern is not smart about is the double quote 0r is it in single quotes..
		/// </summary>
		/// <param name="text"></param>
		/// <param name="pattern"></param>
		/// <returns></returns>
		public static int IndexOfIgnoringQuotes( this string text, string pattern, StringComparison comparison = StringComparison.InvariantCulture )
		{
			int current_pos = 0;
			int found_pos = -1;
			int quote_count = 0;
			while( ( found_pos = text.IndexOf( pattern, current_pos, comparison ) ) > -1 )
			{
				// Only the characters between the previous search point and this match are
				// counted, so the quote count accumulates across iterations.
				quote_count += text.Substring( current_pos, found_pos - current_pos ).Count( c => c == '"' );

				// An even number of double quotes before the match means it lies outside any
				// quoted section.
				if( quote_count % 2 == 0 )
					return found_pos;

				// The search resumes after the rejected match, so overlapping matches inside
				// quotes are not retried.
				current_pos = found_pos + pattern.Length;
			}

			return -1; // not found
		}

		/// <summary>
		/// Replace all the instances of pattern that are not in double quotes
		/// </summary>
		/// <param name="text"></param>
		/// <param name="pattern"></param>
		/// <param name="replace_with"></param>
		/// <returns></returns>
		public static string ReplaceIgnoringQuotes( this string text, string pattern, string replace_with, StringComparison comparison = StringComparison.InvariantCulture )
		{
			StringBuilder result = new StringBuilder();

			int pos;
			// Each pass searches only the text remaining after the last replacement, so quote
			// parity is recounted from the new start.
			while( ( pos = text.IndexOfIgnoringQuotes( pattern, comparison ) ) > -1 )
			{
				result.Append( text.Substring( 0, pos ) );
				result.Append( replace_with );

				text = text.Substring( pos + pattern.Length );
			}
			result.Append( text );

			return result.ToString();
		}

		/// <summary>
		/// Remove the leading text from a string
		/// </summary>
		/// <param name="text"></param>
		/// <param name="search_for"></param>
		/// <param name="compare_method"></param>
		/// <returns></returns>
		public static string RemoveLeading( this string text, string search_for, StringComparison compare_method = StringComparison.Ordinal )
		{
			// An empty search_for leaves the text unchanged, although StartsWith would match it.
			if( !string.IsNullOrEmpty( search_for ) && text.StartsWith( search_for, compare_method ) )
				return text.Substring( search_for.Length );
			else
				return text;
		}

		/// <summary>
		/// Remove the trailing text from a string
		/// </summary>
		/// <param name="text"></param>
		/// <param name="search_for"></param>
		/// <param name="compare_method"></param>
		/// <returns></returns>
		public static string RemoveTrailing( this string text, string search_for, StringComparison compare_method = StringComparison.Ordinal )
		{
			// An empty search_for leaves the text unchanged, although EndsWith would match it.
			if( !string.IsNullOrEmpty( search_for ) && text.EndsWith( search_for, compare_method ) )
				return text.Substring( 0, text.Length - search_for.Length );
			else
				return text;
		}

		/// <summary>
		/// Splits a string by delimiter, taking into account that the delimiter may be "escaped" within the string.
		/// Note that there is no check within this function that the delimiters and escape characters are in fact 1 Byte ASCII. It's just assumed. 
		/// </summary>
		/// <param name="input">The input string to process</param>
		/// <param name="delimiter">The delimiter to search for</param>
		/// <param name="escape_char">The escape character to search for. Should not be the same as the delimiter</param>
		/// <returns>An enumerable of substrings based on the original input.</returns>
		public static IEnumerable<string> SplitIgnoringEscapedDelimiters( this string input, char delimiter, char escape_char )
		{
			// Null or empty input yields no parts at all, not even one empty part.
			if( string.IsNullOrEmpty( input ) )
				yield break;

			int char_index = 0;

			while( char_index < input.Length )
			{
				string current_part = string.Empty;
				bool end_of_part = false;
				while( char_index < input.Length && !end_of_part )
				{
					var cur_chr = input[char_index++];

					if( cur_chr == escape_char )
					{
						// look at the next char and check if it's escaped as well
						if( char_index < input.Length )
						{
							// The character after an escape is always taken literally, whether it
							// is a delimiter, the escape character or anything else.
							cur_chr = input[char_index++];
							// handling escaped or non-escaped delimiter, or double-escaped escape character
							if( cur_chr == delimiter || cur_chr == escape_char )
								current_part += cur_chr;
							// handling the case where the escape character is just passed on
							else
								current_part += cur_chr;
						}
						else if( cur_chr == delimiter )
							end_of_part = true;
					}
					else if( cur_chr == delimiter )
						end_of_part = true;
					else
						// handling all other characters
						current_part += cur_chr;
				}
				yield return current_part;

				// handling the case where the input ends with the delimiter, in which case we return an empty part as a remainder
				if( end_of_part && char_index >= input.Length )
					yield return string.Empty;
			}
		}
	}
}
