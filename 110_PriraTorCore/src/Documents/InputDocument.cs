using System.Collections.Generic;
using PriraTor.Documents;

#nullable enable annotations

namespace PriraTor.Core.Documents
{
    /// <summary>
    /// One input file together with its optional companion, index and zone exception files. The
    /// interface members expose the same objects through read-only types.
    /// </summary>
    public class InputDocument : IInputDocument
    {
        public required SourceFile SourceFile { get; init; }

        public List<SourceFile>? CompanionFiles { get; set; }

        public SourceFile? IndexFile { get; set; }

        public SourceFile? ZoneExceptionsFile { get; set; }
        
        ISourceFile IInputDocument.SourceFile => SourceFile;

        IReadOnlyList<ISourceFile>? IInputDocument.CompanionFiles => CompanionFiles;

        ISourceFile? IInputDocument.IndexFile => IndexFile;

        ISourceFile? IInputDocument.ZoneExceptionsFile => ZoneExceptionsFile;
    }
}
