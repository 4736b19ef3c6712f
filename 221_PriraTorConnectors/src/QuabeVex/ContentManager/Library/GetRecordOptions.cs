using HP.HPTRIM.ServiceModel;
using System.Collections.Generic;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Library
{
	internal sealed class GetRecordOptions
	{
		/// <summary>
		/// A null value on any of these options leaves it unset when the options are passed to the
		/// client.
		/// </summary>
		public IEnumerable<PropertyIds> Properties { get; init; } = null;

		public IEnumerable<string> PropertiesAsStrings { get; init; } = null;

		public string PropertySets { get; init; } = null;

		public string PropertyValue { get; init; } = "Both";

		/// <summary>
		/// Asks for the record as it was at one revision (RevisionNumber) rather than its current state.
		/// </summary>
		public bool Versionless { get; init; }

		public int? RevisionNumber { get; init; }
	}
}
