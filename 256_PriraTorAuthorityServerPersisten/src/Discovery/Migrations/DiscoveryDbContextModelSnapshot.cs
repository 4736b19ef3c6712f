/*
 * Records EF Core's snapshot of the discovery model, which migration tooling compares with the
 * current model when it adds a migration. Entities are named by strings rather than by CLR types.
 * The first two blocks declare columns, keys and indexes. Two later blocks on the same entity
 * names add the relationship and navigations, and EF merges these into the entity types already
 * declared.
 */
using PriraTor.AuthorityServer.Persistence.Sqlite;

using PriraTor.AuthorityServer.Persistence.Sqlite.Discovery;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Discovery.Migrations;

/// <summary>
/// The attribute ties this snapshot to DiscoveryDbContext, so tooling uses it only for that
/// context.
/// </summary>
[DbContext(typeof(DiscoveryDbContext))]
internal class DiscoveryDbContextModelSnapshot : ModelSnapshot
{
    protected override void BuildModel(ModelBuilder modelBuilder)
    {
        modelBuilder.HasAnnotation("ProductVersion", "5.0.8");
        modelBuilder.Entity("PriraTor.AuthorityServer.Discovery.Entities.DiscoveryProfile", b =>
                {
                    // Guid keys are stored as TEXT columns, matching the "TEXT" column type in the
                    // configuration.
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<int>("BuildVersion")
                        .HasColumnType("INTEGER");

                    b.Property<string>("CompactedData")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("CreatedBy")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    // There is no IsRequired here because DateTimeOffset is a non-nullable value
                    // type, which EF already treats as required.
                    b.Property<DateTimeOffset>("CreatedTime").HasColumnType("TEXT");

                    b.Property<string>("ModifiedBy")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<DateTimeOffset>("ModifiedTime").HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("TEXT COLLATE NOCASE");

                    b.Property<Guid>("ParentId")
                        .HasColumnType("TEXT");

                    b.Property<int>("Position")
                        .HasColumnType("INTEGER");

                    // IsRowVersion in the configuration is recorded as IsConcurrencyToken plus
                    // ValueGeneratedOnAddOrUpdate, so an update whose RowVersion no longer matches
                    // the stored value fails with a concurrency error.
                    b.Property<string>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("BLOB");

                    b.HasKey("Id");

                    // This non-unique index backs the ParentId foreign key, which EF indexes by
                    // convention. The composite unique index below separately enforces one name
                    // per parent.
                    b.HasIndex("ParentId");

                    b.HasIndex("Name", "ParentId")
                        .IsUnique();

                    b.ToTable("DiscoveryProfiles");
                });

        modelBuilder.Entity("PriraTor.AuthorityServer.Discovery.Entities.DiscoveryProfileSet", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    // The set records a BuildVersion column, which its entity configuration leaves
                    // to EF conventions.
                    b.Property<int>("BuildVersion")
                        .HasColumnType("INTEGER");

                    b.Property<string>("CreatedBy")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<DateTimeOffset>("CreatedTime").HasColumnType("TEXT");

                    b.Property<string>("ModifiedBy")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<DateTimeOffset>("ModifiedTime").HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("TEXT COLLATE NOCASE");

                    b.Property<string>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("BLOB");

                    b.HasKey("Id");

                    b.HasIndex("Name")
                        .IsUnique();

                    b.ToTable("DiscoveryProfileSets");
                });

        // The required cascade relationship from profile to set appears here, after both entities
        // are declared. It matches the HasMany/WithOne setup in the set configuration.
        modelBuilder.Entity("PriraTor.AuthorityServer.Discovery.Entities.DiscoveryProfile", b =>
                {
                    b.HasOne("PriraTor.AuthorityServer.Discovery.Entities.DiscoveryProfileSet", "Parent")
                        .WithMany("DiscoveryProfiles")
                        .HasForeignKey("ParentId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Parent");
                });

        // This records DiscoveryProfiles as the collection navigation on the set, the inverse of
        // Parent.
        modelBuilder.Entity("PriraTor.AuthorityServer.Discovery.Entities.DiscoveryProfileSet", b =>
                {
                    b.Navigation("DiscoveryProfiles");
                });
    }
}
