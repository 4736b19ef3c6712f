/*
 * Base model for stored OAuth provider state: tokens, token duration, status and callback URL. It
 * is shaped for XmlSerializer, so the listed subclasses round-trip through a base-typed reference,
 * and the timestamp travels as a string element.
 */
using System;
using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.OAuth;

/// <summary>
/// XmlSerializer only knows the derived types declared here, so a new subclass must be added to
/// this list before it can be serialized through an OAuthProvider reference.
/// </summary>
[XmlInclude(typeof(BlackbaudProvider))]
[XmlInclude(typeof(MicrosoftProvider))]
[XmlInclude(typeof(EimProvider))]
[XmlInclude(typeof(MicrosoftCustomProvider))]
[XmlInclude(typeof(MicrosoftInbuiltProvider))]
public abstract class OAuthProvider
{
    public Guid Id { get; set; }
    public string ProviderType { get; set; }
    public string AccessToken { get; set; }
    public string RefreshToken { get; set; }
    public int TokenDuration { get; set; }
    public string Status { get; set; }
    public string CallbackUrl { get; set; }
    /// <summary>
    /// The serializer skips this field; its value is written and read through lastUpdatedTimeForXml
    /// instead.
    /// </summary>
    [XmlIgnore] public DateTimeOffset LastUpdated;
    public string ProviderIdentifier { get; set; }

    [XmlElement("LastUpdated")]
    public string lastUpdatedTimeForXml
    {
        // The "o" round-trip format keeps the offset and full precision, so Parse in the setter
        // restores the same instant; a malformed element makes Parse throw during deserialization.
        get => LastUpdated.ToString("o");
        set => LastUpdated = DateTimeOffset.Parse(value);
    }
}
