/*
 * Maps jobs to the Jobs table, holding the API-source and file-source settings in one row shape.
 * Request headers, query parameters and column mappings link back to a job through JobId and are
 * deleted with it. The refresh settings are an owned type stored inside the Jobs row. A unique
 * index keeps job names distinct within a project.
 */
using PriraTor.RestSync.Domain.Entities;
using PriraTor.RestSync.Domain.Enums;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.RestSync.Persistence.SqlServer.Configurations;

internal class JobConfiguration : IEntityTypeConfiguration<Job>
{
    public void Configure(EntityTypeBuilder<Job> builder)
    {
        builder.ToTable("Jobs");

        builder.HasKey(entity => entity.Id);
        builder.Property(entity => entity.Id)
            .HasColumnName("Id")
            .IsRequired();
        builder.Property(entity => entity.ProjectId)
            .HasColumnName("ProjectId")
            .IsRequired();
        // The case-insensitive collation also governs the unique index at the end, so "Orders" and
        // "orders" collide within one project.
        builder.Property(entity => entity.Name)
            .HasColumnName("Name")
            .UseCollation("SQL_Latin1_General_CP1_CI_AS")
            .IsRequired();
        builder.Property(entity => entity.Enabled)
            .HasColumnName("Enabled")
            .IsRequired();
        // The database default applies only when an insert omits the column, so rows created
        // before this column existed read as RestApi.
        builder.Property(entity => entity.SourceType)
            .HasColumnName("SourceType")
            .HasDefaultValue(JobSourceTypes.RestApi)
            .IsRequired();
        // None of these source columns is required, so a row can hold API settings without file
        // settings or the other way round.
        builder.Property(entity => entity.ApiPath)
            .HasColumnName("ApiPath");
        builder.Property(entity => entity.FileDataSourceId)
            .HasColumnName("FileDataSourceId");
        builder.Property(entity => entity.FilePath)
            .HasColumnName("FilePath");
        // EF Core leaves a property at its CLR default out of the INSERT when it has a store
        // default. A new job whose delimiter is left null therefore gets "," from the database.
        builder.Property(entity => entity.CsvColumnDelimiter)
            .HasColumnName("CsvColumnDelimiter")
            .HasDefaultValue(",");
        builder.Property(child => child.PagingStrategy)
            .HasColumnName("PagingStrategy");
        builder.Property(child => child.RequestOffsetQueryParameter)
            .HasColumnName("RequestOffsetQueryParameter");
        builder.Property(child => child.ResponseOffsetTokenProperty)
            .HasColumnName("ResponseOffsetTokenProperty");
        builder.Property(child => child.ResponseValuesProperty)
            .HasColumnName("ResponseValuesProperty");
        builder.Property(child => child.ResponseItemIdProperty)
            .HasColumnName("ResponseItemIdProperty");
        builder.Property(child => child.ResponseNextPageLinkProperty)
            .HasColumnName("ResponseNextPageLinkProperty");
        // By the same rule, an insert that leaves SqlBulkCopyLimit at its CLR default is stored as
        // 20000.
        builder.Property(entity => entity.SqlBulkCopyLimit)
            .HasColumnName("SqlBulkCopyLimit")
            .HasDefaultValue(20000);
        builder.Property(entity => entity.TableName)
            .HasColumnName("TableName");

        // WithOne() with no argument gives the child no navigation back to Job; only JobId links
        // them. The cascade removes a job's headers when the job is deleted.
        builder.HasMany(entity => entity.RequestHeaders)
            .WithOne()
            .HasForeignKey(child => child.JobId)
            .OnDelete(DeleteBehavior.Cascade);
        builder.HasMany(entity => entity.QueryParameters)
            .WithOne()
            .HasForeignKey(child => child.JobId)
            .OnDelete(DeleteBehavior.Cascade);
        builder.HasMany(entity => entity.ItemPropertyColumnMappings)
            .WithOne()
            .HasForeignKey(child => child.JobId)
            .OnDelete(DeleteBehavior.Cascade);

        // The owned type has no table of its own; its properties become the Refresh* columns of
        // the Jobs row.
        builder.OwnsOne(
            entity => entity.RefreshOptions, child =>
            {
                child.Property(p => p.Strategy)
                    .HasColumnName("RefreshStrategy")
                    .HasDefaultValue(RefreshStrategy.None)
                    .IsRequired();
                child.Property(p => p.QueryParameter)
                    .HasColumnName("RefreshQueryParameter");
                child.Property(p => p.TimestampFormat)
                    .HasColumnName("RefreshTimestampFormat");
                child.Property(p => p.DeltaResponseProperty)
                    .HasColumnName("RefreshDeltaResponseProperty");
            });
        // Marking the owned navigation required makes EF Core create a RefreshOptions instance for
        // every loaded job, even when all its optional columns are null.
        builder.Navigation(entity => entity.RefreshOptions)
            .IsRequired();

        // Unique on the pair: the same name may repeat across projects but not within one.
        builder.HasIndex(
            job => new
            {
                ProjectId = job.ProjectId,
                Name = job.Name
            }).IsUnique().HasDatabaseName("UX_Jobs_ProjectId_Name");
    }
}
