/*
 * A generic modal search dialog over models of type T. Reflection over T's properties marked with
 * MappingAttribute decides which columns can be searched, and a stored setting decides which
 * columns the result grid shows. Search, or Enter in the text box, builds an instance of T holding
 * the term in the chosen property and runs the connection session's search on a background task. A
 * continuation on the UI thread then either binds the results into a sortable grid or reports the
 * error. Picking a row stores it in SelectedItem and closes with OK, and Escape closes with
 * Cancel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using ValsaRo.Forms.Components;
using ValsaRo.Library;
using ValsaRo.Plugin;
using ValsaRo.Library.Enums;
using ValsaRo.PriratorPluginUtils;
using System.Threading.Tasks;
using ValsaRo.Library.Interfaces;

namespace ValsaRo.Forms
{
    /// <summary>
    /// T must implement ISearchableModel, and its properties carry MappingAttribute, which
    /// GetSearchableProperties reads by reflection.
    /// </summary>
    public class SearchForm<T> : Form where T : ISearchableModel
    {
        #region Properties

        /// <summary>
        /// Set to PluginGlobal in the constructor before any setting is read, and used for the
        /// display-column setting and for form layout settings.
        /// </summary>
        protected SettingStores SettingsStore { get; set; }

        /// <summary>
        /// Set only by SelectGridItem; a caller reads it after the dialog returns DialogResult.OK.
        /// </summary>
        public T SelectedItem { get; set; }

        /// <summary>
        /// May be filled by a caller before the form loads, in which case the Load handler binds it
        /// without searching; a background search replaces it.
        /// </summary>
        public List<T> SearchResultItems { get; set; }

        /// <summary>
        /// Wraps SearchResultItems for grid binding; grid row indexes are mapped back into this
        /// list when a row is chosen.
        /// </summary>
        private SortableBindingList<T> SortableItems { get; set; }

        /// <summary>
        /// Captured when Search is clicked and used only in log messages.
        /// </summary>
        private string SearchTerm { get; set; }

        #endregion

        /// <summary>
        /// the name of the Event Value that contains grid display columns
        /// </summary>
        private string _displayColumnsSetting;

        /// <summary>
        /// The instance is used for Session.Search; logging and settings go through the static
        /// Connection members.
        /// </summary>
        private Connection _connection;

        private List<SearchableProperty> _searchableProperties;

        /// <summary>
        /// Configured column names in display order; a name's position in this list becomes its
        /// grid DisplayIndex.
        /// </summary>
        private List<string> _displayColumns;

        /// <summary>
        /// Assigned from inside the search task to the pool thread running it, so the Cancel button
        /// can interrupt and abort that thread.
        /// </summary>
        private Thread _searchThread;

        public SearchForm(Connection connection, KfiBrowseParameters<T> browse_parameters)
        {
            InitializeComponent();

            _connection = connection;
            // Name must be set before GetDisplayColumnsSetting runs, because the setting key is
            // built from Name.
            Name = browse_parameters.SearchFormName;
            Text = browse_parameters.SearchFormTitle;
            tbxSearch.Text = browse_parameters.DefaultSearchText;
            SettingsStore = SettingStores.PluginGlobal;

            _displayColumnsSetting = GetDisplayColumnsSetting();

            _displayColumns = BcPluginFunctions.GetSearchFormDisplayColumns(typeof(T), _displayColumnsSetting);

            _searchableProperties = GetSearchableProperties();

            // DataSource is assigned first, then the value and display members are named on the
            // bound SearchableProperty items.
            lbxSearchColumn.DataSource = _searchableProperties;
            lbxSearchColumn.ValueMember = "ColumnName";
            lbxSearchColumn.DisplayMember = "PropertyName";

            // GetSearchMode later parses the selected enum value back from its string form.
            lbxSearchMode.DataSource = Enum.GetValues(typeof(SearchMode));

            // Starts in the idle state: Search enabled, Cancel disabled, spinner hidden, grid
            // shown.
            SetLoadingState(false);

        }

        #region Event Handlers

        /// <summary>
        /// Enter goes through PerformClick so a keyboard search follows exactly the same path as
        /// clicking Search; Handled stops the key reaching the text box.
        /// </summary>
        private void tbxSearch_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                e.Handled = true;
                btnSearch.PerformClick();
                return;
            }

            // Character 27 is Escape, which closes the dialog with Cancel.
            if (e.KeyChar == (char) 27)
            {
                e.Handled = true;
                DialogResult = DialogResult.Cancel;
                this.Close();
                return;
            }
        }

        /// <summary>
        /// Enter on the grid chooses the selected row, Escape cancels, and a letter or digit is
        /// appended to the search box with the caret moved to the end so typing continues there.
        /// </summary>
        private void grid_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                SelectGridItem();
                return;
            }

            if (e.KeyChar == (char) 27)
            {
                e.Handled = true;
                DialogResult = DialogResult.Cancel;
                this.Close();
                return;
            }

            if (char.IsLetterOrDigit(e.KeyChar))
            {
                tbxSearch.Text += e.KeyChar.ToString();
                tbxSearch.Focus();
                tbxSearch.SelectionStart = tbxSearch.TextLength;
                tbxSearch.SelectionLength = 0;
                return;
            }
        }

        private void grid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // RowIndex -1 is the column header row, so double-clicking a header does not choose an
            // item.
            if (e.RowIndex != -1)
                SelectGridItem();
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            SearchTerm = tbxSearch.Text;
            Connection.Logger.LogInfoNormal("Searching {0} for term: {1}", typeof(T).Name, SearchTerm);
            Search();
        }

        private void btnAdvSearch_Click(object sender, EventArgs e)
        {
        }

        private void SearchFormBase_Load(object sender, EventArgs e)
        {
            // Binds only results supplied by the caller; otherwise the grid stays empty until the
            // first search.
            if (SearchResultItems != null)
                BindItemsToGrid();
        }

        private void SearchForm_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+Shift+E reaches this handler from any child control because KeyPreview is set.
            // The chosen string is saved with its line endings escaped, but _displayColumns is
            // computed only in the constructor, so the new list applies when a form is next
            // constructed.
            if (e.Control && e.Shift && e.KeyCode == Keys.E)
            {
                var available_columns = BcPluginFunctions.GetSearchFormDisplayColumns(typeof(T));
                using (var cform =
                    new ChoosePropertyItemsForm("{", "}", available_columns, GetDisplayColumnsSetting()))
                {
                    cform.FormName = $"{typeof(T).Name} Placeholders";
                    if (cform.ShowDialog() == DialogResult.OK)
                    {
                        SetDisplayColumnsSetting(CommonFunctions.EscapeLineEndings(cform.ReturnString));
                    }
                }
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Acts only when a search thread was recorded and has not stopped. The abort surfaces
            // as a ThreadAbortException in the task, which HandleSearchErrors treats as a silent
            // cancel; any exception here is swallowed.
            if (_searchThread != null && _searchThread.ThreadState != ThreadState.Stopped)
            {
                try
                {
                    _searchThread.Interrupt();
                    _searchThread.Abort(); //terminate thread
                    SetLoadingState(false); //reset controls
                }
                catch
                {
                }
            }
        }

        #endregion

        #region Private Methods

        private string GetDisplayColumnsSetting()
        {
            // The key joins the form Name with a fixed suffix, so each named search form keeps its
            // own column list in the same store.
            return Connection.Settings.GetStringSetting(SettingsStore, $"{Name}BcSearchFormDisplayColumns");
        }

        private void SetDisplayColumnsSetting(string value)
        {
            Connection.Settings.SetStringSetting(SettingsStore, $"{Name}BcSearchFormDisplayColumns", value);
        }

        /// <summary>
        /// Maps all of the T's properties that have the searchable attribute
        /// </summary>
        /// <returns></returns>
        private List<SearchableProperty> GetSearchableProperties()
        {
            
            var result = new List<SearchableProperty>();

            Type t = typeof(T);

            foreach (var prop in t.GetProperties())
            {
                // Inherited attributes are included, and only the first MappingAttribute found on
                // a property is used.
                var map = prop.GetCustomAttributes(typeof(MappingAttribute), true).FirstOrDefault() as MappingAttribute;

                if (map.Searchable)
                {
                    var sp = new SearchableProperty();
                    sp.ColumnDescription = map.ColumnDescription;
                    sp.ColumnName = map.ColumnName;
                    sp.PropertyType = prop.PropertyType;
                    sp.PropertyName = prop.Name;
                    result.Add(sp);
                }
            }

            return result;
        }

        private void BindItemsToGrid()
        {
            // A null result becomes an empty list, so the label then shows "0 results" and focus
            // goes to the search box.
            if (SearchResultItems == null)
            {
                SearchResultItems = new List<T>();
            }

            SortableItems = new SortableBindingList<T>(SearchResultItems);

            Connection.Logger.LogInfoDetail("Found {0} results for search term: {1}", SortableItems.Count, SearchTerm);

            lblResults.Text = $"{SortableItems.Count} results";

            grid.DataSource = SortableItems;

            // Hide All
            foreach (DataGridViewColumn column in grid.Columns)
            {
                column.Visible = false;
            }

            // Display only configured columns        
            foreach (string colName in _displayColumns)
            {
                if (grid.Columns.Contains(colName))
                {
                    // For configured columns ["Code","Name"], Code gets DisplayIndex 0 and Name
                    // gets 1; configured names that match no grid column are skipped.
                    grid.Columns[colName].DisplayIndex = _displayColumns.IndexOf(colName);
                    grid.Columns[colName].Visible = true;
                }
            }

            // no visible columns - error
            bool noVisibleColumns = false;
            // The flag becomes true as soon as any column is visible; if none is, the method logs
            // and returns before resizing.
            foreach (DataGridViewColumn column in grid.Columns)
            {
                if (column.Visible)
                {
                    noVisibleColumns = true;
                    break;
                }
            }

            if (!noVisibleColumns)
            {
                Connection.Logger.LogErrorSevere("No visible columns in Search Form - please check configuration");
                return;
            }

            // All columns are sized to their content first, then the second column and the last
            // visible column are set to Fill so the spare width goes to them.
            grid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
            grid.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            grid.Columns.GetLastColumn(DataGridViewElementStates.Visible, DataGridViewElementStates.None).AutoSizeMode =
                DataGridViewAutoSizeColumnMode.Fill;
            SetLoadingState(false);

            // With results, the caret is reset to the start of the search box and focus then moves
            // to the grid, so arrow keys and Enter act on rows.
            if (SortableItems.Count > 0)
            {
                tbxSearch.Focus();
                tbxSearch.SelectionStart = 0;
                tbxSearch.SelectionLength = 0;
                grid.Focus();
            }
            else
            {
                tbxSearch.Focus();
            }

        }

        /// <summary>
        /// A single flag toggles everything: while loading, only Cancel is usable, the spinner
        /// shows, and the grid and search controls are hidden or disabled.
        /// </summary>
        private void SetLoadingState(bool is_loading)
        {
            btnSearch.Enabled = !is_loading;
            // Cancel is enabled for the thread running the search
            btnCancel.Enabled = is_loading;
            btnAdvSearch.Enabled = !is_loading;

            pbxLoading.Visible = is_loading;
            pbxLoading.Enabled = is_loading;

            grid.Visible = !is_loading;
            lbxSearchColumn.Enabled = !is_loading;
            lbxSearchMode.Enabled = !is_loading;
        }

        private void SelectGridItem()
        {
            // The grid is bound to SortableItems with single full-row selection, so the first
            // selected row's index locates the chosen item.
            SelectedItem = SortableItems.ElementAt(grid.SelectedRows[0].Index);
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        #region Search Stuff

        private void Search()
        {
            // build object based on form text inputs
            T search_obj = GetSearchParameters();

            // The search object is built on the UI thread before the task starts, because building
            // it reads the form's controls.
            SetLoadingState(true);

            // The mode is read here for the same reason, before any work moves off the UI thread.
            var search_mode = GetSearchMode();

            // StartNew runs the search on a pool thread. The continuation is scheduled on the
            // synchronization context captured here, so Search must be called from the UI thread
            // for HandleSearchErrors to touch controls safely.
            Task
                .Factory.StartNew(() =>
                {
                    // to allow a search to be cancelled.
                    _searchThread = Thread.CurrentThread;
                    SearchResultItems = _connection.Session.Search(search_obj, search_mode);
                }, TaskCreationOptions.AttachedToParent)
                .ContinueWith(e => HandleSearchErrors(e), CancellationToken.None, TaskContinuationOptions.AttachedToParent, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void HandleSearchErrors(Task t)
        {
            if (t.IsFaulted)
            {
                // An aborted search comes from Cancel, so it only resets the controls without
                // showing a message.
                if (t.Exception.InnerException.GetType() == typeof (ThreadAbortException))
                {
                    SetLoadingState(false);
                    return;
                }
                SetLoadingState(false);
                // Any other failure resets the controls and shows the inner exception text; on
                // success the results are bound, which also leaves the loading state.
                MessageBox.Show($"An error occurred searching database:\r\n{t.Exception.InnerException}");
            }
            else
                BindItemsToGrid();
        }

        /// <summary>
        /// Uses the Search form inputs to build an instance of T
        /// </summary>
        /// <returns></returns>
        private T GetSearchParameters()
        {
            // The dictionary holds one entry that maps the chosen property name to the typed text,
            // and CreateObjectFromDictionary turns it into a T used as the search example.
            var parms = new Dictionary<string, string>();

            var propName = ((SearchableProperty) lbxSearchColumn.SelectedItem).PropertyName;
            var searchTerm = tbxSearch.Text;
            parms.Add(propName, searchTerm);

            return BcPluginFunctions.CreateObjectFromDictionary<T>(parms);
        }

        private SearchMode GetSearchMode()
        {
            // If parsing fails, mode keeps its default SearchMode value.
            Enum.TryParse(lbxSearchMode.SelectedValue.ToString(), out SearchMode mode);
            return mode;
        }

        private void LoadDefaultSettings()
        {
            try
            {
                // Setting the Text of a drop-down-list combo selects the matching item; failures
                // are logged so the form still opens.
                lbxSearchColumn.Text = BcPluginFunctions.GetBcPluginSetting(this, Properties.Resources.SETTING_DefaultSearchColumn);
                lbxSearchMode.Text = BcPluginFunctions.GetBcPluginSetting(this, Properties.Resources.SETTING_DefaultSearchMode);


            } catch (Exception ex)
            {
                Connection.Logger.LogException(ex);
            }
        }

        private void SaveDefaultSettings()
        {
            try
            {
                // Stores the current column and mode text so the next form starts with them
                // selected.
                BcPluginFunctions.SetBcPluginSetting(this, Properties.Resources.SETTING_DefaultSearchColumn, lbxSearchColumn.Text);
                BcPluginFunctions.SetBcPluginSetting(this, Properties.Resources.SETTING_DefaultSearchMode, lbxSearchMode.Text);

            }
            catch (Exception ex)
            {
                Connection.Logger.LogException(ex);
            }
        }
        #endregion



        #endregion

        #region Base Overrides

        protected override void OnShown(EventArgs e)
        {
            // Skipped in the designer. Layout and default choices are restored before focus is
            // placed, and errors are logged without stopping the form from showing.
            if (!this.DesignMode)
            {
                try
                {
                    Connection.Logger.LogInfoDetail("OnShown: Form={0}", this.Text);
                    Connection.Settings.LoadFormSettings(SettingsStore, this);
                    LoadDefaultSettings();
                }
                catch (Exception ex)
                {
                    Connection.Logger.LogException(ex);
                }

                // Preset results put focus on the grid; otherwise the user starts in the search
                // box.
                if (SearchResultItems != null && SearchResultItems.Count > 0)
                    grid.Focus();
                else
                    tbxSearch.Focus();
            }

            base.OnShown(e);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Runs on every close, whether by OK, Cancel or the window button, so layout and
            // defaults are saved each time.
            if (!this.DesignMode)
            {
                try
                {
                    Connection.Logger.LogInfoDetail("OnClosing: Form={0}", this.Text);
                    Connection.Settings.SaveFormSettings(SettingsStore, this);
                    SaveDefaultSettings();
                }
                catch (Exception ex)
                {
                    Connection.Logger.LogException(ex);
                }
            }

            base.OnClosing(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        private IContainer components = null;
        private TextBox tbxSearch;
        private Button btnSearch;
        private PictureBox pbxLoading;
        private Label lblResults;
        private CustomDataGridView grid;
        private ComboBox lbxSearchColumn;
        private Button btnAdvSearch;
        private ComboBox lbxSearchMode;
        private Button btnCancel;

        private void InitializeComponent()
        {
            this.tbxSearch = new TextBox();
            this.btnSearch = new Button();
            this.pbxLoading = new PictureBox();
            this.lblResults = new Label();
            this.grid = new CustomDataGridView();
            this.lbxSearchColumn = new ComboBox();
            this.btnAdvSearch = new Button();
            this.lbxSearchMode = new ComboBox();
            this.btnCancel = new Button();
            ((ISupportInitialize)(this.pbxLoading)).BeginInit();
            ((ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // tbxSearch
            // 
            this.tbxSearch.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbxSearch.Location = new Point(13, 13);
            this.tbxSearch.Name = "tbxSearch";
            this.tbxSearch.Size = new Size(192, 22);
            this.tbxSearch.TabIndex = 0;
            this.tbxSearch.KeyPress += new KeyPressEventHandler(this.tbxSearch_KeyPress);
            // 
            // btnSearch
            // 
            this.btnSearch.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnSearch.Location = new Point(487, 11);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new Size(75, 33);
            this.btnSearch.TabIndex = 1;
            this.btnSearch.Text = "Search";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new EventHandler(this.btnSearch_Click);
            // 
            // pbxLoading
            // 
            this.pbxLoading.Anchor = AnchorStyles.None;
            this.pbxLoading.BackColor = Color.Transparent;
            this.pbxLoading.Image = (Image)Properties.Resources.loading;
            this.pbxLoading.Location = new Point(239, 136);
            this.pbxLoading.MaximumSize = new Size(100, 100);
            this.pbxLoading.MinimumSize = new Size(100, 100);
            this.pbxLoading.Name = "pbxLoading";
            this.pbxLoading.Size = new Size(100, 100);
            this.pbxLoading.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pbxLoading.TabIndex = 3;
            this.pbxLoading.TabStop = false;
            this.pbxLoading.Visible = false;
            // 
            // lblResults
            // 
            this.lblResults.AutoSize = true;
            this.lblResults.Location = new Point(205, 59);
            this.lblResults.Name = "lblResults";
            this.lblResults.Size = new Size(0, 17);
            this.lblResults.TabIndex = 5;
            // 
            // grid
            // 
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.AllowUserToOrderColumns = true;
            this.grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            this.grid.BackgroundColor = Color.White;
            this.grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grid.Location = new Point(15, 90);
            this.grid.MultiSelect = false;
            this.grid.Name = "grid";
            this.grid.ReadOnly = true;
            this.grid.RowHeadersVisible = false;
            this.grid.RowTemplate.Height = 24;
            this.grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.grid.ShowCellErrors = false;
            this.grid.ShowCellToolTips = false;
            this.grid.ShowEditingIcon = false;
            this.grid.ShowRowErrors = false;
            this.grid.Size = new Size(547, 276);
            this.grid.StandardTab = true;
            this.grid.TabIndex = 2;
            this.grid.CellDoubleClick += new DataGridViewCellEventHandler(this.grid_CellDoubleClick);
            this.grid.KeyPress += new KeyPressEventHandler(this.grid_KeyPress);
            // 
            // lbxSearchColumn
            // 
            this.lbxSearchColumn.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lbxSearchColumn.DropDownStyle = ComboBoxStyle.DropDownList;
            this.lbxSearchColumn.Location = new Point(211, 12);
            this.lbxSearchColumn.Name = "lbxSearchColumn";
            this.lbxSearchColumn.Size = new Size(142, 24);
            this.lbxSearchColumn.TabIndex = 6;
            // 
            // btnAdvSearch
            // 
            this.btnAdvSearch.Location = new Point(13, 49);
            this.btnAdvSearch.Name = "btnAdvSearch";
            this.btnAdvSearch.Size = new Size(133, 35);
            this.btnAdvSearch.TabIndex = 7;
            this.btnAdvSearch.Text = "Advanced Search";
            this.btnAdvSearch.UseVisualStyleBackColor = true;
            this.btnAdvSearch.Click += new EventHandler(this.btnAdvSearch_Click);
            // 
            // lbxSearchMode
            // 
            this.lbxSearchMode.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lbxSearchMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.lbxSearchMode.Location = new Point(359, 12);
            this.lbxSearchMode.Name = "lbxSearchMode";
            this.lbxSearchMode.Size = new Size(122, 24);
            this.lbxSearchMode.TabIndex = 9;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnCancel.Location = new Point(487, 50);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 34);
            this.btnCancel.TabIndex = 10;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // SearchForm
            // 
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new Size(574, 378);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.lbxSearchMode);
            this.Controls.Add(this.btnAdvSearch);
            this.Controls.Add(this.lbxSearchColumn);
            this.Controls.Add(this.lblResults);
            this.Controls.Add(this.pbxLoading);
            this.Controls.Add(this.grid);
            this.Controls.Add(this.btnSearch);
            this.Controls.Add(this.tbxSearch);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(425, 425);
            this.Name = "SearchForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Search";
            this.Load += new EventHandler(this.SearchFormBase_Load);
            this.KeyDown += new KeyEventHandler(this.SearchForm_KeyDown);
            ((ISupportInitialize)(this.pbxLoading)).EndInit();
            ((ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// One entry in the search-column drop-down: ColumnName is its value member, PropertyName
        /// its display text and the key used by GetSearchParameters.
        /// </summary>
        private class SearchableProperty
        {
            public string ColumnName { get; set; }

            public string ColumnDescription { get; set; }

            public Type PropertyType { get; set; }

            public string PropertyName { get; set; }
        }
    }
}
