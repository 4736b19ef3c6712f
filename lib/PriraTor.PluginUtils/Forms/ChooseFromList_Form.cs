// PriraTor.PluginUtils: list chooser dialog the older plug-ins show (149 CalneTix: entity types).
using System.Windows.Forms;
using PriraTor.PluginUtils.Common;
using PriraTor.PluginUtils.Core;

namespace PriraTor.PluginUtils.Forms
{
    /// <summary>Shows Items in a list; on OK SelectedItems holds the chosen ones.</summary>
    public class ChooseFromList_Form : BaseForm
    {
        /// <summary>
        /// Filled only by Fill, when the form is first shown.
        /// </summary>
        private readonly ListBox _list = new ListBox { Dock = DockStyle.Fill };
        /// <summary>
        /// Never null, because the Items setter swaps null for an empty array.
        /// </summary>
        private string[] _items = new string[0];
        /// <summary>
        /// Null until the caller sets it or the form closes with OK; it also serves as the
        /// preselection that Fill applies.
        /// </summary>
        private string[]? _selectedItems;

        public ChooseFromList_Form(PluginSettings settings, PluginLogger logger)
            : base(settings, logger)
        {
            Name = "ChooseFromList_Form";
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            Controls.Add(_list);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
            // Items, AllowMultipleSelections and SelectedItems must be set before the form is
            // shown, because Fill reads them once, on Shown.
            Shown += (sender, e) => Fill();
            // Only an OK close overwrites SelectedItems, so after Cancel it still holds the
            // preselection or null.
            FormClosing += (sender, e) =>
            {
                if (DialogResult == DialogResult.OK)
                    _selectedItems = _list.SelectedItems.Cast<object>().Select(item => item.ToString()!).ToArray();
            };
        }

        public bool AllowMultipleSelections { get; set; }

        public string Title
        {
            get => Text;
            set => Text = value;
        }

        public string[] Items
        {
            get => _items;
            set => _items = value ?? new string[0];
        }

        public string[]? SelectedItems
        {
            get => _selectedItems;
            set => _selectedItems = value;
        }

        private void Fill()
        {
            _list.SelectionMode = AllowMultipleSelections ? SelectionMode.MultiExtended : SelectionMode.One;
            _list.Items.Clear();
            _list.Items.AddRange(_items);
            // Preselected strings that are not in the list are skipped; IndexOf compares with
            // Equals, so the case must match. In One mode each SetSelected moves the single
            // selection, so the last match wins.
            foreach (var item in _selectedItems ?? new string[0])
            {
                var index = _list.Items.IndexOf(item);
                if (index >= 0)
                    _list.SetSelected(index, true);
            }
        }
    }
}
