/*
 * Maps machine entries to the Machines table: a database-generated ID, a required INTEGER PoolId
 * and a required MachineName declared as VARCHAR(256).
 */
using PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Configurations;

internal class MachineEntityTypeConfiguration : IEntityTypeConfiguration<MachineDto>
{
    public void Configure(EntityTypeBuilder<MachineDto> entity)
    {
        entity.ToTable("Machines");

        entity.Property(e => e.ID)
            .IsRequired()
            .ValueGeneratedOnAdd();

        // A plain integer column; this mapping adds no index on it.
        entity.Property(e => e.PoolId)
            .IsRequired()
            .HasColumnType("INTEGER");

        entity.Property(e => e.MachineName)
            .IsRequired()
            .HasColumnType("VARCHAR(256)");
    }

}
