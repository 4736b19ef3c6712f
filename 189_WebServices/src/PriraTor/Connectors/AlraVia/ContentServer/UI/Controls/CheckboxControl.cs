/*
 * Boolean input for one attribute value, read back as the checkbox state. Because ValueIsEmpty
 * always returns false, a required boolean attribute always passes the emptiness check in
 * AttributeControl.GetValue, even when unchecked. Initialise only stores the AttributeInfo and
 * does not change the checkbox.
 */
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;
using System.ComponentModel;
using System.Windows.Forms;

namespace PriraTor.Connectors.AlraVia.ContentServer.UI.Controls
{
    public class CheckboxControl : UserControl, IAttributeInputControl
    {
        private AttributeInfo _attribute;

        private IContainer components;
        private CheckBox CheckBox_Control;

        public CheckboxControl()
        {
            InitializeComponent();
        }

        public void Initialise(AttributeInfo attribute)
        {
            _attribute = attribute;
        }

        public void SetValue(object value)
        {
            // Null leaves the checkbox as it is; any non-null value that is not a bool fails this
            // cast.
            bool? b = (bool?)value;
            if (b != null && b.HasValue)
            {
                CheckBox_Control.Checked = b.Value;
            }
        }

        public object GetValue()
        {
            // Returns a boxed bool, false when unchecked, never null.
            return CheckBox_Control.Checked;
        }

        public bool ValueIsEmpty()
        {
            // A false checkbox control is considered to be not empty
            return false;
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
            this.CheckBox_Control = new CheckBox();
            this.SuspendLayout();
            //
            // CheckBox_Control
            //
            this.CheckBox_Control.AutoSize = true;
            this.CheckBox_Control.Location = new System.Drawing.Point(0, 0);
            this.CheckBox_Control.Margin = new Padding(1);
            this.CheckBox_Control.Name = "CheckBox_Control";
            this.CheckBox_Control.Size = new System.Drawing.Size(15, 14);
            this.CheckBox_Control.TabIndex = 0;
            this.CheckBox_Control.UseVisualStyleBackColor = true;
            //
            // CheckboxControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.CheckBox_Control);
            this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new Padding(1);
            this.Name = "CheckboxControl";
            this.Size = new System.Drawing.Size(16, 15);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
