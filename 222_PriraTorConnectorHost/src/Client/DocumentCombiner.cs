/*
 * Adapts the SDK document-merge call to the host service. MergeDocuments maps the SDK merge action
 * to the contract enum and sends the source and target paths in a request. It throws if the
 * service reports failure, and otherwise returns the service's boolean result.
 */
using System;
using PriraTor.ConnectorHost.Shared.ApplicationServices;
using PriraTor.ConnectorHost.Shared.ApplicationServices.Contracts;
using PriraTor.Connectors.Sdk;
using ContractMergeActions = PriraTor.ConnectorHost.Shared.ApplicationServices.Contracts.MergeActions;
using SdkMergeActions = PriraTor.Connectors.Sdk.MergeActions;

namespace PriraTor.ConnectorHost.Client;

internal sealed class DocumentCombiner : IDocumentCombiner
{
    private readonly IDocumentCombinerService _client;

    public DocumentCombiner(IDocumentCombinerService client)
    {
        _client = client;
    }

    public bool MergeDocuments(string source_file, string target_file, SdkMergeActions merge_action)
    {
        var request = new MergeDocumentsRequest
        {
            MergeAction = ConvertMergeAction(merge_action),
            SourceFile = source_file,
            TargetFile = target_file
        };

        var result = _client.MergeDocuments(request);
        result.ThrowIfFailed();
        return result.Value;
    }

    /// <summary>
    /// Only AppendPage and AppendDocument are mapped; any other value throws ArgumentException
    /// before a request is built.
    /// </summary>
    private static ContractMergeActions ConvertMergeAction(SdkMergeActions input) => input switch
    {
        SdkMergeActions.AppendPage => ContractMergeActions.AppendPage,
        SdkMergeActions.AppendDocument => ContractMergeActions.AppendDocument,
        _ => throw new ArgumentException(nameof(input))
    };
}
