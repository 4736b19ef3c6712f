/*
 * Maps the error body that the server returns on a failed request.
 * XmlHttpClient.DeserialiseErrorResponse parses it, and ThrowErrorIfNotSuccessful uses
 * FriendlyMsg, falling back to Message, as the exception text. The name, shadowSessionUID and
 * errorCode values are XML attributes and are kept as strings.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
   [XmlRoot(ElementName = "error", Namespace = "", IsNullable = false)]
   public class Error
   {
      [XmlElement(ElementName = "friendlyMsg")]
      public string FriendlyMsg { get; set; }

      [XmlElement(ElementName = "resourceRef")]
      public string ResourceRef { get; set; }

      [XmlElement(ElementName = "message")]
      public string Message { get; set; }

      [XmlElement(ElementName = "stackTrace")]
      public string StackTrace { get; set; }

      [XmlAttribute(AttributeName = "name")]
      public string Name { get; set; }

      [XmlAttribute(AttributeName = "shadowSessionUID")]
      public string ShadowSessionUID { get; set; }

      [XmlAttribute(AttributeName = "errorCode")]
      public string ErrorCode { get; set; }
   }
}
