/*
 * Maps DiscoveryProfile to the DiscoveryProfiles SQLite table. It sets column types and required
 * columns, a row-version concurrency column, and a unique name within each parent. The link to the
 * parent set is configured on the set's side.
 */
using PriraTor.AuthorityServer.Discovery.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Discovery.Configurations;

internal class DiscoveryProfileEntityTypeConfiguration : IEntityTypeConfiguration<DiscoveryProfile>
{
    public void Configure(EntityTypeBuilder<DiscoveryProfile> entity)
    {
        var converter = new SqliteTimestampConverter();
        var comparer = new SqliteTimestampComparer();

        // UseSqlReturningClause(false) makes the SQLite provider issue inserts and updates on this
        // table without a RETURNING clause.
        entity.ToTable("DiscoveryProfiles", builder => builder.UseSqlReturningClause(false))
            .HasKey(p => p.Id);

        entity.Property(p => p.Id)
            .HasColumnType("TEXT")
            .ValueGeneratedOnAdd();

        // NOCASE makes comparisons of Name ignore ASCII case, and this also applies to the unique
        // index below. So "Alpha" and "ALPHA" under one parent conflict.
        entity.Property(p => p.Name)
            .HasColumnType("TEXT COLLATE NOCASE")
            .IsRequired();

        entity.Property(p => p.Position)
            .HasColumnType("INTEGER")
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

        entity.Property(p => p.BuildVersion)
            .HasColumnType("INTEGER")
            .IsRequired();

        entity.Property(p => p.CompactedData)
            .HasColumnType("TEXT")
            .IsRequired();

        entity.Property(p => p.ParentId)
            .HasColumnType("TEXT")
            .IsRequired();

        // IsRowVersion makes this a concurrency token that is regenerated on add and update. The
        // converter and comparer adapt the property to the BLOB column.
        entity.Property(p => p.RowVersion)
            .HasColumnType("BLOB")
            .IsRowVersion()
            .HasConversion(converter, comparer);

        // The pair is unique, so the same name may appear under different parents but only once
        // under each.
        entity.HasIndex(p => new
        {
            p.Name,
            p.ParentId
        }).IsUnique();
    }
}
