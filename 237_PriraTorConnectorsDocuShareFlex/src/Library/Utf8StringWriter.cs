/*
 * A StringWriter that reports UTF-8, so XmlWriter declares encoding="utf-8" instead of utf-16.
 */
using System.IO;
using System.Text;


namespace PriraTor.Connectors.DocuShare.Flex.Library
{
   public class Utf8StringWriter : StringWriter
   {
      public Utf8StringWriter(StringBuilder sb) : base(sb)
      {
      }

      public override Encoding Encoding => Encoding.UTF8;
   }
}
