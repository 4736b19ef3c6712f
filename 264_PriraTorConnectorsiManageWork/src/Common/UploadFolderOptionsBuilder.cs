/*
 * Builds UploadFolderOptions from upload fields and settings. The delimited field strings are
 * parsed into lists and a dictionary, the other fields pass through unchanged, and null fields
 * stay null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.iManageWork.Common;

internal class UploadFolderOptionsBuilder
{
    /// <summary>
    /// Includes the surrounding spaces, unlike the bare "||" used for custom properties. "A || B"
    /// gives two ids, while "A||B" stays one id.
    /// </summary>
    private const string FOLDER_DELIMITER = " || ";
    private readonly ILogger _logger;

    public UploadFolderOptionsBuilder(ILogger logger)
    {
        _logger = logger;
    }

    public UploadFolderOptions BuildFromFields(DocumentUploadSettings settings, DocumentUploadFields fields)
        =>
        new()
        {
            FolderByIds = FolderIdsOrNull(fields.Folder),
            PrivateSearchFolderByName = fields.PrivateSearchFolder,
            PublicSearchFolderByName = fields.PublicSearchFolder,
            WorkspaceByCustomProperties = ParseWorkspaceByCustomPropertyOrNull(fields.WorkspaceByCustomProperty),
            WorkspaceByDescription = fields.WorkspaceByDescription,
            WorkspaceByName = fields.WorkspaceByName,
            WorkspaceById = fields.WorkspaceById,
            SubFolderPath = SubFolderPathOrNull(fields.SubFolder),
            WorkspaceTab = fields.WorkspaceTab,
            CreateMissingFoldersAndTabs = settings.CreateMissingFolders,
        };

    private IReadOnlyDictionary<int, string> ParseWorkspaceByCustomPropertyOrNull(string input)
    {
        if (string.IsNullOrEmpty(input))
            return null;

        _logger.LogDebug("Splitting workspace query: {Input}", input);

        // Blank segments are dropped, so "1:a||||2:b" still yields two entries.
        var cpSplitArray = input.Split("||", StringSplitOptions.RemoveEmptyEntries);

        var result = new Dictionary<int, string>();

        foreach (var cp in cpSplitArray)
        {
            _logger.LogDebug("Query string = {QueryString}", cp);

            var arr = cp.Split(':');

            // Each entry must split on ':' into exactly two parts. "1:12345" gives key 1 with
            // value "12345", while "1:a:b" throws. A repeated property number makes Dictionary.Add
            // throw ArgumentException.
            if (arr.Length == 2 && Regex.IsMatch(arr[0], @"\d+"))
                result.Add(int.Parse(arr[0]), arr[1]);
            else
                throw new Exception("Workspace By Custom Property is formatted incorrectly. Expecting format " +
                                    "'{PropertyNumber}:{PropertyValue}' (e.g. 1:12345)");
        }

        return result;
    }

    private static IReadOnlyList<string> FolderIdsOrNull(string input)
    {
        var output = input?.Split(FOLDER_DELIMITER);
        // Split never returns an empty array here, so only null input gives null. An empty string
        // yields one empty id.
        return output != null && output.Any() ? output : null;
    }

    private static IReadOnlyList<string> SubFolderPathOrNull(string input)
    {
        // Splits on a single backslash and drops empty segments, so "\Docs\Drafts\" gives ["Docs",
        // "Drafts"]. Input made only of backslashes leaves an empty array, which becomes null.
        var output = input?.Split($@"\",
                                   StringSplitOptions.RemoveEmptyEntries);
        return output != null && output.Any() ? output : null;
    }
}
