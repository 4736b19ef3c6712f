/*
 * Turns a backslash-separated file reference into a file number plus two sub-folder names, then
 * resolves them against the ECM service. Execute first runs a metadata search that must match
 * exactly one file. It then descends one level per folder segment, listing the current container's
 * children page by page and taking the first whose name matches. Each segment goes through typo
 * correction before lookup, and the deepest container found is returned; a step that finds
 * nothing, or more than one file, throws.
 */
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Extensions;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using PriraTor.ObjectiveEcmApi.Params;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Upload;

using Services;


internal class ElrilioFileSearchOptions
{
    public required string FileNumber { get; init; }
    public required IReadOnlyList<string> FolderSegments { get; init; }

    /// <summary>
    /// Requires exactly three backslash-separated parts: the first yields the file number and the
    /// other two become folder segments in path order. For example "X-0042\a\b" gives file number
    /// "42" and folders "a" and "b", while "X-42\a" throws a FormatException.
    /// </summary>
    public static ElrilioFileSearchOptions Parse(string input)
    {
        const char PATH_SEPARATOR = '\\';
        var path_segments = input.Split(PATH_SEPARATOR);
        if (path_segments.Length != 3)
            throw new FormatException("RALROTRO file number search is formatted incorrectly. Input='" + input + "'");

        var file_number = ExtractFileNumber(path_segments[0]);
        var folder_segments = path_segments.Skip(1).ToArray();

        return new ElrilioFileSearchOptions
        {
            FileNumber = file_number,
            FolderSegments = folder_segments,
        };
    }

    /// <summary>
    /// Discards everything up to the first hyphen, then picks one of three forms. A leading "1"
    /// joins the next two parts as "1-a/b", so "X-1-23-45" becomes "1-23/45". A part containing
    /// "//" is kept verbatim. Otherwise leading zeros are stripped, so "X-0042" becomes "42". Input
    /// without a hyphen leaves no parts and throws.
    /// </summary>
    private static string ExtractFileNumber(string input)
    {
        const char SEGMENT_SEPARATOR = '-';
        var segments = input.Split(SEGMENT_SEPARATOR).Skip(1).ToArray();
        if (segments.Length == 0)
            throw new FormatException("RALROTRO file number is formatted incorrectly. Input=" + input);

        if (segments[0] == "1")
            return $"{segments[0]}-{segments[1]}/{segments[2]}";

        if (segments[0].Contains("//"))
            return segments[0];

        return segments[0].TrimStart('0');
    }
}

internal class ElrilioFileSearch
{
    private readonly ILogger _logger;
    private readonly EcmHttpClient _client;
    private readonly TypeDefinitionRepository _typeDefinitionRepository;

    public ElrilioFileSearch(
        ILogger logger,
        EcmHttpClient client,
        TypeDefinitionRepository type_definition_repository)
    {
        _logger = logger;
        _client = client;
        _typeDefinitionRepository = type_definition_repository;
    }

    public async Task<ResponseRef> Execute(ElrilioFileSearchOptions options, CancellationToken cancellation_token)
    {
        _logger.LogInformation("Searching for RALROTRO file number {FileNumber}", options.FileNumber);
        var file = await FindFileByNumber(options.FileNumber, cancellation_token)
            .ConfigureAwait(false);

        _logger.LogInformation("Found file: Id={Id}", file.Id);
        var parent = file;

        foreach (var folder_segment in options.FolderSegments)
        {
            var fixed_name = FixSubFolderTypo(folder_segment);

            _logger.LogInformation("Searching for sub folder with name '{Name}'. ParentId={ParentId}", fixed_name, parent.Id);
            var child = await FindChildByName(parent, fixed_name, cancellation_token)
                .ConfigureAwait(false);

            _logger.LogInformation("Found sub folder: Id={Id} Type={Type}", child.Id, child.Type);

            parent = child;
        }

        return parent;
    }

    /// <summary>
    /// Searches for a file using the metadata "File number".
    /// Must return only 1 result.
    /// </summary>
    private async Task<ResponseRef> FindFileByNumber(string file_number, CancellationToken cancellation_token)
    {
        // Two results are enough to tell a single match from several without fetching more.
        const int MAX_RESULTS = 2;
        var file_type = await _typeDefinitionRepository.GetDefinitionByName("file")
            .ConfigureAwait(false);

        var search_options = await new SearchOptionsBuilder(_logger, _client)
            .SetObjectTypes(file_type)
            .SetMetadataQuery("\"file number\" \"is exactly\" \"" + file_number + "\"")
            .SetMaxResults(MAX_RESULTS)
            .BuildAsync()
            .ConfigureAwait(false);

        var results = await _client.AdvancedSearch.PostAsync(search_options, cancellation_token)
            .ConfigureAwait(false);

        _logger.LogInformation("File search returned {Count} hits", results.HitCount);

        if (results.HitCount == 0)
            throw new Exception("Could not find RALROTRO file with number '" + file_number + "'");

        if (results.HitCount > 1)
            throw new Exception("Found more than 1 RALROTRO file with number '" + file_number + "'");

        // Exactly one hit remains at this point, so the first entry is the file.
        return results.Hits[0].Result;
    }

    private async Task<ResponseRef> FindChildByName(ResponseRef parent, string search_for_name, CancellationToken cancellation_token)
    {
        // Folders and files are listed through different calls; any other container type throws
        // here without listing children.
        var pages = parent switch
        {
            ResponseFolder _ => _client
                .GetFolderChildren(parent.Id)
                .WithCancellation(cancellation_token),

            ResponseFile _ => _client
                .GetFileChildren(parent.Id)
                .WithCancellation(cancellation_token),

            _ => throw new ArgumentException("Parent container must be of type folder or file. Id=" + parent.Id + " Type=" + parent.Type)
        };

        // The loop returns on the first child whose name equals the target, ignoring case under
        // the current culture. Enumeration stops at that match, and when names repeat, the
        // earliest listed child wins.
        await foreach (var page in pages.ConfigureAwait(false)) {
            foreach (var child in page.Content)
            {
                var name = child.GetName();
                if (!string.Equals(name, search_for_name, StringComparison.CurrentCultureIgnoreCase))
                    continue;

                return child;
            }
        }

        throw new Exception("Could not find child folder with name '" + search_for_name + "'. ParentId=" + parent.Id);
    }

    /// <summary>
    /// Maps three known misspellings to the names used in the folder tree, comparing without regard
    /// to case. The replacement is always lowercase, and any other name is returned unchanged.
    /// </summary>
    private string FixSubFolderTypo(string sub_folder_name)
    {
        // Fix common typo
        if (sub_folder_name.Equals("enquiries", StringComparison.CurrentCultureIgnoreCase))
        {
            _logger.LogWarning("Converting folder typo 'enquiries' to 'inquiries'");
            return "inquiries";
        }

        if (sub_folder_name.Equals("inquires", StringComparison.CurrentCultureIgnoreCase))
        {
            _logger.LogWarning("Converting folder typo 'inquires' to 'inquiries'");
            return "inquiries";
        }

        if (sub_folder_name.Equals("err", StringComparison.CurrentCultureIgnoreCase))
        {
            _logger.LogWarning("Converting folder typo 'err' to 'eer'");
            return "eer";
        }

        return sub_folder_name;
    }
}
