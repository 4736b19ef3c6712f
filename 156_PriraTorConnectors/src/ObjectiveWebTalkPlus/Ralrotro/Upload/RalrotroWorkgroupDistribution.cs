/*
 * Resolves a workgroup's allocation folder and the document name to use in it. Execute finds the
 * named workgroup beneath the object that manages the scanner batch. It then loads the folder
 * referenced by the workgroup's WorkToBeAllocated id and refuses it unless the current user may
 * create there. Finally it formats the name from the free text and document type against that
 * folder, and returns the folder and name together.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Extensions;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using PriraTor.ObjectiveEcmApi.Params;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Upload;

using Exceptions;
using Services;


internal record RalrotroWorkgroupDistributionOptions
{
    public required ScannerBatch ScannerBatch { get; init; }
    public required DocumentType DocumentType { get; init; }
    public required string WorkgroupName { get; init; }
    public required string DocumentNameFreeText { get; init; }
}

internal class RalrotroWorkgroupDistribution
{
    public const string SCANNER_BATCH_NAME = "Central";

    private readonly ILogger _logger;
    private readonly EcmHttpClient _client;
    private readonly WorkgroupService _workgroupService;

    public RalrotroWorkgroupDistribution(
        ILogger logger,
        EcmHttpClient client,
        WorkgroupService workgroup_service)
    {
        _logger = logger;
        _client = client;
        _workgroupService = workgroup_service;
    }

    public async Task<(ResponseRef Folder, string Name)> Execute(RalrotroWorkgroupDistributionOptions options, CancellationToken cancellation_token)
    {
        _logger.LogDebug("Looking for workgroup with name '{Name}'", options.WorkgroupName);
        var workgroup = await _workgroupService.FindChildByName(options.ScannerBatch.ManagedBy, options.WorkgroupName)
            .ConfigureAwait(false);

        _logger.LogInformation("Found workgroup {Id}", workgroup.Id);
        var folder = await GetWorkAllocationFolderById(workgroup.WorkToBeAllocated)
            .ConfigureAwait(false);

        // This path has no transaction reference, so only the free text feeds the name and a null
        // reference is handed to the formatter.
        var name_args = new DocumentNameFormatArguments
        {
            FreeText = options.DocumentNameFreeText,
            TransactionReference = null!
        };
        var name_formatter = new DocumentNameFormatter(_logger, _client, folder, options.DocumentType);
        var document_name = await name_formatter.Format(name_args, cancellation_token)
            .ConfigureAwait(false);

        return (folder, document_name);
    }

    /// <summary>
    /// Expanding security and the current user's privileges in the same request makes CanCreate
    /// available without a second call. If the user cannot create in the folder,
    /// InsufficientCreatePermissionsException is thrown, so no upload target is returned.
    /// </summary>
    private async Task<ResponseRef> GetWorkAllocationFolderById(string folder_id)
    {
        var get_options = new GetResourceOptions
        {
            Expand = new[] { "security", "security.currentUserPrivileges" },
        };

        _logger.LogInformation("Getting workgroup folder by id {FolderId}", folder_id);
        var folder = (await _client.GetObjectByIdAsync(folder_id, get_options)
                .ConfigureAwait(false))
            .CastTo<ResponseFolder>();

        var has_create_privilege = folder
            .Security
            .CastTo<ResponseSecurityDetails>()
            .CurrentUserPrivileges
            .CastTo<ResponsePrivilege>()
            .CanCreate;

        if (!has_create_privilege)
        {
            _logger.LogWarning("User has insuffient privileges to create document in workgroup folder. Id={Id}", folder.Id);

            throw new InsufficientCreatePermissionsException(folder);
        }

        return folder;
    }
}
