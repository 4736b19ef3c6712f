/*
 * Presents a modal picker that lists strings, lets the user narrow them with a case-insensitive
 * substring filter, and returns the chosen item or items. Callers set Items (and optionally
 * MultiSelect, Title, FieldName, FieldDescription, SelectedItem) and then call ShowDialog, which
 * hands the form to the host's window manager. Typing in the filter box restarts a 500 ms timer,
 * so the list is rebuilt only after typing pauses, while Enter applies the filter immediately.
 * Results are read back through SelectedItems or through SelectedIndex/SelectedIndices, which map
 * the choices back to positions in the unfiltered list.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Connectors.SharePoint2016.Forms
{
    internal partial class ChooseFromList_Form : Form
    {
        private const string SINGLE_CHOICE_TITLE = "Choose an item";
        private const string MULTI_CHOICE_TITLE  = "Choose one or more items";

        public ChooseFromList_Form()
        {
            InitializeComponent();
            // Clears the "description" placeholder text set by the designer.
            Description_Label.Text = "";
        }

        public DialogResult ShowDialog(IContext context, IntPtr owner_handle)
        {
            // Centers the dialog on the given owner window and passes PositionSetting to the
            // window manager.
            return context
                .GetService<IWindowManager>()
                .ShowDialog
                  (
                    this,
                    PositionSetting,
                    owner_handle,
                    Sdk.UI.WindowStartupLocation.CenterOwner,
                    default(Rectangle),
                    null,
                    null
                  );
        }

        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        private IList<string> _listboxItems;

        public ISetting PositionSetting { get; set; }

        /// <summary>
        /// A null value becomes an empty list. Assigning this rebuilds the visible list under the
        /// current filter text, which drops any existing selection, so set Items before
        /// SelectedItem or SelectedItems.
        /// </summary>
        public IEnumerable<string> Items
        {
            set
            {
                _listboxItems = value?.ToList() ?? new List<string>();
                FilterListItems(Filter_Box.Text);
            }
        }

        public string SelectedItem
        {
            set
            {
                Items_Box.SelectedItems.Clear();
                Items_Box.SelectedItem = value;
            }
        }

        public IEnumerable<string> SelectedItems
        {
            get { return Items_Box.SelectedItems.OfType<string>(); }
            set
            {
                Items_Box.SelectedItems.Clear();
                foreach (string item in value) Items_Box.SelectedItems.Add(item);
            }
        }

        public int SelectedIndex
        {
            // Returns the position in the full list, not the filtered one: with items a, b, c and
            // filter "c", choosing "c" gives 2. Returns -1 when nothing is selected.
            get { return _listboxItems.IndexOf(Items_Box.SelectedItem as string); }
        }

        public IEnumerable<int> SelectedIndices
        {
            get
            {
                return Items_Box.SelectedItems
                                .OfType<string>()
                                .Select(item => _listboxItems.IndexOf(item));
            }
        }

        public string FieldName
        {
            get { return FieldName_Label.Text; }
            set { FieldName_Label.Text = value; }
        }

        public string FieldDescription
        {
            get { return Description_Label.Text; }
            set { Description_Label.Text = value; }
        }

        public bool MultiSelect
        {
            get { return Items_Box.SelectionMode != SelectionMode.One; }
            // This also overwrites the window caption, so set Title after MultiSelect if a custom
            // caption is wanted.
            set 
            {
                if (value)
                {
                    Items_Box.SelectionMode = SelectionMode.MultiExtended;
                    Text = MULTI_CHOICE_TITLE;
                }
                else
                {
                    Items_Box.SelectionMode = SelectionMode.One;
                    Text = SINGLE_CHOICE_TITLE;
                }
            }
        }

        private void ChooseFromListDialog_Load(object sender, EventArgs e)
        {
            Items_Box.DrawMode = DrawMode.OwnerDrawFixed;
            // Sets the debounce delay used by Filter_Box_TextChanged.
            Filter_Timer.Interval = 500;
            UpdateOKButton();
        }

        private void UpdateOKButton()
        {
            OK_Button.Enabled = Items_Box.SelectedItems.Count > 0;
        }

        private void FilterListItems(string filter_text)
        {
            // An empty filter restores every item. Otherwise an item is kept when it contains the
            // filter anywhere, ignoring case, so "AR" matches "Bar".
            if (filter_text == "")
            {
                Items_Box.Items.Clear();
                Items_Box.Items.AddRange(_listboxItems.ToArray());
            }
            else
            {
                IEnumerable<string> filtered_items = _listboxItems.Where
                    (item => item.IndexOf(filter_text, StringComparison.InvariantCultureIgnoreCase) != -1);

                Items_Box.Items.Clear();
                Items_Box.Items.AddRange(filtered_items.ToArray());
            }

            // Rebuilding the list clears the selection, so the OK button has to be re-evaluated.
            UpdateOKButton();
        }

        private void Items_Box_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateOKButton();
        }

        private void Items_Box_DoubleClick(object sender, EventArgs e)
        {
            if (Items_Box.SelectedItems.Count > 0)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void Items_Box_DrawItem(object sender, DrawItemEventArgs e)
        {
            ListBox list         = (ListBox)sender;
            bool    is_selected  = (e.State & DrawItemState.Selected) == DrawItemState.Selected;

            // Fills even rows GhostWhite and odd rows White to give alternating stripes. The
            // selected row is then repainted with the highlight background and white text.
            if ((e.Index % 2) == 0)
                e.Graphics.FillRectangle(Brushes.GhostWhite, e.Bounds);
            else
                e.Graphics.FillRectangle(Brushes.White, e.Bounds);

            if (is_selected)
                e.DrawBackground();

            // Index is -1 when there is nothing to draw (for example an empty list), so only the
            // background and focus rectangle are painted.
            if (e.Index >= 0)
            {
                Brush b = is_selected ? Brushes.White : Brushes.Black;
                e.Graphics.DrawString(list.Items[e.Index].ToString(), list.Font, b, e.Bounds.X, e.Bounds.Y);
            }

            e.DrawFocusRectangle();
        }

        private void Filter_Box_TextChanged(object sender, EventArgs e)
        {
            // Stopping and restarting the timer resets its countdown, so filtering runs only once
            // typing has paused for the interval.
            Filter_Timer.Stop();
            Filter_Timer.Start();
            ClearFilter_Button.Enabled = Filter_Box.Text != "";
        }

        private void Filter_Timer_Tick(object sender, EventArgs e)
        {
            // Stopped first so that each pause in typing triggers one filter pass, not a repeating
            // one.
            Filter_Timer.Stop();
            FilterListItems(Filter_Box.Text);
        }

        private void ClearFilter_Button_Click(object sender, EventArgs e)
        {
            ClearFilter_Button.Enabled = false;
            Filter_Box.Text = "";
            Filter_Timer.Stop();
            FilterListItems("");
        }

        private void ChooseFromListDialog_Shown(object sender, EventArgs e)
        {
            Filter_Box.Focus();
        }

        private void Filter_Box_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.KeyCode == Keys.Enter) || (e.KeyCode == Keys.Return))
            {
                // Applies the filter now instead of waiting for the timer, selects the first match
                // and moves focus to the list, so a second Enter there accepts through the OK
                // button.
                Filter_Timer.Stop();
                FilterListItems(Filter_Box.Text);

                if (Items_Box.Items.Count > 0)
                    Items_Box.SelectedIndex = 0;

                Items_Box.Focus();

                // Suppressing the key stops the Enter press from reaching the form.
                e.SuppressKeyPress = true;
                e.Handled = true;
            }
        }

        private void Filter_Box_Enter(object sender, EventArgs e)
        {
            // While the filter box has focus there is no accept button, so pressing Enter filters
            // rather than closing the dialog. Filter_Box_Leave puts the OK button back.
            AcceptButton = null;
        }

        private void Filter_Box_Leave(object sender, EventArgs e)
        {
            AcceptButton = OK_Button;
        }
    }
}
