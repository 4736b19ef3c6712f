/*
 * Shows a modal picker that lists objects in a grid, narrows them as the user types, and returns
 * the bound object of the chosen row. Each ShowDialog overload stores the context, column
 * bindings, search delegate and auto-search flag in fields, then hands SetupForm to the window
 * manager. SetupForm and every later search read those fields, so they must be set before that
 * call. Typing restarts a 500 ms timer whose tick runs the delegate on the text box contents and
 * rebinds the grid. The OK button, Enter and double-click each accept only while exactly one row
 * is selected.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;
using System.ComponentModel;
using PriraTor.Connectors.Sdk.UI;
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.CyviRel
{
    public partial class Search_Form : Form
    {
        /// <summary>
        /// Pairs a grid header text with the name of the item property that column binds to.
        /// </summary>
        public class ColumnBinding
        {
            public ColumnBinding(string display_name, string data_property)
            {
                DisplayName = display_name;
                DataProperty = data_property;
            }
            public string DisplayName { get; } 
            public string DataProperty { get; } 
        }        
        
        public delegate List<object> SearchDelegate(string search_text);

        /// <summary>
        /// Wraps a list so its Search method can serve as a SearchDelegate, matching on one named
        /// property of DataType.
        /// </summary>
        private class SearchableList<DataType>
        {
            private readonly ILogger _logger;
            private readonly Type _dataType;
            private readonly List<object> _list;
            private readonly string _propertyName;

            public SearchableList(ILogger logger, List<DataType> list, string property_name)
            {
                _logger = logger;
                _dataType = typeof(DataType);
                // Items are held as objects so Search can hand the list straight to the grid; a
                // null list stays null.
                _list = list?.Cast<object>().ToList();
                _propertyName = property_name;
            }

            public List<object> Search(string search_text)
            {
                // Null or empty text returns the stored list itself, not a copy, so the first
                // auto-search shows every item, or binds null if no list was given.
                if (string.IsNullOrEmpty(search_text))
                    return _list;
                
                var list = new List<object>();

                if (_list != null && _list.Count > 0)
                {
                    _logger.LogInformation($"Get property info for '{_propertyName}' from type '{_dataType.Name}'");
                    // The property is looked up by exact name as a public instance property; if
                    // none is found, the result is an empty list plus a warning.
                    var property = _dataType.GetProperty(_propertyName);

                    if (property != null)
                    {
                        foreach (var item in _list)
                        {
                            var property_value = property.GetValue(item);

                            if (property_value == null)
                                continue;
                            
                            // This is a case-insensitive substring match on the value's string
                            // form under the current culture: with text "ab", the value "CAB"
                            // matches and "ba" does not.
                            if (Convert.ToString(property_value).IndexOf(search_text, StringComparison.CurrentCultureIgnoreCase) > -1)
                                list.Add(item);
                        }
                    }
                    else
                    {
                        _logger.LogWarning($"Could not find property '{_propertyName}' in type '{_dataType.Name}'");
                    }
                }

                return list;
            }
        }

        public Search_Form()
        {
            InitializeComponent();
        }

        IContext _context;
        List<ColumnBinding> _columnBindings;
        SearchDelegate _searchMethod;
        Type _dataType;
        bool _autoSearch;

        public DialogResult ShowDialog<DataType>(IContext context, ISetting position_setting, string title, List<ColumnBinding> column_bindings, List<DataType> data_source, IntPtr owner_handle, out DataType selected_item) where DataType : class
        {
            // The property bound to the first column is the one searched; with no bindings this is
            // null.
            var value_property = column_bindings?.ElementAtOrDefault(0)?.DataProperty;
            
            var words = new SearchableList<DataType>(context.Logger, data_source, value_property);

            // Auto-search is on, so the grid shows the whole list as soon as the form is set up.
            var result = ShowDialog<DataType>(context, position_setting, title, column_bindings, new SearchDelegate(words.Search), owner_handle, true, out selected_item);

            return result;
        }
        
        public DialogResult ShowDialog<DataType>(IContext context, ISetting position_setting, string title, List<ColumnBinding> column_bindings, SearchDelegate search_method, IntPtr owner_handle, bool auto_search, out DataType selected_item) where DataType : class
        {
            selected_item = null;
            Text = title;
            _context = context;
            _columnBindings = column_bindings;
            _searchMethod = search_method;
            _dataType = typeof(DataType);
            _autoSearch = auto_search;
            
            var window_manager = context.GetService<IWindowManager>();

            var dialog_result = window_manager.ShowDialog(this, position_setting, owner_handle, WindowStartupLocation.CenterParent, default, SetupForm);

            if (dialog_result == DialogResult.OK)
            {
                // The form's own accept paths set OK only when exactly one row is selected, so
                // index 0 is that row; its bound object is cast back to DataType.
                selected_item = (DataType)List_DataGridView.SelectedRows[0].DataBoundItem;
            }

            return dialog_result;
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

        private void UpdateOKButton()
        {
            // This runs after every rebind so OK stays disabled unless one row is selected;
            // because the grid has MultiSelect off, any selection counts.
            OK_Button.Enabled = List_DataGridView.SelectedRows.Count == 1;
        }

        private static void SetDefaultCursor(Control parent)
        {
            parent.UseWaitCursor = false;
            // Cursor.Current changes the pointer at once, while UseWaitCursor covers the form and
            // all its child controls.
            Cursor.Current = Cursors.Default;
        }

        private static void SetWaitCursor(Control parent)
        {
            parent.UseWaitCursor = true;
            Cursor.Current = Cursors.WaitCursor;
        }

        private void Search_Button_Click(object sender, EventArgs e)
        {
            SetWaitCursor(this);
            
            ExecuteSearch();
            
            SetDefaultCursor(this);
            
            // After a search the first row is selected and the grid is focused, so a single Enter
            // accepts it.
            if (List_DataGridView.Rows.Count > 0)
            {
                _context.Logger.LogInformation("Selecting first row");
                
                List_DataGridView.Rows[0].Selected = true;

                List_DataGridView.Focus();
            }
        }

        private bool SetupForm()
        {
            try
            {
                #region Setup Columns

                // Turning off auto-generation limits the grid to the bound columns; clearing first
                // stops a repeated setup from adding them twice.
                List_DataGridView.AutoGenerateColumns = false;

                List_DataGridView.Columns.Clear();

                foreach (var column_bind in _columnBindings) {
                    List_DataGridView.Columns.Add(new DataGridViewTextBoxColumn
                    {
                        HeaderText = column_bind.DisplayName,
                        DataPropertyName = column_bind.DataProperty,
                        ReadOnly = true,
                    });
                }

                #endregion

                List_DataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

                // With auto-search the delegate receives an empty string, which SearchableList
                // answers with its full list; otherwise the grid stays empty until the first timed
                // search.
                List_DataGridView.DataSource = _autoSearch ? _searchMethod.Invoke("") : null;

                return true;
            }
            catch (Exception ex)
            {
                // A failure is logged and reported to the caller as false; the finally block still
                // updates the OK button.
                _context.Logger.LogWarning(ex, ex.ToString());
                
                return false;
            }
            finally
            {
                UpdateOKButton();
            }
        }

        private void ExecuteSearch() 
        {
            try
            {
                // If the delegate throws, the grid keeps its previous data source and the failure
                // is only logged.
                List_DataGridView.DataSource = _searchMethod.Invoke(SearchValue_TextBox.Text);
            }
            catch (Exception ex)
            {
                _context.Logger.LogWarning(ex, ex.ToString());
            }
            finally
            {
                UpdateOKButton();
            }
        }

        private void SearchValue_TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Restart the timer on every key so the search only runs once the user pauses typing.
            Search_Timer.Stop();
            
            Search_Timer.Start();
        }
        
        private void List_DataGridView_KeyDown(object sender, KeyEventArgs e)
        {
            // Key code 13 is Enter; suppressing it stops the grid from moving the selection down a
            // row before the dialog closes.
            if (e.KeyValue == 13)
            {
                e.SuppressKeyPress = true;

                if (List_DataGridView.SelectedRows.Count == 1)
                {
                    DialogResult = DialogResult.OK;

                    Close();
                }
            }

            else
            {
                // Any other key, such as arrow navigation, cancels a pending timed search so a
                // search started by typing does not rebind the grid while the user is in it.
                Search_Timer.Stop();
            }
        }

        private void List_DataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A row index of -1 is the column header, so double-clicking a header does nothing.
            if (e.RowIndex < 0)
                return;
            
            int row_index = e.RowIndex;
            // The clicked row is selected first so that both the count check below and the row
            // read in ShowDialog see it.
            List_DataGridView.Rows[row_index].Selected = true;

            if (List_DataGridView.SelectedRows.Count == 1)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }
        
        private void Search_Timer_Tick(object sender, EventArgs e)
        {
            // Disabling the timer makes each pause in typing trigger one search; the next KeyUp
            // starts the timer again.
            Search_Timer.Enabled = false;
            ExecuteSearch();
        }
    }
}
