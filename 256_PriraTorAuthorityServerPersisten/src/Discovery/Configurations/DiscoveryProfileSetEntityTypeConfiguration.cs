/*
 * Maps DiscoveryProfileSet to the DiscoveryProfileSets table, with the same column conventions as
 * profiles. It also owns the one-to-many relationship to its profiles, including cascade delete.
 */
using PriraTor.AuthorityServer.Discovery.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Discovery.Configurations;

internal class DiscoveryProfileSetEntityTypeConfiguration : IEntityTypeConfiguration<DiscoveryProfileSet>
{
    public void Configure(EntityTypeBuilder<DiscoveryProfileSet> entity)
    {
        var converter = new SqliteTimestampConverter();
        var comparer = new SqliteTimestampComparer();

        entity.ToTable("DiscoveryProfileSets", builder => builder.UseSqlReturningClause(false))
            .HasKey(p => p.Id);

        entity.Property(p => p.Id)
            .HasColumnType("TEXT")
            .ValueGeneratedOnAdd();

        entity.Property(p => p.Name)
            .HasColumnType("TEXT COLLATE NOCASE")
            .IsRequired();

        entity.Property(p => p.CreatedBy)
            .HasColumnType("TEXT")
            .IsRequired();

        entity.Property(p => p.CreatedTime)
            .HasColumnType("TEXT")
            .IsRequired();

        entity.Property(p => p.ModifiedBy)
            .HasColumnType("TEXT")
            .IsRequired();

        entity.Property(p => p.ModifiedTime)
            .HasColumnType("TEXT")
            .IsRequired();

        entity.Property(p => p.RowVersion)
            .HasColumnType("BLOB")
            .IsRowVersion()
            .HasConversion(converter, comparer);

        // Unlike profile names, set names are unique across the whole table, and
        // case-insensitively so because of the NOCASE collation.
        entity.HasIndex(p => p.Name)
            .IsUnique();

        // Deleting a set also deletes every profile whose ParentId points at it. Doc.Parent is the
        // inverse navigation that this relationship fills.
        entity.HasMany(i => i.DiscoveryProfiles)
            .WithOne(doc => doc.Parent)
            .HasForeignKey(doc => doc.ParentId)
            .OnDelete(DeleteBehavior.Cascade);
    }
}
