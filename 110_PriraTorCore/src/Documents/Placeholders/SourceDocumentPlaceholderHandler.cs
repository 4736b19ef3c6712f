using System.Collections.Generic;
using System.IO;
using PriraTor.Core.Abstractions.Documents;
using PriraTor.Core.IO;
using PriraTor.Documents;
using PriraTor.Extensions;
using PriraTor.Placeholders;
using JetBrains.Annotations;
using Microsoft.Extensions.Logging;
using NodaTime;

namespace PriraTor.Core.Documents.Placeholders;

/// <summary>
/// Provides value replacement for a source import document.
/// </summary>
[UsedImplicitly]
public partial class SourceDocumentPlaceholderHandler : IPlaceholderHandler
{
	/// <summary>
	/// Fixed at construction; the constructor stores every argument without checking it.
	/// </summary>
	private readonly string _baseImportFolder;
	private readonly SourceFile _sourceImportDocument;
	private readonly IReadOnlyList<SourceFile> _sourceFiles;
	private readonly Instant _processingStartTime;
	private readonly ILogger _logger;

	// NOTE If source_import_document is supplied, this should be the original source document (not current location), otherwise placeholders will point to work folders
	public SourceDocumentPlaceholderHandler(string base_import_folder, SourceFile source_import_document, IReadOnlyList<SourceFile> source_files, Instant processing_start_time, ILogger logger)
	{
		_baseImportFolder = base_import_folder;
		_sourceImportDocument = source_import_document;
		_sourceFiles = source_files;
		_processingStartTime = processing_start_time;
		_logger = logger;
	}

	/// <summary>
	/// Goes up only one level; GetRootDocumentOrSelf follows CreatedFrom up to the top.
	/// </summary>
	private static SourceFile GetParentDocumentOrSelf(SourceFile document) => document.CreatedFrom ?? document;

	private static SourceFile GetRootDocumentOrSelf(SourceFile document)
	{
		// Walk all ancestors - find the first (or earliest) one (which will be a Import document) and return it
		while (document.CreatedFrom != null)
			document = document.CreatedFrom;

		return document;
	}

	public static IEnumerable<PlaceholderDefinition> GetDefinitions()
	{
		yield return new(name: "S6", display_name: "Import File Name", scope: PlaceholderScopes.OnOutput | PlaceholderScopes.OnImport | PlaceholderScopes.OnField | PlaceholderScopes.OnFieldAsset, category_path: null, aliases: null);

		yield return new(name: "S7", display_name: "Import Path Name", scope: PlaceholderScopes.OnOutput | PlaceholderScopes.OnImport | PlaceholderScopes.OnField | PlaceholderScopes.OnFieldAsset, category_path: null, aliases: null);

		yield return new(name: "DOCSTARTTIME", display_name: "Document Start Processing Time", scope: PlaceholderScopes.OnOutput | PlaceholderScopes.OnImport | PlaceholderScopes.OnField | PlaceholderScopes.OnFieldAsset, category_path: null, aliases: null);

		yield return new(name: "DOCELAPSEDSECS", display_name: "Document Processing Elapsed Seconds", scope: PlaceholderScopes.OnOutput | PlaceholderScopes.OnField, category_path: null, aliases: null);
	}

	/// <summary>
	/// Yields one value per source file that has a location, skipping files whose source is not
	/// listed or whose formatting gives null, so the result may be shorter than the input or empty.
	/// </summary>
	private static IEnumerable<string> ReplaceSourceFilesFormattedPlaceholder(IEnumerable<SourceFile> source_files, string placeholder_text, string placeholder_prefix, string placeholder_suffix)
	{
		foreach (var source_file in source_files)
		{
			if (source_file.SourceDetails?.SourceLocation != null)
			{
				ReplaceResult result = null;
				switch (source_file.Source)
				{
					case FileSources.LastLocation:      // For upload interfaces, this will the temp file location e.g. intray or scanning, and won't match the import folder path
					case FileSources.CurrentLocation:
					case FileSources.ImportedFile:
						result = PlaceholderFormatter.ReplaceFormattedFilePathPlaceholder(source_file.SourceDetails.SourceLocation, placeholder_text, placeholder_prefix, placeholder_suffix);
						break;
					case FileSources.CustomProperty:
						// Custom property sources use the original file name instead of the stored
						// location.
						result = PlaceholderFormatter.ReplaceFormattedFilePathPlaceholder(source_file.SourceDetails.OriginalFileName, placeholder_text, placeholder_prefix, placeholder_suffix);
						break;
				}

				if (result?.Value != null)
					yield return result.Value;
			}
		}
	}
}
