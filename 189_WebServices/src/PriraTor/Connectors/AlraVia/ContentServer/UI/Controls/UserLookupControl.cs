/*
 * A read-only name box and a "..." button let the user pick a member, and the control keeps the
 * chosen MemberInfo. The value is exchanged as the member's ID, as a nullable long. The name shown
 * changes only through the browse dialog or SetValue.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PriraTor.Connectors.AlraVia.ContentServer.Library;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;
using PriraTor.Connectors.AlraVia.ContentServer.UI.WinForms;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.AlraVia.ContentServer.UI.Controls
{
    public class UserLookupControl : UserControl, IAttributeInputControl
    {
        private readonly IContext _context;
        private MemberInfo _selectedUser;
        private readonly IContentServerClient _client;
        private AttributeInfo _attribute;

        private IContainer components;
        private TextBox UserName_Textbox;
        private Button Browse_Button;

        public UserLookupControl(IContext context, IContentServerClient client)
        {
            _context = context ?? throw new ArgumentNullException(nameof(context));
            _client = client ?? throw new ArgumentNullException(nameof(client));
            InitializeComponent();
        }

        public void Initialise(AttributeInfo attribute)
        {
            _attribute = attribute;
            _selectedUser = null;
        }

        private void Browse_Button_Click(object sender, EventArgs e)
        {
            using (var browseForm = new BrowseMembers_Form(_context, _client))
            {
                // AllowGroups is passed on to the dialog. Cancelling clears both the selection and
                // the shown name.
                if (browseForm.ShowForm("Search Members", _attribute.AllowGroups, null, null) == DialogResult.OK)
                {
                    _selectedUser = browseForm.SelectedUser;
                    UserName_Textbox.Text = _selectedUser.UserName;
                }
                else
                {
                    _selectedUser = null;
                    UserName_Textbox.Text = "";
                }
            }


        }

        public void SetValue(object value)
        {
            // The value must be a long or null. Null leaves the current selection unchanged.
            long? user_id = (long?)value;

            if (user_id.HasValue)
            {
                // The lookup blocks until it returns. A null Value leaves the name blank and makes
                // GetValue return null.
                var result = _client.GetMemberByIDAsync(user_id.Value).GetAwaiter().GetResult();
                _selectedUser = result.Value;
                UserName_Textbox.Text = _selectedUser?.UserName ?? "";
            }
        }

        public object GetValue()
        {
            // The method returns a boxed long, or null when no member is chosen.
            long? result = null;

            if (_selectedUser != null)
            {
                result = _selectedUser.ID;
            }

            return result;
        }

        public bool ValueIsEmpty()
        {
            // The value is empty exactly when no member is selected.
            return !((long?)GetValue()).HasValue;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            UserName_Textbox = new TextBox();
            Browse_Button = new Button();
            SuspendLayout();
            // 
            // UserName_Textbox
            // 
            UserName_Textbox.BackColor = Color.White;
            UserName_Textbox.Font = new Font("Arial", 9F);
            UserName_Textbox.Location = new Point(0, 0);
            UserName_Textbox.Name = "UserName_Textbox";
            UserName_Textbox.ReadOnly = true;
            UserName_Textbox.ShortcutsEnabled = false;
            UserName_Textbox.Size = new Size(174, 21);
            UserName_Textbox.TabIndex = 0;
            // 
            // Browse_Button
            // 
            Browse_Button.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Browse_Button.AutoSize = true;
            Browse_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Browse_Button.Font = new Font("Arial", 9F);
            Browse_Button.Location = new Point(173, 1);
            Browse_Button.Margin = new Padding(0);
            Browse_Button.MaximumSize = new Size(23, 23);
            Browse_Button.MinimumSize = new Size(20, 20);
            Browse_Button.Name = "Browse_Button";
            Browse_Button.Padding = new Padding(1);
            Browse_Button.Size = new Size(23, 23);
            Browse_Button.TabIndex = 1;
            Browse_Button.Text = "...";
            Browse_Button.UseVisualStyleBackColor = true;
            Browse_Button.Click += new EventHandler(Browse_Button_Click);
            // 
            // UserLookupControl
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BackColor = Color.White;
            Controls.Add(Browse_Button);
            Controls.Add(UserName_Textbox);
            Font = new Font("Arial", 9F);
            Margin = new Padding(0);
            Name = "UserLookupControl";
            Size = new Size(196, 24);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
