/*
 * Maps Project to the Projects table and makes it the parent of its authentication profile, jobs,
 * request headers and schedules. Each child holds a ProjectId foreign key, and every relationship
 * cascades on delete, so deleting a project row deletes its dependent rows too.
 */
using PriraTor.RestSync.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.RestSync.Persistence.SqlServer.Configurations;

internal class ProjectConfiguration : IEntityTypeConfiguration<Project>
{
    public void Configure(EntityTypeBuilder<Project> builder)
    {
        builder.ToTable("Projects");

        builder.HasKey(entity => entity.Id);

        builder.Property(entity => entity.Id)
            .HasColumnName(nameof(Project.Id))
            .IsRequired();

        builder.Property(entity => entity.Name)
            .HasColumnName(nameof(Project.Name))
            .UseCollation("SQL_Latin1_General_CP1_CI_AS")
            .IsRequired();

        builder.Property(entity => entity.Enabled)
            .HasColumnName(nameof(Project.Enabled))
            .IsRequired();

        builder.Property(entity => entity.BaseAddress)
            .HasColumnName(nameof(Project.BaseAddress));

        builder.Property(entity => entity.DbConnectionString)
            .HasColumnName(nameof(Project.DbConnectionString));

        // One-to-one with no back-navigation; the foreign key sits on
        // AuthenticationProfile.ProjectId, so a project has at most one profile.
        builder.HasOne(entity => entity.Authentication)
            .WithOne()
            .HasForeignKey<AuthenticationProfile>(i => i.ProjectId)
            .OnDelete(DeleteBehavior.Cascade);

        builder.HasMany(entity => entity.Jobs)
            .WithOne()
            .HasForeignKey(child => child.ProjectId)
            .OnDelete(DeleteBehavior.Cascade);

        builder.HasMany(entity => entity.RequestHeaders)
            .WithOne()
            .HasForeignKey(child => child.ProjectId)
            .OnDelete(DeleteBehavior.Cascade);

        builder.HasMany(entity => entity.Schedules)
            .WithOne()
            .HasForeignKey(child => child.ProjectId)
            .OnDelete(DeleteBehavior.Cascade);

        // With Name's case-insensitive collation, this unique index rejects 'Sales' when 'sales'
        // already exists.
        builder.HasIndex(entity => entity.Name)
            .IsUnique()
            .HasDatabaseName("UX_Projects_Name");
    }
}
