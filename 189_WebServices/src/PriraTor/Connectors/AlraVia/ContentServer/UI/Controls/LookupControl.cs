/*
 * Drop-down input for attributes whose values come from a fixed list. Initialise rebuilds the list
 * from the attribute's valid values behind a leading "<None>" entry, and selects that entry.
 * GetValue returns the selected entry's value as a boxed DateTime, int, double or string,
 * depending on the attribute type. ValueIsEmpty tests that result, so Initialise must run before
 * either method.
 */
using System;
using System.Windows.Forms;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;

namespace PriraTor.Connectors.AlraVia.ContentServer.UI.Controls
{
    public partial class LookupControl : UserControl, IAttributeInputControl
    {
        #region Fields

        private AttributeInfo _attribute;

        #endregion

        public LookupControl()
        {
            InitializeComponent();
        }

        public void Initialise(AttributeInfo attribute)
        {
            _attribute = attribute;
            ComboBox_Control.Items.Clear();
            // The "<None>" entry carries a null value, which GetValue returns as null and
            // ValueIsEmpty reports as empty.
            ComboBox_Control.Items.Add(new ListItem(null, "<None>"));
            if (_attribute.ValidValues != null)
            {
                for (int i = 0; i < _attribute.ValidValues.Length; i++)
                {
                    var val = _attribute.ValidValues.GetValue(i);
                    var text = "";
                    if (val != null)
                    {
                        // Display text follows the attribute type; a type outside the four popup
                        // cases leaves the text blank but still keeps the value.
                        switch (_attribute.Type)
                        {
                            case AttributeTypes.DatePopup:
                                // Formatted with the current culture's short date pattern.
                                text = ((DateTime)val).ToShortDateString();
                                break;
                            case AttributeTypes.IntegerPopup:
                                text = ((int)val).ToString();
                                break;
                            case AttributeTypes.RealPopup:
                                text = ((double)val).ToString();
                                break;
                            case AttributeTypes.StringPopup:
                                text = (string)val;
                                break;
                            default:
                                break;
                        }
                    }
                    var item = new ListItem(val, text);
                    ComboBox_Control.Items.Add(item);
                }
            }
            ComboBox_Control.SelectedIndex = 0;
        }

        public void SetValue(object value)
        {
            // The combo box finds the item by equality, and ListItem keeps reference equality, so
            // value has to be one of the ListItem objects added by Initialise to match.
            ComboBox_Control.SelectedItem = value;
        }

        public object GetValue()
        {
            object val = null;

            ListItem item = ComboBox_Control.SelectedItem as ListItem;

            if (item.Value != null)
            {
                // Values of types outside the four popup cases come back as null.
                switch (_attribute.Type)
                {
                    case AttributeTypes.DatePopup:
                        val = (DateTime)item.Value;
                        break;
                    case AttributeTypes.IntegerPopup:
                        val = (int)item.Value;
                        break;
                    case AttributeTypes.RealPopup:
                        val = (Double)item.Value;
                        break;
                    case AttributeTypes.StringPopup:
                        val = item.Value;
                        break;
                    default:
                        break;
                }
            }

            return val;
        }

        public bool ValueIsEmpty()
        {
            bool val = false;

            object value = GetValue();

            // val records whether a value is present and is inverted on return: with an integer
            // popup and "<None>" selected, GetValue gives null, HasValue is false, and the method
            // returns true.
            switch (_attribute.Type)
            {
                case AttributeTypes.DatePopup:
                    val = ((DateTime?)value).HasValue;
                    break;
                case AttributeTypes.IntegerPopup:
                    val = ((int?)value).HasValue;
                    break;
                case AttributeTypes.RealPopup:
                    val = ((double?)value).HasValue;
                    break;
                case AttributeTypes.StringPopup:
                    val = !string.IsNullOrEmpty((string)value);
                    break;
                // StringMulti and any other type leave val false, so they are always reported as
                // empty.
                case AttributeTypes.StringMulti: // Not supported!
                    // Intentional Fall-through!
                default:
                    val = false;
                    break;
            }

            return !val;
        }
    }
}
