/*
 * Maps the on-hold machine entity to the LicenseOnHoldMachines table, storing a generated key, a
 * machine name of up to 256 characters and a release time.
 */
using PriraTor.AuthorityServer.Persistence.SqlServer.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Configurations;

internal class OnHoldMachineEntityTypeConfiguration 
    : IEntityTypeConfiguration<OnHoldMachineDto>
{
    public void Configure(EntityTypeBuilder<OnHoldMachineDto> entity)
    {
        entity.ToTable("LicenseOnHoldMachines");

        //Constraints
        entity.Property(e => e.Id)
            .HasColumnType("INT")
            .IsRequired()
            .ValueGeneratedOnAdd();

        entity.Property(e => e.MachineName)
            .HasColumnType("NVARCHAR(256)")
            .IsRequired();

        // If the release time is left at its CLR default on insert, EF Core omits it and the
        // database fills in the current timestamp.
        entity.Property(e => e.ReleaseTime)
            .HasColumnType("DATETIMEOFFSET")
            .HasDefaultValueSql("CURRENT_TIMESTAMP")
            .IsRequired();
    }
}
