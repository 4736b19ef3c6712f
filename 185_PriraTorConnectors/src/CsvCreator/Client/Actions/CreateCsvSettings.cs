/*
 * Holds the options for writing a CSV file as plain settable properties with no checks, so unset
 * values keep type defaults: null strings and encoding, false flags, and Overwrite for
 * ExistingBehaviour.
 */
using System;
using System.Text;

namespace PriraTor.Connectors.CsvCreator.Client.Actions
{
	internal class CreateCsvSettings
	{
		public string OutputFolder { get; set; }
		public string OutputBaseFilename { get; set; }
		public string OutputFileExtension { get; set; }
		public Encoding OutputTextEncoding { get; set; }
		public Boolean CreateHeader { get; set; }
		public Boolean CopyDocument { get; set; }
		public Boolean UseTmpExtensionDuringTransfer { get; set; }
		public ExistingBehaviours ExistingBehaviour { get; set; }
		public Boolean QuoteFields { get; set; }
	}

	/// <summary>
	/// Three ways to treat an output file that already exists; Overwrite is the zero value and so
	/// the default.
	/// </summary>
	internal enum ExistingBehaviours
	{
		Overwrite,
		Append,
		NewVersion
	}
}
