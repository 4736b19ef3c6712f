/*
 * Builds the relational schema for the indexing read model: a queue table, an item table, per-item
 * satellite tables for claims, files and list entries, and two processing hierarchies under each
 * item. Up creates the tables in dependency order, adds lookup indexes, and only then adds the one
 * foreign key that would otherwise be circular. Down breaks two foreign keys first so the tables
 * can then be dropped in the order it lists. BuildTargetModel records the entity model this schema
 * matches, and the next migration is worked out against that record.
 */
using System;
using PriraTor.WebApps.Indexing.ReadModel;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

// ReSharper disable once CheckNamespace
namespace PriraTor.WebApps.Indexing.ReadModel.SqlServer.Migrations
{
    /// <summary>
    /// The DbContext attribute ties this migration to IndexingSqlServerReadContext, so only that
    /// context's migration history applies or reverts it. The Migration attribute's id is the key
    /// recorded in the history table, and the ids sort in the order migrations are applied.
    /// </summary>
    [DbContext(typeof(IndexingSqlServerReadContext))]
    [Migration("20201214041214_Initial")]
    public class Initial : Migration
    {
        /// <summary>
        /// Creates tables so that every principal table exists before any table that points at it:
        /// Queues, then Items, then the item-owned tables, then the two processor trees. The single
        /// foreign key that closes a cycle is added at the end.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Queues is the root table and references nothing, so it is created first. Name is
            // nullable and not unique; it is indexed further down only to speed up lookups.
            migrationBuilder.CreateTable(
                name: "Queues",
                columns: table => new
                {
                    Id = table.Column<Guid>(nullable: false),
                    Name = table.Column<string>(nullable: true),
                    TypeId = table.Column<Guid>(nullable: false),
                    Status = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Queues", x => x.Id);
                });

            // Every item belongs to exactly one queue, because QueueId is non-null. Indexed stays
            // null until a value is written, and Version is a plain integer column with no
            // concurrency setting in this schema.
            migrationBuilder.CreateTable(
                name: "Items",
                columns: table => new
                {
                    Id = table.Column<Guid>(nullable: false),
                    Added = table.Column<DateTimeOffset>(nullable: false),
                    Status = table.Column<int>(nullable: false),
                    QueueId = table.Column<Guid>(nullable: false),
                    Version = table.Column<int>(nullable: false),
                    Indexed = table.Column<DateTimeOffset>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Items", x => x.Id);
                    // Restrict means deleting a Queues row fails while any Items row still has its
                    // Id in QueueId. Items must be deleted or moved to another queue first.
                    table.ForeignKey(
                        name: "FK_Items_Queues_QueueId",
                        column: x => x.QueueId,
                        principalTable: "Queues",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Restrict);
                });

            // Claims holds at most one row per item, because ItemId is both the primary key and
            // the foreign key. UserId is nullable, so a row can exist without a user.
            migrationBuilder.CreateTable(
                name: "Claims",
                columns: table => new
                {
                    UserId = table.Column<string>(nullable: true),
                    Timestamp = table.Column<DateTimeOffset>(nullable: false),
                    ItemId = table.Column<Guid>(nullable: false)
                },
                constraints: table =>
                {
                    // Keying on ItemId rather than on a separate id is what makes the claim
                    // one-to-one with its item. A second claim insert for the same item is
                    // rejected as a duplicate key.
                    table.PrimaryKey("PK_Claims", x => x.ItemId);
                    table.ForeignKey(
                        name: "FK_Claims_Items_ItemId",
                        column: x => x.ItemId,
                        principalTable: "Items",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Files also has one row per item keyed by ItemId. Its own Id column is a plain
            // non-key Guid, so two rows may share an Id value. Created and Updated default to one
            // constant timestamp written into the column definition, not to the time the row is
            // inserted, and Size defaults to 0.
            migrationBuilder.CreateTable(
                name: "Files",
                columns: table => new
                {
                    Id = table.Column<Guid>(nullable: false),
                    Name = table.Column<string>(nullable: true),
                    Created = table.Column<DateTimeOffset>(nullable: false, defaultValue: new DateTimeOffset(new DateTime(2020, 12, 14, 4, 12, 14, 196, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    Updated = table.Column<DateTimeOffset>(nullable: false, defaultValue: new DateTimeOffset(new DateTime(2020, 12, 14, 4, 12, 14, 198, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    Cached = table.Column<DateTimeOffset>(nullable: true),
                    Size = table.Column<long>(nullable: false, defaultValue: 0L),
                    ItemId = table.Column<Guid>(nullable: false)
                },
                constraints: table =>
                {
                    // The primary key is ItemId, not Id, so the row is found through its item.
                    // Deleting the item cascades to this row.
                    table.PrimaryKey("PK_Files", x => x.ItemId);
                    table.ForeignKey(
                        name: "FK_Files_Items_ItemId",
                        column: x => x.ItemId,
                        principalTable: "Items",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // ListItems is a third one-to-one extension of Items, keyed by ItemId. It also repeats
            // QueueId with its own foreign key, so the queue can be filtered without joining
            // Items. PreProcessorId and SplitJobId are nullable Guids with no foreign key here,
            // only indexes.
            migrationBuilder.CreateTable(
                name: "ListItems",
                columns: table => new
                {
                    ItemId = table.Column<Guid>(nullable: false),
                    QueueId = table.Column<Guid>(nullable: false),
                    PreProcessorId = table.Column<Guid>(nullable: true),
                    SplitJobId = table.Column<Guid>(nullable: true),
                    SplitJobTime = table.Column<DateTimeOffset>(nullable: true)
                },
                constraints: table =>
                {
                    // Because ItemId is both key and foreign key, each item has at most one list
                    // entry.
                    table.PrimaryKey("PK_ListItems", x => x.ItemId);
                    table.ForeignKey(
                        name: "FK_ListItems_Items_ItemId",
                        column: x => x.ItemId,
                        principalTable: "Items",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Like Items, a list entry blocks deletion of its queue. Deleting the item
                    // instead removes the entry through the cascade just above.
                    table.ForeignKey(
                        name: "FK_ListItems_Queues_QueueId",
                        column: x => x.QueueId,
                        principalTable: "Queues",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Restrict);
                });

            // Processors rows belong to an item through a nullable ItemId. A row with a null
            // ItemId is allowed and simply has no parent item.
            migrationBuilder.CreateTable(
                name: "Processors",
                columns: table => new
                {
                    Id = table.Column<Guid>(nullable: false),
                    ItemId = table.Column<Guid>(nullable: true),
                    Status = table.Column<int>(nullable: false),
                    Started = table.Column<DateTimeOffset>(nullable: true),
                    Finished = table.Column<DateTimeOffset>(nullable: true)
                },
                constraints: table =>
                {
                    // Cascade means deleting an item deletes its processors, and from there their
                    // stage rows in ProcessorStageDto.
                    table.PrimaryKey("PK_Processors", x => x.Id);
                    table.ForeignKey(
                        name: "FK_Processors_Items_ItemId",
                        column: x => x.ItemId,
                        principalTable: "Items",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Unlike the other tables, this one is named after the entity type. Started and
            // Finished are non-null, so both must be supplied whenever a stage row is written.
            // ProcessorId is nullable, so a stage may exist without a processor.
            migrationBuilder.CreateTable(
                name: "ProcessorStageDto",
                columns: table => new
                {
                    Id = table.Column<Guid>(nullable: false),
                    Started = table.Column<DateTimeOffset>(nullable: false),
                    Finished = table.Column<DateTimeOffset>(nullable: false),
                    ProcessorId = table.Column<Guid>(nullable: true),
                    StageId = table.Column<Guid>(nullable: false),
                    Status = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    // Deleting a Processors row cascades to its stage rows. Any stage row with a
                    // null ProcessorId is unaffected.
                    table.PrimaryKey("PK_ProcessorStageDto", x => x.Id);
                    table.ForeignKey(
                        name: "FK_ProcessorStageDto_Processors_ProcessorId",
                        column: x => x.ProcessorId,
                        principalTable: "Processors",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // PreProcessors forms a tree. Each one hangs off an item through ItemId, or off a
            // parent job through ParentId. The ParentId foreign key cannot be declared yet because
            // PreProcessorJobs does not exist, and that table itself depends on PreProcessors
            // through PreProcessorStages.
            migrationBuilder.CreateTable(
                name: "PreProcessors",
                columns: table => new
                {
                    Id = table.Column<Guid>(nullable: false),
                    ItemId = table.Column<Guid>(nullable: true),
                    Status = table.Column<int>(nullable: false),
                    Started = table.Column<DateTimeOffset>(nullable: true),
                    Finished = table.Column<DateTimeOffset>(nullable: true),
                    ParentId = table.Column<Guid>(nullable: true)
                },
                constraints: table =>
                {
                    // Deleting an item cascades to its pre-processors, then to their stages, then
                    // to those stages' jobs.
                    table.PrimaryKey("PK_PreProcessors", x => x.Id);
                    table.ForeignKey(
                        name: "FK_PreProcessors_Items_ItemId",
                        column: x => x.ItemId,
                        principalTable: "Items",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // A stage is identified by the pair (StageId, ProcessorId), so the same StageId may
            // appear once under each pre-processor. NextStage is a nullable Guid with no foreign
            // key, so nothing in the database checks that it names an existing stage.
            migrationBuilder.CreateTable(
                name: "PreProcessorStages",
                columns: table => new
                {
                    StageId = table.Column<Guid>(nullable: false),
                    Status = table.Column<int>(nullable: false),
                    NextStage = table.Column<Guid>(nullable: true),
                    ProcessorId = table.Column<Guid>(nullable: false)
                },
                constraints: table =>
                {
                    // In the composite key StageId comes first. For that reason ProcessorId gets
                    // its own index below, so a pre-processor's stages can be found without
                    // scanning.
                    table.PrimaryKey("PK_PreProcessorStages", x => new { x.StageId, x.ProcessorId });
                    table.ForeignKey(
                        name: "FK_PreProcessorStages_PreProcessors_ProcessorId",
                        column: x => x.ProcessorId,
                        principalTable: "PreProcessors",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Jobs are the lowest level of the pre-processor tree. Each job points at one stage
            // through the same two columns that make up the stage's key.
            migrationBuilder.CreateTable(
                name: "PreProcessorJobs",
                columns: table => new
                {
                    Started = table.Column<DateTimeOffset>(nullable: true),
                    Finished = table.Column<DateTimeOffset>(nullable: true),
                    Status = table.Column<int>(nullable: false),
                    Id = table.Column<Guid>(nullable: false),
                    StageId = table.Column<Guid>(nullable: false),
                    ProcessorId = table.Column<Guid>(nullable: false)
                },
                constraints: table =>
                {
                    // A job has its own Guid key, so several jobs may belong to the same stage.
                    table.PrimaryKey("PK_PreProcessorJobs", x => x.Id);
                    // This foreign key has to name both columns because the stage key is
                    // composite. Deleting a stage cascades to all of its jobs.
                    table.ForeignKey(
                        name: "FK_PreProcessorJobs_PreProcessorStages_StageId_ProcessorId",
                        columns: x => new { x.StageId, x.ProcessorId },
                        principalTable: "PreProcessorStages",
                        principalColumns: new[] { "StageId", "ProcessorId" },
                        onDelete: ReferentialAction.Cascade);
                });

            // The remaining indexes cover every foreign-key column, plus the columns the read
            // model filters or sorts on, such as Added, Status, Cached, Name and SplitJobTime.
            // None of them is unique, so duplicate values are allowed.
            migrationBuilder.CreateIndex(
                name: "IX_Claims_Timestamp",
                table: "Claims",
                column: "Timestamp");

            migrationBuilder.CreateIndex(
                name: "IX_Files_Cached",
                table: "Files",
                column: "Cached");

            migrationBuilder.CreateIndex(
                name: "IX_Files_Name",
                table: "Files",
                column: "Name");

            migrationBuilder.CreateIndex(
                name: "IX_Items_Added",
                table: "Items",
                column: "Added");

            // SQL Server does not index foreign-key columns by itself, so without this index a
            // queue delete check and a per-queue item lookup would both scan Items.
            migrationBuilder.CreateIndex(
                name: "IX_Items_QueueId",
                table: "Items",
                column: "QueueId");

            migrationBuilder.CreateIndex(
                name: "IX_Items_Status",
                table: "Items",
                column: "Status");

            // PreProcessorId and SplitJobId in ListItems have no foreign key, so these indexes
            // serve only lookups. Values that match no row are not rejected.
            migrationBuilder.CreateIndex(
                name: "IX_ListItems_PreProcessorId",
                table: "ListItems",
                column: "PreProcessorId");

            migrationBuilder.CreateIndex(
                name: "IX_ListItems_QueueId",
                table: "ListItems",
                column: "QueueId");

            migrationBuilder.CreateIndex(
                name: "IX_ListItems_SplitJobId",
                table: "ListItems",
                column: "SplitJobId");

            migrationBuilder.CreateIndex(
                name: "IX_ListItems_SplitJobTime",
                table: "ListItems",
                column: "SplitJobTime");

            // The column order matches the composite foreign key, so the index covers the join
            // from jobs to their stage.
            migrationBuilder.CreateIndex(
                name: "IX_PreProcessorJobs_StageId_ProcessorId",
                table: "PreProcessorJobs",
                columns: new[] { "StageId", "ProcessorId" });

            migrationBuilder.CreateIndex(
                name: "IX_PreProcessors_ItemId",
                table: "PreProcessors",
                column: "ItemId");

            migrationBuilder.CreateIndex(
                name: "IX_PreProcessors_ParentId",
                table: "PreProcessors",
                column: "ParentId");

            // Needed because the stage key's leading column is StageId. Cascade deletes from
            // PreProcessors, and lookups of a pre-processor's stages, both search by ProcessorId
            // alone.
            migrationBuilder.CreateIndex(
                name: "IX_PreProcessorStages_ProcessorId",
                table: "PreProcessorStages",
                column: "ProcessorId");

            migrationBuilder.CreateIndex(
                name: "IX_Processors_ItemId",
                table: "Processors",
                column: "ItemId");

            migrationBuilder.CreateIndex(
                name: "IX_ProcessorStageDto_ProcessorId",
                table: "ProcessorStageDto",
                column: "ProcessorId");

            // Queue names are indexed but not unique. Lookups by name may therefore return several
            // rows or, if Name is null, none.
            migrationBuilder.CreateIndex(
                name: "IX_Queues_Name",
                table: "Queues",
                column: "Name");

            migrationBuilder.CreateIndex(
                name: "IX_Queues_TypeId",
                table: "Queues",
                column: "TypeId");

            // This is added last because it closes the cycle PreProcessors → PreProcessorStages →
            // PreProcessorJobs → PreProcessors, which could not be declared when PreProcessors was
            // created. Restrict means a job cannot be deleted while any pre-processor still names
            // it as its parent.
            migrationBuilder.AddForeignKey(
                name: "FK_PreProcessors_PreProcessorJobs_ParentId",
                table: "PreProcessors",
                column: "ParentId",
                principalTable: "PreProcessorJobs",
                principalColumn: "Id",
                onDelete: ReferentialAction.Restrict);
        }

        /// <summary>
        /// Reverts Up by removing its foreign keys and tables. The two foreign keys are dropped
        /// first so that Items and PreProcessorStages can be dropped before the tables listed after
        /// them.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Removing the link from PreProcessors to Items lets Items be dropped below while
            // PreProcessors still exists.
            migrationBuilder.DropForeignKey(
                name: "FK_PreProcessors_Items_ItemId",
                table: "PreProcessors");

            migrationBuilder.DropForeignKey(
                name: "FK_PreProcessorJobs_PreProcessorStages_StageId_ProcessorId",
                table: "PreProcessorJobs");

            // The item-owned tables and the processor tables reference Items, so they go before
            // Items. ProcessorStageDto goes before Processors for the same reason.
            migrationBuilder.DropTable(
                name: "Claims");

            migrationBuilder.DropTable(
                name: "Files");

            migrationBuilder.DropTable(
                name: "ListItems");

            migrationBuilder.DropTable(
                name: "ProcessorStageDto");

            migrationBuilder.DropTable(
                name: "Processors");

            // By this point every remaining reference to Items has been dropped, either as a table
            // or as the foreign key above. Queues follows once Items and ListItems are gone.
            migrationBuilder.DropTable(
                name: "Items");

            migrationBuilder.DropTable(
                name: "Queues");

            // PreProcessorStages can be dropped while PreProcessorJobs still exists because the
            // jobs' foreign key to it was removed at the start of Down.
            migrationBuilder.DropTable(
                name: "PreProcessorStages");

            migrationBuilder.DropTable(
                name: "PreProcessors");

            // PreProcessorJobs is dropped last. The only table that pointed at it, PreProcessors
            // through ParentId, has already been dropped together with that foreign key.
            migrationBuilder.DropTable(
                name: "PreProcessorJobs");
        }

        /// <summary>
        /// Describes the entity model as it stands after this migration: entity types by full name,
        /// properties, keys, indexes, owned types and relationships. EF Core compares this model
        /// with the context's model when it works out the next migration.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // MaxIdentifierLength 128 is SQL Server's limit on identifier names. The
            // identity-column strategy applies only to numeric keys, and every key in this model
            // is a Guid.
            modelBuilder
                .HasAnnotation("ProductVersion", "2.1.14-servicing-32113")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            // ValueGeneratedOnAdd on a Guid key tells EF Core to supply the Id on insert when the
            // entity does not set one.
            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ItemDto", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<DateTimeOffset>("Added");

                    b.Property<DateTimeOffset?>("Indexed");

                    // The CLR type is a nullable Guid, but IsRequired makes the column non-null.
                    // That matches the non-null QueueId column created in Up.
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

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ListItemDto", b =>
                {
                    // ListItemDto has no ValueGeneratedOnAdd on its key, because ItemId is copied
                    // from the item it extends rather than generated.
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

            // ItemId and ParentId are both optional here, which matches the two nullable columns
            // in Up. A pre-processor can sit under an item, under a parent job, or under neither.
            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.PreProcessorDto", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<DateTimeOffset?>("Finished");

                    b.Property<Guid?>("ItemId");

                    // ParentId is declared here with an index. Its relationship to
                    // PreProcessorJobDto is configured further down, in the relationship section
                    // for this entity.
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

                    // The index order (StageId, ProcessorId) matches the stage key, so the
                    // job-to-stage join uses it directly.
                    b.HasIndex("StageId", "ProcessorId");

                    b.ToTable("PreProcessorJobs");
                });

            // Neither key column has value generation, so both StageId and ProcessorId must be set
            // before a stage is inserted.
            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.PreProcessorStageDto", b =>
                {
                    b.Property<Guid>("StageId");

                    b.Property<Guid>("ProcessorId");

                    b.Property<Guid?>("NextStage");

                    b.Property<int>("Status");

                    // The composite key is what lets the same StageId appear under different
                    // pre-processors, and it is what the jobs' two-column foreign key points at.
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

            // Started and Finished use the non-nullable DateTimeOffset type, while ProcessorId is
            // optional. That matches the column nullability in Up.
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

                    // The entity is mapped to a table named ProcessorStageDto, so queries against
                    // this entity go to that table name.
                    b.ToTable("ProcessorStageDto");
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

            // Relationships are declared after all entities so that every referenced type is
            // already known. Items belong to a queue through the required QueueId, and deletion is
            // restricted the same way as in Up.
            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ItemDto", b =>
                {
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.QueueDto", "Queue")
                        .WithMany("Items")
                        .HasForeignKey("QueueId")
                        .OnDelete(DeleteBehavior.Restrict);

                    // ClaimedDto is an owned type of ItemDto, stored in its own Claims table and
                    // keyed by the owner's ItemId. It has no identity apart from its item and is
                    // deleted with it.
                    b.OwnsOne("PriraTor.WebApps.Indexing.ReadModel.ClaimedDto", "Claimed", b1 =>
                        {
                            b1.Property<Guid>("ItemId");

                            b1.Property<DateTimeOffset>("Timestamp");

                            b1.Property<string>("UserId");

                            // The Timestamp index is declared inside the owned type because the
                            // column lives in Claims rather than in Items.
                            b1.HasIndex("Timestamp");

                            b1.ToTable("Claims");

                            b1.HasOne("PriraTor.WebApps.Indexing.ReadModel.ItemDto", "Item")
                                .WithOne("Claimed")
                                .HasForeignKey("PriraTor.WebApps.Indexing.ReadModel.ClaimedDto", "ItemId")
                                .OnDelete(DeleteBehavior.Cascade);
                        });

                    // FileDto is owned the same way, stored in Files with ItemId as its key, so an
                    // item has at most one file record.
                    b.OwnsOne("PriraTor.WebApps.Indexing.ReadModel.FileDto", "File", b1 =>
                        {
                            b1.Property<Guid>("ItemId");

                            b1.Property<DateTimeOffset?>("Cached");

                            // ValueGeneratedOnAdd together with HasDefaultValue means EF Core
                            // leaves the column out of the insert when the property still holds
                            // its CLR default. SQL Server then fills in the constant default, and
                            // the same happens for Updated.
                            b1.Property<DateTimeOffset>("Created")
                                .ValueGeneratedOnAdd()
                                .HasDefaultValue(new DateTimeOffset(new DateTime(2020, 12, 14, 4, 12, 14, 196, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

                            b1.Property<Guid>("Id");

                            b1.Property<string>("Name");

                            // Size follows the same rule: a Size of 0 is omitted on insert and the
                            // database default of 0 is stored, which gives the same result.
                            b1.Property<long>("Size")
                                .ValueGeneratedOnAdd()
                                .HasDefaultValue(0L);

                            b1.Property<DateTimeOffset>("Updated")
                                .ValueGeneratedOnAdd()
                                .HasDefaultValue(new DateTimeOffset(new DateTime(2020, 12, 14, 4, 12, 14, 198, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

                            b1.HasIndex("Cached");

                            b1.HasIndex("Name");

                            b1.ToTable("Files");

                            b1.HasOne("PriraTor.WebApps.Indexing.ReadModel.ItemDto", "Item")
                                .WithOne("File")
                                .HasForeignKey("PriraTor.WebApps.Indexing.ReadModel.FileDto", "ItemId")
                                .OnDelete(DeleteBehavior.Cascade);
                        });
                });

            // List entries are one-to-one with items, through the shared ItemId key. WithOne()
            // with no argument means ItemDto has no navigation back to its list entry.
            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ListItemDto", b =>
                {
                    // Cascade here matches the foreign key in Up, so removing an item through EF
                    // Core also removes its list entry.
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.ItemDto", "Item")
                        .WithOne()
                        .HasForeignKey("PriraTor.WebApps.Indexing.ReadModel.ListItemDto", "ItemId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // This is a separate many-to-one link to the queue with no navigation on
                    // QueueDto. Deletion is restricted, as for items.
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.QueueDto", "Queue")
                        .WithMany()
                        .HasForeignKey("QueueId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.PreProcessorDto", b =>
                {
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.ItemDto", "Item")
                        .WithMany("PreProcessors")
                        .HasForeignKey("ItemId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // No OnDelete is given for this optional relationship. The database side
                    // matches the Restrict foreign key added at the end of Up, so a job that still
                    // has child pre-processors cannot be deleted in the database.
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.PreProcessorJobDto", "Parent")
                        .WithMany("Children")
                        .HasForeignKey("ParentId");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.PreProcessorJobDto", b =>
                {
                    // The two-column foreign key must list StageId and ProcessorId in the same
                    // order as the stage's composite key.
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.PreProcessorStageDto", "Stage")
                        .WithMany("Jobs")
                        .HasForeignKey("StageId", "ProcessorId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.PreProcessorStageDto", b =>
                {
                    // Stages hang off a pre-processor through ProcessorId, which is both part of
                    // their key and their foreign key. Removing the pre-processor removes its
                    // stages and, in turn, their jobs.
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.PreProcessorDto", "PreProcessor")
                        .WithMany("Stages")
                        .HasForeignKey("ProcessorId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ProcessorDto", b =>
                {
                    // Processors are an optional many-to-one child of an item, reached through
                    // ItemDto.Processors. They are deleted with the item.
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.ItemDto", "Item")
                        .WithMany("Processors")
                        .HasForeignKey("ItemId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ProcessorStageDto", b =>
                {
                    // Stage rows of a processor are deleted with it. Rows whose ProcessorId is
                    // null stay, because the relationship is optional.
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.ProcessorDto", "Processor")
                        .WithMany("Stages")
                        .HasForeignKey("ProcessorId")
                        .OnDelete(DeleteBehavior.Cascade);
                });
        }
    }
}
