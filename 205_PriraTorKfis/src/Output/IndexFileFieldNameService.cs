/*
 * Works out the column names that a CSV index file of a named configuration carries, for use as
 * upload field names. QueryFieldNames looks the configuration up by name and passes it to
 * FieldNamesForUpload, which chooses between a custom data format and the default layout. For a
 * custom format, the first line of the data format is split on commas after
 * ReplacePlaceholdersWithNames swaps each placeholder token for a readable label. A configured
 * header line, when it applies, overrides those labels column by column. Without a custom format,
 * the names are descriptions of the default system placeholders followed by the configured field
 * names.
 */
using System.Text.RegularExpressions;
using PriraTor.Configuration.Models;
using PriraTor.Placeholders;
using PriraTor.Primitives.Extensions;

namespace PriraTor.Kfis.Output;

public class IndexFileFieldNameService
{
    private readonly PrimaryConfigurationCollection<KfiConfiguration> _kfis;
    private readonly IPlaceholderDefinitions _systemPlaceholders;

    public IndexFileFieldNameService(
        PrimaryConfigurationCollection<KfiConfiguration> kfis,
        IPlaceholderDefinitions system_placeholders)
    {
        _kfis = kfis;
        _systemPlaceholders = system_placeholders;
    }

    /// <summary>
    /// An unknown configuration name gives an empty array rather than an error.
    /// </summary>
    public string[] QueryFieldNames(string kfi_name, int index_file)
    {
        if (!_kfis.TryGetByName(kfi_name, out var kfi))
        {
            return Array.Empty<string>();
        }

        return FieldNamesForUpload(kfi, index_file);
    }

    private string[] FieldNamesForUpload(KfiConfiguration kfi, int file_index)
    {
        // A negative index is treated as the first index file, while an index past the end, or a
        // non-CSV entry, yields no names.
        if (file_index < 0)
        {
            file_index = 0;
        }

        if (kfi.IndexFiles.Count <= file_index)
        {
            return Array.Empty<string>();
        }

        var idx_config = kfi.IndexFiles[file_index];
        if (idx_config.FileType != IndexFileTypes.Csv)
        {
            return Array.Empty<string>();
        }

        if (idx_config.UseCustomFormat)
        {
            List<string>? custom_header = null;

            // Only the first line of the data format is used, so "<<F1>>,<<G2>>" with a first
            // field "Name" and a second group "Zone" becomes the columns "Name" and "Group -
            // Zone".
            var custom = new List<string>(ReplacePlaceholdersWithNames(
                    kfi,
                    idx_config.CsvDataFormat.SplitLines().FirstOrDefault() ?? string.Empty)
                .SplitExtended(","));

            // The header line is taken either when columns are shown and linked to the header, or
            // when it is chosen as the upload names and is not blank.
            if ((idx_config.CsvShowColumns && idx_config.CsvLinkHeader)
                || (idx_config.CsvUseHeaderAsUploadFieldNames && !string.IsNullOrWhiteSpace(idx_config.CsvHeaderFormat)))
            {
                custom_header = new List<string>(
                    (idx_config.CsvHeaderFormat.SplitLines().FirstOrDefault() ?? string.Empty)
                    .SplitExtended(","));
            }

            if (custom_header == null)
            {
                return custom.ToArray();
            }

            // The header is padded from the data columns and blank header cells are filled from
            // them. For example, header "A,,C" against data "a,b,c,d" gives "A,b,C,d". Extra
            // header cells beyond the data columns are kept.
            if (custom_header.Count < custom.Count)
            {
                custom_header.AddRange(custom.Skip(custom_header.Count));
            }

            foreach (var i in Enumerable.Range(0, custom.Count))
            {
                if (string.IsNullOrWhiteSpace(custom_header[i]))
                {
                    custom_header[i] = custom[i];
                }
            }

            return custom_header.ToArray();
        }

        // Unknown placeholder ids are skipped, and each description is wrapped in parentheses to
        // match the custom-format labels.
        var csv_header = DefaultCsvFormat
            .SystemPlaceholderIds
            .Select(id => _systemPlaceholders.ByIdOrDefault(id))
            .Where(p => p != null)
            .Select(p => $"({p!.Description})")
            .ToList();

        if (kfi.Fields.Count > 0)
        {
            csv_header.AddRange(kfi.Fields.Select(f => f.Name));
        }

        return csv_header.ToArray();
    }

    private string ReplacePlaceholdersWithNames(KfiConfiguration kfi, string text)
    {
        // Only the start of a token is checked, so "<<F12x>>" is treated as F12. The letter is
        // matched case-insensitively.
        var regex = new Regex(@"^<<([FHGZ])(\d+)", RegexOptions.IgnoreCase);

        // Each distinct token is handled once; Replace then swaps every occurrence of it in the
        // line.
        foreach (var match in Regex.Matches(text, @"<<[^<>]+>>").OfType<Match>().Select(m => m.Value).Distinct())
        {
            var match2 = regex.Match(match);

            if (match2.Success)
            {
                var type = match2.Groups[1].Value;

                // Numbers are 1-based, so "<<F1>>" means the first field. Zero, numbers too large
                // for an int, and out-of-range indexes leave the token unchanged.
                if (int.TryParse(match2.Groups[2].Value, out var id) && id > 0)
                {
                    var file_index = id - 1;

                    if (type.Equals("F", StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (file_index < kfi.Fields.Count)
                        {
                            text = text.Replace(match, kfi.Fields[file_index].Name ?? string.Empty);
                        }
                    }
                    else if (type.Equals("Z", StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (file_index < kfi.Fields.Count)
                        {
                            text = text.Replace(match, $"Zone Image - {kfi.Fields[file_index].Name ?? string.Empty}");
                        }
                    }
                    else if (type.Equals("H", StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (file_index < kfi.OmrGroups.Count)
                        {
                            text = text.Replace(match, $"Group Hits Combined - {kfi.GroupNameOrDefault(file_index)}");
                        }
                    }
                    else if (type.Equals("G", StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (file_index < kfi.OmrGroups.Count)
                        {
                            text = text.Replace(match, $"Group - {kfi.GroupNameOrDefault(file_index)}");
                        }
                    }
                }
            }
            else
            {
                // Tokens that are not letter-number forms are looked up by their full text as
                // system placeholders; unknown ones stay as written.
                var placeholder_in_config = _systemPlaceholders.ByTextOrDefault(match);

                if (placeholder_in_config != null)
                {
                    text = text.Replace(match, $"({placeholder_in_config.Description})");
                }
            }
        }

        return text;
    }
}
