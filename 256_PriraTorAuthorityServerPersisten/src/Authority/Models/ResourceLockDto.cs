/*
 * Plain data holder for one lock record naming a resource, its ID, the user and machine, and when
 * it was created.
 */
using System;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Models;

public class ResourceLockDto
{
    public int ID { get; set; }

    public string Resource { get; set; }

    public string ResourceID { get; set; }

    public string User { get; set; }

    public string Machine { get; set; }

    public DateTime Created { get; set; }

    /// <summary>
    /// Nullable, so a record can carry no expiry time.
    /// </summary>
    public DateTime? Expires { get; set; }
}
