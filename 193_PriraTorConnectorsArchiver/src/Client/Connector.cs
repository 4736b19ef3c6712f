/*
 * Plugs the archiver into the connector SDK: it registers the upload action, declares the
 * archive-path setting and hands clients to that action. Clients are cached per archive path in an
 * ArchivePool that Load creates, so CreateOrGetClient and Unload rely on Load having run first.
 * CreateOrGetClient reuses a pooled client for a known path; otherwise it pools a new
 * ArchiverClient and keeps it only if it reports Initialised. The last client handed out is
 * remembered as the current archive, and Unload drops that one from the pool.
 */
using System;
using PriraTor.Connectors.Archiver.Client.Actions;
using PriraTor.Connectors.Archiver.Library;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Extensions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Archiver.Client;

public class Connector : IConnector
{
    public string Id { get; } = "PriraTor Archiver";
    public string DisplayName { get; } = "PriraTor Archiver";
    public string Description { get; } = "PriraTor Archiver Connector";
    private const string ARCHIVE_PATH = "ArchivePath";
    public string? DocumentationPath { get; }
    /// <summary>
    /// Pool of clients keyed by archive path; it stays null until Load runs.
    /// </summary>
    private ArchivePool? _archivePool;

    /// <summary>
    /// The client most recently returned by CreateOrGetClient; Unload removes its path from the
    /// pool and clears this field.
    /// </summary>
    private IArchiverClient? _currentArchive;

    internal IArchiverClient? CurrentArchive => _currentArchive;

    /// <summary>
    /// Each ClientUploadDocument gets this connector, so every upload shares the same pool.
    /// </summary>
    public void RegisterActions(IBasicContext context, IConnectorActions actions)
    {
        actions.RegisterType<IUploadDocument, ClientUploadDocument>(
            () => new ClientUploadDocument(this),
            new ActionDescription("UploadDocument", "Upload Document", "Upload a New Document or Revised Document.")
        );
    }

    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        setting_definitions.AddBrowseSetting(ARCHIVE_PATH, "Archive Path", "The folder path where the archive should be created", ConnectorBrowseButtons.Directory);
        return true;
    }

    ActionResult IConnector.Heartbeat(IBasicContext context)
    {
        return ActionResult.Connected;
    }

    ActionResult IConnector.Load(IBasicContext context, IServiceCollection service_collection)
    {
        context.Logger.LogInformation("Initialising");

        _archivePool = new ArchivePool(context.Logger);

        return ActionResult.Connected;
    }

    ActionResult IConnector.Unload(IBasicContext context)
    {
        context.Logger.LogInformation("Disconnecting current archive (and removing it from the pool)");

        if (_currentArchive != null)
        {
            _archivePool.Remove(_currentArchive.ArchivePath);
        }

        _currentArchive = null;

        return ActionResult.Connected;
    }

    internal bool CreateOrGetClient(IContext context, ISettings connection_settings, out IArchiverClient? client)
    {
        client = null;

        try
        {
            var settings = LoadSettings(connection_settings);

            // A path already in the pool reuses that client without checking Initialised again.
            if (_archivePool.Contains(settings.ArchivePath))
            {
                context.Logger.LogInformation("Re-using existing connection to " + settings.ArchivePath);

                _currentArchive = _archivePool[settings.ArchivePath];

                client = _currentArchive;

                return true;
            }

            // A new client is pooled before its initialisation is checked; an uninitialised
            // client is removed from the pool again so later calls do not reuse it.
            if (_archivePool.Add(settings.ArchivePath, new ArchiverClient(settings.ArchivePath, context.Logger)))
            {
                if (_archivePool[settings.ArchivePath].Initialised)
                {
                    context.Logger.LogInformation("Connected to " + settings.ArchivePath);

                    _currentArchive = _archivePool[settings.ArchivePath];

                    client = _currentArchive;

                    return true;
                }

                _archivePool.Remove(settings.ArchivePath);
            }
            else
            {
                context.Logger.LogInformation("Failed to connect to " + settings.ArchivePath);

                _currentArchive = null;

                return false;
            }
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"CreateOrGetClient Ex: {ex.Message}");
        }

        // Also reached when a new client was not initialised and has been removed from the pool;
        // in that case _currentArchive keeps its previous value.
        return false;
    }

    private void LogAllConnections(IContext context)
    {
        context.Logger.LogInformation("Listing all archive connections:");
        if (_archivePool.AllArchivePaths().Count > 0)
        {
            foreach (var path in _archivePool.AllArchivePaths())
            {
                context.Logger.LogInformation($"    {path}");
            }
        }
        else
        {
            context.Logger.LogInformation("    (no connections)");
        }
    }

    /// <summary>
    /// Reads only the archive path, by the same key that SettingDefinitions declares.
    /// </summary>
    private static ConnectionSettings LoadSettings(ISettings action_settings)
    {
        return new ConnectionSettings
        {
            ArchivePath = action_settings[ARCHIVE_PATH].Value,
        };
    }
}
