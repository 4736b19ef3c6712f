/*
 * Maps license file records to the LicenseFiles table, storing the full license text with its
 * hash, file date and seat count, plus two flags converted to integers that default to 0.
 * LicenseHash is indexed for lookups but not made unique, so several rows may share one hash.
 */
using PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Configurations;

internal class LicenseFileEntityTypeConfiguration : IEntityTypeConfiguration<LicenseFileDto>
{
    public void Configure(EntityTypeBuilder<LicenseFileDto> entity)
    {
        entity.ToTable("LicenseFiles");

        entity.HasIndex(e => e.LicenseHash, "license_hash_idx");

        entity.Property(e => e.ID)
            .IsRequired()
            .ValueGeneratedOnAdd();

        // Defaults to an empty string, so a row can be inserted before a confirmed hash is set.
        entity.Property(e => e.ConfirmedHash)
            .IsRequired()
            .HasDefaultValueSql("''")
            .HasColumnType("VARCHAR(64)");

        entity.Property(e => e.Created)
            .IsRequired()
            .HasDefaultValueSql("CURRENT_TIMESTAMP")
            .HasColumnType("DATETIME");

        // Not marked required, so the column is nullable when the property type allows null.
        entity.Property(e => e.Expires)
            .HasColumnType("DATETIME");

        entity.Property(e => e.FileModDate)
            .IsRequired()
            .HasColumnType("DATETIME");

        entity.Property(e => e.Filename)
            .IsRequired()
            .HasColumnType("VARCHAR(256)");

        entity.Property(e => e.LicenseHash)
            .IsRequired()
            .HasColumnType("VARCHAR(64)");

        entity.Property(e => e.LicenseText)
            .IsRequired()
            .HasColumnType("TEXT");

        // Converted to int for storage, with 0 as the database default.
        entity.Property(e => e.FileIsMissing)
            .IsRequired()
            .HasDefaultValueSql("0")
            .HasColumnType("INTEGER")
            .HasConversion<int>();

        entity.Property(e => e.FileIsDuplicate)
            .IsRequired()
            .HasDefaultValueSql("0")
            .HasColumnType("INTEGER")
            .HasConversion<int>();

        entity.Property(e => e.Seats)
            .IsRequired()
            .HasDefaultValueSql("0")
            .HasColumnType("INTEGER");
    }

}
