using System;
using System.Windows.Forms;
using PriraTor.PluginUtils.Forms;
using CalneTix.Plugin;

namespace CalneTix.Forms
{
    /// <summary>What the Add button of the links form makes: a link to a Pathway record, or a customer service request.</summary>
    internal enum LinkType
    {
        RecordLink,
        CustomerService
    }

    /// <summary>
    /// Asks which kind of link to add (the links form shows it when its link-type prompt is on).
    /// </summary>
    internal class LinkType_Dialog : BaseForm
    {
        private readonly RadioButton _recordLink = new RadioButton { Text = "Record link", Checked = true, Dock = DockStyle.Top };
        private readonly RadioButton _customerService = new RadioButton { Text = "Customer service request", Dock = DockStyle.Top };

        public LinkType_Dialog(Connection connection)
            : base(connection.PluginSettings, connection.PluginLogger)
        {
            Name = "LinkType_Dialog";
            Text = "Add Link";
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            Controls.Add(_customerService);
            Controls.Add(_recordLink);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>Shows the dialog; link_type is RecordLink unless the user picked a customer service request.</summary>
        public DialogResult ShowLinkTypeDialog(out LinkType link_type)
        {
            var result = ShowDialog();
            link_type = result == DialogResult.OK && _customerService.Checked ? LinkType.CustomerService : LinkType.RecordLink;
            return result;
        }
    }
}
