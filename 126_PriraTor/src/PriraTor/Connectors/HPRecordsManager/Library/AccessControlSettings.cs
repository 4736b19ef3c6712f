/*
 * Maps access-control setting names to SDK enum values, and Parse matches the three constants
 * regardless of case.
 */
using Interop.TRIMSDK;

namespace PriraTor.Connectors.HPRecordsManager.Library {
	public static class AccessControlSettings {
		public const string Public = "PUBLIC";
		public const string Inherited = "INHERITED";
		public const string Private = "PRIVATE";

		internal static asAccessControlSettings Parse(string input_value) {
			// Upper-casing makes "private" and "Private" both match; a null input reaches the
			// default case and throws ArgumentException.
			switch (input_value?.ToUpperInvariant()) {
				case Public:
					return asAccessControlSettings.asPublic;
				case Inherited:
					return asAccessControlSettings.asInherited;
				case Private:
					return asAccessControlSettings.asPrivate;
				default:
					throw new System.ArgumentException($"Access control setting '{input_value}' is not supported");
			}
		}
	}
}
