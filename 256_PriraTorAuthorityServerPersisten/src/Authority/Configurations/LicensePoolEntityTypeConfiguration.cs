/*
 * Maps license pools to the Pools table. Every column except Notes is NOT NULL, and LicenseCount
 * falls back to 1 when EF Core leaves it out of the insert.
 */
using PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Configurations;

internal class LicensePoolEntityTypeConfiguration : IEntityTypeConfiguration<LicensePoolDto>
{
    public void Configure(EntityTypeBuilder<LicensePoolDto> entity)
    {
        entity.ToTable("Pools");

        entity.Property(e => e.ID)
            .IsRequired()
            .ValueGeneratedOnAdd();

        // A pool inserted with LicenseCount 0 gets 1, because EF Core skips the CLR default and
        // SQLite applies the column default.
        entity.Property(e => e.LicenseCount)
            .IsRequired()
            .HasDefaultValueSql("1")
            .HasColumnType("INTEGER");

        entity.Property(e => e.LicenseFileName)
            .IsRequired()
            .HasColumnType("VARCHAR(256)");

        entity.Property(e => e.Name)
            .IsRequired()
            .HasColumnType("VARCHAR(256)");

        entity.Property(e => e.Notes)
            .HasColumnType("VARCHAR(256)");
    }

}
