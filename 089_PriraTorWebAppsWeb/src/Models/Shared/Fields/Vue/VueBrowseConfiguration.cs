/*
 * Copies browse settings into a serializable shape: two display lists of shown items and a maximum
 * depth, each under its camel-case JSON name.
 */
using PriraTor.WebApps.Administration.Fields.Integration;
using System.Runtime.Serialization;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Vue;

[DataContract]
internal class VueBrowseConfiguration
{
    public VueBrowseConfiguration(BrowseSettings configuration)
    {
        // When Display is null, both shown lists stay null instead of throwing.
        DefaultShown = configuration.Display?.DefaultShown;
        RestrictShown = configuration.Display?.RestrictShown;
        MaxDepth = configuration.MaxDepth;
    }

    [DataMember(Name = "defaultShown")]
    public string[] DefaultShown { get; set; }

    [DataMember(Name = "restrictShown")]
    public string[] RestrictShown { get; set; }

    [DataMember(Name = "maxDepth")]
    public string MaxDepth { get; set; }
}
