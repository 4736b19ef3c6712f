/*
 * Changes the Name column of the Files table from a string with no declared length to one limited
 * to 4000 characters, and undoes that change on rollback. Up and Down each make one AlterColumn
 * call on the same nullable column and mirror each other. Up sets maxLength 4000 where the old
 * column had none. Down removes the limit again. BuildTargetModel records the whole read model as
 * it stands once this migration has run, and EF Core compares against it to work out later
 * migrations. It first declares every entity's columns, keys, indexes and table, then wires up the
 * relationships between them in a second pass.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using PriraTor.WebApps.Indexing.ReadModel;
using System;

namespace PriraTor.WebApps.Indexing.ReadModel.SqlServer.Migrations
{
    /// <summary>
    /// Ties the migration to IndexingSqlServerReadContext, so tooling applies it only to that
    /// context's database. EF Core sorts migrations by the id in the next attribute to place this
    /// step among the others, and records that id in the migrations history table once the step is
    /// applied.
    /// </summary>
    [DbContext(typeof(IndexingSqlServerReadContext))]
    [Migration("20220630012848_FileNameLength")]
    public class FileNameLength : Migration
    {
        /// <summary>
        /// Runs when migrating forward. EF Core gives the column a declared length of 4000 where
        /// before it gave none. If any stored Name is longer than 4000 characters, the ALTER fails
        /// instead of cutting the value, and the migration stops.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Both sides keep nullable true and the string CLR type, so only the length changes.
            // The old arguments describe the column as it was, which a provider uses when it must
            // rebuild the column.
            migrationBuilder.AlterColumn<string>(
                "Name",
                "Files",
                maxLength: 4000,
                nullable: true,
                oldClrType: typeof(string),
                oldNullable: true);
        }

        /// <summary>
        /// Reverses Up when rolling back past this migration. It only lifts the length limit, so no
        /// stored value can be too long for the restored column.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // oldMaxLength 4000 mirrors Up's maxLength. Because no maxLength is given here, the
            // column goes back to whatever type the provider picks for a string with no declared
            // length.
            migrationBuilder.AlterColumn<string>(
                "Name",
                "Files",
                nullable: true,
                oldClrType: typeof(string),
                oldMaxLength: 4000,
                oldNullable: true);
        }

        /// <summary>
        /// Entities are named by strings rather than CLR types, so this snapshot keeps compiling
        /// even if the classes change later. It must agree with what Up produced. The Files Name
        /// property below carries HasMaxLength(4000), which matches the column Up altered.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // These are model-wide settings: identifiers of at most 128 characters, and identity
            // columns as the server-side way to generate numeric keys.
            modelBuilder
                .HasAnnotation("ProductVersion", "2.1.14-servicing-32113")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ItemDto", b =>
                {
                    // A Guid key marked ValueGeneratedOnAdd gets its value from EF Core on insert
                    // when it is left empty. It does not come from a database identity, because
                    // the identity strategy above applies to numeric keys.
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<DateTimeOffset>("Added");

                    b.Property<DateTimeOffset?>("Indexed");

                    b.Property<Guid>("QueueId");

                    b.Property<int>("Status");

                    b.Property<int>("Version");

                    b.HasKey("Id");

                    b.HasIndex("Added");

                    b.HasIndex("QueueId");

                    b.HasIndex("Status");

                    // Column order matters in this composite index. Queries that filter on Status,
                    // or on Status and QueueId, can seek on it and read rows already in Added
                    // order. A filter on QueueId alone cannot seek on it and relies on the
                    // separate QueueId index.
                    b.HasIndex("Status", "QueueId", "Added");

                    b.ToTable("Items");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ListItemDto", b =>
                {
                    // ItemId is both the key and, through the relationship declared further down,
                    // the foreign key to Items, so each item has at most one list entry.
                    b.Property<Guid>("ItemId");

                    b.Property<Guid?>("PreProcessorId");

                    b.Property<Guid>("QueueId");

                    b.Property<Guid?>("SplitJobId");

                    b.Property<DateTimeOffset?>("SplitJobTime");

                    b.HasKey("ItemId");

                    b.HasIndex("PreProcessorId");

                    b.HasIndex("QueueId");

                    b.HasIndex("SplitJobId");

                    b.HasIndex("SplitJobTime");

                    b.ToTable("ListItems");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.MetadataValueDto", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("FieldKey");

                    b.Property<string>("FieldValue");

                    b.Property<Guid>("ItemId");

                    b.HasKey("Id");

                    b.HasIndex("ItemId");

                    b.ToTable("MetadataValue");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.NoteDto", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Icon");

                    b.Property<Guid>("ItemId");

                    b.Property<string>("Message");

                    b.Property<string>("Metadata");

                    b.Property<int>("Priority");

                    b.Property<bool>("Removed");

                    b.Property<bool>("Sticky");

                    b.Property<DateTimeOffset>("Timestamp");

                    b.Property<string>("Title");

                    b.Property<string>("Type");

                    b.HasKey("Id");

                    b.HasIndex("ItemId");

                    // The pair (ItemId, Removed) lets a lookup of one item's notes, filtered by
                    // the Removed flag, be answered from a single index.
                    b.HasIndex("ItemId", "Removed");

                    b.ToTable("Notes");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.PreProcessorDto", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<DateTimeOffset?>("Finished");

                    b.Property<Guid?>("ItemId");

                    b.Property<Guid?>("ParentId");

                    b.Property<DateTimeOffset?>("Started");

                    b.Property<int>("Status");

                    b.HasKey("Id");

                    b.HasIndex("ItemId");

                    b.HasIndex("ParentId");

                    b.ToTable("PreProcessors");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.PreProcessorJobDto", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<DateTimeOffset?>("Finished");

                    b.Property<Guid>("ProcessorId");

                    b.Property<Guid>("StageId");

                    b.Property<DateTimeOffset?>("Started");

                    b.Property<int>("Status");

                    b.HasKey("Id");

                    b.HasIndex("StageId", "ProcessorId");

                    b.ToTable("PreProcessorJobs");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.PreProcessorStageDto", b =>
                {
                    // With no ValueGeneratedOnAdd, StageId must be supplied by the caller.
                    // Together with ProcessorId it forms the composite key set below.
                    b.Property<Guid>("StageId");

                    b.Property<Guid>("ProcessorId");

                    b.Property<Guid?>("NextStage");

                    b.Property<int>("Status");

                    // With the composite key, the same StageId may appear once per processor. Jobs
                    // therefore reference a stage through both columns, not StageId alone.
                    b.HasKey("StageId", "ProcessorId");

                    b.HasIndex("ProcessorId");

                    b.ToTable("PreProcessorStages");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ProcessorDto", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<DateTimeOffset?>("Finished");

                    b.Property<Guid?>("ItemId");

                    b.Property<DateTimeOffset?>("Started");

                    b.Property<int>("Status");

                    b.HasKey("Id");

                    b.HasIndex("ItemId");

                    b.ToTable("Processors");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ProcessorStageDto", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<DateTimeOffset>("Finished");

                    b.Property<Guid?>("ProcessorId");

                    b.Property<Guid>("StageId");

                    b.Property<DateTimeOffset>("Started");

                    b.Property<int>("Status");

                    b.HasKey("Id");

                    b.HasIndex("ProcessorId");

                    // This table is named after the class rather than a plural name, unlike the
                    // other tables in this model.
                    b.ToTable("ProcessorStageDto");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ProcessorV2Dto", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid>("ActionId");

                    b.Property<DateTimeOffset?>("Finished");

                    // HasDefaultValue(false) puts a database default on the column. EF Core leaves
                    // a value out of the INSERT when it equals the CLR default, so a new row gets
                    // false from the database either way.
                    b.Property<bool>("Indexed")
                        .ValueGeneratedOnAdd()
                        .HasDefaultValue(false);

                    b.Property<Guid?>("ItemId");

                    b.Property<Guid?>("QueueId");

                    b.Property<DateTimeOffset?>("Started");

                    b.Property<int>("Status");

                    b.HasKey("Id");

                    b.HasIndex("ItemId");

                    b.HasIndex("QueueId");

                    b.ToTable("ProcessorsV2");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ProcessorV2JobDto", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<DateTimeOffset?>("Finished");

                    b.Property<Guid>("ProcessorId");

                    b.Property<Guid>("StageId");

                    b.Property<DateTimeOffset?>("Started");

                    b.Property<int>("Status");

                    b.HasKey("Id");

                    b.HasIndex("StageId", "ProcessorId");

                    b.ToTable("ProcessorJobsV2");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ProcessorV2StageDto", b =>
                {
                    b.Property<Guid>("StageId");

                    b.Property<Guid>("ProcessorId");

                    b.Property<DateTimeOffset?>("Finished");

                    b.Property<bool>("Indexed")
                        .ValueGeneratedOnAdd()
                        .HasDefaultValue(false);

                    b.Property<Guid?>("NextStage");

                    b.Property<int>("Order");

                    b.Property<DateTimeOffset?>("Started");

                    b.Property<int>("Status");

                    b.HasKey("StageId", "ProcessorId");

                    b.HasIndex("ProcessorId");

                    b.ToTable("ProcessorStagesV2");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.QueueDto", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Name");

                    b.Property<int>("Status");

                    b.Property<Guid>("TypeId");

                    b.HasKey("Id");

                    b.HasIndex("Name");

                    b.HasIndex("TypeId");

                    b.ToTable("Queues");
                });

            // This is the second pass. Relationships and owned types are declared only after every
            // entity above exists, so each can refer to the others by name.
            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ItemDto", b =>
                {
                    // Restrict means a queue that still has items cannot be deleted. Its items
                    // must be moved or deleted first.
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.QueueDto", "Queue")
                        .WithMany("Items")
                        .HasForeignKey("QueueId")
                        .OnDelete(DeleteBehavior.Restrict);

                    // ClaimedDto is owned by ItemDto but stored in its own Claims table, with
                    // ItemId serving as both key and foreign key. A claim has no identity apart
                    // from its item and is loaded and saved through it.
                    b.OwnsOne("PriraTor.WebApps.Indexing.ReadModel.ClaimedDto", "Claimed", b1 =>
                        {
                            b1.Property<Guid>("ItemId");

                            b1.Property<DateTimeOffset>("Timestamp");

                            b1.Property<string>("UserId");

                            b1.HasIndex("Timestamp");

                            b1.ToTable("Claims");

                            // Cascade removes the claim row whenever its item is deleted.
                            b1.HasOne("PriraTor.WebApps.Indexing.ReadModel.ItemDto", "Item")
                                .WithOne("Claimed")
                                .HasForeignKey("PriraTor.WebApps.Indexing.ReadModel.ClaimedDto", "ItemId")
                                .OnDelete(DeleteBehavior.Cascade);
                        });

                    // FileDto is also owned by ItemDto and stored in the Files table. That table
                    // holds the Name column this migration alters.
                    b.OwnsOne("PriraTor.WebApps.Indexing.ReadModel.FileDto", "File", b1 =>
                        {
                            b1.Property<Guid>("ItemId");

                            b1.Property<DateTimeOffset?>("Cached");

                            // This default is year 1 with zero offset, the same value as
                            // DateTimeOffset.MinValue. A row inserted without a Created value gets
                            // that value instead of NULL. Updated below uses the same default.
                            b1.Property<DateTimeOffset>("Created")
                                .ValueGeneratedOnAdd()
                                .HasDefaultValue(new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

                            b1.Property<Guid>("Id");

                            // This is the property Up altered. The 4000 limit here must stay in
                            // step with the database column, or the next generated migration would
                            // try to change the column again.
                            b1.Property<string>("Name")
                                .HasMaxLength(4000);

                            // Size defaults to 0 in the database, following the same
                            // omit-when-default rule as the other defaults in this model.
                            b1.Property<long>("Size")
                                .ValueGeneratedOnAdd()
                                .HasDefaultValue(0L);

                            b1.Property<DateTimeOffset>("Updated")
                                .ValueGeneratedOnAdd()
                                .HasDefaultValue(new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

                            b1.HasIndex("Cached");

                            b1.HasIndex("Name");

                            b1.ToTable("Files");

                            // Deleting an item cascades to its file row, just as it does for the
                            // claim above.
                            b1.HasOne("PriraTor.WebApps.Indexing.ReadModel.ItemDto", "Item")
                                .WithOne("File")
                                .HasForeignKey("PriraTor.WebApps.Indexing.ReadModel.FileDto", "ItemId")
                                .OnDelete(DeleteBehavior.Cascade);
                        });
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ListItemDto", b =>
                {
                    // WithOne() has no navigation, so ItemDto has no property pointing back to its
                    // list entry. Deleting the item still cascades to that entry.
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.ItemDto", "Item")
                        .WithOne()
                        .HasForeignKey("PriraTor.WebApps.Indexing.ReadModel.ListItemDto", "ItemId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // As with items, Restrict blocks deleting a queue that list entries still
                    // point at.
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.QueueDto", "Queue")
                        .WithMany()
                        .HasForeignKey("QueueId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.MetadataValueDto", b =>
                {
                    // Each item can have many metadata values, and they go when the item is
                    // deleted.
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.ItemDto", "Item")
                        .WithMany("MetadataValues")
                        .HasForeignKey("ItemId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.NoteDto", b =>
                {
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.ItemDto", "Item")
                        .WithMany("Notes")
                        .HasForeignKey("ItemId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.PreProcessorDto", b =>
                {
                    // Each pre-processor belongs to at most one item, since ItemId is nullable.
                    // The rows are removed along with the item.
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.ItemDto", "Item")
                        .WithMany("PreProcessors")
                        .HasForeignKey("ItemId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // No OnDelete is set and ParentId is nullable, so this optional relationship
                    // uses EF Core's default for that case. When a parent job is deleted, the
                    // context clears ParentId on children it is tracking; the database does not do
                    // this itself.
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.PreProcessorJobDto", "Parent")
                        .WithMany("Children")
                        .HasForeignKey("ParentId");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.PreProcessorJobDto", b =>
                {
                    // The foreign key (StageId, ProcessorId) matches the stage's composite key
                    // column for column. Deleting a stage removes its jobs.
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.PreProcessorStageDto", "Stage")
                        .WithMany("Jobs")
                        .HasForeignKey("StageId", "ProcessorId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.PreProcessorStageDto", b =>
                {
                    // Deleting a pre-processor cascades to its stages, and from there to their
                    // jobs.
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.PreProcessorDto", "PreProcessor")
                        .WithMany("Stages")
                        .HasForeignKey("ProcessorId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ProcessorDto", b =>
                {
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.ItemDto", "Item")
                        .WithMany("Processors")
                        .HasForeignKey("ItemId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ProcessorStageDto", b =>
                {
                    // ProcessorId is nullable here, so a stage row may exist without a processor.
                    // When the processor is present, deleting it removes the stage.
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.ProcessorDto", "Processor")
                        .WithMany("Stages")
                        .HasForeignKey("ProcessorId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ProcessorV2Dto", b =>
                {
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.ItemDto", "Item")
                        .WithMany("ProcesorsV2")
                        .HasForeignKey("ItemId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // Unlike the Item to Queue link, this one cascades. Deleting a queue removes
                    // its ProcessorsV2 rows and, through the stage and job links below, their
                    // stages and jobs.
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.QueueDto", "Queue")
                        .WithMany("ProcesorsV2")
                        .HasForeignKey("QueueId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ProcessorV2JobDto", b =>
                {
                    // Jobs follow the same composite-key pattern as the pre-processor jobs above,
                    // and cascade from their stage.
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.ProcessorV2StageDto", "Stage")
                        .WithMany("Jobs")
                        .HasForeignKey("StageId", "ProcessorId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ProcessorV2StageDto", b =>
                {
                    // Stages cascade from their processor, which completes the chain from queue or
                    // item down to each job.
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.ProcessorV2Dto", "Processor")
                        .WithMany("Stages")
                        .HasForeignKey("ProcessorId")
                        .OnDelete(DeleteBehavior.Cascade);
                });
        }
    }
}
