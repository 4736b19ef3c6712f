/*
 * Maps the license pool entity to the LicensePools table, with a generated integer key and
 * required name and license file name columns of up to 256 characters.
 */
using PriraTor.AuthorityServer.Persistence.SqlServer.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Configurations;

internal class LicensePoolEntityTypeConfiguration
    : IEntityTypeConfiguration<LicensePoolDto>
{
    public void Configure(EntityTypeBuilder<LicensePoolDto> entity)
    {
        entity.ToTable("LicensePools");
        
        //Constraints
        entity.Property(e => e.Id)
            .HasColumnType("INT")
            .IsRequired()
            .ValueGeneratedOnAdd();

        // An int left at 0 is its CLR default, so EF Core omits it on insert and the pool gets a
        // count of 1; an explicit 0 cannot be stored on insert.
        entity.Property(e => e.LicenseCount)
            .HasColumnType("INT")
            .HasDefaultValueSql("1")
            .IsRequired();

        entity.Property(e => e.LicenseFileName)
            .HasColumnType("NVARCHAR(256)")
            .IsRequired();

        entity.Property(e => e.Name)
            .HasColumnType("NVARCHAR(256)")
            .IsRequired();

        entity.Property(e => e.Notes)
            .HasColumnType("NVARCHAR(256)");
    }
}
