// Missing from the shipped part: written for the build from its callers. Hands out one XmlName
// per distinct name text.
using System.Collections.Generic;

namespace Mivoza.Pdf.Core.Xml
{
    internal sealed class XmlNameCache
    {
        private readonly Dictionary<string, XmlName> names = new Dictionary<string, XmlName>();

        public XmlName GetName(string value)
        {
            if (!names.TryGetValue(value, out XmlName name))
            {
                name = new XmlName(value);
                names[value] = name;
            }
            return name;
        }
    }
}
