/*
 * Maps the JobRequestHeader entity to the JobRequestHeaders table through EF Core's fluent API,
 * giving each property a column of the same name. Configure runs while EF Core builds the model;
 * Id, JobId, Name and Enabled are required.
 */
using PriraTor.RestSync.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.RestSync.Persistence.SqlServer.Configurations;

internal class JobRequestHeaderConfiguration : IEntityTypeConfiguration<JobRequestHeader>
{
    public void Configure(EntityTypeBuilder<JobRequestHeader> builder)
    {
        builder.ToTable("JobRequestHeaders");

        builder.HasKey(entity => entity.Id);

        builder.Property(entity => entity.Id)
            .HasColumnName(nameof(JobRequestHeader.Id))
            .IsRequired();

        builder.Property(entity => entity.JobId)
            .HasColumnName(nameof(JobRequestHeader.JobId))
            .IsRequired();

        // A case-insensitive, accent-sensitive collation, so SQL Server comparisons treat 'Accept'
        // and 'ACCEPT' as equal.
        builder.Property(entity => entity.Name)
            .HasColumnName(nameof(JobRequestHeader.Name))
            .UseCollation("SQL_Latin1_General_CP1_CI_AS")
            .IsRequired();

        builder.Property(entity => entity.Enabled)
            .HasColumnName(nameof(JobRequestHeader.Enabled))
            .IsRequired();

        // With no IsRequired call, whether Value allows NULL follows the property's CLR type.
        builder.Property(entity => entity.Value)
            .HasColumnName(nameof(JobRequestHeader.Value));
    }
}
