/*
 * Text box input for whole-number attribute values. Typing is filtered to digits and a leading
 * minus, GetValue parses the text and rejects numbers outside the two range constants, and
 * ValueIsEmpty goes through GetValue, so it can throw on the same input.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;

namespace PriraTor.Connectors.AlraVia.ContentServer.UI.Controls
{
    public partial class IntegerControl : UserControl, IAttributeInputControl
    {
        /// <summary>
        /// The smallest (negative) number that can be saved to a Content Server attribute.
        /// </summary>
        public const long RANGE_MIN_VALUE = -2147483647;

        /// <summary>
        /// The largest number that can be saved to a Content Server attribute.
        /// </summary>
        public const long RANGE_MAX_VALUE = 2147483646;

        #region Fields

        private AttributeInfo _attribute;

        #endregion

        public IntegerControl()
        {
            InitializeComponent();
        }

        public void Initialise(AttributeInfo attribute)
        {
            _attribute = attribute;
            Textbox_Control.Text = "";
            // Eleven characters fit the minus sign plus ten digits.
            Textbox_Control.MaxLength = 11; // Allow "-2147483647" input.
            // The width is measured from eleven zeros drawn in the control's font.
            Textbox_Control.Size = TextRenderer.MeasureText(new string('0', Textbox_Control.MaxLength), Font);
        }

        public void SetValue(object value)
        {
            // Accepts a boxed int or null; null leaves the current text unchanged.
            int? val = (int?)value;
            if (val != null)
            {
                Textbox_Control.Text = val.Value.ToString();
            }
        }

        public object GetValue()
        {
            int? val = null;
            if (!string.IsNullOrEmpty(Textbox_Control.Text))
            {
                val = int.Parse(Textbox_Control.Text);
                // int.Parse accepts -2147483648 to 2147483647; this check also rejects those two
                // ends, e.g. "2147483647" parses but exceeds 2147483646 and throws.
                if (val < RANGE_MIN_VALUE || val > RANGE_MAX_VALUE)
                {
                    throw new Exception($"Integer value must be between '{RANGE_MIN_VALUE}' and '{RANGE_MAX_VALUE}'.");
                }
            }
            return val;
        }

        public bool ValueIsEmpty()
        {
            int? val = (int?)GetValue();
            return val == null;
        }

        private void Textbox_Control_TextChanged(object sender, EventArgs e)
        {
            // Removes every minus not at the start and every character other than a digit or
            // minus: "1-2a3" becomes "123", while "-12" stays.
            var regex = new Regex("(?<!^)-|[^-0-9]");
            Textbox_Control.Text = regex.Replace(Textbox_Control.Text, "");
        }
    }
}
