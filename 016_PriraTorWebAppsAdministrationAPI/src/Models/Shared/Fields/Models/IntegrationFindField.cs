/*
 * Configuration for an "integration-find" field. It combines an integration id, browse and search
 * configurations, default value texts and a modal size with a value configuration. The value
 * configuration's Type string sits beside a simple key/name property pair and a record setting.
 * All the classes here are internal.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using System;
using System.ComponentModel;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

internal class IntegrationFindField : Field
{
    public new const string TypeId = "integration-find";
    public Guid? IntegrationId { get; set; }

    /// <summary>
    /// The attribute does not set DefaultView. A new instance holds null until JSON supplies a
    /// value, or a serializer that honours default values supplies "browse".
    /// </summary>
    [DefaultValue("browse")]
    public string DefaultView { get; set; }

    public IntegrationBrowseConfiguration Browse { get; set; }
    public IntegrationSearchConfiguration Search { get; set; }

    public IntegrationFindValueConfiguration Value { get; set; }

    public string DefaultValue { get; set; }
    public string DefaultDisplayValue { get; set; }

    /// <summary>
    /// Unlike DefaultView, ModalSize is initialized in code, so it is "lg" even when the JSON omits
    /// it.
    /// </summary>
    public string ModalSize { get; set; } = "lg";
}

internal class IntegrationFindValueConfiguration
{
    public string Type { get; set; } = "simple";
    public IntegrationFindSimpleValueConfiguration Simple { get; set; }
    public IntegrationFindRecordValueConfiguration Record { get; set; }
}

internal class IntegrationFindSimpleValueConfiguration
{
    public string KeyProperty { get; set; }
    public string NameProperty { get; set; }

    /// <summary>
    /// Expression-bodied, so each read returns a new instance with both property names null;
    /// changing one copy never alters another.
    /// </summary>
    public static IntegrationFindSimpleValueConfiguration Default => new IntegrationFindSimpleValueConfiguration{};
}

internal class IntegrationFindRecordValueConfiguration
{
    /// <summary>
    /// UseAll starts true and Format starts Piped. The Default property below returns a new
    /// instance with those values on every read.
    /// </summary>
    public bool UseAll { get; set; } = true;
    public string DisplayProperty { get; set; }
    public string Properties { get; set; }

    public RecordValueFormat Format { get; set; } = RecordValueFormat.Piped;
    public static IntegrationFindRecordValueConfiguration Default => new IntegrationFindRecordValueConfiguration{};
}
