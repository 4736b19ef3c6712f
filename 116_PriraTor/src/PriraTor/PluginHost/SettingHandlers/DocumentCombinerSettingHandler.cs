/*
 * Runs a document merge through setting calls: two setter keys store a source and a target path,
 * then reading an append or prepend key starts the merge and returns its success as "True" or
 * "False". Callers must set both paths before each read, because the stored paths are cleared
 * after every merge attempt. That holds whether the attempt succeeds, is refused or throws. Keys
 * are matched on their lowercased path, so "Tools\AppendPages" reaches the same branch as
 * "tools\appendpages".
 */
using System;
using PriraTor.PluginHost.Shared.ApplicationServices;
using PriraTor.PluginHost.Shared.ApplicationServices.Contracts;
using Microsoft.Extensions.Logging;

namespace PriraTor.PluginHost.SettingHandlers;

internal sealed class DocumentCombinerSettingHandler : ISettingHandler
{
    private readonly IDocumentCombinerService _documentCombinerService;
    private readonly ILogger _logger;

    /// <summary>
    /// Holds a path only from the SetValue call that stores it until the next merge read consumes
    /// it.
    /// </summary>
    private string _sourceFile;
    private string _targetFile;

    public DocumentCombinerSettingHandler(IDocumentCombinerService document_combiner_service, ILogger logger)
    {
        _documentCombinerService = document_combiner_service ?? throw new ArgumentNullException(nameof(document_combiner_service));
        _logger = logger;
    }

    public GetSettingValueResult GetValue(SettingKey key, string default_value, bool is_encrypted, bool is_path)
    {
        // Returns null for any key other than the two merge keys, so only those reads cause side
        // effects.
        return key.LowercasePath switch
        {
            @"tools\appendpages" => MergeDocuments(MergeActions.Append),
            @"tools\prependpages" => MergeDocuments(MergeActions.Prepend),
            _ => null
        };
    }

    private GetSettingValueResult MergeDocuments(MergeActions merge_action)
    {
        return new GetSettingValueResult(MergeDocumentsCore(merge_action).ToString());
    }

    /// <summary>
    /// If either path is missing, this returns false without calling the service. A failed service
    /// result throws out of the method after the finally block has run.
    /// </summary>
    private bool MergeDocumentsCore(MergeActions merge_action)
    {
        try
        {
            if (string.IsNullOrEmpty(_sourceFile) || string.IsNullOrEmpty(_targetFile))
            {
                _logger.LogError("ToolStringSetting: Target file setting is required");
                return false;
            }

            var result = _documentCombinerService.MergeDocuments(new MergeDocumentsRequest
            {
                MergeAction = merge_action,
                SourceFile = _sourceFile,
                TargetFile = _targetFile
            });

            result.ThrowIfFailed();

            return result.Value;
        }
        finally
        {
            _sourceFile = null;
            _targetFile = null;
        }
    }

    public bool SetValue(SettingKey key, string new_value, bool is_encrypted, bool is_path)
    {
        // Stores the value without any checks, and returns false for keys this handler does not
        // record.
        switch (key.LowercasePath)
        {
            case @"tools\sourcefile":
                _sourceFile = new_value;
                return true;
            case @"tools\targetfile":
                _targetFile = new_value;
                return true;
            default:
                return false;
        }
    }
}
