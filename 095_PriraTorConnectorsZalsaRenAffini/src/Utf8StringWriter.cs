/*
 * StringWriter that reports UTF-8 rather than UTF-16, so an XmlWriter writing to it declares
 * encoding="utf-8".
 */
using System.Text;

namespace PriraTor.Connectors.ZalsaRen.Affinity.ApiClients
{
    public class Utf8StringWriter : StringWriter
    {
        public Utf8StringWriter(StringBuilder sb)
            : base(sb)
        {
        }

        public override Encoding Encoding
        {
            get { return Encoding.UTF8; }
        }
    }
}
