/*
 * Schema change for the SQL Server read model. Up adds a required ActionId column to the
 * ProcessorsV2 table. It also changes the defaults of the Created and Updated columns on the Files
 * table from a fixed earlier timestamp to the minimum DateTimeOffset value. Down drops the column
 * and puts the earlier defaults back. BuildTargetModel describes the whole entity model as it
 * stands once Up has run, so its ActionId property and its File defaults have to agree with what
 * Up produces.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using PriraTor.WebApps.Indexing.ReadModel;

namespace PriraTor.WebApps.Indexing.ReadModel.SqlServer.Migrations
{
    /// <summary>
    /// The DbContext attribute binds this migration to IndexingSqlServerReadContext. The Migration
    /// attribute's id is what EF Core records in its history table and sorts by when it decides the
    /// order of migrations, so changing the id makes a database that already applied it treat it as
    /// pending.
    /// </summary>
    [DbContext(typeof(IndexingSqlServerReadContext))]
    [Migration("20210105024835_ProcessingV2ActionId")]
    public class ProcessingV2ActionId : Migration
    {
        /// <summary>
        /// The three operations touch two separate tables and do not depend on one another, so
        /// their order here is not significant.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so the database needs a value for every existing
            // ProcessorsV2 row. Each pre-existing row receives this defaultValue, not a real
            // action id, and readers of old rows see that value.
            migrationBuilder.AddColumn<Guid>(
                name: "ActionId",
                table: "ProcessorsV2",
                nullable: false,
                defaultValue: new Guid("00000000-0000-0000-0000-000000000000"));

            // Only the default changes; the type and nullability stay the same. oldClrType and
            // oldDefaultValue describe the column being replaced, and the SQL Server provider
            // drops the existing default constraint before it creates the new one. Existing rows
            // keep their stored Updated values; only later inserts that omit the column get the
            // new default.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "Updated",
                table: "Files",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldDefaultValue: new DateTimeOffset(new DateTime(2020, 12, 14, 4, 26, 41, 883, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // Same treatment as Updated: after this step, a Files row inserted without Created
            // gets the minimum DateTimeOffset instead of the earlier fixed timestamp.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "Created",
                table: "Files",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldDefaultValue: new DateTimeOffset(new DateTime(2020, 12, 14, 4, 26, 41, 880, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));
        }

        /// <summary>
        /// Reverses Up. Dropping ActionId discards every value stored in that column since Up ran,
        /// so rolling back and then migrating forward again leaves each row with the column
        /// default.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "ActionId",
                table: "ProcessorsV2");

            // defaultValue and oldDefaultValue are swapped relative to Up, so the earlier fixed
            // timestamp becomes the default again. Rows written while Up was in effect keep
            // whatever Updated value they were given.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "Updated",
                table: "Files",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(2020, 12, 14, 4, 26, 41, 883, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // Mirror of the Created change in Up, restoring the earlier fixed default for rows
            // inserted after rollback.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "Created",
                table: "Files",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(2020, 12, 14, 4, 26, 41, 880, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));
        }

        /// <summary>
        /// Builds the model EF Core associates with this migration: entities, keys, indexes, owned
        /// types and relationships as they exist after Up. Its contents must stay consistent with
        /// the Up operations above.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Model-wide settings: identifiers up to 128 characters, which is SQL Server's limit,
            // and identity columns as the default value-generation strategy for numeric keys.
            modelBuilder
                .HasAnnotation("ProductVersion", "2.1.14-servicing-32113")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            // Items rows are keyed by a Guid Id that EF Core generates on insert, and are indexed
            // on Added, QueueId and Status for filtering and ordering.
            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ItemDto", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<DateTimeOffset>("Added");

                    b.Property<DateTimeOffset?>("Indexed");

                    // QueueId is declared as Guid? but marked required, so the column is NOT NULL.
                    // An item cannot be saved without a queue.
                    b.Property<Guid?>("QueueId")
                        .IsRequired();

                    b.Property<int>("Status");

                    b.Property<int>("Version");

                    b.HasKey("Id");

                    b.HasIndex("Added");

                    b.HasIndex("QueueId");

                    b.HasIndex("Status");

                    b.ToTable("Items");
                });

            // ItemId is both the primary key and, through the relationship further down, a foreign
            // key to Items. That gives at most one ListItems row per item.
            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ListItemDto", b =>
                {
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

            // PreProcessors rows may hang off an item (ItemId) and optionally off a parent job
            // (ParentId), which forms a tree of preprocessors and jobs.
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

            // The composite index on StageId and ProcessorId matches the composite foreign key to
            // PreProcessorStages, so lookups of a stage's jobs use it.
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

            // The key is the pair StageId and ProcessorId, so the same StageId can appear once per
            // preprocessor. NextStage holds another stage id but has no relationship configured.
            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.PreProcessorStageDto", b =>
                {
                    b.Property<Guid>("StageId");

                    b.Property<Guid>("ProcessorId");

                    b.Property<Guid?>("NextStage");

                    b.Property<int>("Status");

                    b.HasKey("StageId", "ProcessorId");

                    b.HasIndex("ProcessorId");

                    b.ToTable("PreProcessorStages");
                });

            // Processors rows belong optionally to an item and record Started, Finished and
            // Status.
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

            // Unlike the other stage entities, Started and Finished are non-nullable here, and the
            // table is named ProcessorStageDto rather than a plural name.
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

                    b.ToTable("ProcessorStageDto");
                });

            // ActionId is a non-nullable Guid here, matching the column that Up adds to
            // ProcessorsV2.
            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ProcessorV2Dto", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid>("ActionId");

                    b.Property<DateTimeOffset?>("Finished");

                    // With ValueGeneratedOnAdd and a database default, EF Core omits Indexed on
                    // insert when the property holds false, its CLR default. The database then
                    // supplies false, so both paths store the same value.
                    b.Property<bool>("Indexed")
                        .ValueGeneratedOnAdd()
                        .HasDefaultValue(false);

                    b.Property<Guid?>("ItemId");

                    // QueueId links each version-two processor to a queue as well as to an item,
                    // and both columns are indexed.
                    b.Property<Guid?>("QueueId");

                    b.Property<DateTimeOffset?>("Started");

                    b.Property<int>("Status");

                    b.HasKey("Id");

                    b.HasIndex("ItemId");

                    b.HasIndex("QueueId");

                    b.ToTable("ProcessorsV2");
                });

            // Version-two jobs mirror the preprocessor jobs: the composite index on StageId and
            // ProcessorId backs the composite foreign key to ProcessorStagesV2.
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

            // Version-two stages add Order, Started, Finished and an Indexed flag to the shape of
            // the preprocessor stages. Their key is again the pair of StageId and ProcessorId.
            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ProcessorV2StageDto", b =>
                {
                    b.Property<Guid>("StageId");

                    b.Property<Guid>("ProcessorId");

                    b.Property<DateTimeOffset?>("Finished");

                    // Same default handling as ProcessorV2Dto.Indexed: an insert with false lets
                    // the database default supply it.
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

            // Queues are indexed by Name and TypeId. Name is a string column with no length or
            // required setting in this model.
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

            // Restrict means deleting a queue that still has items fails instead of removing them,
            // so items must be moved or deleted first.
            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ItemDto", b =>
                {
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.QueueDto", "Queue")
                        .WithMany("Items")
                        .HasForeignKey("QueueId")
                        .OnDelete(DeleteBehavior.Restrict);

                    // Claimed is an owned type stored in its own Claims table, keyed by ItemId.
                    // Deleting an item cascades to its claim row, and claims are indexed by
                    // Timestamp.
                    b.OwnsOne("PriraTor.WebApps.Indexing.ReadModel.ClaimedDto", "Claimed", b1 =>
                        {
                            b1.Property<Guid>("ItemId");

                            b1.Property<DateTimeOffset>("Timestamp");

                            b1.Property<string>("UserId");

                            b1.HasIndex("Timestamp");

                            b1.ToTable("Claims");

                            b1.HasOne("PriraTor.WebApps.Indexing.ReadModel.ItemDto", "Item")
                                .WithOne("Claimed")
                                .HasForeignKey("PriraTor.WebApps.Indexing.ReadModel.ClaimedDto", "ItemId")
                                .OnDelete(DeleteBehavior.Cascade);
                        });

                    // File is the owned type whose Files table Up alters. The Created and Updated
                    // defaults below are the values Up sets, and Size defaults to zero on insert.
                    b.OwnsOne("PriraTor.WebApps.Indexing.ReadModel.FileDto", "File", b1 =>
                        {
                            b1.Property<Guid>("ItemId");

                            b1.Property<DateTimeOffset?>("Cached");

                            b1.Property<DateTimeOffset>("Created")
                                .ValueGeneratedOnAdd()
                                .HasDefaultValue(new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

                            b1.Property<Guid>("Id");

                            b1.Property<string>("Name");

                            // For a long property, an insert with 0 is omitted and the database
                            // default of 0 applies, so both give the same stored size.
                            b1.Property<long>("Size")
                                .ValueGeneratedOnAdd()
                                .HasDefaultValue(0L);

                            b1.Property<DateTimeOffset>("Updated")
                                .ValueGeneratedOnAdd()
                                .HasDefaultValue(new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

                            b1.HasIndex("Cached");

                            b1.HasIndex("Name");

                            b1.ToTable("Files");

                            b1.HasOne("PriraTor.WebApps.Indexing.ReadModel.ItemDto", "Item")
                                .WithOne("File")
                                .HasForeignKey("PriraTor.WebApps.Indexing.ReadModel.FileDto", "ItemId")
                                .OnDelete(DeleteBehavior.Cascade);
                        });
                });

            // Each list entry cascades away with its item. Deleting a queue still referenced by
            // list entries is restricted, as for items.
            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ListItemDto", b =>
                {
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.ItemDto", "Item")
                        .WithOne()
                        .HasForeignKey("PriraTor.WebApps.Indexing.ReadModel.ListItemDto", "ItemId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.QueueDto", "Queue")
                        .WithMany()
                        .HasForeignKey("QueueId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            // Preprocessors cascade from their item. The Parent link to a job has no explicit
            // delete behaviour, so EF Core's convention for an optional relationship applies.
            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.PreProcessorDto", b =>
                {
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.ItemDto", "Item")
                        .WithMany("PreProcessors")
                        .HasForeignKey("ItemId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.PreProcessorJobDto", "Parent")
                        .WithMany("Children")
                        .HasForeignKey("ParentId");
                });

            // Jobs cascade away when their stage row, identified by the pair of StageId and
            // ProcessorId, is deleted.
            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.PreProcessorJobDto", b =>
                {
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.PreProcessorStageDto", "Stage")
                        .WithMany("Jobs")
                        .HasForeignKey("StageId", "ProcessorId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Stages cascade from their preprocessor, so deleting an item cascades down through
            // preprocessors, stages and jobs.
            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.PreProcessorStageDto", b =>
                {
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.PreProcessorDto", "PreProcessor")
                        .WithMany("Stages")
                        .HasForeignKey("ProcessorId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Processors cascade from their item.
            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ProcessorDto", b =>
                {
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.ItemDto", "Item")
                        .WithMany("Processors")
                        .HasForeignKey("ItemId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Stages of the original processors cascade from their processor through the nullable
            // ProcessorId.
            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ProcessorStageDto", b =>
                {
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.ProcessorDto", "Processor")
                        .WithMany("Stages")
                        .HasForeignKey("ProcessorId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // A version-two processor cascades from both its item and its queue, so deleting
            // either parent removes it. This differs from Items and ListItems, whose queue link is
            // restricted.
            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ProcessorV2Dto", b =>
                {
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.ItemDto", "Item")
                        .WithMany("ProcesorsV2")
                        .HasForeignKey("ItemId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.QueueDto", "Queue")
                        .WithMany("ProcesorsV2")
                        .HasForeignKey("QueueId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Version-two jobs cascade from their stage through the composite StageId and
            // ProcessorId key.
            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ProcessorV2JobDto", b =>
                {
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.ProcessorV2StageDto", "Stage")
                        .WithMany("Jobs")
                        .HasForeignKey("StageId", "ProcessorId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Version-two stages cascade from their processor, which completes the chain from item
            // or queue down to jobs.
            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ProcessorV2StageDto", b =>
                {
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.ProcessorV2Dto", "Processor")
                        .WithMany("Stages")
                        .HasForeignKey("ProcessorId")
                        .OnDelete(DeleteBehavior.Cascade);
                });
#pragma warning restore 612, 618
        }
    }
}
