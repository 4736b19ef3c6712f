/*
 * Maps the license file entity to the LicenseFiles table for SQL Server, fixing column types,
 * required flags and server-side defaults. A non-unique index on the license hash supports lookups
 * by hash, since more than one row may share a hash.
 */
using PriraTor.AuthorityServer.Persistence.SqlServer.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Configurations;

internal class LicenseFileEntityTypeConfiguration
    : IEntityTypeConfiguration<LicenseFileDto>
{
    public void Configure(EntityTypeBuilder<LicenseFileDto> entity)
    {
        entity.ToTable("LicenseFiles");

        // Indexes
        entity.HasIndex(e => e.LicenseHash, "license_hash_idx");

        // Constraints
        entity.Property(e => e.Id)
            .HasColumnType("INT")
            .IsRequired()
            .ValueGeneratedOnAdd();

        // When the hash is left null on insert, EF Core omits the column and the database stores
        // an empty string, so the NOT NULL rule still holds.
        entity.Property(e => e.ConfirmedHash)
            .HasColumnType("NVARCHAR(64)")
            .HasDefaultValueSql("''")
            .IsRequired();

        entity.Property(e => e.Created)
            .HasColumnType("DATETIMEOFFSET")
            .HasDefaultValueSql("CURRENT_TIMESTAMP")
            .IsRequired();

        // Expires is the only date column here left nullable, so a license file may have no
        // expiry.
        entity.Property(e => e.Expires)
            .HasColumnType("DATETIMEOFFSET");

        entity.Property(e => e.FileModDate)
            .HasColumnType("DATETIMEOFFSET")
            .IsRequired();

        entity.Property(e => e.Filename)
            .HasColumnType("NVARCHAR(256)")
            .IsRequired();

        entity.Property(e => e.LicenseHash)
            .HasColumnType("NVARCHAR(64)")
            .IsRequired();

        entity.Property(e => e.LicenseText)
            .HasColumnType("NVARCHAR(MAX)")
            .IsRequired();

        // Both flags default to 0 (false) in the database when left false on insert.
        entity.Property(e => e.FileIsMissing)
            .HasColumnType("BIT")
            .HasDefaultValueSql("0")
            .IsRequired();

        entity.Property(e => e.FileIsDuplicate)
            .HasColumnType("BIT")
            .HasDefaultValueSql("0")
            .IsRequired();

        // Seats left at 0 is omitted from the insert and stored as 0 by the default.
        entity.Property(e => e.Seats)
            .HasColumnType("INT")
            .HasDefaultValueSql("0")
            .IsRequired();
    }
}
