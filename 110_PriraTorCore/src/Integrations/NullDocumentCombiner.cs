/*
 * Supplies do-nothing document merging: the factory always hands out one shared combiner, whose
 * MergeDocuments returns false for any arguments without touching either file.
 */
using PriraTor.Connectors.Sdk;
using PriraTor.Integrations;

namespace PriraTor.Core.Integrations;

internal sealed class NullDocumentCombiner : IDocumentCombiner
{
    public static NullDocumentCombiner Instance { get; } = new NullDocumentCombiner();

    public bool MergeDocuments(string source_file, string target_file, MergeActions merge_action) => false;
}

internal sealed class NullDocumentCombinerFactory : IDocumentCombinerFactory
{
    public static NullDocumentCombinerFactory Instance { get; } = new NullDocumentCombinerFactory();
    public IDocumentCombiner Create() => NullDocumentCombiner.Instance;
}
