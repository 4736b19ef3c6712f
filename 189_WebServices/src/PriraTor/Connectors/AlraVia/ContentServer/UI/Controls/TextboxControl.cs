/*
 * A text box control for one attribute that sizes itself from the attribute's layout settings and
 * exchanges its value as a string. Call Initialise before use, because it sets the line mode, the
 * size and the maximum length.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;

namespace PriraTor.Connectors.AlraVia.ContentServer.UI.Controls
{
    public class TextboxControl : UserControl, IAttributeInputControl
    {
        private AttributeInfo _attribute;

        private IContainer components;
        private TextBox Textbox_Control;
        
        public TextboxControl()
        {
            InitializeComponent();
        }

        public void Initialise(AttributeInfo attribute)
        {
            _attribute = attribute;
            string text = "";
            Size proposedSize = new(0,0);

            // For any other attribute type, the text stays empty and Multiline keeps its previous
            // setting.
            switch (_attribute.Type)
            {
                // Single lined, use display length to set width
                case AttributeTypes.StringField:
                    Textbox_Control.Multiline = false;
                    // The width is measured from sample digits. For example, a DisplayLength of 10
                    // measures "0000000000" in the control's font.
                    text = new string('0', _attribute.DisplayLength);
                    break;

                // Multi lined, use rows (Height / Font Height). 
                case AttributeTypes.StringMulti:
                    Textbox_Control.Multiline = true;
                    // With Columns 20 and Rows 3, the sample is 20 zeros followed by two newlines,
                    // which measures three lines high. Rows must be at least 1, or the negative
                    // count throws.
                    text = new string('0', _attribute.Columns) + new string('\n', _attribute.Rows - 1);
                    break;
            }

            Textbox_Control.Size = TextRenderer.MeasureText(text, Font, proposedSize, TextFormatFlags.ExpandTabs);
            // This replaces the designer's limit of 255.
            Textbox_Control.MaxLength = _attribute.Length;
        }


        public void SetValue(object value)
        {
            // The value must be a string or null, or the cast throws.
            Textbox_Control.Text = (string)value;
        }

        public object GetValue()
        {
            return Textbox_Control.Text;
        }

        public bool ValueIsEmpty()
        {
            // Null and "" both count as empty.
            return String.IsNullOrEmpty(Textbox_Control.Text);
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
            Textbox_Control = new TextBox();
            SuspendLayout();
            // 
            // Textbox_Control
            // 
            Textbox_Control.Font = new Font("Arial", 9F);
            Textbox_Control.Location = new Point(0, 0);
            Textbox_Control.MaxLength = 255;
            Textbox_Control.Name = "Textbox_Control";
            Textbox_Control.Size = new Size(195, 21);
            Textbox_Control.TabIndex = 0;
            // 
            // TextboxControl
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BackColor = Color.White;
            Controls.Add(Textbox_Control);
            Font = new Font("Arial", 9F);
            Margin = new Padding(1);
            Name = "TextboxControl";
            Size = new Size(198, 24);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
