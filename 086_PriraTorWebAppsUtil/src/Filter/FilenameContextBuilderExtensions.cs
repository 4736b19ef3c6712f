/*
 * Turns a file path into string members of a filter context, one per path part, so placeholders
 * can read the name, extension or folder separately. For "archive/docs/report.pdf" it adds
 * filename "report.pdf", filenameNoExtension "report", filenameExtension ".pdf",
 * filenameExtensionNoDot "pdf", directoryName "docs", and fullName as given.
 */
using System.IO;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Util.Filter;

public static class FilenameContextBuilderExtensions
{
    public static FilterContextBuilder AddFilePath(this FilterContextBuilder filter, string path)
    {
        // A path that IsNullOrWhitespace reports as blank adds none of these members.
        if (path.IsNullOrWhitespace())
        {
            return filter;
        }

        filter.AddMember(new FilterPrimitive<string>("filename", Path.GetFileName(path)));
        filter.AddMember(new FilterPrimitive<string>("filenameNoExtension", Path.GetFileNameWithoutExtension(path)));
        filter.AddMember(new FilterPrimitive<string>("filenameExtension", Path.GetExtension(path)));
        filter.AddMember(new FilterPrimitive<string>("filenameExtensionNoDot", Path.GetExtension(path).TrimStart('.')));
        filter.AddMember(new FilterPrimitive<string>("directory", Path.GetDirectoryName(path) ?? string.Empty));
        filter.AddMember(new FilterPrimitive<string>("directoryName", Path.GetFileName(Path.GetDirectoryName(path)) ?? string.Empty));
        filter.AddMember(new FilterPrimitive<string>("fullName", path));

        return filter;
    }
}
