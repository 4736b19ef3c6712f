using PriraTor.Configuration.Models;
using PriraTor.Kfis.Managers;
using PriraTor.Kfis.Output;

namespace PriraTor.Kfis
{
    /// <summary>
    /// Mutable settings describing where output is written and under which names.
    /// </summary>
    public class KfiOutputSettings
    {
        /// <summary>
        /// Would normally be matched to configuration "DocIndexBaseName" if KFI owns idx. 
        /// Set to the batch value "BatchIndexBaseName" if using a shared idx
        /// </summary>
        public string PromptedIndexBaseName { get; set; }

        /// <summary>
        /// String settings default to empty. PromptedIndexBaseName and SourceDocumentBaseName have
        /// no default and may be null.
        /// </summary>
        public string OutputBaseName { get; set; } = string.Empty;

        /// <summary>
        /// Eg delim, or txt etc, does not include the period to the profile extension
        /// </summary>
        public string ProfileExtension { get; set; } = string.Empty;

        /// <summary>
        /// Destination folder
        /// Would normally be configuration "KfiTargetFolder" if KFI owns idx. 
        /// Set to the batch value "BatchDocPromptFolder" if using a shared idx
        /// </summary>
        public string DestinationFolder { get; set; } = string.Empty;

        /// <summary>
        /// Related to the Prompted Index file
        /// </summary>
        public string SaveFileName { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to 1.
        /// </summary>
        public int PageIndex { get; set; } = 1;

        /// <summary>
        /// Base filename to be used for the source document (or ZFHandler)
        /// </summary>
        public string SourceDocumentBaseName { get; set; }

        /// <summary>
        /// This is init-only, so unlike the other settings it is fixed once the object is built.
        /// </summary>
        public FileNameConflictHandler ZoneFileNameConflictHandler { get; init; }

        public string RootFolderPath { get; set; } = string.Empty;

        public IndexesOutputType IndexesOutputType { get; set; }

        public KfiExceptionFiles ExceptionOutput { get; set; }

        /// <summary>
        /// Flattened list of all index files 
        /// </summary>
        public IReadOnlyList<TargetIndexFile> TargetIndexFiles { get; set; }
    }
}
