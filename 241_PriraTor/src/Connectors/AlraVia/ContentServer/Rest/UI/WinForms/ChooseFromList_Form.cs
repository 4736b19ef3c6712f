using PriraTor.Connectors.AlraVia.ContentServer.Rest.Library;
using PriraTor.Connectors.AlraVia.ContentServer.Rest.Library.Models;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;
using AlraVia.ContentServer.Rest.Api.Clients;
using AlraVia.ContentServer.Rest.Api.Models.Base;
using AlraVia.ContentServer.Rest.Api.Models.Ecm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.UI.WinForms
{
    /// <summary>
    /// Form to be used to when user needs to choose an item from a list
    /// </summary>
    internal partial class ChooseFromList_Form : Form
    {
        public enum LookupType
        {
            Users,
            AttributeValues,
            SecurityLevels,
            SupplementalMarkings,
        }

        private readonly IContext _context;
        private readonly IContentServerClient _baseClient;
        private readonly IRecordsManagementClient _ecmClient;

        // Store a copy of the nodes
        private readonly List<TreeNode> _nodes = [];

        private LookupType _lookupType;
        private long _userId;

        /// <summary>
        /// Gets or sets the name of the attribute label
        /// </summary>
        public string AttributeName { get; set; }

        /// <summary>
        /// Gets or sets id of the content server category
        /// </summary>
        public long CategoryId { get; set; }

        /// <summary>
        /// Gets or sets the version of the category
        /// </summary>
        public int CategoryVersion { get; set; }

        /// <summary>
        /// Gets or sets the attribute set name this instance is referring too
        /// </summary>
        public string AttributeSetName { get; set; }

        /// <summary>
        /// Gets or sets the row index of the attribute set instance
        /// </summary>
        public int AttributeSetRowIndex { get; set; }

        /// <summary>
        /// Gets the user who was most recently selected
        /// </summary>
        public MemberInfo SelectedUser
        {
            get
            {
                MemberInfo user = null;
                // Returns null unless the lookup type is Users. The Tag holds the member
                // properties set in GetUserNodesAsync.
                if (_lookupType == LookupType.Users)
                {
                    user = (MemberInfo)NodesList_TreeView.SelectedNode.Tag;
                }
                return user;
            }
        }

        /// <summary>
        /// Gets the security level that was most recently selected
        /// </summary>
        public ClearanceLevel SelectedSecurityLevel
        {
            get
            {
                ClearanceLevel security_level = null;
                if (_lookupType == LookupType.SecurityLevels)
                {
                    // Returns null when the lookup type differs or the Tag is not a
                    // SecurityLevelInfo.
                    SecurityLevelInfo sl_info = NodesList_TreeView.SelectedNode.Tag as SecurityLevelInfo;
                    if (sl_info != null)
                    {
                        security_level = sl_info.DataModel;
                    }
                }
                return security_level;
            }
        }

        /// <summary>
        /// Gets the attribute value most recently selected
        /// </summary>
        public string SelectedAttributeValue
        {
            get
            {
                // Returns an empty string when the lookup is not for attribute values.
                string attribute_value = "";
                if (_lookupType == LookupType.AttributeValues)
                {
                    attribute_value = NodesList_TreeView.SelectedNode.Text;
                }
                return attribute_value;
            }
        }

        /// <summary>
        /// Gets the supplemental markings that were most recently selected
        /// </summary>
        public SupplementalMarking [] SelectedSuppMarkings
        {
            get
            {
                List<SupplementalMarking> supp_markings = [];
                if (_lookupType == LookupType.SupplementalMarkings)
                {
                    // The cached node list is read, so checked markings hidden by the search
                    // filter are still returned. Only top-level nodes are visited.
                    foreach (TreeNode node in _nodes)
                    {
                        if (node.Checked)
                        {
                            SuppMarkingInfo supp_mark = node.Tag as SuppMarkingInfo;
                            if (supp_mark != null)
                            {
                                supp_markings.Add(supp_mark.DataModel);
                            }
                        }
                    }
                }
                return supp_markings.ToArray();
            }
        }

        /// <summary>
        /// Creates the form
        /// </summary>
        /// <param name="context">Application context instance</param>
        /// <param name="base_client">Reference to Content Server base client</param>
        /// <param name="ecm_client">Reference to Content Server records management client</param>
        public ChooseFromList_Form(IContext context, IContentServerClient base_client, IRecordsManagementClient ecm_client)
        {
            _context = context ?? throw new ArgumentNullException(nameof(context));
            _baseClient = base_client ?? throw new ArgumentNullException(nameof(base_client));
            _ecmClient = ecm_client ?? throw new ArgumentNullException(nameof(ecm_client));
            InitializeComponent();
        }

        /// <summary>
        /// Dialog to display FIXML error data
        /// </summary>
        /// <param name="error_message">Either the string or FIXML details of an error</param>
        private void ShowClientError(string error_message)
        {
            _ = MessageBox.Show(this, error_message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Updates the Ok button enabled status
        /// </summary>
        private void UpdateOKButton()
        {
            // OK is enabled exactly when a node is selected. Confirming with nothing selected is
            // blocked here and in the list's Enter key handler.
            OK_Button.Enabled = NodesList_TreeView.SelectedNode != null;
        }

        /// <summary>
        /// Shows the control's dialog
        /// </summary>
        /// <param name="lookup_type">The lookup type the form is expected to perform</param>
        /// <param name="form_title">Text to appear in title bar of form</param>
        /// <param name="show_search">Whether the form should display a search box</param>
        /// <param name="form_position">Settings object to save/restore the form location/size</param>
        /// <param name="owner_handle">The handle of the window that owns the dialog</param>
        public DialogResult ShowDialog(LookupType lookup_type, string form_title, bool show_search, ISetting form_position = null, IntPtr? owner_handle = null)
        {
            // Cache reference to type of lookup we'll be displaying
            _lookupType = lookup_type;

            // Update control visibility
            Search_TableLayoutPanel.Visible = show_search;

            // Update form title
            Text = form_title;

            // Display the dialog centred on its owner
            return _context.GetService<IWindowManager>().ShowDialog(this, form_position, owner_handle, WindowStartupLocation.CenterOwner);
        }

        /// <summary>
        /// Setup the form details and data based on the initial request type
        /// </summary>
        private async Task SetupForm()
        {
            // Clear first so as not to have stuff highlighted for next time
            Search_Text.Text = "";

            // Allow checkboxes for items with supplemental markings
            NodesList_TreeView.CheckBoxes = _lookupType == LookupType.SupplementalMarkings;

            // Get user data
            ClientResult<AuthUserInfo> user_result = await _baseClient.GetCurrentUserInfoAsync();
            if (!user_result.Success)
            {
                ShowClientError(user_result.ErrorMessage);
                return;
            }

            // _userId must be set before the lookup runs, because the security level and
            // supplemental marking queries are made for this user. If this step fails, the method
            // returns early and the list keeps whatever it held before.
            _userId = user_result.Value.Data.Id;

            // Each fetch method returns null on failure. AddItemsToTreeView treats null as empty
            // and clears the list.
            List<TreeNode> list_nodes = await GetLookupItemsAsync(_lookupType);

            // Add items to the list
            AddItemsToTreeView(list_nodes);

            // Update form control(s) for item selected
            UpdateOKButton();

            // Set focus to first relevant control
            if (Search_TableLayoutPanel.Visible)
            {
                Search_Text.Focus();
            }
            else
            {
                NodesList_TreeView.Focus();
            }
        }

        /// <summary>
        /// Add list of items to the TreeView control
        /// </summary>
        /// <param name="list_nodes">Items to add to the list. If null or empty, list will be cleared</param>
        private void AddItemsToTreeView(IEnumerable<TreeNode> list_nodes)
        {
            _context.Logger.LogDebug("Adding lookup list items");

            // Clear the list
            NodesList_TreeView.Nodes.Clear();
            _nodes.Clear();

            // Cache list of items in case we want to do a new search later
            if (list_nodes != null)
            {
                foreach (TreeNode node in list_nodes)
                {
                    // _nodes keeps the full unfiltered list that the search box filters against.
                    _nodes.Add(node);
                    NodesList_TreeView.Nodes.Add(node);
                }
            }

            // Let's automatically select the first item in the list
            if (NodesList_TreeView.Nodes.Count > 0)
            {
                NodesList_TreeView.SelectedNode = NodesList_TreeView.Nodes[0];
            }
        }

        private async Task<List<TreeNode>> GetLookupItemsAsync(LookupType lookup_type)
        {
            List<TreeNode> list_nodes;
            switch (lookup_type)
            {
                case LookupType.Users:
                    list_nodes = await GetUserNodesAsync();
                    break;
                case LookupType.AttributeValues:
                    list_nodes = await GetAttributeValidValueNodesAsync();
                    break;
                case LookupType.SecurityLevels:
                    list_nodes = await GetSecurityLevelNodesAsync();
                    break;
                case LookupType.SupplementalMarkings:
                    list_nodes = await GetSuppMarkingNodesAsync();
                    break;
                default:
                    // Adding a LookupType member requires a case here. Otherwise loading throws
                    // this exception from the Shown handler.
                    throw new NotSupportedException($"Lookup type {lookup_type} is not supported");
            }
            return list_nodes;
        }

        /// <summary>
        /// Retrieve list of users
        /// </summary>
        private async Task<List<TreeNode>> GetUserNodesAsync()
        {
            try
            {
                // Get list of users
                ClientResult<MembersV2ResponseMembersSearch> user_result = await _baseClient.SearchMember2Async(
                    page: 0);

                // A failed call is reported but does not stop the method. A null Value then gives
                // a null list, which clears the tree. Only page 0 of the member search is
                // requested.
                if (!user_result.Success)
                {
                    ShowClientError(user_result.ErrorMessage);
                }

                return user_result.Value?.Results?.Select(user => new TreeNode
                {
                    Text = user.Data.Properties.Name.ToString(),
                    Tag = user.Data.Properties,
                })?.ToList();
            }
            catch (Exception error)
            {
                _context.Logger.LogWarning(error, error.ToString());
                ShowClientError(error.Message);
            }
            return null;
        }

        /// <summary>
        /// Retrieve list of valid values associated with an attribute value
        /// </summary>
        private async Task<List<TreeNode>> GetAttributeValidValueNodesAsync()
        {
            try
            {
                // Get the category definition
                CategoryDefinitionQuery attrib_query = new(_context.Logger, _baseClient);
                ClientResult<AlraVia.ContentServer.Rest.Library.Models.CategoryInfo> attrib_result = await attrib_query.QueryByIdAsync(CategoryId);
                if (!attrib_result.Success)
                {
                    ShowClientError(attrib_result.ErrorMessage);
                    return null;
                }

                // Find the attribute matching the one we're looking for
                AttributeInfo target_attrib = null;
                // When AttributeSetName is given, the set is matched by its display name and
                // AttributeName then picks the row attribute inside it. Otherwise AttributeName is
                // matched directly. string.Equals compares ordinally, so case must match exactly.
                foreach (AttributeInfo attrib_info in attrib_result.Value.Attributes)
                {
                    if (!string.IsNullOrEmpty(AttributeSetName))
                    {
                        if (string.Equals(attrib_info.DisplayName, AttributeSetName))
                        {
                            target_attrib = attrib_info;
                            break;
                        }
                    }
                    else
                    {
                        if (string.Equals(attrib_info.DisplayName, AttributeName))
                        {
                            target_attrib = attrib_info;
                            break;
                        }
                    }
                }

                // Check we found an attribute match
                if (target_attrib != null)
                {
                    // If the target attribute is a set, get the correct row based on our ValueLabel reference
                    if (target_attrib.Type == AttributeTypes.Set)
                    {
                        AttributeInfo target_row = target_attrib.RowInfo.Attributes.FirstOrDefault(a => a.DisplayName == AttributeName);
                        if (target_row != null)
                        {
                            _context.Logger.LogInformation("Adding Attribute Set Valid Values");
                            return AddAttributeValueNode(target_row);
                        }
                        // This is thrown inside the try, so the catch below logs it, shows the
                        // message to the user and returns null.
                        throw new Exception("No attribute set matching the target criteria was found");
                    }
                    else
                    {
                        _context.Logger.LogInformation("Adding Attribute Valid Values");
                        return AddAttributeValueNode(target_attrib);
                    }
                }
                else
                {
                    throw new Exception("No attribute matching the target name was found");
                }
            }
            catch (Exception error)
            {
                _context.Logger.LogWarning(error, error.ToString());
                ShowClientError(error.Message);
            }
            return null;
        }

        private List<TreeNode> AddAttributeValueNode(AttributeInfo attribute)
        {
            List<TreeNode> list = [];

            if (attribute != null)
            {
                if (attribute.ValidValues != null)
                {
                    int valid_value_count = attribute.ValidValues.Length;
                    for (int valid_value_index = 0; valid_value_index < valid_value_count; valid_value_index++)
                    {
                        // Only date, string and integer popup types get display text. Any other
                        // type yields a node with empty text.
                        string value = attribute.ValidValues.GetValue(valid_value_index).ToString();
                        string display = "";

                        // Some values returned from CS REST might benefit from being formatted, adapt this method as necessary
                        switch (attribute.Type)
                        {
                            case AttributeTypes.DatePopup:
                                // DateTime.Parse uses the current culture. A value it cannot read
                                // throws here, and the caller's catch reports the error and shows
                                // an empty list.
                                DateTime dt = DateTime.Parse(value);
                                display = dt.ToShortDateString();
                                break;
                            case AttributeTypes.StringPopup:
                            case AttributeTypes.IntegerPopup:
                                display = value.ToString();
                                break;
                        }

                        list.Add(new TreeNode(display));
                    }

                    // Sort the items correctly (most attributes values represent integer/date values)
                    list = SortAtrributeNodes(attribute.Type, list);
                }
                else
                {
                    _context.Logger.LogWarning("Valid Values are missing or invalid");
                }
            }
            else
            {
                _context.Logger.LogWarning("Attribute value is missing or invalid");
            }

            return list;
        }

        private List<TreeNode> SortAtrributeNodes(AttributeTypes attribute_type, List<TreeNode> nodes)
        {
            try
            {
                switch (attribute_type)
                {
                    case AttributeTypes.Date:
                    case AttributeTypes.DatePopup:
                        // If any node's text fails to convert, the catch returns the nodes in
                        // their unsorted order rather than failing the lookup.
                        return nodes.OrderBy(node => Convert.ToDateTime(node.Text)).ToList();
                    case AttributeTypes.Integer:
                    case AttributeTypes.IntegerPopup:
                        return nodes.OrderBy(node => Convert.ToInt32(node.Text)).ToList();
                    default:
                        // Text ordering uses the default comparer, which is culture-sensitive.
                        return nodes.OrderBy(node => node.Text).ToList();
                }
            }
            catch (Exception error)
            {
                _context.Logger.LogWarning(error, error.ToString());
                return nodes;
            }
        }

        /// <summary>
        /// Retrieve list of security levels
        /// </summary>
        private async Task<List<TreeNode>> GetSecurityLevelNodesAsync()
        {
            ClientResult<ClearanceLevelsResponse> cl_result = await _ecmClient.SecurityclearancelevelGET2Async(_userId);
            // As with users, a failed call is reported and the null-propagating chain below yields
            // a null list instead of throwing.
            if (!cl_result.Success)
            {
                ShowClientError(cl_result.ErrorMessage);
            }

            SecurityLevelInfo[] security_levels = cl_result.Value?.Results?.Data?.Select(x => new SecurityLevelInfo
            {
                DataModel = x,
            })
            .ToArray();

            // Node text comes from SecurityLevelInfo.ToString(). The Tag holds the wrapper that
            // SelectedSecurityLevel unwraps.
            return security_levels?.Select(security_level => new TreeNode(security_level.ToString())
            {
                Tag = security_level
            }).ToList();
        }

        /// <summary>
        /// Retrieve list of supplemental markings
        /// </summary>
        private async Task<List<TreeNode>> GetSuppMarkingNodesAsync()
        {
            ClientResult<SupplementalMarkingsResponse> cl_result = await _ecmClient.SupplementalmarkingsGET2Async(_userId);
            if (!cl_result.Success)
            {
                ShowClientError(cl_result.ErrorMessage);
            }

            SuppMarkingInfo[] supp_markings = cl_result.Value?.Results?.Data?
                .Select(x => new SuppMarkingInfo
                {
                    DataModel = x,
                })
                .ToArray();

            // Node text comes from SuppMarkingInfo.ToString(). The Tag holds the wrapper that
            // SelectedSuppMarkings reads.
            return supp_markings?.Select(supp_mark => new TreeNode(supp_mark.ToString())
            {
                Tag = supp_mark
            }).ToList();
        }

        #region Event Handlers

        private void NodesList_TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            NodesList_TreeView.SelectedNode = e.Node;
            UpdateOKButton();
        }

        private void OK_Button_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void Cancel_Button_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private async void ChooseFromList_Form_Shown(object sender, EventArgs e)
        {
            // Loading happens on Shown rather than in the constructor, so the server is queried
            // only once the dialog is visible and its lookup type has been set by ShowDialog.
            UseWaitCursor = true;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                await SetupForm();
            }
            finally
            {
                UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
            }
        }

        private void Search_Text_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter in the search box moves focus to the list, so a second Enter can confirm the
            // selection.
            if (e.KeyChar == '\r')
            {
                NodesList_TreeView.Focus();
            }
        }

        private async void Reset_Button_Click(object sender, EventArgs e)
        {
            // Reset reruns the whole setup, including refetching the current user, and clears the
            // search text.
            UseWaitCursor = true;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                await SetupForm();
            }
            finally
            {
                UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
            }
        }

        private void NodesList_TreeView_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter in the list confirms only when an item is selected, matching the enabled state
            // of the OK button.
            if (OK_Button.Enabled && e.KeyChar == '\r')
            {
                OK_Button_Click(NodesList_TreeView, new EventArgs());
            }
        }

        private void Search_Text_TextChanged(object sender, EventArgs e)
        {
            NodesList_TreeView.Nodes.Clear();
            // Clearing the tree before refilling is needed because the same TreeNode instances
            // from _nodes are re-added, and a node can belong to only one tree collection at a
            // time.
            if (string.IsNullOrEmpty(Search_Text.Text))
            {
                NodesList_TreeView.Nodes.AddRange(_nodes.ToArray());
            }
            else
            {
                for (int node_index = 0; node_index < _nodes.Count; node_index++)
                {
                    string str = _nodes[node_index].Text;
                    string search_text = Search_Text.Text;
                    // Matching is by prefix, ignoring case under the current culture. For example,
                    // "ab" matches "Abbott" but not "Cabot". An empty box restores the full cached
                    // list in its original order.
                    if (str.StartsWith(search_text, StringComparison.CurrentCultureIgnoreCase))
                    {
                        NodesList_TreeView.Nodes.Add(_nodes[node_index]);
                    }
                }
            }
            // A filter can leave the tree empty, which removes the selection, so the OK button
            // state has to be recomputed after every keystroke.
            UpdateOKButton();
        }

        #endregion
    }
}
