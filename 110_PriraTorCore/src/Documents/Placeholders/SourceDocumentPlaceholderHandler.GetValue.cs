// Written for the build: the value lookup of SourceDocumentPlaceholderHandler, which was not shipped
// (the class is partial; its fields, definitions and helpers are in SourceDocumentPlaceholderHandler.cs).
using System;
using System.IO;
using System.Linq;
using NodaTime;
using PriraTor.Placeholders;

namespace PriraTor.Core.Documents.Placeholders;

public partial class SourceDocumentPlaceholderHandler
{
	public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
	{
		switch (uppercase_placeholder_text)
		{
			case "S6":
			case "(IMPORT FILE NAME)":
				return ImportPath() is { } import_path ? new() { Value = RelativeToImportFolder(import_path) } : null;

			case "S7":
			case "(IMPORT PATH NAME)":
				return ImportPath() is { } full_path ? new() { Value = full_path } : null;

			case "DOCSTARTTIME":
				return new() { Value = StartTime().ToString("yyyy-MM-dd HH:mm:ss") };

			case "DOCELAPSEDSECS":
				return new() { Value = ((long)(SystemClock.Instance.GetCurrentInstant() - _processingStartTime).TotalSeconds).ToString() };
		}

		if (uppercase_placeholder_text.StartsWith("S6("))
			return FormattedImportPath(placeholder_text, "S6(", relative: true);
		if (uppercase_placeholder_text.StartsWith("(IMPORT FILE NAME)("))
			return FormattedImportPath(placeholder_text, "(IMPORT FILE NAME)(", relative: true);
		if (uppercase_placeholder_text.StartsWith("S7("))
			return FormattedImportPath(placeholder_text, "S7(", relative: false);
		if (uppercase_placeholder_text.StartsWith("(IMPORT PATH NAME)("))
			return FormattedImportPath(placeholder_text, "(IMPORT PATH NAME)(", relative: false);
		if (uppercase_placeholder_text.StartsWith("DOCSTARTTIME("))
			return new() { Value = PlaceholderFormatter.ReplaceFormattedDatePlaceholder(StartTime(), placeholder_text, "DOCSTARTTIME(", ")")?.Value };

		return null;
	}

	private DateTime StartTime() => _processingStartTime.ToDateTimeUtc().ToLocalTime();

	/// <summary>
	/// The path the document was imported from: the given import document, else the earliest
	/// ancestor of the first source file; null when neither has a location.
	/// </summary>
	private string ImportPath()
	{
		var document = _sourceImportDocument ?? (_sourceFiles?.Count > 0 ? GetRootDocumentOrSelf(_sourceFiles[0]) : null);
		return document?.SourceDetails?.SourceLocation;
	}

	/// <summary>
	/// A file below the import folder is named by its path from that folder ("sub\a.tif"); any other
	/// by its file name.
	/// </summary>
	private string RelativeToImportFolder(string import_path)
	{
		if (!string.IsNullOrEmpty(_baseImportFolder))
		{
			string relative_path = Path.GetRelativePath(_baseImportFolder, import_path);
			if (!relative_path.StartsWith("..") && !Path.IsPathRooted(relative_path))
				return relative_path;
		}
		return Path.GetFileName(import_path);
	}

	/// <summary>
	/// With no single import document, the formatted path of every source file is given, joined by ';'.
	/// </summary>
	private ReplaceResult FormattedImportPath(string placeholder_text, string prefix, bool relative)
	{
		if (_sourceImportDocument == null && _sourceFiles?.Count > 1)
			return new() { Value = string.Join(";", ReplaceSourceFilesFormattedPlaceholder(_sourceFiles, placeholder_text, prefix, ")")) };

		var import_path = ImportPath();
		if (import_path == null)
			return null;

		return PlaceholderFormatter.ReplaceFormattedFilePathPlaceholder(relative ? RelativeToImportFolder(import_path) : import_path, placeholder_text, prefix, ")");
	}
}
