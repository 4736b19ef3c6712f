#pragma warning disable 1591
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Indexing.ReadModel.SqlServer.Migrations
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(global::PriraTor.WebApps.Indexing.ReadModel.SqlServer.IndexingSqlServerReadContext))]
    [global::Microsoft.EntityFrameworkCore.Migrations.Migration("20241122011509_PreProcessorQueue")]
    public class PreProcessorQueue : global::Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        /// <inheritdoc />
        protected override void Up(global::Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<global::System.Guid>(
                name: "QueueId",
                table: "PreProcessors",
                type: "uniqueidentifier",
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "IX_PreProcessors_QueueId",
                table: "PreProcessors",
                column: "QueueId");

            migrationBuilder.AddForeignKey(
                name: "FK_PreProcessors_Queues_QueueId",
                table: "PreProcessors",
                column: "QueueId",
                principalTable: "Queues",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(global::Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "FK_PreProcessors_Queues_QueueId",
                table: "PreProcessors");

            migrationBuilder.DropIndex(
                name: "IX_PreProcessors_QueueId",
                table: "PreProcessors");

            migrationBuilder.DropColumn(
                name: "QueueId",
                table: "PreProcessors");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(global::Microsoft.EntityFrameworkCore.ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.10")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            global::Microsoft.EntityFrameworkCore.SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder, 1L, 1);

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.ItemDto", b =>
                {
                    b.Property<global::System.Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<global::System.DateTimeOffset>("Added")
                        .HasColumnType("datetimeoffset");

                    b.Property<global::System.DateTimeOffset?>("InQueueSince")
                        .HasColumnType("datetimeoffset");

                    b.Property<global::System.DateTimeOffset?>("Indexed")
                        .HasColumnType("datetimeoffset");

                    b.Property<global::System.DateTimeOffset?>("Modified")
                        .HasColumnType("datetimeoffset");

                    b.Property<global::System.Guid?>("ParentItemId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<global::System.Guid>("QueueId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Status")
                        .HasColumnType("int");

                    b.Property<int>("Version")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("Added");

                    b.HasIndex("QueueId");

                    b.HasIndex("Status");

                    b.HasIndex("Status", "QueueId", "Added");

                    b.ToTable("Items", (string)null);
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.ListItemDto", b =>
                {
                    b.Property<global::System.Guid>("ItemId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<global::System.Guid?>("PreProcessorId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<global::System.Guid>("QueueId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<global::System.Guid?>("SplitJobId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<global::System.DateTimeOffset?>("SplitJobTime")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("ItemId");

                    b.HasIndex("PreProcessorId");

                    b.HasIndex("QueueId");

                    b.HasIndex("SplitJobId");

                    b.HasIndex("SplitJobTime");

                    b.ToTable("ListItems", (string)null);
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.MetadataValueDto", b =>
                {
                    b.Property<global::System.Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("FieldKey")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("FieldValue")
                        .HasColumnType("nvarchar(max)");

                    b.Property<global::System.Guid>("ItemId")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("Id");

                    b.HasIndex("ItemId");

                    b.ToTable("MetadataValue", (string)null);
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.NoteDto", b =>
                {
                    b.Property<global::System.Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("Icon")
                        .HasColumnType("nvarchar(max)");

                    b.Property<global::System.Guid>("ItemId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("Message")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Metadata")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("Priority")
                        .HasColumnType("int");

                    b.Property<bool>("Removed")
                        .HasColumnType("bit");

                    b.Property<bool>("Sticky")
                        .HasColumnType("bit");

                    b.Property<global::System.DateTimeOffset>("Timestamp")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("Title")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Type")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("Id");

                    b.HasIndex("ItemId");

                    b.HasIndex("ItemId", "Removed");

                    b.ToTable("Notes", (string)null);
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.PreProcessorDto", b =>
                {
                    b.Property<global::System.Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<global::System.DateTimeOffset?>("Finished")
                        .HasColumnType("datetimeoffset");

                    b.Property<global::System.Guid?>("ItemId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<global::System.Guid?>("ParentId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<global::System.Guid?>("QueueId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<global::System.DateTimeOffset?>("Started")
                        .HasColumnType("datetimeoffset");

                    b.Property<int>("Status")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("ItemId");

                    b.HasIndex("ParentId");

                    b.HasIndex("QueueId");

                    b.ToTable("PreProcessors", (string)null);
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.PreProcessorJobDto", b =>
                {
                    b.Property<global::System.Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<global::System.DateTimeOffset?>("Finished")
                        .HasColumnType("datetimeoffset");

                    b.Property<global::System.Guid>("ProcessorId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<global::System.Guid>("StageId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<global::System.DateTimeOffset?>("Started")
                        .HasColumnType("datetimeoffset");

                    b.Property<int>("Status")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("StageId", "ProcessorId");

                    b.ToTable("PreProcessorJobs", (string)null);
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.PreProcessorStageDto", b =>
                {
                    b.Property<global::System.Guid>("StageId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<global::System.Guid>("ProcessorId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<global::System.Guid?>("NextStage")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Status")
                        .HasColumnType("int");

                    b.HasKey("StageId", "ProcessorId");

                    b.HasIndex("ProcessorId");

                    b.ToTable("PreProcessorStages", (string)null);
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.ProcessorDto", b =>
                {
                    b.Property<global::System.Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<global::System.DateTimeOffset?>("Finished")
                        .HasColumnType("datetimeoffset");

                    b.Property<global::System.Guid?>("ItemId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<global::System.DateTimeOffset?>("Started")
                        .HasColumnType("datetimeoffset");

                    b.Property<int>("Status")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("ItemId");

                    b.ToTable("Processors", (string)null);
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.ProcessorStageDto", b =>
                {
                    b.Property<global::System.Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<global::System.DateTimeOffset>("Finished")
                        .HasColumnType("datetimeoffset");

                    b.Property<global::System.Guid?>("ProcessorId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<global::System.Guid>("StageId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<global::System.DateTimeOffset>("Started")
                        .HasColumnType("datetimeoffset");

                    b.Property<int>("Status")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("ProcessorId");

                    b.ToTable("ProcessorStageDto", (string)null);
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.ProcessorV2Dto", b =>
                {
                    b.Property<global::System.Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<global::System.Guid>("ActionId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<global::System.DateTimeOffset?>("Finished")
                        .HasColumnType("datetimeoffset");

                    b.Property<bool>("Indexed")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false);

                    b.Property<global::System.Guid?>("ItemId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<global::System.Guid?>("QueueId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<global::System.DateTimeOffset?>("Started")
                        .HasColumnType("datetimeoffset");

                    b.Property<int>("Status")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("ItemId");

                    b.HasIndex("QueueId");

                    b.ToTable("ProcessorsV2", (string)null);
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.ProcessorV2JobDto", b =>
                {
                    b.Property<global::System.Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<global::System.DateTimeOffset?>("Finished")
                        .HasColumnType("datetimeoffset");

                    b.Property<global::System.Guid>("ProcessorId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<global::System.Guid>("StageId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<global::System.DateTimeOffset?>("Started")
                        .HasColumnType("datetimeoffset");

                    b.Property<int>("Status")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("StageId", "ProcessorId");

                    b.ToTable("ProcessorJobsV2", (string)null);
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.ProcessorV2StageDto", b =>
                {
                    b.Property<global::System.Guid>("StageId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<global::System.Guid>("ProcessorId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<global::System.DateTimeOffset?>("Finished")
                        .HasColumnType("datetimeoffset");

                    b.Property<bool>("Indexed")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false);

                    b.Property<global::System.Guid?>("NextStage")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("Order")
                        .HasColumnType("int");

                    b.Property<global::System.DateTimeOffset?>("Started")
                        .HasColumnType("datetimeoffset");

                    b.Property<int>("Status")
                        .HasColumnType("int");

                    b.HasKey("StageId", "ProcessorId");

                    b.HasIndex("ProcessorId");

                    b.ToTable("ProcessorStagesV2", (string)null);
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.QueueDto", b =>
                {
                    b.Property<global::System.Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("Name")
                        .HasColumnType("nvarchar(450)");

                    b.Property<int>("Status")
                        .HasColumnType("int");

                    b.Property<global::System.Guid>("TypeId")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("Id");

                    b.HasIndex("Name");

                    b.HasIndex("TypeId");

                    b.ToTable("Queues", (string)null);
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.ItemDto", b =>
                {
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.Dtos.QueueDto", "Queue")
                        .WithMany("Items")
                        .HasForeignKey("QueueId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Restrict)
                        .IsRequired();

                    b.OwnsOne("PriraTor.WebApps.Indexing.ReadModel.Dtos.ClaimedDto", "Claimed", b1 =>
                        {
                            b1.Property<global::System.Guid>("ItemId")
                                .HasColumnType("uniqueidentifier");

                            b1.Property<global::System.DateTimeOffset>("Timestamp")
                                .HasColumnType("datetimeoffset");

                            b1.Property<string>("UserId")
                                .HasColumnType("nvarchar(max)");

                            b1.HasKey("ItemId");

                            b1.HasIndex("Timestamp");

                            b1.ToTable("Claims", (string)null);

                            b1.WithOwner("Item")
                                .HasForeignKey("ItemId");

                            b1.Navigation("Item");
                        });

                    b.OwnsOne("PriraTor.WebApps.Indexing.ReadModel.Dtos.FileDto", "File", b1 =>
                        {
                            b1.Property<global::System.Guid>("ItemId")
                                .HasColumnType("uniqueidentifier");

                            b1.Property<global::System.DateTimeOffset?>("Cached")
                                .HasColumnType("datetimeoffset");

                            b1.Property<global::System.DateTimeOffset>("Created")
                                .ValueGeneratedOnAdd()
                                .HasColumnType("datetimeoffset")
                                .HasDefaultValue(new global::System.DateTimeOffset(new global::System.DateTime(1, 1, 1, 0, 0, 0, 0, global::System.DateTimeKind.Unspecified), new global::System.TimeSpan(0, 0, 0, 0, 0)));

                            b1.Property<global::System.Guid>("Id")
                                .HasColumnType("uniqueidentifier");

                            b1.Property<string>("Name")
                                .HasMaxLength(4000)
                                .HasColumnType("nvarchar(4000)");

                            b1.Property<long>("Size")
                                .ValueGeneratedOnAdd()
                                .HasColumnType("bigint")
                                .HasDefaultValue(0L);

                            b1.Property<global::System.DateTimeOffset>("Updated")
                                .ValueGeneratedOnAdd()
                                .HasColumnType("datetimeoffset")
                                .HasDefaultValue(new global::System.DateTimeOffset(new global::System.DateTime(1, 1, 1, 0, 0, 0, 0, global::System.DateTimeKind.Unspecified), new global::System.TimeSpan(0, 0, 0, 0, 0)));

                            b1.HasKey("ItemId");

                            b1.HasIndex("Cached");

                            b1.HasIndex("Name");

                            b1.ToTable("Files", (string)null);

                            b1.WithOwner("Item")
                                .HasForeignKey("ItemId");

                            b1.Navigation("Item");
                        });

                    b.Navigation("Claimed");

                    b.Navigation("File");

                    b.Navigation("Queue");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.ListItemDto", b =>
                {
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.Dtos.ItemDto", "Item")
                        .WithOne()
                        .HasForeignKey("PriraTor.WebApps.Indexing.ReadModel.Dtos.ListItemDto", "ItemId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.Dtos.QueueDto", "Queue")
                        .WithMany()
                        .HasForeignKey("QueueId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("Item");

                    b.Navigation("Queue");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.MetadataValueDto", b =>
                {
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.Dtos.ItemDto", "Item")
                        .WithMany("MetadataValues")
                        .HasForeignKey("ItemId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Item");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.NoteDto", b =>
                {
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.Dtos.ItemDto", "Item")
                        .WithMany("Notes")
                        .HasForeignKey("ItemId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Item");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.PreProcessorDto", b =>
                {
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.Dtos.ItemDto", "Item")
                        .WithMany("PreProcessors")
                        .HasForeignKey("ItemId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade);

                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.Dtos.PreProcessorJobDto", "Parent")
                        .WithMany("Children")
                        .HasForeignKey("ParentId");

                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.Dtos.QueueDto", "Queue")
                        .WithMany("PreProcessors")
                        .HasForeignKey("QueueId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.NoAction);

                    b.Navigation("Item");

                    b.Navigation("Parent");

                    b.Navigation("Queue");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.PreProcessorJobDto", b =>
                {
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.Dtos.PreProcessorStageDto", "Stage")
                        .WithMany("Jobs")
                        .HasForeignKey("StageId", "ProcessorId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Stage");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.PreProcessorStageDto", b =>
                {
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.Dtos.PreProcessorDto", "PreProcessor")
                        .WithMany("Stages")
                        .HasForeignKey("ProcessorId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("PreProcessor");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.ProcessorDto", b =>
                {
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.Dtos.ItemDto", "Item")
                        .WithMany("Processors")
                        .HasForeignKey("ItemId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade);

                    b.Navigation("Item");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.ProcessorStageDto", b =>
                {
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.Dtos.ProcessorDto", "Processor")
                        .WithMany("Stages")
                        .HasForeignKey("ProcessorId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade);

                    b.Navigation("Processor");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.ProcessorV2Dto", b =>
                {
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.Dtos.ItemDto", "Item")
                        .WithMany("ProcesorsV2")
                        .HasForeignKey("ItemId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade);

                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.Dtos.QueueDto", "Queue")
                        .WithMany("ProcesorsV2")
                        .HasForeignKey("QueueId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade);

                    b.Navigation("Item");

                    b.Navigation("Queue");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.ProcessorV2JobDto", b =>
                {
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.Dtos.ProcessorV2StageDto", "Stage")
                        .WithMany("Jobs")
                        .HasForeignKey("StageId", "ProcessorId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Stage");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.ProcessorV2StageDto", b =>
                {
                    b.HasOne("PriraTor.WebApps.Indexing.ReadModel.Dtos.ProcessorV2Dto", "Processor")
                        .WithMany("Stages")
                        .HasForeignKey("ProcessorId")
                        .OnDelete(global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Processor");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.ItemDto", b =>
                {
                    b.Navigation("MetadataValues");

                    b.Navigation("Notes");

                    b.Navigation("PreProcessors");

                    b.Navigation("ProcesorsV2");

                    b.Navigation("Processors");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.PreProcessorDto", b =>
                {
                    b.Navigation("Stages");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.PreProcessorJobDto", b =>
                {
                    b.Navigation("Children");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.PreProcessorStageDto", b =>
                {
                    b.Navigation("Jobs");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.ProcessorDto", b =>
                {
                    b.Navigation("Stages");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.ProcessorV2Dto", b =>
                {
                    b.Navigation("Stages");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.ProcessorV2StageDto", b =>
                {
                    b.Navigation("Jobs");
                });

            modelBuilder.Entity("PriraTor.WebApps.Indexing.ReadModel.Dtos.QueueDto", b =>
                {
                    b.Navigation("Items");

                    b.Navigation("PreProcessors");

                    b.Navigation("ProcesorsV2");
                });
#pragma warning restore 612, 618
        }
    }
}
