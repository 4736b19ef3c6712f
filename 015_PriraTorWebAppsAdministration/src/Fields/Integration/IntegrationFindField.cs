/*
 * Configures an integration find field over one integration, with browse and search modes, a
 * default view, a modal size, the way a picked value is stored, and a default value.
 */
using System;
using Newtonsoft.Json;

namespace PriraTor.WebApps.Administration.Fields.Integration;

public class IntegrationFindField : Field
{
    public Guid? IntegrationId { get; set; }
    
    /// <summary>
    /// Both modes start disabled, each as its own new instance.
    /// </summary>
    public BrowseSettings Browse { get; set; } = BrowseSettings.Disabled;
    public SearchSettings Search { get; set; } = SearchSettings.Disabled;
    
    public string DefaultView { get; set; }
    public ValueConfiguration Value { get; set; }
    public string ModalSize { get; set; } = "lg";

    public string DefaultValue { get; set; } 
    public string DefaultDisplayValue { get; set; }
}
