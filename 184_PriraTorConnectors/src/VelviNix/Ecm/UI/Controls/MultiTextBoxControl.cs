/*
 * Presents three text inputs and an "And" checkbox as one control, exposing their text and checked
 * state as properties. Key presses in any input are re-raised as this control's KeyDown, and edits
 * in any input funnel into one shared change event.
 */
using System;
using System.Windows.Forms;

namespace PriraTor.Connectors.VelviNix.Ecm.UI.Controls
{
    public partial class MultiTextBoxControl : UserControl
    {
        public MultiTextBoxControl()
        {
            // Must run first, since every property below reads or writes the child controls
            // created here.
            InitializeComponent();
        }

        public string InputValue1
        {
            get => Input1_TextBox.Text;
            set => Input1_TextBox.Text = value;
        }

        public string InputValue2
        {
            get => Input2_TextBox.Text;
            set => Input2_TextBox.Text = value;
        }

        public string InputValue3
        {
            get => Input3_TextBox.Text;
            set => Input3_TextBox.Text = value;
        }

        public bool AndSearch
        {
            get => AndSearch_CheckBox.Checked;
            set => AndSearch_CheckBox.Checked = value;
        }

        /// <summary>
        /// The sender is the inner TextBox that changed. It also fires when an InputValue setter
        /// changes the text.
        /// </summary>
        public event EventHandler? InputTextBoxTextChanged;

        private void Input1_TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Re-raises the key through this control, so KeyDown subscribers see keys typed in any
            // inner box.
            OnKeyDown(e);
        }

        private void Input2_TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            OnKeyDown(e);
        }

        private void Input3_TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            OnKeyDown(e);
        }

        private void Input1_TextBox_TextChanged(object sender, EventArgs e)
        {
            InputTextBoxTextChanged?.Invoke(sender, e);
        }

        private void Input2_TextBox_TextChanged(object sender, EventArgs e)
        {
            InputTextBoxTextChanged?.Invoke(sender, e);
        }

        private void Input3_TextBox_TextChanged(object sender, EventArgs e)
        {
            InputTextBoxTextChanged?.Invoke(sender, e);
        }
    }
}
