/*
 * Result of building output file names: the final main path, the additional mappings and the index
 * files. The collections default to empty.
 */
using PriraTor.IO.Windows;
using System.Collections.Generic;
using PriraTor.IO;
using PriraTor.Kfis.Output;

namespace PriraTor.Core.Routing.Output;

public class OutputFileNameResult
{
    public bool Success { get; init; }
    public string FilePath { get; init; } = string.Empty;
    public List<Mapping<string, string>> AdditionalFilePaths { get; init; } = new List<Mapping<string, string>>();
    public IReadOnlyList<TargetIndexFile> TargetIndexFiles { get; init; } = [];
}
