/*
 * Maps ClientDetailsDto onto the LicenseClients table, which holds the computer, domain and user
 * names of each client together with the PoolId it belongs to and two timestamps.
 */
using PriraTor.AuthorityServer.Persistence.SqlServer.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Configurations;

internal class ClientDetailsEntityTypeConfiguration : IEntityTypeConfiguration<ClientDetailsDto>
{
    public void Configure(EntityTypeBuilder<ClientDetailsDto> entity)
    {
        entity.ToTable("LicenseClients");

        entity.Property(e => e.Id).IsRequired().ValueGeneratedOnAdd().HasColumnType("INT");

        entity.Property(e => e.PoolId).IsRequired().HasColumnType("INT");

        // The computer, domain and user names are each limited to 256 characters by their column
        // types.
        entity.Property(e => e.ComputerName).IsRequired().HasColumnType("NVARCHAR(256)");

        entity.Property(e => e.ConnectedSince).IsRequired().HasDefaultValueSql("CURRENT_TIMESTAMP").HasColumnType("DATETIMEOFFSET");

        entity.Property(e => e.DomainName).IsRequired().HasColumnType("NVARCHAR(256)");

        // Both timestamps default to CURRENT_TIMESTAMP in the database, so a new client row
        // records its insert time when none is given.
        entity.Property(e => e.LastCheck).IsRequired().HasDefaultValueSql("CURRENT_TIMESTAMP").HasColumnType("DATETIMEOFFSET");

        entity.Property(e => e.ConnectedSince).IsRequired().HasDefaultValueSql("CURRENT_TIMESTAMP").HasColumnType("DATETIMEOFFSET");

        entity.Property(e => e.UserName).IsRequired().HasColumnType("NVARCHAR(256)");
    }
}
