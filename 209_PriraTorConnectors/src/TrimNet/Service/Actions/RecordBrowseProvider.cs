/*
 * Serves a browse tree over records. Each request opens a connection from the client factory and
 * fetches one of two sets: the favourite records when neither the node id nor the parent-record
 * setting gives a record number, or otherwise the children of that record number. The connection
 * is released in a finally block. GetChildrenAsync filters children by the viewable record-type
 * list, marks selectability from the selectable list, and puts containers ahead of other records.
 * GetNodeAsync builds a 'Favourites' root node without connecting when no id resolves, and
 * otherwise looks the record up by number. Both return the same two display columns, whose keys
 * match the property keys each node fills.
 */
using PriraTor.Connectors.Shared.Core.Collections;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Browse;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.TrimNet.Common;
using PriraTor.Connectors.TrimNet.Library;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.TrimNet.Service.Actions;

/// <summary>
/// Browse records
/// </summary>
class RecordBrowseProvider : IBrowse
{
    #region Setting Definitions

    /// <summary>
    /// Keys under which the three text settings are registered in SettingDefinitions and later read
    /// back from browse_settings; the two type settings hold comma-separated record type names.
    /// </summary>
    private const string PARENT_RECORD = "ParentRecord";
    private const string VIEWABLE_RECORD_TYPES = "ViewableRecordTypes";
    private const string SELECTABLE_RECORD_TYPES = "SelectableRecordTypes";

    #endregion

    private readonly IClientFactory _connector;

    public RecordBrowseProvider(IClientFactory connector)
    {
        this._connector = connector ?? throw new ArgumentNullException(nameof(connector));
    }

    /// <summary>
    /// Define the settings that this browse action requires
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings browse_settings)
    {
        // All three settings may be left blank: a blank parent means favourites, a blank viewable
        // list shows every type, and a blank selectable list allows selecting every visible type.
        browse_settings.AddTextSetting(PARENT_RECORD, "Parent Record", "The parent record to browse the contents of, otherwise leave blank for favourites");
        browse_settings.AddTextSetting(VIEWABLE_RECORD_TYPES, "Viewable Record Types", "Enter the record types that can be displayed for browsing (i.e. \"Document,Folder\"), or leave blank to display all");
        browse_settings.AddTextSetting(SELECTABLE_RECORD_TYPES, "Selectable Record Types", "Enter the record types that can be selected when browsing (i.e. \"Document\"), or leave blank to allow any");

        return true;
    }

    /// <summary>
    /// Resolves the node id, fetches records, filters and sorts them. A connection failure gives
    /// ConnectionFailed, and a fetch failure or any exception gives OperationFailed. Once a
    /// connection is obtained, it is released on every path.
    /// </summary>
    public async Task<GetChildrenResult> GetChildrenAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings browse_settings, string node_id, CancellationToken cancellation_token)
    {
        // Connect to TRIM
        if (!this._connector.GetConnection(context, connection_settings, out Connection connection, out string error))
        {
            context.Logger.LogWarning("Connect failed - " + error);
            return new GetChildrenResult(StatusCodes.ConnectionFailed, error);
        }

        try
        {
            IRecordsManagerClient ro = connection.ClientProxy;
            // A blank setting gives null, which later means no filtering. Empty entries from
            // doubled or trailing commas are dropped, but entries are not trimmed, so "Document,
            // Folder" yields " Folder".
            IEnumerable<string> viewable_record_types = browse_settings[VIEWABLE_RECORD_TYPES].Value?.Split(',').Where(i => !String.IsNullOrEmpty(i));
            IEnumerable<string> selectable_record_types = browse_settings[SELECTABLE_RECORD_TYPES].Value?.Split(',').Where(i => !String.IsNullOrEmpty(i));

            // An empty id from the caller becomes the configured parent record, so that record is
            // the root of the tree when it is set.
            node_id = GetRootNodeIdIfBlank(context, browse_settings, node_id);

            List<RecordInfo> children;
            // An id that is still empty after substitution means neither the caller nor the
            // settings named a record, so favourites form the root level.
            if (String.IsNullOrEmpty(node_id))
            {
                if (!ro.GetFavouriteRecords(out children, out error))
                {
                    return new GetChildrenResult(StatusCodes.OperationFailed, error);
                }
            }
            else
            {
                if (!ro.GetChildRecords(node_id, out children, out error))
                {
                    return new GetChildrenResult(StatusCodes.OperationFailed, error);
                }
            }

            List<NodeProperty> properties = CreateDisplayProperties();

            List<BrowseNode> child_nodes = new();

            // Records hidden by the view filter are dropped entirely. A visible record is
            // selectable only if its type is also in the selectable list, or if that list is
            // blank.
            foreach (RecordInfo child in children)
            {
                if (CanViewRecord(child, viewable_record_types))
                {
                    BrowseNode node = CreateRecordNode(child);

                    node.CanSelect = CanSelectRecord(child, selectable_record_types);

                    child_nodes.Add(node);
                }
            }

            // OrderByDescending on a bool puts true first, so containers lead; NaturalComparer
            // then orders each group by Name.
            child_nodes = child_nodes.
                OrderByDescending(node => node.IsContainer). // Containers first, then by name
                ThenBy(node => node.Name, new NaturalComparer()).
                ToList();

            return new GetChildrenResult(StatusCodes.Success, properties, child_nodes);
        }
        catch (Exception ex)
        {
            // The full exception is logged, while the caller receives only its message.
            context.Logger.LogWarning(ex, ex.ToString());
            return new GetChildrenResult(StatusCodes.OperationFailed, "GetChildrenResult Ex: " + ex.Message);
        }
        finally
        {
            // Disconnect from TRIM
            this._connector.ReleaseConnection(context, connection);
        }
    }

    /// <summary>
    /// The root is answered without a connection, and a record that is looked up is never
    /// selectable here. Exceptions from the lookup reach the caller, but the connection is still
    /// released.
    /// </summary>
    public async Task<GetNodeResult> GetNodeAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings browse_settings, string node_id, CancellationToken cancellation_token)
    {
        node_id = GetRootNodeIdIfBlank(context, browse_settings, node_id);

        if (String.IsNullOrEmpty(node_id))
        {
            // This branch is reached only when the parent-record setting is also blank, so sending
            // this empty Id back to either method resolves to favourites again.
            BrowseNode node = new BrowseNode();
            node.Id = "";
            node.Name = "Favourites";
            node.CanSelect = false;
            node.IsContainer = true;
            node.Properties = new Dictionary<string, string>();
            // Uses the same keys as CreateDisplayProperties, so this node fills the same columns
            // as record nodes.
            node.Properties.Add("Title", "Favourites");
            node.Properties.Add("RecordNumber", "");

            List<NodeProperty> properties = CreateDisplayProperties();

            return new GetNodeResult(StatusCodes.Success, properties, node);
        }
        else
        {
            // Connect to TRIM
            if (!this._connector.GetConnection(context, connection_settings, out Connection connection, out string error))
            {
                context.Logger.LogWarning("Connect failed - " + error);
                return new GetNodeResult(StatusCodes.ConnectionFailed, error);
            }

            try
            {
                RecordInfo record = connection.ClientProxy.GetRecordInfoByNumber(node_id);
                // A null lookup result is reported as OperationFailed rather than as a separate
                // not-found status.
                if (record == null)
                {
                    return new GetNodeResult(StatusCodes.OperationFailed, "Failed to get record: " + node_id);
                }

                List<NodeProperty> properties = CreateDisplayProperties();

                BrowseNode node = CreateRecordNode(record);
                node.CanSelect = false;

                return new GetNodeResult(StatusCodes.Success, properties, node);
            }
            finally
            {
                // Disconnect from TRIM
                this._connector.ReleaseConnection(context, connection);
            }
        }
    }

    #region Utility Functions

    /// <summary>
    /// Only a null or empty id is replaced; a non-empty id is returned unchanged even when a parent
    /// record is configured. The result may itself still be null or empty.
    /// </summary>
    private static string GetRootNodeIdIfBlank(IContext context, ISettings browse_settings, string node_id)
    {
        // If the node_id is empty we use the parent record setting as node_Id if it has a value.

        if (string.IsNullOrEmpty(node_id))
        {
            node_id = browse_settings[PARENT_RECORD].Value;
        }

        return node_id;
    }

    /// <summary>
    /// The keys "Title" and "RecordNumber" match the Properties keys that CreateRecordNode and the
    /// Favourites node fill.
    /// </summary>
    private static List<NodeProperty> CreateDisplayProperties()
    {
        return new List<NodeProperty>
        {
            new NodeProperty("Title", "Title", NodePropertyTypes.String),
            new NodeProperty("RecordNumber", "Record Number", NodePropertyTypes.String)
        };
    }

    /// <summary>
    /// The record number becomes the node id, and it comes back as node_id in later
    /// GetChildrenAsync and GetNodeAsync calls. CanSelect starts as false and is left for the
    /// caller to set.
    /// </summary>
    private static BrowseNode CreateRecordNode(RecordInfo record)
    {
        BrowseNode node = new BrowseNode();
        node.Id = record.Number;
        node.Name = record.Title;
        node.CanSelect = false;
        node.IsContainer = record.IsContainer;
        node.Properties = new Dictionary<string, string>();
        node.Properties.Add("Title", record.Title);
        node.Properties.Add("RecordNumber", record.Number);
        return node;
    }

    private static bool CanViewRecord(RecordInfo record, IEnumerable<string> viewable_record_types)
    {
        // A null or empty list admits every record; otherwise the type name must equal one entry
        // exactly and case-sensitively. For example, with the list {"Document","Folder"}, the type
        // "Folder" gives true and "folder" gives false.
        return viewable_record_types == null || !viewable_record_types.Any() || viewable_record_types.Any(i => i.Equals(record.RecordType.Name));
    }

    private static bool CanSelectRecord(RecordInfo record, IEnumerable<string> selectable_record_types)
    {
        // Applies the same rule as CanViewRecord to the selectable list, so a blank list makes
        // every visible record selectable.
        return selectable_record_types == null || !selectable_record_types.Any() || selectable_record_types.Any(i => i.Equals(record.RecordType.Name));
    }

    #endregion

}
