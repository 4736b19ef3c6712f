using System.Collections.Generic;
using System.IO;
using PriraTor.IO;

namespace PriraTor.Uploads;

public class LegacyFilePaths
{
    /// <summary>
    /// Backward compatibility
    /// If the index file printed multiple images, we need to collect up the subsequent print files that have a sequential _number appended to their filename.
    /// </summary>
    /// <param name="index_file_path">The current index file path</param>
    /// <returns>list of converted/original file paths</returns>
    public static IEnumerable<string> ConvertFrom(string index_file_path)
    {
        // The given path is always first, whether or not the file exists.
        var paths = new List<string> { index_file_path };

        // Only a single "_2" file is looked for; "_3" and later numbers are never collected.
        var path_number_2 = PathUtil.AppendTextToFilename(index_file_path, "_2");
        if (File.Exists(path_number_2))
        {
            paths.Add(path_number_2);
        }

        return paths;
    }
}
