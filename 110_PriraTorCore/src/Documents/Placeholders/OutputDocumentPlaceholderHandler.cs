/*
 * Resolves output-document placeholders from a target path and a root folder given at
 * construction: a path relative to the root, the full path, the file size and the file's MD5. Size
 * and hash read the file on each call and are produced only if the file exists; otherwise null is
 * returned. Bracketed variants pass the chosen path or size, with the original-case text, to
 * PlaceholderFormatter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PriraTor.Core.Abstractions.Configuration.Context;
using PriraTor.Core.Common;
using PriraTor.Core.IO;
using PriraTor.Placeholders;
using JetBrains.Annotations;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.Placeholders;

/// <summary>
/// Provides value replacement for output document characteristics.
/// </summary>
[UsedImplicitly]
public class OutputDocumentPlaceholderHandler : IPlaceholderHandler
{
	public readonly string _documentTargetPath;
	public readonly string _targetRootFolder;
	private readonly ILogger _logger;

	public OutputDocumentPlaceholderHandler(string document_target_path, string target_root_folder, ILogger logger)
	{
		_documentTargetPath = document_target_path;
		_targetRootFolder = target_root_folder;
		_logger = logger;
	}

	/// <summary>
	/// With root C:\Out and target C:\Out\x.pdf, the directory matches (ignoring case) and x.pdf is
	/// returned. If either path is null or empty, the target path comes back unchanged.
	/// </summary>
	private string TargetDocumentRelativePath
	{
		get
		{
			if (string.IsNullOrEmpty(_targetRootFolder) || string.IsNullOrEmpty(_documentTargetPath))
				return _documentTargetPath;

			if (Path.GetDirectoryName(_documentTargetPath).Equals(_targetRootFolder, StringComparison.CurrentCultureIgnoreCase))
				return Path.GetFileName(_documentTargetPath);

			// For a deeper target the helper's result is used. A leading .\ loses only its dot, so
			// .\A\x.pdf becomes \A\x.pdf with the backslash kept.
			string relative_path = FileSystemUtil.GetRelativePath(_documentTargetPath, _targetRootFolder);
			if (relative_path.StartsWith(".\\"))
				return relative_path.Substring(1);

			return relative_path;
		}
	}

	public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
	{
		switch (uppercase_placeholder_text)
		{
			case "S1":
			case "(OUTPUT FILE NAME)":
				return new() { Value = TargetDocumentRelativePath };

			case "OUTPUTDOCUMENT":
			case "(OUTPUT DOCUMENT PATH)":
				return new() { Value = _documentTargetPath };

			case "OUTPUTFILESIZE":
				if (File.Exists(_documentTargetPath))
				{
					// Math.Max floors a negative size result at 0, so -1 becomes 0.
					long output_document_size = Math.Max(0, FileSystemUtil.SafeGetFileSize(_documentTargetPath, _logger));
					return new() { Value = output_document_size.ToString() };
				}

				// A missing file falls through to the null at the end, as it does for MD5.
				break;

			case "MD5":
			case "(FILE MD5 HASH)":
				if (File.Exists(_documentTargetPath))
					return new() { Value = ChecksumUtil.GetMD5String(_documentTargetPath) };
				break;

			default:
				// The file-name variants format TargetDocumentRelativePath; the document-path
				// variants format the full target path.
				if (uppercase_placeholder_text.StartsWith("S1(", StringComparison.CurrentCultureIgnoreCase))
					return PlaceholderFormatter.ReplaceFormattedFilePathPlaceholder(TargetDocumentRelativePath, placeholder_text, "S1(", ")");

				if (uppercase_placeholder_text.StartsWith("(OUTPUT FILE NAME)(", StringComparison.CurrentCultureIgnoreCase))
					return PlaceholderFormatter.ReplaceFormattedFilePathPlaceholder(TargetDocumentRelativePath, placeholder_text, "(OUTPUT FILE NAME)(", ")");

				if (uppercase_placeholder_text.StartsWith("OUTPUTDOCUMENT("))
					return PlaceholderFormatter.ReplaceFormattedFilePathPlaceholder(_documentTargetPath, placeholder_text, "OUTPUTDOCUMENT(", ")");

				if (uppercase_placeholder_text.StartsWith("(OUTPUT DOCUMENT PATH)("))
					return PlaceholderFormatter.ReplaceFormattedFilePathPlaceholder(_documentTargetPath, placeholder_text, "(OUTPUT DOCUMENT PATH)(", ")");

				// The file-size variant also needs the file to exist; otherwise the switch ends
				// and null is returned.
				if (uppercase_placeholder_text.StartsWith("OUTPUTFILESIZE(") && File.Exists(_documentTargetPath))
				{
					long output_document_size = Math.Max(0, FileSystemUtil.SafeGetFileSize(_documentTargetPath, _logger));
					return PlaceholderFormatter.ReplaceFormattedBytePlaceholder(output_document_size, placeholder_text, "OUTPUTFILESIZE(", ")");
				}
				break;
		}
		return null;
	}

	public static IEnumerable<PlaceholderDefinition> GetDefinitions()
	{
		// S1 can also be found under the alias File Path.
		yield return new(name: "S1", display_name: "Output File Name", scope: PlaceholderScopes.OnOutput | PlaceholderScopes.OnField, category_path: null, aliases: new() { "File Path" });

		yield return new(name: "MD5", display_name: "File MD5 Hash", scope: PlaceholderScopes.OnOutput | PlaceholderScopes.OnField, category_path: null, aliases: null);

		yield return new(name: "OUTPUTDOCUMENT", display_name: "Output Document Path", scope: PlaceholderScopes.OnOutput | PlaceholderScopes.OnField, category_path: null, aliases: null);
	}
}
