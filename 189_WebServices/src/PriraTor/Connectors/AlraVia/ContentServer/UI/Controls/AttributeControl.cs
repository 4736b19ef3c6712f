/*
 * Shows one attribute as a label plus one or more input controls stacked top-down, and collects
 * their values back into an AttributeValue. After construction, Initialise must run before
 * GetValue, since it stores the AttributeInfo and creates the input controls that GetValue reads.
 * Initialise picks each input control's class from the attribute type and lays the label beside or
 * above the inputs. GetValue reads every input control in order and throws when a required
 * attribute lacks values. The context and client are used only to build the user lookup input.
 */
using PriraTor.Connectors.AlraVia.ContentServer.Library;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;
using PriraTor.Connectors.Sdk.Client;
using System.ComponentModel;
using System.Windows.Forms;

namespace PriraTor.Connectors.AlraVia.ContentServer.UI.Controls
{
    public class AttributeControl : UserControl, IAttributeControl
    {
        /// <summary>
        /// Passed on only to UserLookupControl instances; the constructor rejects null for both.
        /// </summary>
        private readonly IContext _context;
        private readonly IContentServerClient _client;
        /// <summary>
        /// Null until Initialise runs, so AttributeInfo and GetValue depend on that call.
        /// </summary>
        private AttributeInfo _attributeInfo;
        private HeadingStyle_Enum _headingStyle;

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Label DisplayName_Label;
        private FlowLayoutPanel InputControls_FlowPanel;

        public AttributeControl(IContext context, IContentServerClient client)
        {
            _context = context ?? throw new System.ArgumentNullException(nameof(context));
            _client = client ?? throw new System.ArgumentNullException(nameof(client));
            InitializeComponent();
        }

        public AttributeInfo AttributeInfo
        {
            get { return _attributeInfo; }
        }

        /// <summary>
        /// Adds controls without removing earlier ones, so calling it twice leaves two sets of
        /// inputs in the panel.
        /// </summary>
        public void Initialise(AttributeInfo attribute_info, HeadingStyle_Enum heading_style)
        {
            _attributeInfo = attribute_info;
            _headingStyle = heading_style;

            switch (_headingStyle)
            {
                case HeadingStyle_Enum.DockLeft:
                    {
                        DisplayName_Label.TextAlign = System.Drawing.ContentAlignment.TopLeft;
                        // Re-adding the flow panel moves it to the given cell, overriding the
                        // placement made in InitializeComponent.
                        tableLayoutPanel1.Controls.Add(InputControls_FlowPanel, 1, 0);
                        tableLayoutPanel1.ColumnStyles[0].Width = 140;
                        tableLayoutPanel1.ColumnStyles[1].Width = 220;
                        tableLayoutPanel1.RowCount = 1;
                        break;
                    }
                case HeadingStyle_Enum.DockTop:
                    {
                        DisplayName_Label.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
                        // Puts the inputs in row 1 under the label, and the single column makes
                        // the label sit on top.
                        tableLayoutPanel1.Controls.Add(InputControls_FlowPanel, 0, 1);
                        tableLayoutPanel1.ColumnStyles[0].Width = 220;
                        tableLayoutPanel1.ColumnCount = 1;
                        break;
                    }
            }

            DisplayName_Label.Text = _attributeInfo.DisplayName;
            // A required attribute named "Title" reads "Title [!]:", an optional one "Title:".
            DisplayName_Label.Text += (_attributeInfo.Required) ? " [!]:" : ":";

            // Runs MinValues times, so MinValues 3 gives three inputs and 0 or less gives none;
            // the index itself is not used.
            for (int i = _attributeInfo.MinValues - 1; i >= 0; i--)
            {
                IAttributeInputControl input_control = null;
                switch (attribute_info.Type)
                {
                    case AttributeTypes.Integer:
                        input_control = new IntegerControl();
                        break;
                    case AttributeTypes.StringField:
                    case AttributeTypes.StringMulti:
                        input_control = new TextboxControl();
                        break;
                    case AttributeTypes.Date:
                        input_control = new CalendarControl();
                        break;
                    case AttributeTypes.Boolean:
                        input_control = new CheckboxControl();
                        break;
                    case AttributeTypes.StringPopup:
                    case AttributeTypes.IntegerPopup:
                    case AttributeTypes.DatePopup:
                        input_control = new LookupControl();
                        break;
                    case AttributeTypes.User:
                        input_control = new UserLookupControl(_context, _client);
                        break;
                }

                // Each input gets the same AttributeInfo, for example for lookup lists or time
                // display.
                input_control.Initialise(_attributeInfo);

                ((Control)input_control).Anchor = AnchorStyles.None;
                InputControls_FlowPanel.Controls.Add((Control)input_control);
            }
        }

        public AttributeValue GetValue()
        {
            AttributeValue attribute_value = new AttributeValue();
            // The value is named by the display name, not by any other attribute key.
            attribute_value.Name = _attributeInfo.DisplayName;
            attribute_value.Type = _attributeInfo.Type;
            int num_values = InputControls_FlowPanel.Controls.Count;
            // One slot per input control in panel order, which is the order they were created.
            attribute_value.Values = new object[num_values];

            if (_attributeInfo.Required)
            {
                if (num_values < _attributeInfo.MinValues)
                {
                    throw new System.Exception(string.Format("Attribute '{0}' is required and must have a value.", _attributeInfo.DisplayName));
                }
            }

            for (int i = 0; i < num_values; i++)
            {
                IAttributeInputControl input_control = InputControls_FlowPanel.Controls[i] as IAttributeInputControl;
                attribute_value.Values[i] = input_control.GetValue();

                if (_attributeInfo.Required)
                {
                    // Only the first MinValues inputs must be filled; for MinValues 2 with the
                    // second input blank, the loop stores both values and then throws on i = 1.
                    if (i < _attributeInfo.MinValues && input_control.ValueIsEmpty())
                    {
                        throw new System.Exception(string.Format("Attribute '{0}' is required and must have a value.", _attributeInfo.DisplayName));
                    }
                }
            }

            return attribute_value;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a two-column table with the label at (0,0) and the input panel at
        /// (1,0); Initialise later changes widths and placement by heading style.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.DisplayName_Label = new Label();
            this.InputControls_FlowPanel = new FlowLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            //
            // tableLayoutPanel1
            //
            this.tableLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.White;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.DisplayName_Label, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.InputControls_FlowPanel, 1, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(379, 21);
            this.tableLayoutPanel1.TabIndex = 8;
            //
            // DisplayName_Label
            //
            this.DisplayName_Label.AutoSize = true;
            this.DisplayName_Label.BackColor = System.Drawing.Color.Gainsboro;
            this.DisplayName_Label.Dock = DockStyle.Fill;
            this.DisplayName_Label.Font = new System.Drawing.Font("Arial", 9F);
            this.DisplayName_Label.ForeColor = System.Drawing.Color.Black;
            this.DisplayName_Label.Location = new System.Drawing.Point(3, 3);
            this.DisplayName_Label.Margin = new Padding(3);
            this.DisplayName_Label.Name = "DisplayName_Label";
            this.DisplayName_Label.Size = new System.Drawing.Size(114, 15);
            this.DisplayName_Label.TabIndex = 0;
            this.DisplayName_Label.Text = "Display Name";
            //
            // InputControls_FlowPanel
            //
            this.InputControls_FlowPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.InputControls_FlowPanel.AutoSize = true;
            this.InputControls_FlowPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.InputControls_FlowPanel.BackColor = System.Drawing.Color.White;
            this.InputControls_FlowPanel.FlowDirection = FlowDirection.TopDown;
            this.InputControls_FlowPanel.Font = new System.Drawing.Font("Arial", 9F);
            this.InputControls_FlowPanel.ForeColor = System.Drawing.Color.Gainsboro;
            this.InputControls_FlowPanel.Location = new System.Drawing.Point(120, 0);
            this.InputControls_FlowPanel.Margin = new Padding(0);
            this.InputControls_FlowPanel.MinimumSize = new System.Drawing.Size(0, 10);
            this.InputControls_FlowPanel.Name = "InputControls_FlowPanel";
            this.InputControls_FlowPanel.Size = new System.Drawing.Size(259, 10);
            this.InputControls_FlowPanel.TabIndex = 1;
            //
            // AttributeControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Font = new System.Drawing.Font("Arial", 9F);
            this.Margin = new Padding(0);
            this.MinimumSize = new System.Drawing.Size(140, 15);
            this.Name = "AttributeControl";
            this.Size = new System.Drawing.Size(379, 21);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
