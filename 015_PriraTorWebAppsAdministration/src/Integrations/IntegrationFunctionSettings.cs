/*
 * Base settings for an integration function: an optional instance id, an action id, and built-in
 * and custom setting arrays that start empty rather than null. XmlInclude lets the upload subtype
 * be serialized through this base type.
 */
using System;
using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Integrations;

[XmlInclude(typeof(UploadFunctionSettings))]
public abstract class IntegrationFunctionSettings
{
    public Guid? InstanceId { get; set; }
    public string ActionId { get; set; }
    public IntegrationSetting[] BuiltIn { get; set; } = [];
    public IntegrationSetting[] Custom { get; set; } = [];
}

public class IntegrationSetting
{
    public string Id { get; set; }
    public string Value { get; set; }
    public bool IsIgnored { get; set; }

    public System.Collections.Generic.List<string> FieldTypes { get; set; }
    public string SelectedType { get; set; }
    public bool Mandatory { get; set; }
    public int MaxLength { get; set; }
}
