/*
 * Maps the machine entity to the LicensePoolMachines table, holding a generated key, the owning
 * pool's id and a machine name of up to 256 characters.
 */
using PriraTor.AuthorityServer.Persistence.SqlServer.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Configurations;

internal class MachineEntityTypeConfiguration
    : IEntityTypeConfiguration<MachineDto>
{
    public void Configure(EntityTypeBuilder<MachineDto> entity)
    {
        entity.ToTable("LicensePoolMachines");

        //Constraints
        entity.Property(e => e.Id)
            .HasColumnType("INT")
            .IsRequired()
            .ValueGeneratedOnAdd();

        // PoolId is a plain required integer here; this mapping configures no relationship or
        // foreign key for it.
        entity.Property(e => e.PoolId)
            .HasColumnType("INT")
            .IsRequired();

        entity.Property(e => e.MachineName)
            .HasColumnType("NVARCHAR(256)")
            .IsRequired();
    }
}
