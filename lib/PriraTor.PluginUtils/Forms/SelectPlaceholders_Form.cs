// PriraTor.PluginUtils: dialog the older plug-ins show to pick placeholder name/value pairs (149 CalneTix).
using System.Windows.Forms;
using PriraTor.PluginUtils.Common;
using PriraTor.PluginUtils.Core;

namespace PriraTor.PluginUtils.Forms
{
    /// <summary>Lists all pairs with a check box each; the checked ones are handed back on OK.</summary>
    public class SelectPlaceholders_Form : BaseForm
    {
        private readonly CheckedListBox _list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

        public SelectPlaceholders_Form(PluginSettings settings, PluginLogger logger)
            : base(settings, logger)
        {
            Name = "SelectPlaceholders_Form";
            Text = "Select Placeholders";
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            Controls.Add(_list);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>Shows every pair of all_pairs, those in selected_pairs checked; on OK selected_pairs becomes the checked ones.</summary>
        public DialogResult ShowSelectPlaceholdersForm(IEnumerable<KeyValuePair<string, string>> all_pairs,
            ref IEnumerable<KeyValuePair<string, string>> selected_pairs)
        {
            var all = all_pairs.ToList();
            var selected = selected_pairs.ToList();
            _list.Items.Clear();
            foreach (var pair in all)
            {
                _list.Items.Add(pair.Key + " = " + pair.Value, selected.Any(s => s.Key == pair.Key));
            }
            var result = ShowDialog();
            if (result == DialogResult.OK)
            {
                selected_pairs = _list.CheckedIndices.Cast<int>().Select(index => all[index]).ToList();
            }
            return result;
        }
    }
}
