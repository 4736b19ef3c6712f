/*
 * Adds a MetadataValue table of key/value pairs tied to rows of Items, plus two hand-written SQL
 * Server covering indexes, and records the full entity model as it stands once that schema is in
 * place. Up builds the table, its foreign key and the EF index first, and only then runs the raw
 * SQL, because the second statement targets the new table. Down drops the table, which takes its
 * indexes with it, then removes the Items index by name. BuildTargetModel shares no state with Up
 * or Down; it only describes entities, keys, indexes and relationships to EF.
 */
using System;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using PriraTor.WebApps.Indexing.ReadModel.SqlServer;

namespace PriraTor.WebApps.Indexing.ReadModel.SqlServer.Migrations
{
    /// <summary>
    /// The DbContext attribute binds this migration to IndexingSqlServerReadContext, and the
    /// Migration attribute gives its ID. EF orders migrations by that ID and records it in its
    /// history table once Up succeeds.
    /// </summary>
    [DbContext(typeof(IndexingSqlServerReadContext))]
    [Migration("20210914223436_MetadataValues")]
    public class MetadataValues : Migration
    {
        /// <summary>
        /// EF runs these operations in the order they are added, so the table must come before any
        /// index that refers to MetadataValue.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Id has no database default, so every row must arrive with an Id already set. The
            // model below marks it ValueGeneratedOnAdd, so EF supplies the Guid on insert.
            // FieldKey and FieldValue have no length limit, so on SQL Server they become
            // nvarchar(max).
            migrationBuilder.CreateTable(
                name: "MetadataValue",
                columns: table => new
                {
                    Id = table.Column<Guid>(nullable: false),
                    ItemId = table.Column<Guid>(nullable: false),
                    FieldKey = table.Column<string>(nullable: true),
                    FieldValue = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    // SQL Server makes the primary key clustered by default, so rows are
                    // physically ordered by Id.
                    table.PrimaryKey("PK_MetadataValue", x => x.Id);
                    // Every value must point at an existing Items row. Deleting an item deletes
                    // all its metadata values in the database, without EF having to load them.
                    table.ForeignKey(
                        name: "FK_MetadataValue_Items_ItemId",
                        column: x => x.ItemId,
                        principalTable: "Items",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // This is the index the model declares for the foreign key column, so later model
            // diffs see it as already present.
            migrationBuilder.CreateIndex(
                name: "IX_MetadataValue_ItemId",
                table: "MetadataValue",
                column: "ItemId");

            // Covering index keyed on QueueId that also stores Added, Version, Status and Indexed
            // in its leaf rows. A query that filters Items by queue and reads only those columns
            // is answered from the index, without lookups into the clustered table. Because it is
            // raw SQL, it has no entry in BuildTargetModel, so EF is unaware of it. Its name
            // differs from IX_Items_QueueId, the name the convention gives the model's QueueId
            // index, so the two do not clash.
            migrationBuilder.Sql(
            $@" CREATE NONCLUSTERED INDEX [IX_Items_Queue]
                                    ON [dbo].[Items] ([QueueId])
                                    INCLUDE ([Added],[Version],[Status],[Indexed])");

            // Keyed on ItemId, with FieldKey and FieldValue as included columns, so fetching every
            // key/value pair of one item reads only this index. The two strings sit in INCLUDE
            // rather than in the key because SQL Server does not allow nvarchar(max) columns as
            // index key columns. With ONLINE = OFF the table is locked while the index builds,
            // which costs nothing here because the table was just created and is empty.
            migrationBuilder.Sql(
                $@" CREATE NONCLUSTERED INDEX [IX_MetadataValue_FieldKey] ON [dbo].[MetadataValue] ([ItemId] ASC) INCLUDE (
	                                [FieldKey],
	                                [FieldValue]
	                                )
	                                WITH (
			                                PAD_INDEX = OFF,
			                                STATISTICS_NORECOMPUTE = OFF,
			                                SORT_IN_TEMPDB = OFF,
			                                DROP_EXISTING = OFF,
			                                ONLINE = OFF,
			                                ALLOW_ROW_LOCKS = ON,
			                                ALLOW_PAGE_LOCKS = ON
			                                ) ON [PRIMARY]
                                ");
        }

        /// <summary>
        /// Reverses Up. The two statements touch unrelated objects, so neither depends on the other
        /// having run first.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also drops every index on it, including IX_MetadataValue_ItemId
            // and the raw IX_MetadataValue_FieldKey, along with its foreign key to Items, so none
            // of them needs a separate drop.
            migrationBuilder.DropTable(
                name: "MetadataValue");

            // With IF EXISTS, this step does nothing when IX_Items_Queue is already gone, instead
            // of failing the rollback.
            migrationBuilder.Sql(
    "Drop INDEX IF EXISTS IX_Items_Queue on Items");
        }
        /// <summary>
        /// Describes the whole entity model as it stands after Up, and EF builds the migration's
        /// TargetModel from it. Entities are named by string rather than by CLR type, and warnings
        /// about obsolete members are silenced, so later changes to the classes do not alter what
        /// this migration describes.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // A MaxIdentifierLength of 128 matches SQL Server's limit on identifier length, which
            // EF applies to the names it generates. The IdentityColumn strategy affects only
            // integer keys, and every key in this model is a Guid.
            modelBuilder
                .HasAnnotation("ProductVersion", "2.1.14-servicing-32113")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            // Id is generated on add, which for a Guid key on SQL Server means EF creates a
            // sequential Guid on the client side.
            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ItemDto", b =>
                {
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

                    // Index column order is Status, QueueId, Added. It serves filters on Status
                    // alone, on Status and QueueId, or on all three with rows ordered by Added.
                    // Queue-only filters use the QueueId index instead.
                    b.HasIndex("Status", "QueueId", "Added");

                    b.ToTable("Items");
                });

            // ItemId is both the primary key and the foreign key to Items (wired up further down),
            // so each item has at most one list row.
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

            // The model side of the table Up creates. Only the ItemId index appears here, because
            // the raw SQL indexes are not part of the model.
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

                    // Supports fetching an item's notes filtered by the Removed flag with a single
                    // seek on both columns.
                    b.HasIndex("ItemId", "Removed");

                    b.ToTable("Notes");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.PreProcessorDto", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<DateTimeOffset?>("Finished");

                    // ItemId and ParentId are both nullable, so a preprocessor can hang off an
                    // item, off a parent job, both, or neither.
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

                    // Column order matches the composite foreign key to PreProcessorStages, so a
                    // stage's jobs are found with one seek.
                    b.HasIndex("StageId", "ProcessorId");

                    b.ToTable("PreProcessorJobs");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.PreProcessorStageDto", b =>
                {
                    b.Property<Guid>("StageId");

                    b.Property<Guid>("ProcessorId");

                    b.Property<Guid?>("NextStage");

                    b.Property<int>("Status");

                    // The same StageId can repeat under different processors, but each pair is
                    // unique. For example, stage S under processors P1 and P2 gives two rows, (S,
                    // P1) and (S, P2).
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

                    // Unlike the other stage and job tables, Started and Finished are non-nullable
                    // here, so every row stores a value for both.
                    b.Property<DateTimeOffset>("Finished");

                    b.Property<Guid?>("ProcessorId");

                    b.Property<Guid>("StageId");

                    b.Property<DateTimeOffset>("Started");

                    b.Property<int>("Status");

                    b.HasKey("Id");

                    b.HasIndex("ProcessorId");

                    b.ToTable("ProcessorStageDto");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ProcessorV2Dto", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid>("ActionId");

                    b.Property<DateTimeOffset?>("Finished");

                    // With ValueGeneratedOnAdd and a default of false, EF leaves Indexed out of
                    // the INSERT when the property holds the CLR default false, and the database
                    // default fills it in. The stored result is false either way.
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

            // Name is indexed but not unique, so two queues may share a name.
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

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ItemDto", b =>
                {
                    // Restrict means that deleting a queue that still has items fails with a
                    // foreign key error instead of removing the items. Its items must be moved or
                    // deleted first.
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.QueueDto", "Queue")
                        .WithMany("Items")
                        .HasForeignKey("QueueId")
                        .OnDelete(DeleteBehavior.Restrict);

                    // Claimed is an owned type stored in its own Claims table, keyed by ItemId. An
                    // item therefore has at most one claim row, and deleting the item deletes the
                    // claim.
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

                    // File is also owned and lives in the Files table, keyed by ItemId. Its Id
                    // property is an ordinary column, not the key.
                    b.OwnsOne("PriraTor.WebApps.Indexing.ReadModel.FileDto", "File", b1 =>
                        {
                            b1.Property<Guid>("ItemId");

                            b1.Property<DateTimeOffset?>("Cached");

                            // Created and Updated default in the database to the minimum
                            // DateTimeOffset at offset zero, and Size below defaults to 0. A row
                            // inserted with these properties at their CLR defaults takes the
                            // database defaults, which equal those same values.
                            b1.Property<DateTimeOffset>("Created")
                                .ValueGeneratedOnAdd()
                                .HasDefaultValue(new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

                            b1.Property<Guid>("Id");

                            b1.Property<string>("Name");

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

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ListItemDto", b =>
                {
                    // WithOne() has no argument, so ItemDto has no navigation back to its list
                    // row. Cascade removes the list row together with its item.
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.ItemDto", "Item")
                        .WithOne()
                        .HasForeignKey("PriraTor.WebApps.Indexing.ReadModel.ListItemDto", "ItemId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // As with Items, list rows block deletion of their queue.
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.QueueDto", "Queue")
                        .WithMany()
                        .HasForeignKey("QueueId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            // Matches the foreign key Up creates (ReferentialAction.Cascade there, Cascade here)
            // and exposes it on ItemDto as MetadataValues.
            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.MetadataValueDto", b =>
                {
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
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.ItemDto", "Item")
                        .WithMany("PreProcessors")
                        .HasForeignKey("ItemId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // No OnDelete is given for this optional relationship, so EF's default for
                    // nullable foreign keys applies. EF sets ParentId to null on tracked children,
                    // while the database constraint itself takes no action.
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.PreProcessorJobDto", "Parent")
                        .WithMany("Children")
                        .HasForeignKey("ParentId");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.PreProcessorJobDto", b =>
                {
                    // The composite foreign key (StageId, ProcessorId) must match the key of
                    // PreProcessorStages column for column and in the same order.
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.PreProcessorStageDto", "Stage")
                        .WithMany("Jobs")
                        .HasForeignKey("StageId", "ProcessorId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.PreProcessorStageDto", b =>
                {
                    // Deleting a preprocessor cascades to its stages, and through the rule above,
                    // on to their jobs.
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

            // ProcessorId is nullable, so a stage may exist without a processor. When one is set,
            // deleting that processor deletes the stage.
            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ProcessorStageDto", b =>
                {
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.ProcessorDto", "Processor")
                        .WithMany("Stages")
                        .HasForeignKey("ProcessorId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Both foreign keys are nullable, so a V2 processor may belong to an item, a queue,
            // both, or neither. It is removed together with its item.
            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ProcessorV2Dto", b =>
                {
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.ItemDto", "Item")
                        .WithMany("ProcesorsV2")
                        .HasForeignKey("ItemId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // Unlike Items and ListItems, V2 processors do not block queue deletion:
                    // deleting a queue deletes its V2 processors.
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.QueueDto", "Queue")
                        .WithMany("ProcesorsV2")
                        .HasForeignKey("QueueId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ProcessorV2JobDto", b =>
                {
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.ProcessorV2StageDto", "Stage")
                        .WithMany("Jobs")
                        .HasForeignKey("StageId", "ProcessorId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Completes the V2 chain: deleting a ProcessorV2 cascades to its stages, and each
            // stage cascades to its jobs through the composite key above.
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
