/*
 * Reformats text only for the exact format "99 99999999". A ten-character input gets a space after
 * its first two characters, so "1234567890" becomes "12 34567890". Any other case returns null.
 */
using System;

namespace PriraTor.Core.Kfis.InputTextFilters {
	public class OutputTextFormatter : IInputTextFilter {
		public string Name {
			get {
				return "OutputFormatter";
			}
		}

		public string Format { get; }


		public OutputTextFormatter( string format ) {
			Format = format;
		}



		public InputTextFilterResult Filter( string input_text, IInputTextFilterContext context ) {

			if ( !string.IsNullOrEmpty( input_text ) && string.Equals( Format, "99 99999999" ) && input_text.Length == 10 ) {
				return InputTextFilterResult.InternalValue( input_text.Substring( 0,2 ) + " " + input_text.Substring(2) );
			}

			return null;
		}


	}
}
