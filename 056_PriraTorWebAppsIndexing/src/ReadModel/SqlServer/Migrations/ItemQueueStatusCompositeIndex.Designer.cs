using System;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.SqlServer;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace PriraTor.WebApps.Indexing.ReadModel.SqlServer.Migrations
{
    [DbContext(typeof(IndexingSqlServerReadContext))]
    [Migration("20210312025749_ItemQueueStatusCompositeIndex")]
    public class ItemQueueStatusCompositeIndex : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateIndex(
                name: "IX_Items_Status_QueueId_Added",
                table: "Items",
                columns: new[] { "Status", "QueueId", "Added" });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropIndex(
                name: "IX_Items_Status_QueueId_Added",
                table: "Items");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            modelBuilder
                .HasAnnotation("ProductVersion", "2.1.14-servicing-32113")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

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

                    b.HasIndex("Status", "QueueId", "Added");

                    b.ToTable("Items");
                });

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
                    b.Property<Guid>("StageId");

                    b.Property<Guid>("ProcessorId");

                    b.Property<Guid?>("NextStage");

                    b.Property<int>("Status");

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

                    b.ToTable("ProcessorStageDto");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ProcessorV2Dto", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid>("ActionId");

                    b.Property<DateTimeOffset?>("Finished");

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

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.ItemDto", b =>
                {
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.QueueDto", "Queue")
                        .WithMany("Items")
                        .HasForeignKey("QueueId")
                        .OnDelete(DeleteBehavior.Restrict);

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

                    b.OwnsOne("PriraTor.WebApps.Indexing.ReadModel.FileDto", "File", b1 =>
                        {
                            b1.Property<Guid>("ItemId");

                            b1.Property<DateTimeOffset?>("Cached");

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
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.ItemDto", "Item")
                        .WithOne()
                        .HasForeignKey("PriraTor.WebApps.Indexing.ReadModel.ListItemDto", "ItemId")
                        .OnDelete(DeleteBehavior.Cascade);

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

                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.PreProcessorJobDto", "Parent")
                        .WithMany("Children")
                        .HasForeignKey("ParentId");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.PreProcessorJobDto", b =>
                {
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.PreProcessorStageDto", "Stage")
                        .WithMany("Jobs")
                        .HasForeignKey("StageId", "ProcessorId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.PreProcessorStageDto", b =>
                {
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
