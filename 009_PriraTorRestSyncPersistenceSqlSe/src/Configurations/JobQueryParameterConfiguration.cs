/*
 * Maps job query parameters to the JobQueryParameters table. Each row is a named value that
 * belongs to one job and can be switched on or off through Enabled.
 */
using PriraTor.RestSync.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.RestSync.Persistence.SqlServer.Configurations;

internal class JobQueryParameterConfiguration : IEntityTypeConfiguration<JobQueryParameter>
{
    public void Configure(EntityTypeBuilder<JobQueryParameter> builder)
    {
        builder.ToTable("JobQueryParameters");

        builder.HasKey(entity => entity.Id);
        builder.Property(entity => entity.Id)
            .HasColumnName("Id")
            .IsRequired();
        // JobConfiguration sets this foreign key with cascade delete, so a job's parameters are
        // removed with the job.
        builder.Property(entity => entity.JobId)
            .HasColumnName("JobId")
            .IsRequired();
        builder.Property(entity => entity.Name)
            .HasColumnName("Name")
            .UseCollation("SQL_Latin1_General_CP1_CI_AS")
            .IsRequired();
        builder.Property(entity => entity.Enabled)
            .HasColumnName("Enabled")
            .IsRequired();
        // Value is optional, so a parameter can be stored with a name but no value.
        builder.Property(entity => entity.Value)
            .HasColumnName("Value");
    }
}
