/*
 * Holds one WebDAV property as a read-only name and value pair; UpdateDocumentProperties writes
 * the name as an XML element name and the value as its escaped text in a PROPPATCH body.
 */
namespace PriraTor.Connectors.WebDav.Library.Models
{
    public class PropValue
    {
        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
        }

        private string _value;
        public string Value
        {
            get
            {
                return _value;
            }
        }

        public PropValue(string name, string value)
        {
            _name = name;
            _value = value;
        }
    }
}
