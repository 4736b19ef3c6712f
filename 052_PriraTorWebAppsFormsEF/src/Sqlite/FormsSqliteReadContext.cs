/*
 * Builds the Entity Framework Core model for a SQLite read context. It maps each DTO to its table
 * with its key, indexes and relationships, then stores every DateTimeOffset property as text.
 * Forms sit at the centre: each form has optional one-to-one links to a rejection and a submission
 * and an optional campaign, and it owns collections of output and history rows keyed by FormId.
 */
using System;
using System.Linq;
using PriraTor.WebApps.Forms.EF.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace PriraTor.WebApps.Forms.EF.Sqlite;

public class FormsSqliteReadContext : FormsReadContext
{
    public FormsSqliteReadContext(DbContextOptions options) : base(options)
    {
    }

    protected override void OnModelCreating(ModelBuilder builder)
    {
        base.OnModelCreating(builder);
        
        builder.Entity<FormDto>(table =>
        {
            table.ToTable("Forms");
            table.HasKey(dto => dto.Id);
            table.HasIndex(dto => dto.Token);
            table.HasIndex(dto => dto.UserId);
            table.HasIndex(dto => dto.PageId);
            // FormDto holds RejectionId, so the form is the dependent side. With Cascade, deleting
            // a rejection deletes its form, and a form may have no rejection because the key is
            // optional.
            table.HasOne(dto => dto.Rejection).WithOne(dto => dto.Form).OnDelete(DeleteBehavior.Cascade)
                .HasForeignKey<FormDto>(form => form.RejectionId).IsRequired(false);
            table.HasOne(dto => dto.Submission).WithOne(dto => dto.Form).OnDelete(DeleteBehavior.Cascade)
                .HasForeignKey<FormDto>(form => form.SubmissionId).IsRequired(false);
            // CampaignId is nullable here, so a form need not belong to a campaign. The
            // CampaignDto block below describes the same relationship from the other side.
            table.HasOne(dto => dto.Campaign).WithMany(dto => dto.Forms).HasForeignKey(dto => dto.CampaignId)
                .IsRequired(false);
        });
        
        builder.Entity<CampaignDto>(table =>
        {
            table.ToTable("Campaigns");
            table.HasKey(dto => dto.Id);
            table.HasMany(dto => dto.Forms).WithOne(dto => dto.Campaign).HasForeignKey(dto => dto.CampaignId);
        });
        
        builder.Entity<SubmissionDto>(table =>
        {
            table.ToTable("Submissions");
            table.HasKey(dto => dto.Id);
            table.HasOne(dto => dto.Form).WithOne(dto => dto.Submission);
        });
        
        builder.Entity<PaymentsDto>(table =>
        {
            table.ToTable("Payments");
            table.HasKey(dto => dto.Id);
        });
        
        builder.Entity<RejectionDto>(table =>
        {
            table.ToTable("Rejections");
            table.HasKey(dto => dto.Id);
            // This repeats the form–rejection link from the rejection side without a foreign key,
            // and EF merges it with the link configured on FormDto.
            table.HasOne(dto => dto.Form).WithOne(dto => dto.Rejection);
        });
        
        builder.Entity<FormOutputDto>(table =>
        {
            table.ToTable("FormOutputs");
            table.HasKey(dto => dto.Id);
            table.HasOne(dto => dto.Form).WithMany(dto => dto.Outputs).HasPrincipalKey(dto => dto.Id).HasForeignKey(dto => dto.FormId);
        });
        
        builder.Entity<FormHistoryDto>(table =>
        {
            table.ToTable("FormHistory");
            table.HasKey(dto => dto.Id);
            table.HasOne(dto => dto.Form).WithMany(dto => dto.History).HasPrincipalKey(dto => dto.Id).HasForeignKey(dto => dto.FormId);
        });
        
        // Runs the base configuration again, so entity types the base adds are also in the model
        // the loop below scans.
        base.OnModelCreating(builder);
        
        // Owned types are skipped, so only non-owned entity types get the conversion.
        foreach (var entityType in builder.Model.GetEntityTypes().Where(y => !y.IsOwned()))
        {
            // Reflection over the CLR type catches both DateTimeOffset and nullable DateTimeOffset
            // properties.
            var dateTimePropertyInfos = entityType.ClrType.GetProperties().Where(p =>
                p.PropertyType == typeof(DateTimeOffset) || p.PropertyType == typeof(DateTimeOffset?));

            foreach (var propertyInfo in dateTimePropertyInfos)
            {
                builder.Entity(entityType.Name).Property(propertyInfo.Name).HasConversion(new DateTimeOffsetToStringConverter());
            }
        }
    }
}
