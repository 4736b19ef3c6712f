/*
 * Maps the read context's entities onto SQL Server tables, giving each a table name and an Id key.
 * The form entity is the hub: it links one-to-one to a rejection and a submission, many-to-one to
 * a campaign, and one-to-many to outputs and history rows.
 */
using PriraTor.WebApps.Forms.EF.Model;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Forms.EF.SqlServer;

public class FormsSqlReadContext(DbContextOptions options) : FormsReadContext(options)
{
    protected override void OnModelCreating(ModelBuilder builder)
    {
        base.OnModelCreating(builder);

        builder.Entity<FormDto>(b =>
        {
            b.ToTable("Forms");
            b.HasKey(dto => dto.Id);

            // Non-unique indexes, so lookups by token, user or page avoid full table scans.
            b.HasIndex(dto => dto.Token);
            b.HasIndex(dto => dto.UserId);
            b.HasIndex(dto => dto.PageId);

            // Form holds the RejectionId foreign key, making Rejection the principal: deleting a
            // rejection cascades to its form, and a null RejectionId means no rejection.
            b
                .HasOne(dto => dto.Rejection)
                .WithOne(dto => dto.Form)
                .OnDelete(DeleteBehavior.Cascade)
                .HasForeignKey<FormDto>(form => form.RejectionId)
                .IsRequired(false);

            // Same shape as the rejection link, keyed by SubmissionId.
            b
                .HasOne(dto => dto.Submission)
                .WithOne(dto => dto.Form)
                .OnDelete(DeleteBehavior.Cascade)
                .HasForeignKey<FormDto>(form => form.SubmissionId)
                .IsRequired(false);

            // Optional, so a form with a null CampaignId belongs to no campaign.
            b
                .HasOne(dto => dto.Campaign)
                .WithMany(dto => dto.Forms)
                .HasForeignKey(dto => dto.CampaignId)
                .IsRequired(false);
        });

        builder.Entity<CampaignDto>(p =>
        {
            p.ToTable("Campaigns");
            p.HasKey(dto => dto.Id);
            
            // Configures the same relationship as the form side, from the campaign end.
            p.HasMany(dto => dto.Forms)
                .WithOne(dto => dto.Campaign)
                .HasForeignKey(dto => dto.CampaignId);
        });

        builder.Entity<SubmissionDto>(y =>
        {
            y.ToTable("Submissions");
            y.HasKey(dto => dto.Id);

            y
                .HasOne(dto => dto.Form)
                .WithOne(dto => dto.Submission);
        });

        builder.Entity<PaymentsDto>(x =>
        {
            x.ToTable("Payments");
            x.HasKey(dto => dto.Id);
        });

        builder.Entity<RejectionDto>(z =>
        {
            z.ToTable("Rejections");
            z.HasKey(dto => dto.Id);

            z
                .HasOne(dto => dto.Form)
                .WithOne(dto => dto.Rejection);
        });

        builder.Entity<FormOutputDto>(c =>
        {
            c.ToTable("FormOutputs");
            c.HasKey(dto => dto.Id);

            // Each output row points at one form by FormId, matched against that form's Id.
            c
                .HasOne(dto => dto.Form)
                .WithMany(dto => dto.Outputs)
                .HasPrincipalKey(dto => dto.Id)
                .HasForeignKey(dto => dto.FormId);
        });

        // FormHistoryDto has no DbSet on the context, so this call is what puts it in the model.
        builder.Entity<FormHistoryDto>(x =>
        {
            x.ToTable("FormHistory");
            x.HasKey(dto => dto.Id);

            x
                .HasOne(dto => dto.Form)
                .WithMany(dto => dto.History)
                .HasPrincipalKey(dto => dto.Id)
                .HasForeignKey(dto => dto.FormId);
        });

        base.OnModelCreating(builder);
    }
}
