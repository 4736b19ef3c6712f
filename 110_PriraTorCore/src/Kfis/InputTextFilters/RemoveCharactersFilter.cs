/*
 * Deletes every occurrence of each listed character from the input, one character at a time. For
 * example, removing '-' and ' ' turns "12-34 5" into "12345". Null or empty input returns null
 * instead of a result.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Core.Kfis.InputTextFilters {
	public class RemoveCharactersFilter : IInputTextFilter {
		public string Name {
			get {
				return "RemoveCharacters";
			}
		}

		public IReadOnlyList<char> CharactersToRemove { get; }


		public RemoveCharactersFilter( IReadOnlyList<char> characters_to_remove ) {
			CharactersToRemove = characters_to_remove;
		}


		public InputTextFilterResult Filter( string input_text, IInputTextFilterContext context ) {

			if ( string.IsNullOrEmpty( input_text ) ) {
				return null;
			}

			foreach ( var c in CharactersToRemove ) {
				input_text = input_text.Replace( c.ToString(), string.Empty );
			}


			return InputTextFilterResult.InternalValue( input_text );
		}


	}
}
