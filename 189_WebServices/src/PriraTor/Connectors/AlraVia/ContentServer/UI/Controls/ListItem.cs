/*
 * Pairs a stored value with the text a combo box shows for it; ToString returns the text because a
 * combo box without a DisplayMember displays items through ToString.
 */
namespace PriraTor.Connectors.AlraVia.ContentServer.UI.Controls
{
    public class ListItem
    {
        private object _value;
        private string _text;

        public ListItem(object value, string text)
        {
            _value = value;
            _text = text;
        }
        public object Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public override string ToString()
        {
            return _text;
        }
    }
}
