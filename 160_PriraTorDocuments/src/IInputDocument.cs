using System;
using System.Collections.Generic;

namespace PriraTor.Documents
{
    /// <summary>
    /// Read only interface for an input document.
    /// </summary>
    /// <remarks>
    /// Represents  file and all of its related files.
    /// </remarks>
    public interface IInputDocument
    {
        /// <summary>
        /// Additional files
        /// </summary>
        IReadOnlyList<ISourceFile> CompanionFiles { get; }
        /// <summary>
        /// Source of the Document File.
        /// </summary>
        ISourceFile SourceFile { get; }
        /// <summary>
        /// Source of Index file if any.
        /// </summary>
        ISourceFile IndexFile { get; }
        /// <summary>
        /// Source of Exception Zone File
        /// </summary>
        ISourceFile ZoneExceptionsFile { get; }

    }
}
