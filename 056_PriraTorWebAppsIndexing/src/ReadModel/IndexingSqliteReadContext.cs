/*
 * Configures the Entity Framework Core model for a SQLite store of indexing queues. It maps
 * queues, their items, and each item's claim, file, notes, metadata values, pre-processors and
 * processors onto named tables, with keys, indexes and delete rules. Many links cascade downward
 * from a queue through its items, while list items restrict deletion of the queue and item they
 * point at. All of this is applied on top of the base context's model. A final pass then stores
 * every DateTimeOffset property of a non-owned entity as a string column.
 */
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace PriraTor.WebApps.Indexing.ReadModel;

public partial class IndexingSqliteReadContext : IndexingReadContext
{
    public IndexingSqliteReadContext(DbContextOptions options) : base(options)
    {
    }

    protected override void OnModelCreating(ModelBuilder builder)
    {
        // Running the base configuration first lets the table names, keys and relationships below
        // override anything the base class set for the same types.
        base.OnModelCreating(builder);

        builder.Entity<QueueDto>(g =>
        {
            g.ToTable("Queues");
            // The item-to-queue link is required and cascades, so deleting a queue deletes its
            // items, and each item's own cascades below then remove its dependants.
            g.HasMany(dto => dto.Items).WithOne(dto => dto.Queue).IsRequired().OnDelete(DeleteBehavior.Cascade);
            g.HasKey(dto => dto.Id);
        });

        builder.Entity<ItemDto>(itemBuilder =>
        {
            itemBuilder.ToTable("Items");
            // Optional foreign key: a pre-processor row may exist with no item, and one that has
            // an item is deleted with it.
            itemBuilder.HasMany(dto => dto.PreProcessors).WithOne(dto => dto.Item).IsRequired(false)
                .OnDelete(DeleteBehavior.Cascade);
            itemBuilder.HasMany(dto => dto.Processors).WithOne(dto => dto.Item).IsRequired(false)
                .OnDelete(DeleteBehavior.Cascade);

            // The claim is owned by the item but lives in its own Claims table, joined by ItemId;
            // its timestamp is kept as text by the converter.
            itemBuilder.OwnsOne(dto => dto.Claimed, i =>
            {
                i.WithOwner(dto => dto.Item).HasForeignKey(dto => dto.ItemId);
                i.ToTable("Claims");
                i.Property(dto => dto.Timestamp).HasConversion<string>(new DateTimeOffsetToStringConverter());
            });

            itemBuilder.OwnsOne(dto => dto.File, fileBuilder =>
            {
                fileBuilder.WithOwner(dto => dto.Item).HasForeignKey(dto => dto.ItemId);
                fileBuilder.ToTable("Files");
                fileBuilder.Property(dto => dto.Name).HasMaxLength(4000);
                // The file row is identified by its own Id together with the owning item's ItemId,
                // so the same Id may appear under different items.
                fileBuilder.HasKey(dto => new {dto.Id, FileId = dto.ItemId});
                fileBuilder.Property(dto => dto.Created).HasDefaultValue(DateTimeOffset.UtcNow)
                    .HasConversion<string>(new DateTimeOffsetToStringConverter());
                fileBuilder.Property(dto => dto.Updated).HasDefaultValue(DateTimeOffset.UtcNow)
                    .HasConversion<string>(new DateTimeOffsetToStringConverter());
                fileBuilder.Property(dto => dto.Size).HasDefaultValue(0);
                fileBuilder.HasIndex(dto => dto.Name);
                // Name and Cached are indexed to support lookups and filtering on those columns.
                fileBuilder.HasIndex(dto => dto.Cached);
                fileBuilder.Property(dto => dto.Cached).HasConversion(new DateTimeOffsetToStringConverter());
            });

            itemBuilder.HasIndex(dto => dto.Status);
            itemBuilder.HasMany(dto => dto.Notes).WithOne(dto => dto.Item).OnDelete(DeleteBehavior.Cascade);

            itemBuilder.HasMany(dto => dto.MetadataValues).WithOne(dto => dto.Item)
                .OnDelete(DeleteBehavior.Cascade);
        });

        builder.Entity<NoteDto>(NoteBuilder);

        builder.Entity<MetadataValueDto>(typeBuilder =>
        {
            typeBuilder.ToTable("MetadataValue");
            typeBuilder.HasKey(dto => dto.Id);
        });

        builder.Entity<PreProcessorDto>(preProcessorBuilder =>
        {
            preProcessorBuilder.ToTable("PreProcessors");
            // Explicitly non-unique, so several pre-processors may share one ParentId.
            preProcessorBuilder.HasIndex(e => e.ParentId).IsUnique(false);
            // The queue link is optional and uses NoAction, so deleting a queue does not remove
            // pre-processors through this relationship.
            preProcessorBuilder.HasOne<QueueDto>(dto => dto.Queue).WithMany(dto => dto.PreProcessors)
                .IsRequired(false).OnDelete(DeleteBehavior.NoAction);
        });

        builder.Entity<PreProcessorStageDto>(preProcessorStageBuilder =>
        {
            preProcessorStageBuilder.ToTable("PreProcessorStages");
            preProcessorStageBuilder.HasMany(pre => pre.Jobs).WithOne(job => job.Stage)
                .HasForeignKey(dto => new {dto.StageId, dto.ProcessorId});
            // A stage is identified by the pair (StageId, ProcessorId); for example, stage 2 of
            // processor 7 has key (2, 7), and a job with StageId 2 and ProcessorId 7 belongs to
            // it.
            preProcessorStageBuilder.HasKey(dto => new {dto.StageId, dto.ProcessorId});
            preProcessorStageBuilder.HasOne<PreProcessorDto>(dto => dto.PreProcessor).WithMany(dto => dto.Stages)
                .HasForeignKey(dto => dto.ProcessorId);
        });

        builder.Entity<PreProcessorJobDto>().ToTable("PreProcessorJobs");
        builder.Entity<ListItemDto>(typeBuilder =>
        {
            typeBuilder.ToTable("ListItems");

            // The composite key allows at most one list entry per item per queue.
            typeBuilder.HasKey(dto => new {dto.ItemId, dto.QueueId});

            // Restrict means a queue cannot be deleted while list items still reference it;
            // WithMany() with no argument adds no collection on the queue side.
            typeBuilder.HasOne<QueueDto>(dto => dto.Queue).WithMany().HasForeignKey(dto => dto.QueueId)
                .OnDelete(DeleteBehavior.Restrict).IsRequired();

            typeBuilder.HasOne<ItemDto>(dto => dto.Item).WithMany().HasForeignKey(dto => dto.ItemId)
                .OnDelete(DeleteBehavior.Restrict).IsRequired();

            // These indexes cover the columns list items are looked up or ordered by: queue, split
            // job, pre-processor and split job time.
            typeBuilder.HasIndex(dto => dto.QueueId);
            typeBuilder.HasIndex(dto => dto.SplitJobId);
            typeBuilder.HasIndex(dto => dto.PreProcessorId);
            typeBuilder.HasIndex(dto => dto.SplitJobTime);
        });

        var processorBuilder = builder.Entity<ProcessorDto>();
        processorBuilder.ToTable("Processors");
        processorBuilder.HasOne<ItemDto>(dto => dto.Item).WithMany(dto => dto.Processors)
            .OnDelete(DeleteBehavior.Cascade);
        processorBuilder.HasMany(dto => dto.Stages).WithOne(dto => dto.Processor)
            .OnDelete(DeleteBehavior.Cascade);

        builder.Entity<ProcessorV2Dto>(typeBuilder =>
        {
            typeBuilder.ToTable("ProcessorsV2");

            typeBuilder.HasOne<ItemDto>(dto => dto.Item).WithMany(dto => dto.ProcesorsV2).OnDelete(DeleteBehavior.Cascade);

            typeBuilder.HasMany(dto => dto.Stages).WithOne(dto => dto.Processor).OnDelete(DeleteBehavior.Cascade);

            // A V2 processor cascades from both its item and its queue, so deleting either one
            // removes it.
            typeBuilder.HasOne<QueueDto>(dto => dto.Queue).WithMany(dto => dto.ProcesorsV2).OnDelete(DeleteBehavior.Cascade);

            // Rows inserted without a value for Indexed start as false.
            typeBuilder.Property(dto => dto.Indexed).HasDefaultValue(false);
        });

        builder.Entity<ProcessorV2StageDto>(typeBuilder =>
        {
            typeBuilder.ToTable("ProcessorStagesV2");

            typeBuilder.HasMany(pre => pre.Jobs)
                .WithOne(job => job.Stage)
                .HasForeignKey(dto => new { dto.StageId, dto.ProcessorId })
                .OnDelete(DeleteBehavior.Cascade);

            typeBuilder.HasKey(dto => new { dto.StageId, dto.ProcessorId });

            typeBuilder.HasOne<ProcessorV2Dto>(dto => dto.Processor).WithMany(dto => dto.Stages)
                .HasForeignKey(dto => dto.ProcessorId).OnDelete(DeleteBehavior.Cascade);

            typeBuilder.Property(dto => dto.Indexed).HasDefaultValue(false);
        });

        builder.Entity<ProcessorV2JobDto>().ToTable("ProcessorJobsV2");

        builder.Entity<ProcessorV2StageDto>(typeBuilder =>
        {
            typeBuilder.ToTable("ProcessorStagesV2");

            typeBuilder.HasMany(pre => pre.Jobs)
                .WithOne(job => job.Stage)
                .HasForeignKey(dto => new { dto.StageId, dto.ProcessorId })
                .OnDelete(DeleteBehavior.Cascade);

            typeBuilder.HasKey(dto => new { dto.StageId, dto.ProcessorId });

            typeBuilder.HasOne<ProcessorV2Dto>(dto => dto.Processor).WithMany(dto => dto.Stages)
                .HasForeignKey(dto => dto.ProcessorId).OnDelete(DeleteBehavior.Cascade);

            typeBuilder.Property(dto => dto.Indexed).HasDefaultValue(false);
        });

        builder.Entity<ProcessorV2JobDto>().ToTable("ProcessorJobsV2");

        base.OnModelCreating(builder);

        // Walks every non-owned entity type in the finished model, including any registered by the
        // base class. Owned types are skipped; the Claims and Files timestamps already get
        // converters above.
        foreach (var entity in builder.Model.GetEntityTypes().Where(y => !y.IsOwned()))
        {
            // For properties with value DateTimeOffset or nullable DateTimeOffset 
            foreach (var property in entity.ClrType.GetProperties().Where(p =>
                         p.PropertyType == typeof(DateTimeOffset) ||
                         p.PropertyType == typeof(DateTimeOffset?)))

            {
                // The entity and property are addressed by name, so this works for types known
                // only at runtime; each DateTimeOffset or nullable DateTimeOffset property is
                // mapped to a text column.
                builder
                    .Entity(entity.Name)
                    .Property(property.Name)
                    .HasConversion(new DateTimeOffsetToStringConverter());
            }
        }
    }
}
