/*
 * Builds a grid profile manager for one field configuration, either from locally stored settings
 * alone or with proxies that talk to the authority server. Create chooses the remote build only
 * when the field asks for it, the server endpoint is configured and the profile uid parses;
 * otherwise it logs why and falls back to the local build. The remote build first creates the
 * local manager and passes its document sets to the proxies, together with a connection for the
 * profile id and that id's memory cache entry.
 */
using PriraTor.AuthorityServer;
using PriraTor.Configuration.Models;
using PriraTor.Core.AuthorityServer;
using PriraTor.Core.LineItems.Remoting;
using Microsoft.Extensions.Logging;
using System;

namespace PriraTor.Core.LineItems;

public class GridProfileManagerFactory
{
    private readonly AuthorityServerContext _authorityServerContext;
    private readonly IStoreSettingsCommand _storeSettingsCommand;
    private readonly GridProfileConnectionManagerFactory _connectionManagerFactory;
    private readonly LineItemsServices _lineItemsServices;
    private readonly ILogger _logger;

    public GridProfileManagerFactory(AuthorityServerContext authority_server_context, IStoreSettingsCommand store_settings_command, GridProfileConnectionManagerFactory connection_manager_factory, LineItemsServices grid_profile_services, ILogger logger)
    {
        _storeSettingsCommand = store_settings_command;
        _authorityServerContext = authority_server_context;
        _connectionManagerFactory = connection_manager_factory;
        _lineItemsServices = grid_profile_services;
        _logger = logger;
    }

    public IGridProfileManager Create(KfiConfiguration kfi, KfiFieldConfiguration field)
    {
        if (field.UseAuthorityServerGridProfile)
        {
            if (_authorityServerContext.ServerEndpoint.IsConfigured())
            {
                // The "D" format requires 32 hex digits in hyphenated groups, such as 8-4-4-4-12
                // characters; a uid with braces, no hyphens or an empty value fails here and takes
                // the local path below.
                if (Guid.TryParseExact(field.GridProfileUid, "D", out var profile_id))
                {
                    return CreateRemote(kfi, field, profile_id);
                }

                _logger.LogWarning("Use Authority Server grid profile is enabled, but grid profile uid is invalid or missing");
            }
            else
            {
                _logger.LogWarning("Use Authority Server grid profile is enabled, but Authority Server is not configured");
            }
        }

        // Reached when the flag is off, with no warning, or after either warning above.
        return CreateLocal(field);
    }

    public IGridProfileManager CreateLocal(KfiFieldConfiguration field)
    {
        var input_documents = new GridInputDocuments(_storeSettingsCommand, field.GridInputDocuments, _logger);
        var output_documents = new GridOutputDocuments(_storeSettingsCommand, field.GridOutputDocuments, _logger);
        return new GridProfileManager(input_documents, output_documents);
    }

    public IGridProfileManager CreateRemote(KfiConfiguration kfi, KfiFieldConfiguration field, Guid profile_id)
    {
        // The local manager is built first only so its input and output document sets can be
        // handed to the proxies.
        var profile = CreateLocal(field);
        var connection = _connectionManagerFactory.Create(profile_id);
        var requestBuilder = _lineItemsServices.CreateGridProfileRequestBuilder();
        // The entry is looked up by profile id, and its input and output parts are split between
        // the two proxies below.
        var cache = _authorityServerContext.GridProfilesMemoryCache.AddOrGetExisting(profile_id);
        var util = new GridProfilesUtil(_lineItemsServices, _logger);
        var input_documents = new GridInputDocumentsProxy(connection, requestBuilder, cache.InputDocuments, profile.InputDocuments, util, _logger);
        var output_documents = new GridOutputDocumentsProxy(connection, requestBuilder, cache.OutputDocuments, profile.OutputDocuments, util, _logger);
        return new GridProfileManager(input_documents, output_documents);
    }
}
