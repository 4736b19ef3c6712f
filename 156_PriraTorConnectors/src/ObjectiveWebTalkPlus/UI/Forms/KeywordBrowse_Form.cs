/*
 * Lets the user pick a keyword, or a keyword library, from a tree filled through the ECM client,
 * and returns the pick's id, name and colon-joined id and name paths. ShowDialog sets the mode and
 * library id from settings, and only then shows the form. The Load handler then builds the tree,
 * and Refresh rebuilds it the same way. Population walks every page of libraries or top-level
 * keywords and recurses through every narrower keyword, so the whole hierarchy is fetched before
 * the root is expanded. Selection changes drive the Select button, and Select or Enter stores the
 * result and closes with OK.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms.Settings;
using Microsoft.Extensions.Logging;

using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Models.Responses;

using static PriraTor.ObjectiveEcmApi.Models.Responses.PageItemsOfResponseKeyword;
using static PriraTor.ObjectiveEcmApi.Models.Responses.PageItemsOfResponseKeywordLibrary;

using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Common;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Common;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms;

internal partial class KeywordBrowse_Form : Form
{
    readonly ILogger _logger;
    readonly IWindowManager _windowManager;

    private readonly EcmHttpClient _objectiveClient;

    /// <summary>
    /// Set only by SelectKeyword; ShowDialog hands it out only when the dialog result is OK.
    /// </summary>
    private KeywordBrowseSelection _selectedKeyword;

    /// <summary>
    /// Reassigned on every population; UpdateControls and SelectKeyword exclude it, so the root
    /// can't be picked and never appears in the returned paths.
    /// </summary>
    private TreeNode _rootNode = null!;
    /// <summary>
    /// True lists all libraries under a synthetic root; false shows one library's keyword
    /// hierarchy.
    /// </summary>
    private bool _showLibraryNodes = false;

    /// <summary>
    /// Falls back to DEFAULT_KEYWORD_ID when the settings leave the id null or empty.
    /// </summary>
    string _keywordLibraryId;

    /// <summary>
    /// True while the tree is rebuilt, so the AfterExpand raised by expanding the root doesn't move
    /// the selection.
    /// </summary>
    private bool _addingSubNodes = false;


    const string DEFAULT_KEYWORD_ID = "dkwlA1";
    const string KEYWORDS_ROOT_ID = "dkw10";



    public KeywordBrowse_Form(ILogger logger, IWindowManager window_manager, EcmHttpClient objective_client)
    {
        this._logger = logger;

        this._windowManager = window_manager;

        this._objectiveClient = objective_client;

        InitializeComponent();
    }

    /// <summary>
    /// Must be called instead of Form.ShowDialog, because the mode and library id have to be set
    /// before Load fires. The window manager is asked to show the form modally with
    /// settings.FormPosition and CenterOwner. Any result other than OK returns a null selection.
    /// </summary>
    public (DialogResult, KeywordBrowseSelection?) ShowDialog(KeywordBrowseFormSettings settings, nint owner_handle)
    {
        _showLibraryNodes = settings.ShowLibraries;

        _keywordLibraryId = string.IsNullOrEmpty(settings.KeywordLibraryId) ? DEFAULT_KEYWORD_ID : settings.KeywordLibraryId;

        if (_showLibraryNodes)
        {
            this.Text = "PriraTor - Select Objective Keyword Library";
        }
        else
        {
            this.Text = "PriraTor - Select Objective Keyword";
        }

        _logger.LogInformation("Showing Objective Keyword Browse Form");

        var result = _windowManager.ShowDialog(this,
            settings.FormPosition,
            owner_handle,
            WindowStartupLocation.CenterOwner);

        if (result == DialogResult.OK)
        {
            return (result, _selectedKeyword);
        }
        return (result, null);
    }

    /// <summary>
    /// SetupForm catches and logs its own failures, which matters because an exception escaping an
    /// async void handler can't be observed by any caller.
    /// </summary>
    private async void KeywordBrowseForm_Load(object sender, EventArgs e)
    {
        await SetupForm();
    }

    private async Task SetupForm()
    {
        this.SetWaitCursor();
        // Kept off while the tree loads; UpdateControls re-enables it only for a selectable node.
        Select_Button.Enabled = false;

        try
        {
            Keywords_ImageList.Images.Clear();

            await PopulateKeywordTreeView();

            Keyword_TreeView.Scrollable = true;

            Keyword_TreeView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;

            UpdateControls();
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
        }
        finally
        {
            this.SetDefaultCursor();
        }
    }

    private async Task PopulateKeywordTreeView()
    {
        try
        {
            _addingSubNodes = true;

            _logger.LogInformation("Populating Keywords Tree");

            // Clearing first makes Refresh a full rebuild instead of appending duplicate nodes.
            Keyword_TreeView.Nodes.Clear();
            Keyword_TreeView.ImageList = Keywords_ImageList;

            _logger.LogInformation("Adding Keyword Parent nodes");

            _logger.LogDebug($"Libraries only = {_showLibraryNodes}");

            if (_showLibraryNodes)
            {
                int node_icon_index = ObjectiveHelper.GetNodeIconIndex(_logger, Keywords_ImageList, NodeItemType.KeywordLibrary, "");
                
                _rootNode = Keyword_TreeView.Nodes.Add(KEYWORDS_ROOT_ID, "Keyword Libraries",
                    node_icon_index, node_icon_index);

                // Libraries are requested 50 per page, and the overload below walks every page.
                var keyword_library_pages = _objectiveClient.KeywordLibraries.RequestPaginated(50);

                await LoadKeywordsToTreeview(keyword_library_pages, _rootNode);
            }
            else
            {
                // The library is fetched first so the root node carries its real id and name, and
                // its top-level keywords become the root's children.
                var builder = _objectiveClient.KeywordLibraries[_keywordLibraryId];
                var keyword_library = await builder.GetAsync();

                int node_icon_index = ObjectiveHelper.GetNodeIconIndex(_logger, Keywords_ImageList, NodeItemType.KeywordLibrary, "");

                _rootNode = Keyword_TreeView.Nodes.Add(keyword_library.Id, keyword_library.Name,
                    node_icon_index, node_icon_index);

                var keyword_pages = builder.Root.RequestPaginated(50);

                await LoadKeywordsToTreeview(keyword_pages, _rootNode);
            }

            // Sort reorders siblings by their text, so the API's order isn't kept.
            Keyword_TreeView.Sort();

            // This raises AfterExpand while _addingSubNodes is still true, so the handler leaves
            // the selection alone.
            _rootNode.Expand();

            _logger.LogInformation("Populating Tree Complete");
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
        }
        finally
        {
            // Reset in finally so a failed load doesn't leave AfterExpand permanently suppressed.
            _addingSubNodes = false;
        }
    }

    /// <summary>
    /// Adds a node for each library on every page and gives AddItem that library's root keyword
    /// pages to recurse through. A failure while paging is logged and stops the remaining pages,
    /// but nodes already added stay in the tree.
    /// </summary>
    private async Task LoadKeywordsToTreeview(IAsyncEnumerable<IPageResult<IList<ResponseKeywordLibrary>>> keyword_library_pages, TreeNode? top_node)
    {
        try
        {
            await foreach (var page in keyword_library_pages)
            {
                foreach (var item in page.Content)
                {
                    var keyword_pages = _objectiveClient.KeywordLibraries[item.Id].Root.RequestPaginated(50);

                    if (top_node != null)
                    {
                        await this.AddItem(top_node.Nodes, item, keyword_pages);
                    }
                    else
                    {
                        _logger.LogWarning("Parent node invalid or not specified");
                    }
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
        }
    }



    /// <summary>
    /// Same walk as the library overload, but for keywords, each child source being the keyword's
    /// narrower terms.
    /// </summary>
    private async Task LoadKeywordsToTreeview(IAsyncEnumerable<IPageResult<IList<ResponseKeyword>>> keyword_pages, TreeNode? top_node)
    {
        try
        {
            await foreach (var page in keyword_pages)
            {
                foreach (var item in page.Content)
                {
                    var keyword_pages_child = _objectiveClient.Keywords[item.Id].Narrower.RequestPaginated(50);

                    if (top_node != null)
                    {
                        await this.AddItem(top_node.Nodes, item, keyword_pages_child);
                    }
                    else
                    {
                        _logger.LogWarning("Parent node invalid or not specified");
                    }
                }
            }

        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
        }
    }

    /// <summary>
    /// Adds current under nodes, keyed by its Id, then adds each narrower keyword depth-first with
    /// a recursive call, so every descendant is requested before this returns. Every node,
    /// libraries included, gets the Keyword icon index. Errors are caught per call: a failing
    /// branch keeps the node already added, and the caller's loop moves on to its siblings.
    /// </summary>
    private async Task AddItem<TItem>(TreeNodeCollection nodes, TItem current, IAsyncEnumerable<IPageResult<IList<ResponseKeyword>>>? keyword_pages) where TItem : ResponseMainObject
    {
        try
        {
            int child_node_icon_index = ObjectiveHelper.GetNodeIconIndex(_logger, Keywords_ImageList, NodeItemType.Keyword, "");

            // Name holds the API id and Text the display name; SelectKeyword and UpdateControls
            // read them back.
            var f = nodes.Add(current.Id,current.Name, child_node_icon_index, child_node_icon_index);

            if (keyword_pages != null)
            {

                await foreach (var children in keyword_pages)
                {
                    foreach (var item in children.Content)
                    {
                        var keyword_pages_child = _objectiveClient.Keywords[item.Id].Narrower.RequestPaginated(50); ;

                        await AddItem(f.Nodes, item, keyword_pages_child);
                    }
                }


            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
        }
    }



    /// <summary>
    /// Enables Select only when a node other than the root is selected, and then shows that node's
    /// id in the label. With no selection, or with the root selected, Select stays disabled and the
    /// label is empty.
    /// </summary>
    private void UpdateControls()
    {
        try
        {
            Select_Button.Enabled = false;

            SelectedItem_Label.Text = "";

            if (Keyword_TreeView.Nodes.Count > 0 && Keyword_TreeView.SelectedNode != null && Keyword_TreeView.SelectedNode != _rootNode)
            {
                Select_Button.Enabled = true;

                SelectedItem_Label.Text = "Selected Item = " + Keyword_TreeView.SelectedNode.Name;
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
        }
    }



    #region Events

    private async void Refresh_Button_Click(object sender, EventArgs e)
    {
        this.SetWaitCursor();

        try
        {
            await RefreshKeywords();
        }
        finally
        {
            this.SetDefaultCursor();
        }
    }

    private async Task RefreshKeywords()
    {
        try
        {
            await PopulateKeywordTreeView();
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
        }
    }

    /// <summary>
    /// Walks up the parents, stopping before the root and inserting each at the front, so the list
    /// runs from the top-level ancestor to the picked node. Example: picking "B" (Name k2) under
    /// "A" (Name k1) under the root gives IdPath "k1:k2" and NamePath "A:B".
    /// </summary>
    private void SelectKeyword()
    {
        try
        {
            var selected_node = Keyword_TreeView.SelectedNode;

            var id_name_list = new List<(string id,string name)>();

            id_name_list.Add((selected_node.Name, selected_node.Text));

            var parent_node = selected_node.Parent;

            while(parent_node != null && parent_node != _rootNode)
            {
                id_name_list.Insert(0,(parent_node.Name, parent_node.Text));

                parent_node = parent_node.Parent;
            }
            
            _selectedKeyword = new KeywordBrowseSelection() 
            {
                Id = selected_node.Name ,
                Name = selected_node.Text ,
                IdPath = string.Join(":", id_name_list.Select(x => x.id)),
                NamePath = string.Join(":", id_name_list.Select(x => x.name)),
            };

            // ShowDialog checks this value, so it has to be set before Close for the selection to
            // be returned.
            DialogResult = DialogResult.OK;

            Close();
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
        }
    }

    private void Select_Button_Click(object sender, EventArgs e)
    {
        SelectKeyword();
    }

    private void Keyword_TreeView_KeyUp(object sender, KeyEventArgs e)
    {
        // Checking the button's state makes Enter follow the same rule, so Enter does nothing with
        // no selection or with the root selected.
        if (e.KeyCode == Keys.Enter && Select_Button.Enabled)
        {
            SelectKeyword();
        }
    }

    private void Keyword_TreeView_AfterExpand(object sender, TreeViewEventArgs e)
    {
        // In single-library mode a user expanding a non-root node also selects it, which updates
        // the controls through AfterSelect. In library mode or during a rebuild, the selection is
        // left as it is.
        if (_addingSubNodes == false && _showLibraryNodes == false && e.Node.Parent != null)
        {
            Keyword_TreeView.SelectedNode = e.Node;
        }
    }

    private void Keyword_TreeView_AfterSelect(object sender, TreeViewEventArgs e)
    {
        UpdateControls();
    }

    #endregion

}
