/*
 * Base queue model; XmlInclude lets XmlSerializer store SharedQueue and PersonalQueue through a
 * QueueBase reference. QueueBase itself is not abstract, so plain instances can exist too.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using PriraTor.WebApps.Administration.Infrastructure.Models.Shared;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;

[XmlInclude(typeof(SharedQueue))]
[XmlInclude(typeof(PersonalQueue))]
public class QueueBase
{
    public string Name { get; set; }
    public string WatchDirectory { get; set; }
    public bool Default { get; set; }
    public bool Deleted { get; set; }
    /// <summary>
    /// Fresh Guid per new queue, replaced by a stored Id on deserialization.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();
    public List<Permission> Permissions { get; set; } = new List<Permission>();
}
