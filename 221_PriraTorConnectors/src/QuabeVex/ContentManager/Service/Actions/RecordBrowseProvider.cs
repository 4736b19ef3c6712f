using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.QuabeVex.ContentManager.Library;
using PriraTor.Connectors.QuabeVex.ContentManager.Service.Actions.Uploads;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Browse;
using HP.HPTRIM.ServiceModel;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Service.Actions;

/// <summary>
/// Browse record container contents
/// </summary>
internal class RecordBrowseProvider : IBrowse
{
    #region Member Data

    /// <summary>
    /// Key of the browse setting holding the starting record; an empty value means browsing begins
    /// at favourites.
    /// </summary>
    private const string PARENT_RECORD = "ParentRecord";

    private readonly Connector _connector;

    #endregion

    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    public RecordBrowseProvider( Connector? connector )
    {
        _connector = connector ?? throw new ArgumentNullException( nameof( connector ) );
    }

    #endregion

    #region IBrowse

    /// <summary>
    /// Define the browse settings required for the browse operation
    /// </summary>
    /// <param name="context">SDK Context</param>
    /// <param name="browse_settings">The empty settings that need to be filled with settings definition</param>
    public bool SettingDefinitions( IContext context, ISettings browse_settings )
    {
        // Leaving this setting blank makes the top level show the most frequently used records
        // instead of a container's contents.
        browse_settings.AddTextSetting( PARENT_RECORD, "Parent Record", "The parent record to browse the contents of, otherwise leave blank for favourites" );
        return true;
    }

    /// <summary>
    /// Gets children nodes under node defined by <paramref name="node_id"/> which may be a blank string for initial or top-level
    /// </summary>
    /// <param name="context">SDK Context</param>
    /// <param name="connection_settings">Settings entered and defined by directory settings</param>
    /// <param name="client_authorisation">Client credentials object</param>
    /// <param name="browse_settings">Settings defined by browse settings</param>
    /// <param name="node_id">The node to query children for, however may be null or empty to query for initial or top-level</param>
    /// <param name="cancellation_token">Cancellation token</param>
    /// <returns></returns>
    public async Task<GetChildrenResult> GetChildrenAsync( IContext context, ISettings connection_settings, Connectors.Sdk.Service.Authorisation.ClientAuthorisation client_authorisation, ISettings browse_settings, string node_id, CancellationToken cancellation_token )
    {
        using var client = _connector.CreateServiceClient( context, connection_settings );

        // A blank node id means the top level was requested, so the configured parent record
        // becomes the starting point.
        node_id = GetRootNodeIdIfBlank( context, browse_settings, node_id );

        List<Container> items;
        // Both an empty id and "-1" are treated as the top level.
        if ( string.IsNullOrEmpty( node_id ) || node_id == "-1" )
        {
            // no parent record number defined, so use list of records
            context.Logger.LogInformation( "Querying favourites" );
            // This search Uri is passed as a string, unlike the numeric Uri overload used for a
            // parsed record Uri below.
            const string MyMostFrequentlyUsedRecords_Uri = "-1003";
            items = await client.GetContainerContentsListBasicSearchAsync( MyMostFrequentlyUsedRecords_Uri, cancellation_token ).ConfigureAwait( false );
        }
        else if ( UploadHelper.TryParseRecordUri( node_id, out long uri ) )
        {
            // parent record number defined, so query the record to see if it's a container
            context.Logger.LogInformation( "Querying record by Uri: Uri={Uri} RecordNumber={RecordNumber}", uri, node_id );
            items = await client.GetContainerContentsListBasicSearchAsync( uri, cancellation_token ).ConfigureAwait( false );
        }
        else
        {
            // parent record number defined, so query the record to see if it's a container
            context.Logger.LogInformation( "Querying record: {RecordNumber}", node_id );
            items = await client.GetContainerContentsListBasicSearchAsync( node_id, cancellation_token ).ConfigureAwait( false );
        }


        List<BrowseNode> browse_nodes = new();
        foreach ( var item in items )
        {
                browse_nodes.Add( CreateBrowseNodeFromRecordInfo( item ) );
        }

        // All children are returned in one Complete result with no continuation, so the whole
        // container is listed at once.
        return new GetChildrenResult( StatusCodes.Complete, null, browse_nodes );
    }

    /// <summary>
    /// Gets the node and information properties for the node defined by <paramref name="node_id"/> on-demand
    /// </summary>
    /// <param name="context">SDK Context</param>
    /// <param name="connection_settings">Settings entered and defined by directory settings</param>
    /// <param name="client_authorisation">Client credentials object</param>
    /// <param name="browse_settings">Settings defined by browse settings</param>
    /// <param name="node_id">The node to query for, cannot be null or empty</param>
    /// <param name="cancellation_token">Cancellation token</param>
    public async Task<GetNodeResult> GetNodeAsync( IContext context, ISettings connection_settings, Connectors.Sdk.Service.Authorisation.ClientAuthorisation client_authorisation, ISettings browse_settings, string node_id, CancellationToken cancellation_token )
    {
        using var client = _connector.CreateServiceClient( context, connection_settings );
        // node_id is expected to be a record number, matching the Id assigned in
        // CreateBrowseNodeFromRecordInfo.
        var record = await client.GetRecordInfoAsync( node_id, cancellation_token ).ConfigureAwait( false );
        return new GetNodeResult( StatusCodes.Success, null, CreateBrowseNodeFromRecordInfo( record ) );
    }

    #endregion

    #region Private

    private static string GetRootNodeIdIfBlank( IContext context, ISettings browse_settings, string node_id )
    {
        //if node_id is empty, use the root defined in settings
        if ( string.IsNullOrEmpty( node_id ) )
        {
            node_id = browse_settings[ PARENT_RECORD ].Value;
        }

        return node_id;
    }

    #endregion

    #region HelperMethods

    /// <summary>
    /// Column keys here must match the keys of the Properties dictionary built in
    /// CreateBrowseNodeFromRecordInfo.
    /// </summary>
    private static List<NodeProperty> CreateDisplayProperties()
    {
        return new( new[] { new NodeProperty( "Title", "Title" ), new NodeProperty( "RecordNumber", "Record Number" ), } );
    }

    private static BrowseNode CreateBrowseNodeFromRecordInfo( Record record )
    {
        // The node Id is the record number, so children of this node are later queried by record
        // number, not by Uri.
        return new BrowseNode
        {
            Id = record.Number,
            Name = record.Title,
            CanSelect = true,
            IsContainer = record.IsContainer,
            Properties = new Dictionary<string, string> {
                { "Title", record.Title },
                { "RecordNumber", record.Number },
            },
        };
    }

    #endregion
}
