/*
 * Produces attachment or artefact file names that do not clash with names already in a bundle by
 * appending an increasing counter before the extension.
 */
using PriraTor.WebApps.Bundle;
using System.IO;
using System.Linq;

namespace PriraTor.WebApps.Util.Bundle;

public static class BundleExtensions
{
    public static string GetUniqueAttachmentFileName(this IBundle bundle, string name)
    {
        var originalName = name;
        int i = 1;
        while (bundle.Attachments.Any(a => Path.GetFileName(a.Info.Name) == name))
        {
            // The name is always rebuilt from the original stem, so report.pdf becomes
            // report_1.pdf, then report_2.pdf, never report_1_2.pdf.
            name = $"{Path.GetFileNameWithoutExtension(originalName)}_{i++}{Path.GetExtension(name)}";
        }

        return name;
    }

    public static string GetUniqueArtefactFileName(this IBundle bundle, string name)
    {
        var originalName = name;
        int i = 1;
        while (bundle.Artefacts.Any(a => Path.GetFileName(a.Info.Name) == name))
        {
            name = $"{Path.GetFileNameWithoutExtension(originalName)}_{i++}{Path.GetExtension(name)}";
        }

        return name;
    }

}
