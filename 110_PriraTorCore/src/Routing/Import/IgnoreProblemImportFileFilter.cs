/*
 * Rejects any file whose full path the problem import file manager already holds, so the folder
 * enumerator skips those files.
 */
using System.IO;
using PriraTor.Core.IO;

namespace PriraTor.Core.Routing.Import
{
    class IgnoreProblemImportFileFilter : IFileEnumeratorFilter
    {
        private readonly ProblemImportFileManager _fileManager;

        public IgnoreProblemImportFileFilter(ProblemImportFileManager file_manager)
        {
            _fileManager = file_manager;
        }

        public bool Accept(FileInfo file)
        {
            return !_fileManager.Exists(file.FullName);
        }
    }
}
