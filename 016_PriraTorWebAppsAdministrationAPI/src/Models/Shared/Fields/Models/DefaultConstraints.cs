/*
 * A set of default constraints that can be switched on, with a type string and its constraint
 * entries.
 */
using System;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

public class DefaultConstraints
{
    public bool Enabled { get; set; }
    public string Type { get; set; }
    /// <summary>
    /// Array.Empty returns a shared zero-length array, so a new instance has no entries but is
    /// never null.
    /// </summary>
    public DefaultConstraint[] Constraints { get; set; } = Array.Empty<DefaultConstraint>();
}
