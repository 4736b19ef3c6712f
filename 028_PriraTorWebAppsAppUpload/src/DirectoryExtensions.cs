/*
 * Extension helpers that create a missing directory and find a file name not yet taken in it.
 */
using System.IO.Abstractions;

namespace PriraTor.WebApps.App.Upload
{
    public static class DirectoryExtensions
    {
        public static bool CreateIfNotExists(this DirectoryInfoBase directory)
        {
            // True only when this call created the directory.
            if (directory.Exists) return false;

            directory.Create();
            return true;
        }

        public static string GetUniqueFile(this DirectoryInfoBase directory, string name)
        {
            var tmp = name;
            var i = 1;

            while (directory.FileSystem.File.Exists(directory.FileSystem.Path.Combine(directory.FullName, name)))
            {
                // Builds from the saved original name so suffixes don't stack: if "a.txt" is taken
                // it tries "a_1.txt", then "a_2.txt".
                name = string.Format("{0}_{1}{2}", directory.FileSystem.Path.GetFileNameWithoutExtension(tmp), i++, directory.FileSystem.Path.GetExtension(name));
            }

            // Returns a bare name, not a full path.
            return name;
        }
    }
}
