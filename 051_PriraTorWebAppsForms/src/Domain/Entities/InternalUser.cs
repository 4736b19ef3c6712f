namespace PriraTor.WebApps.Forms.Domain.Entities;

public class InternalUser
{
    /// <summary>
    /// Stores userId unchanged; null or empty values are not rejected.
    /// </summary>
    public InternalUser(string userId)
        => Id = userId;

    /// <summary>
    /// Foreign key from internal identity users table
    /// </summary>
    public string Id { get; set; } 
}
