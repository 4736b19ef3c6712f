/*
 * Puts a prefix in front of the input, with the prefix's placeholders replaced through the
 * context. A null prefix counts as empty, and a null input leaves only the prefix.
 */
namespace PriraTor.Core.Kfis.InputTextFilters {
	public class PrependTextFilter : IInputTextFilter {
		public string Name {
			get {
				return "PrependText";
			}
		}

		public string PrefixText { get; }


		public PrependTextFilter( string prefix_text ) {
			PrefixText = prefix_text ?? string.Empty;
		}


		public InputTextFilterResult Filter( string input_text, IInputTextFilterContext context ) {

			return InputTextFilterResult.InternalValue( context.ReplacePlaceholders( PrefixText ) + input_text );
		}


	}
}
