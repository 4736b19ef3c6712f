/*
 * Replaces text in one of three modes chosen by FindText. The marker E_M_P_T_Y, matched ignoring
 * case, substitutes ReplaceWith only for null or empty input, as an automatic value. A FindText
 * wrapped in asterisks, such as "*ABC*", replaces the whole input with ReplaceWith whenever the
 * input contains "ABC". Otherwise each occurrence of FindText is replaced, or ReplaceWith is
 * returned when input and FindText are both empty. Placeholders are resolved in every result, and
 * no match gives null.
 */
using System;
using System.Linq;

namespace PriraTor.Core.Kfis.InputTextFilters {
	public class ReplaceTextFilter : IInputTextFilter {
		public string Name {
			get {
				return "ReplaceText";
			}
		}

		public string FindText { get; }
		public string ReplaceWith { get; }


		public ReplaceTextFilter( string find_text, string replace_with ) {
			FindText = find_text ?? string.Empty;
			ReplaceWith = replace_with ?? string.Empty;
		}


		public InputTextFilterResult Filter( string input_text, IInputTextFilterContext context ) {

			if ( string.Equals( FindText, "E_M_P_T_Y", StringComparison.CurrentCultureIgnoreCase ) ) {
				if ( string.IsNullOrEmpty( input_text ) ) {
					return InputTextFilterResult.AutomaticValue( context.ReplacePlaceholders( ReplaceWith ) );
				}
			}

			else if ( FindText.StartsWith("*") && FindText.EndsWith("*") && FindText.Length>2) {
				// A lone "*" or "**" is too short for this branch and is handled as plain text in
				// the last branch.
				if ((input_text ?? string.Empty).Contains(FindText.Substring(1,FindText.Length-2))) {
					return InputTextFilterResult.InternalValue(context.ReplacePlaceholders(ReplaceWith));
				}
			}
			
			else {
				if ( !string.IsNullOrEmpty( FindText ) ) {
					if ( ( input_text ?? string.Empty ).Contains( FindText ) ) {
						return InputTextFilterResult.InternalValue( context.ReplacePlaceholders( input_text.Replace( FindText, ReplaceWith ) ) );
					}
				}
				
				if ( string.IsNullOrEmpty( input_text ) && string.IsNullOrEmpty( FindText ) ) {
					return InputTextFilterResult.InternalValue( context.ReplacePlaceholders( ReplaceWith ) );
				}
			}


			return null;
		}


	}
}
