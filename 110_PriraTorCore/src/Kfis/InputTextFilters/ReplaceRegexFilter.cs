/*
 * Applies the configured regex replace pairs to the input, ignoring case, with null input treated
 * as empty. The pair list is passed to RegexUtil.ReplacePairs as given. If that call throws, the
 * exception is logged and null is returned instead of a result.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PriraTor.Core.Common;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Kfis.InputTextFilters {
	public class ReplaceRegexFilter : IInputTextFilter {
		private readonly ILogger _logger;

		public string Name {
			get  {
				return "ReplaceRegex";
			}
		}

		public IReadOnlyList<string> ReplaceRegexPairs { get; }


		public ReplaceRegexFilter( IReadOnlyList<string> replace_regex_pairs, ILogger logger ) {
			ReplaceRegexPairs = replace_regex_pairs;
			_logger = logger;
		}


		public InputTextFilterResult Filter( string input_text, IInputTextFilterContext context ) {

			try {

				return InputTextFilterResult.InternalValue( RegexUtil.ReplacePairs( input_text ?? string.Empty, ReplaceRegexPairs, RegexOptions.IgnoreCase, _logger ) );
			}
			catch ( Exception ex ) {
				_logger.LogError( "{ex}", ex );
			}

			return null;
		}
		
	
	}
}
