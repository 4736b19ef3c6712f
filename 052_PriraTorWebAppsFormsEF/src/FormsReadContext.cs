/*
 * Entity Framework Core context exposing read-side sets of campaigns, forms, payments, rejections,
 * submissions and form outputs; provider subclasses supply the table mapping.
 */
using PriraTor.WebApps.Forms.EF.Model;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Forms.EF;

public class FormsReadContext(DbContextOptions options) : DbContext(options)
{
    public DbSet<CampaignDto> Campaigns { get; set; }
    public DbSet<FormDto> Forms { get; set; }
    public DbSet<PaymentsDto> Payments { get; set; }
    public DbSet<RejectionDto> Rejections { get; set; }
    public DbSet<SubmissionDto> Submissions { get; set; }
    public DbSet<FormOutputDto> FormOutputs { get; set; }

    /// <summary>
    /// Adds no mapping of its own, so derived contexts configure all tables and keys.
    /// </summary>
    protected override void OnModelCreating(ModelBuilder builder)
    {
    }
}
