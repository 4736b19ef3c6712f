/*
 * Builds the Entity Framework Core model for the indexing read database, placing every table in
 * the "IndexingRead" schema. It maps queues, items and their attached data (claims, files, notes,
 * metadata values, list entries), plus two families of processing records: pre-processors and
 * processors (original and V2), each with stages and jobs. It also sets keys, lookup indexes and
 * delete rules. Queues are protected from deletion while items or list entries refer to them.
 * Deleting an item cascades to most of its dependent rows.
 */
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Serilog;

namespace PriraTor.WebApps.Indexing.ReadModel.SqlSchema;
public class IndexingSqlSchemaReadContext : IndexingReadContext
{
    public IndexingSqlSchemaReadContext(DbContextOptions options) : base(options){}
    protected override void OnModelCreating(ModelBuilder builder)
    {
        // The base configuration runs first and runs again at the end, so any base settings for
        // these same entities are applied after the ones below.
        base.OnModelCreating(builder);

        builder.HasDefaultSchema("IndexingRead");

        builder.Entity<QueueDto>(typeBuilder =>
        {
            typeBuilder.ToTable("Queues");

            typeBuilder.HasKey(dto => dto.Id);

            typeBuilder.HasIndex(dto => dto.Name);
            typeBuilder.HasIndex(dto => dto.TypeId);
        });

        builder.Entity<ItemDto>(itemBuilder =>
        {
            itemBuilder.ToTable("Items");

            // Restrict means deleting a queue that still has items is refused, instead of removing
            // those items with it.
            itemBuilder
                .HasOne(dto => dto.Queue)
                .WithMany(dto => dto.Items)
                .OnDelete(DeleteBehavior.Restrict)
                .HasForeignKey(dto => dto.QueueId)
                .IsRequired();

            itemBuilder
                .HasMany(dto => dto.PreProcessors)
                .WithOne(dto => dto.Item)
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired(false);

            itemBuilder
                .HasMany(dto => dto.Processors)
                .WithOne(dto => dto.Item)
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired(false);

            // Claimed is an owned type stored in its own "Claims" table and linked back to the
            // item through ItemId.
            itemBuilder
                .OwnsOne(dto => dto.Claimed, typeBuilder =>
                {
                    typeBuilder.WithOwner(dto => dto.Item)
                        .HasForeignKey(dto => dto.ItemId);
                
                    typeBuilder
                        .ToTable("Claims")
                        .HasIndex(dto => dto.Timestamp);
                });

            // File is owned too, stored in "Files" and keyed by ItemId, so each item has at most
            // one file row.
            itemBuilder
                .OwnsOne(dto => dto.File, fileBuilder =>
                {
                    fileBuilder.WithOwner(dto => dto.Item)
                        .HasForeignKey(dto => dto.ItemId);
                    fileBuilder
                        .ToTable("Files")
                        .Property(dto => dto.Name).HasMaxLength(4000);
                    fileBuilder.HasKey(dto => dto.ItemId);

                    // These database defaults fill in Created, Updated and Size when no value is
                    // supplied for those columns.
                    fileBuilder.Property(dto => dto.Created).HasDefaultValue(DateTimeOffset.MinValue);
                    fileBuilder.Property(dto => dto.Updated).HasDefaultValue(DateTimeOffset.MinValue);
                    fileBuilder.Property(dto => dto.Size).HasDefaultValue(0);

                    fileBuilder.HasIndex(dto => dto.Name);
                    fileBuilder.HasIndex(dto => dto.Cached);
                });

            itemBuilder.HasIndex(dto => dto.Status);
            itemBuilder.HasIndex(dto => dto.Added);
            // Column order matters here: the index serves filters on Status, or on Status plus
            // QueueId, with Added ordered after them, but not filters on QueueId alone.
            itemBuilder.HasIndex(dto => new { dto.Status, dto.QueueId, dto.Added });

            itemBuilder
                .HasMany(dto => dto.Notes)
                .WithOne(dto => dto.Item)
                .OnDelete(DeleteBehavior.Cascade);

            itemBuilder
                .HasMany(dto => dto.MetadataValues)
                .WithOne(dto => dto.Item)
                .OnDelete(DeleteBehavior.Cascade);
        });

        // Registered without extra settings, so the table, key and columns come from EF Core
        // conventions.
        builder.Entity<NoteDto>(_ =>
        {
            // does not need to be configured
        });
        builder.Entity<MetadataValueDto>(typeBuilder =>
        {
            typeBuilder.ToTable("MetadataValue");
            typeBuilder.HasKey(dto => dto.Id);
            typeBuilder.HasIndex(dto => dto.ItemId);

            // This describes the same relationship as the item's MetadataValues mapping, with the
            // foreign key column named explicitly.
            typeBuilder
                .HasOne(dto => dto.Item)
                .WithMany(dto => dto.MetadataValues)
                .HasForeignKey(dto => dto.ItemId);
        });
        builder.Entity<PreProcessorDto>(preProcessorBuilder =>
        {
            preProcessorBuilder.ToTable("PreProcessors");

            // Non-unique, so many pre-processors can share one ParentId.
            preProcessorBuilder
                .HasIndex(e => e.ParentId)
                .IsUnique(false);
        });

        builder.Entity<PreProcessorStageDto>(preProcessorStageBuilder =>
        {
            preProcessorStageBuilder.ToTable("PreProcessorStages");

            // Jobs point to a stage through the same two columns that form the stage key. For
            // example, a job with StageId 2 and ProcessorId 7 belongs to stage (2, 7).
            preProcessorStageBuilder
                .HasMany(pre => pre.Jobs)
                .WithOne(job => job.Stage)
                .HasForeignKey(dto => new {dto.StageId, dto.ProcessorId})
                .OnDelete(DeleteBehavior.Cascade);

            // A stage number is unique only within its processor, so stage 2 may exist under
            // several processors.
            preProcessorStageBuilder
                .HasKey(dto => new { dto.StageId, dto.ProcessorId });

            // Deleting a pre-processor removes its stages, and through them their jobs.
            preProcessorStageBuilder
                .HasOne(dto => dto.PreProcessor)
                .WithMany(dto => dto.Stages)
                .HasForeignKey(dto => dto.ProcessorId)
                .OnDelete(DeleteBehavior.Cascade);
        });

        builder.Entity<PreProcessorJobDto>()
            .ToTable("PreProcessorJobs")
            ;

        builder.Entity<ListItemDto>(typeBuilder =>
        {
            typeBuilder.ToTable("ListItems");
            // ItemId is both the primary key and the foreign key to the item, so an item has at
            // most one list entry, and the entry is deleted with it.
            typeBuilder.HasKey(dto => dto.ItemId);
            
            typeBuilder
                .HasOne(dto => dto.Queue)
                .WithMany()
                .HasForeignKey(dto => dto.QueueId)
                .OnDelete(DeleteBehavior.Restrict)
                .IsRequired();

            typeBuilder
                .HasOne(dto => dto.Item)
                .WithOne()
                .HasForeignKey<ListItemDto>(dto => dto.ItemId)
                .OnDelete(DeleteBehavior.Cascade).IsRequired();

            typeBuilder.HasIndex(dto => dto.QueueId);

            typeBuilder.HasIndex(dto => dto.SplitJobId);
            typeBuilder.HasIndex(dto => dto.PreProcessorId);
            typeBuilder.HasIndex(dto => dto.SplitJobTime);
        });

        builder.Entity<ProcessorDto>(typeBuilder =>
        {
            typeBuilder.ToTable("Processors");

            typeBuilder
                .HasOne(dto => dto.Item)
                .WithMany(dto => dto.Processors)
                .OnDelete(DeleteBehavior.Cascade);

            // Deleting a processor removes its stages as well.
            typeBuilder
                .HasMany(dto => dto.Stages)
                .WithOne(dto => dto.Processor)
                .OnDelete(DeleteBehavior.Cascade);
        });

        builder.Entity<ProcessorV2Dto>(typeBuilder =>
        {
            typeBuilder.ToTable("ProcessorsV2");

            // Uses the navigation name ProcesorsV2 exactly as it is declared on the item and queue
            // DTOs.
            typeBuilder
                .HasOne(dto => dto.Item)
                .WithMany(dto => dto.ProcesorsV2)
                .OnDelete(DeleteBehavior.Cascade);

            typeBuilder
                .HasMany(dto => dto.Stages)
                .WithOne(stage => stage.Processor)
                .OnDelete(DeleteBehavior.Cascade);

            // Unlike items, V2 processors are removed together with their queue.
            typeBuilder
                .HasOne(dto => dto.Queue)
                .WithMany(dto => dto.ProcesorsV2)
                .OnDelete(DeleteBehavior.Cascade);

            // Rows inserted without an Indexed value start as false.
            typeBuilder
                .Property(dto => dto.Indexed)
                .HasDefaultValue(false);
        });

        builder.Entity<ProcessorV2StageDto>(typeBuilder =>
        {
            typeBuilder.ToTable("ProcessorStagesV2");

            // Uses the same composite key and job pattern as pre-processor stages, keyed by
            // (StageId, ProcessorId).
            typeBuilder
                .HasMany(pre => pre.Jobs)
                .WithOne(job => job.Stage)
                .HasForeignKey(dto => new {dto.StageId, dto.ProcessorId})
                .OnDelete(DeleteBehavior.Cascade);

            typeBuilder
                .HasKey(dto => new { dto.StageId, dto.ProcessorId });

            typeBuilder
                .HasOne(dto => dto.Processor)
                .WithMany(dto => dto.Stages)
                .HasForeignKey(dto => dto.ProcessorId)
                .OnDelete(DeleteBehavior.Cascade);

            typeBuilder
                .Property(dto => dto.Indexed)
                .HasDefaultValue(false);
        });

        // Only the table name is set, and the stage relationship above supplies the foreign key.
        builder.Entity<ProcessorV2JobDto>()
            .ToTable("ProcessorJobsV2")
            ;
        base.OnModelCreating(builder);
    }
}
