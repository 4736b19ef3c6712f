/*
 * Each provider picks a value in one of two ways. ListAsync fetches the candidates from the
 * content server as Entry pairs of display text and stored value. Browse, where it is overridden,
 * opens a modal WinForms dialog owned by the host's window and returns the one chosen entry, or
 * null. Settings are declared in SettingDefinitions and read back through Setting by the same key
 * constants, so a key must match in both places. Server results pass through Value before use.
 * KfiBrowseNodes is parameterised by workspace, selectable and container node types, and its three
 * subclasses only choose those.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using PriraTor.Connectors.AlraVia.ContentServer.Library;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;
using PriraTor.Connectors.AlraVia.ContentServer.UI.WinForms;
using PriraTor.Connectors.Sdk.Client;
using LookupType = PriraTor.Connectors.AlraVia.ContentServer.UI.WinForms.ChooseFromList_Form.LookupType;

namespace PriraTor.Connectors.AlraVia.ContentServer.Client.Actions
{
    // The browse actions Connector registers: each lists one kind of object and gives the chosen one in the form the
    // upload's fields take it (a node as its serialised ObjectHandle, a classification or member by id, a security
    // level by number, supplemental markings joined by commas).

    /// <summary>
    /// The nodes of some types in a folder (the Folder setting, else the workspace's root); the dialog browses the
    /// workspace's tree.
    /// </summary>
    internal abstract class KfiBrowseNodes(Connector connector, string title, WorkspaceTypes workspace, NodeTypes[] selectable, params NodeTypes[] containers)
        : KfiBrowseProvider(connector, title)
    {
        /// <summary>
        /// The one key used both to declare the folder setting and to read it back.
        /// </summary>
        private const string FOLDER = "Folder";

        public override bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
            => kfi_field_settings.AddTextSetting(FOLDER, "Folder", "The folder whose items are listed (its id||volume, as the upload's Document/Folder field takes it), or blank for the workspace");

        protected override async Task<IEnumerable<Entry>> ListAsync(IContext context, ISettings settings, IContentServerClient client)
        {
            var folder_value = Setting(context, settings, FOLDER);
            var folder_handle = ObjectHandle.Deserialise(folder_value);
            // A blank Folder setting lists the workspace's root instead; otherwise the node is
            // fetched by the handle's VolumeId and NodeId.
            var folder = string.IsNullOrEmpty(folder_value)
                ? Value(await client.GetWorkspacesInfoAsync(workspace).ConfigureAwait(false))
                : Value(await client.GetNodeAsync(folder_handle.VolumeId, folder_handle.NodeId).ConfigureAwait(false));
            // Only direct children whose SubType is one of the selectable types are listed, so a
            // Folder child of the category root is left out by the Categories provider. Each
            // stored value is the serialised handle of id and volume, the same form the Folder
            // setting takes.
            return Value(await client.GetSubNodesAsync(folder).ConfigureAwait(false))
                .Where(node => selectable.Contains(node.SubType))
                .Select(node => new Entry(node.Name, new ObjectHandle(node.ID, node.VolumeId).Serialise()));
        }

        protected override IReadOnlyList<Entry> Browse(IContext context, ISettings settings, IContentServerClient client)
        {
            // Container types are visible but not selectable, so the user can open folders and
            // shortcuts to reach a node of a selectable type.
            var browse_settings = new BrowseFolders_Form.BrowseSettings { ShowHiddenItems = true };
            browse_settings.SelectableNodeTypes.AddRange(selectable);
            browse_settings.VisibleNodeTypes.AddRange(selectable.Concat(containers));
            // Any workspace other than Category or Personal, Enterprise included, roots the dialog
            // at the enterprise workspace.
            browse_settings.RootWorkspaces.Add(workspace switch
            {
                WorkspaceTypes.Category => BrowseFolders_Form.ParentNodeType_Enum.CategoryWorkspace,
                WorkspaceTypes.Personal => BrowseFolders_Form.ParentNodeType_Enum.PersonalWorkspace,
                _ => BrowseFolders_Form.ParentNodeType_Enum.EnterpriseWorkspace,
            });
            using var browse = new BrowseFolders_Form(context.Logger, client, browse_settings) { Text = Title };
            // Cancel, any other result that is not OK, or OK with no node selected all return null
            // rather than an empty list.
            if (browse.ShowDialog(new SimpleNativeWindow(context.OwnerWindowHandle)) != DialogResult.OK || browse.SelectedNode == null)
                return null;
            return [new Entry(browse.SelectedNode.Name, new ObjectHandle(browse.SelectedNode.ID, browse.SelectedNode.VolumeId).Serialise())];
        }
    }

    /// <summary>
    /// The array holds the selectable types and the params list that follows holds the containers.
    /// It is empty here, so the tree shows only the four selectable kinds, and folders are among
    /// them.
    /// </summary>
    internal sealed class KfiBrowseDocumentsAndFolders(Connector connector) : KfiBrowseNodes(connector, "Browse for a Document or Folder", WorkspaceTypes.Enterprise,
        [NodeTypes.Document, NodeTypes.CompoundDocument, NodeTypes.Folder, NodeTypes.Shortcut]);

    /// <summary>
    /// Categories are reached in the category workspace through category folders, folders and
    /// shortcuts, none of which can be chosen.
    /// </summary>
    internal sealed class KfiBrowseCategories(Connector connector) : KfiBrowseNodes(connector, "Browse for Category", WorkspaceTypes.Category,
        [NodeTypes.Category], NodeTypes.CategoryFolder, NodeTypes.Folder, NodeTypes.Shortcut);

    /// <summary>
    /// Workflow maps are found in the enterprise workspace through folders and shortcuts.
    /// </summary>
    internal sealed class KfiBrowseWorkflows(Connector connector) : KfiBrowseNodes(connector, "Browse for a Workflow", WorkspaceTypes.Enterprise,
        [NodeTypes.WorkflowMap], NodeTypes.Folder, NodeTypes.Shortcut);

    /// <summary>The classifications under the Parent Classification setting (else the root); the dialog browses the tree.</summary>
    internal sealed class KfiBrowseClassifications(Connector connector) : KfiBrowseProvider(connector, "Browse for Classification")
    {
        private const string PARENT_CLASSIFICATION = "ParentClassification";

        public override bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
            => kfi_field_settings.AddTextSetting(PARENT_CLASSIFICATION, "Parent Classification", "The id of the classification whose children are listed, or blank for the root");

        protected override async Task<IEnumerable<Entry>> ListAsync(IContext context, ISettings settings, IContentServerClient client)
        {
            var records_management = client.CreateRecordsManagementClient();
            // A blank or non-numeric Parent Classification falls back to the root's id, so "abc"
            // lists the root's children.
            if (!long.TryParse(Setting(context, settings, PARENT_CLASSIFICATION), out var parent_id))
                parent_id = Value(await records_management.GetClassificationRootAsync().ConfigureAwait(false)).Id;
            // Only one level is listed, the direct children of parent_id, each stored by its id as
            // text.
            return Value(await records_management.GetClassificationChildrenAsync(parent_id).ConfigureAwait(false))
                .Select(classification => new Entry(classification.Name, classification.Id.ToString()));
        }

        protected override IReadOnlyList<Entry> Browse(IContext context, ISettings settings, IContentServerClient client)
        {
            // The dialog gets its own records-management client, and the Parent Classification
            // setting is not passed to it.
            using var browse = new BrowseClassifications_Form(context.Logger, client.CreateRecordsManagementClient());
            if (browse.ShowDialog(new SimpleNativeWindow(context.OwnerWindowHandle)) != DialogResult.OK || browse.SelectedClassification == null)
                return null;
            return [new Entry(browse.SelectedClassification.Name, browse.SelectedClassification.Id.ToString())];
        }
    }

    /// <summary>The users (and, with Include Groups, the groups) whose name starts with the Search setting.</summary>
    internal sealed class KfiBrowseMembers(Connector connector) : KfiBrowseProvider(connector, "Browse for User or Group")
    {
        private const string SEARCH = "Search";
        private const string INCLUDE_GROUPS = "IncludeGroups";

        public override bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
            => kfi_field_settings.AddTextSetting(SEARCH, "Search", "The start of the names listed, or blank for all")
                && kfi_field_settings.AddCheckBoxSetting(INCLUDE_GROUPS, "Include Groups", "Check to list groups as well as users", "true", "false", true);

        protected override async Task<IEnumerable<Entry>> ListAsync(IContext context, ISettings settings, IContentServerClient client)
        {
            // A null setting becomes an empty search, which the help text describes as listing all
            // names.
            var search = Setting(context, settings, SEARCH) ?? string.Empty;
            // Users are always searched and the groups are appended to the same list, so all users
            // come before any group.
            var members = Value(await client.SearchMembersAsync(0, MemberSearchTypes.User, MemberSearchColumns.Name, search).ConfigureAwait(false));
            if (settings[INCLUDE_GROUPS].Checked)
                members.AddRange(Value(await client.SearchMembersAsync(0, MemberSearchTypes.Group, MemberSearchColumns.Name, search).ConfigureAwait(false)));
            // Each entry shows UserName and stores the member id as text.
            return members.Select(member => new Entry(member.UserName, member.ID.ToString()));
        }

        protected override IReadOnlyList<Entry> Browse(IContext context, ISettings settings, IContentServerClient client)
        {
            using var browse = new BrowseMembers_Form(context, client);
            // The dialog receives the title, the groups option and the Search text, so it opens
            // with the same filter the list uses.
            if (browse.ShowForm(Title, settings[INCLUDE_GROUPS].Checked, new SimpleNativeWindow(context.OwnerWindowHandle), Setting(context, settings, SEARCH)) != DialogResult.OK
                || browse.SelectedUser == null)
                return null;
            return [new Entry(browse.SelectedUser.UserName, browse.SelectedUser.ID.ToString())];
        }
    }

    /// <summary>The allowed values of a category attribute (the Category ID and Attribute settings).</summary>
    internal sealed class KfiBrowseCategoryAttributeValues(Connector connector) : KfiBrowseProvider(connector, "Select a Category Attribute Value")
    {
        private const string CATEGORY_ID = "CategoryId";
        private const string ATTRIBUTE_NAME = "AttributeName";

        public override bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
            => kfi_field_settings.AddTextSetting(CATEGORY_ID, "Category ID", "The category the attribute belongs to")
                && kfi_field_settings.AddTextSetting(ATTRIBUTE_NAME, "Attribute", "The name of the attribute");

        protected override async Task<IEnumerable<Entry>> ListAsync(IContext context, ISettings settings, IContentServerClient client)
        {
            // TryParse's result is not checked and it sets 0 on failure, so a blank or invalid
            // Category ID looks up values with category id 0.
            long.TryParse(Setting(context, settings, CATEGORY_ID), out var category_id);
            var values = await ChooseFromList_Form.ListAsync(client, LookupType.AttributeValues, category_id, 0, Setting(context, settings, ATTRIBUTE_NAME)).ConfigureAwait(false);
            // The display text and the stored value are both the value's ToString.
            return values.Select(value => new Entry(value.ToString(), value.ToString()));
        }
    }

    /// <summary>The security levels the current user holds.</summary>
    internal sealed class KfiBrowseSecurityLevel(Connector connector) : KfiBrowseProvider(connector, "Select a Security Level")
    {
        /// <summary>
        /// Every item is cast to SecurityLevelInfo, so any other item type throws
        /// InvalidCastException. The stored value is the numeric Level, and the shown text is the
        /// item's ToString.
        /// </summary>
        protected override async Task<IEnumerable<Entry>> ListAsync(IContext context, ISettings settings, IContentServerClient client)
            => (await ChooseFromList_Form.ListAsync(client, LookupType.SecurityLevels).ConfigureAwait(false))
                .Cast<SecurityLevelInfo>().Select(level => new Entry(level.ToString(), level.Level.ToString()));
    }

    /// <summary>The supplemental markings the current user holds; several may be chosen.</summary>
    internal sealed class KfiBrowseSupplementalMarkings(Connector connector) : KfiBrowseProvider(connector, "Select a Supplemental Marking")
    {
        /// <summary>
        /// The only provider here that allows several values to be picked.
        /// </summary>
        protected override bool MultiSelect => true;

        /// <summary>
        /// Each entry stores the marking's SuppMark text and shows its ToString.
        /// </summary>
        protected override async Task<IEnumerable<Entry>> ListAsync(IContext context, ISettings settings, IContentServerClient client)
            => (await ChooseFromList_Form.ListAsync(client, LookupType.SupplementalMarkings).ConfigureAwait(false))
                .Cast<SuppMarkingInfo>().Select(marking => new Entry(marking.ToString(), marking.SuppMark));
    }
}
