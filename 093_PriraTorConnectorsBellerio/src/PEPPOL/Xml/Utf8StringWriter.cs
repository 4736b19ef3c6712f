/*
 * StringWriter that reports UTF-8, so XML declarations written through it name utf-8.
 */
using System.Text;

namespace PriraTor.Connectors.Bellerio.PEPPOL.Xml;

public class Utf8StringWriter : StringWriter
{
    public Utf8StringWriter(StringBuilder sb) : base(sb)
    {
    }

    public override Encoding Encoding => Encoding.UTF8;
}
