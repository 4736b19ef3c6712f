/*
 * Maps held machines to the OnHoldMachines table, keeping only a machine name and a release time.
 */
using PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Configurations;

internal class OnHoldMachineEntityTypeConfiguration : IEntityTypeConfiguration<OnHoldMachineDto>
{
    public void Configure(EntityTypeBuilder<OnHoldMachineDto> entity)
    {
        entity.ToTable("OnHoldMachines");

        entity.Property(e => e.ID)
            .IsRequired()
            .ValueGeneratedOnAdd();

        entity.Property(e => e.MachineName)
            .IsRequired()
            .HasColumnType("VARCHAR(256)");

        // A row saved with ReleaseTime at its CLR default gets the insert moment in UTC instead of
        // a later time.
        entity.Property(e => e.ReleaseTime)
            .IsRequired()
            .HasDefaultValueSql("CURRENT_TIMESTAMP")
            .HasColumnType("DATETIME");
    }

}
