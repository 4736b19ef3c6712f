/*
 * Resolves PDF= placeholders by reading all properties of the source file's current PDF and
 * returning the one named after the prefix. Unresolvable PDF= text gives ReplaceResult.Empty;
 * other text, or an exception, gives null.
 */
using System;
using System.IO;
using PriraTor.Configuration.Models;
using PriraTor.Core.Pdf;
using PriraTor.Placeholders;
using JetBrains.Annotations;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.Placeholders;

/// <summary>
/// Provides value replacement for pdf file properties
/// </summary>
[UsedImplicitly]
public class SourcePdfPropertiesPlaceholderHandler : IPlaceholderHandler
{
	private const string PLACEHOLDER_PREFIX = "PDF=";

	private readonly SourceFile _sourceFile;
	private readonly ILogger _logger;

	// NOTE If source_import_document is supplied, this should be the original source document (not current location), otherwise placeholders will point to work folders
	public SourcePdfPropertiesPlaceholderHandler(SourceFile source_file, ILogger logger)
	{
		_sourceFile = source_file;
		_logger = logger;
	}

	public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
	{
		try
		{
			if (uppercase_placeholder_text.StartsWith(PLACEHOLDER_PREFIX))
			{
				// The file must be a PDF by its extension and must exist. No source file, another
				// type or a missing file all give the empty result.
				if (_sourceFile != null &&
				    ImageTypeConverter.FromExtension(Path.GetExtension(_sourceFile.CurrentLocation)) == PriraTorFileType.Pdf &&
				    File.Exists(_sourceFile.CurrentLocation))
				{
					// Spaces are removed from the original-case name, so PDF=Mod Date looks up
					// ModDate.
					string property_name = placeholder_text.Substring(PLACEHOLDER_PREFIX.Length).Replace(" ", string.Empty);

					// All properties are read on every call, even for a single lookup.
					var pdf_properties = PdfProperties.ReadAll(_sourceFile.CurrentLocation, _logger);
					if (pdf_properties.TryGetValue(property_name, out var pdf_property_value))
						return new() { Value = pdf_property_value };

					_logger.LogInformation($"Placeholder is blank as imported document does not contain the pdf property '{property_name}'");
				}

				return ReplaceResult.Empty;
			}
		}
		catch (Exception ex)
		{
			_logger.LogError("{ex}", ex);
		}
		return null;
	}
}
