using System.IO.Abstractions;

namespace PriraTor.WebApps.Util.FileSystem
{
    public static class DirectoryExtensions
    {
        /// <summary>
        /// Checks to see if the supplied directory exists - if not, then creates it.
        /// </summary>
        /// <param name="directory"></param>
        /// <returns></returns>
        public static bool CreateIfNotExists(this IDirectoryInfo directory)
        {
            // Returns true only when this call created the directory.
            if(directory.Exists) return false;
            
            directory.Create();
            return true;
        }

        /// <summary>
        /// Checks to see if a <see cref="IFileInfo"/> exists in the target directory.
        /// </summary>
        /// <remarks>
        /// This method is useful to ensure file uniqueness
        /// </remarks>
        /// <param name="directory"></param>
        /// <param name="name">The name with extension of the file to check</param>
        /// <returns>A file name that does not yet exist in the directory</returns>
        public static string GetUniqueFile(this IDirectoryInfo directory, string name)
        {
            var original = name;
            var i = 1;
            // The name is used as a search pattern, so wildcard characters in it would match other
            // files.
            while (directory.GetFiles(directory.FileSystem.Path.GetFileName(name)).Length > 0)
            {
                // Suffixes are built from the original stem, e.g. a.txt, then a_1.txt, then
                // a_2.txt, rather than a_1_2.txt.
                name = $"{directory.FileSystem.Path.GetFileNameWithoutExtension(original)}_{i++}{directory.FileSystem.Path.GetExtension(name)}";
            }

            // Another writer can take this name before the caller creates it.
            return name;
        }

        /// <summary>
        /// Creates a named file if not exists in the target directory.
        /// </summary>
        /// <param name="directory"></param>
        /// <param name="name">The desired name of the new file with extension.</param>
        /// <param name="ensureUnique">Checks to see if the file already exists. Will rename so it is unique.</param>
        /// <returns>Returns the created <see cref="IFileInfo"/></returns>
        /// <remarks>
        /// This method is useful when creating delimiter files on the fly.
        /// </remarks>
        public static IFileInfo CreateFile(this IDirectoryInfo directory, string name, bool ensureUnique = false)
        {
            // Create the directory if it doesn't exist
            if (!directory.Exists)
            {
                // Creating the directory first lets the uniqueness check and the file creation
                // succeed.
                directory.Create();
            }

            var fsys = directory.FileSystem;

            if (ensureUnique)
            {
                name = directory.GetUniqueFile(name);
            }
             
            var fullName = fsys.Path.Combine(directory.FullName, name);
            var wrapper = fsys.FileInfo.FromFileName(fullName);
            // Create truncates an existing file of the same name when ensureUnique is false. The
            // stream is disposed so the file is not left locked.
            wrapper.Create().Dispose();

            return wrapper;
        }
    }
}
