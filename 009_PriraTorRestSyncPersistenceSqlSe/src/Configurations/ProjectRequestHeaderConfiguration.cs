/*
 * Maps ProjectRequestHeader to the ProjectRequestHeaders table as name/value rows belonging to a
 * project. The relationship and its cascade delete are declared from the Project side in
 * ProjectConfiguration; this class only names columns and marks which are required.
 */
using PriraTor.RestSync.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.RestSync.Persistence.SqlServer.Configurations;

internal class ProjectRequestHeaderConfiguration : IEntityTypeConfiguration<ProjectRequestHeader>
{
    public void Configure(EntityTypeBuilder<ProjectRequestHeader> builder)
    {
        builder.ToTable("ProjectRequestHeaders");

        builder.HasKey(entity => entity.Id);

        builder.Property(entity => entity.Id)
            .HasColumnName(nameof(ProjectRequestHeader.Id))
            .IsRequired();

        builder.Property(entity => entity.ProjectId)
            .HasColumnName(nameof(ProjectRequestHeader.ProjectId))
            .IsRequired();

        // Case-insensitive collation, so queries on Name match 'Content-Type' and 'content-type'
        // alike.
        builder.Property(entity => entity.Name)
            .HasColumnName(nameof(ProjectRequestHeader.Name))
            .UseCollation("SQL_Latin1_General_CP1_CI_AS")
            .IsRequired();

        builder.Property(entity => entity.Enabled)
            .HasColumnName(nameof(ProjectRequestHeader.Enabled))
            .IsRequired();

        // Value has no IsRequired call, so its nullability follows the property type.
        builder.Property(entity => entity.Value)
            .HasColumnName(nameof(ProjectRequestHeader.Value));
    }
}
