/*
 * Plain data holder for one license file record: its name, modification date, text, hashes, seat
 * count and creation time.
 */
using System;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Models;

public class LicenseFileDto
{
    public int ID { get; set; }

    public string Filename { get; set; }

    public DateTime FileModDate { get; set; }

    public string LicenseText { get; set; }

    public string LicenseHash { get; set; }

    public int Seats { get; set; }

    public string ConfirmedHash { get; set; }

    /// <summary>
    /// Both flags and Expires are nullable, so a record can leave them unset rather than false or a
    /// date.
    /// </summary>
    public bool? FileIsMissing { get; set; }

    public bool? FileIsDuplicate { get; set; }

    public DateTime Created { get; set; }

    public DateTime? Expires { get; set; }
}
