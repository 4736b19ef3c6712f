/*
 * StringWriter over a given StringBuilder that reports UTF-8 instead of the default UTF-16, for
 * writers that declare their encoding.
 */
using System.IO;
using System.Text;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary
{
    public class Utf8StringWriter : StringWriter
    {
        public Utf8StringWriter(StringBuilder sb) : base(sb)
        {

        }

        public override Encoding Encoding
        {
            get { return Encoding.UTF8; }
        }
    }
}
