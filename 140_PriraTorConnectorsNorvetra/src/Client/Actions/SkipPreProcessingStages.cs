/*
 * Turns a comma-separated list of stage names into a "preprocessing.stages" collection metadata
 * item, logging the names, or returns null when there are none.
 */
using System.Linq;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Metadata;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Norvetra.Client.Actions
{
	internal class SkipPreProcessingStages
	{

		private readonly ILogger _logger;

		public SkipPreProcessingStages(ILogger logger)
		{
			_logger = logger;
		}

		public CollectionMetadataItem ParseOrNull(string input_value)
		{
			// Null input leaves names null. RemoveEmptyEntries drops blank entries, so "a,,b"
			// gives two names and "," gives none, which returns null. Spaces are not trimmed, so "
			// a" keeps its leading space.
			var names = input_value?.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
			if (names == null || names.Length == 0)
				return null;

			_logger.LogInformation("Skipping pre-processing stages: {Names}", string.Join(",", names));

			// Each stage becomes a single item whose first two arguments are both the stage name.
			var list = names.Select(
				name => new SingleMetadataItem(name, name, null)
			);

			return new CollectionMetadataItem("preprocessing.stages", list);
		}
	}
}
