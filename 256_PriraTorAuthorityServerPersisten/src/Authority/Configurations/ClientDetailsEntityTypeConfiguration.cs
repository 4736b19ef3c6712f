/*
 * Maps client records to the Clients table for EF Core on SQLite, setting each column's SQL type
 * and NOT NULL, and letting the database supply the ID and the ConnectedSince and LastCheck times
 * on insert.
 */
using PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Configurations;

internal class ClientDetailsEntityTypeConfiguration : IEntityTypeConfiguration<ClientDetailsDto>
{
    public void Configure(EntityTypeBuilder<ClientDetailsDto> entity)
    {
        entity.ToTable("Clients");

        entity.Property(e => e.ID)
            .IsRequired()
            .HasColumnType("INTEGER")
            .ValueGeneratedOnAdd();

        entity.Property(e => e.PoolIndex)
            .IsRequired()
            .HasColumnType("INTEGER");

        entity.Property(e => e.ComputerName)
            .IsRequired()
            .HasColumnType("VARCHAR(256)");

        // The default applies only when EF Core leaves the column out of the INSERT, which it does
        // while the property still holds its CLR default; SQLite then writes UTC text in
        // YYYY-MM-DD HH:MM:SS form.
        entity.Property(e => e.ConnectedSince)
            .IsRequired()
            .HasDefaultValueSql("CURRENT_TIMESTAMP")
            .HasColumnType("DATETIME");

        entity.Property(e => e.DomainName)
            .IsRequired()
            .HasColumnType("VARCHAR(256)");

        entity.Property(e => e.LastCheck)
            .IsRequired()
            .HasDefaultValueSql("CURRENT_TIMESTAMP")
            .HasColumnType("DATETIME");

        entity.Property(e => e.ConnectedSince)
            .IsRequired()
            .HasDefaultValueSql("CURRENT_TIMESTAMP")
            .HasColumnType("DATETIME");

        entity.Property(e => e.UserName)
            .IsRequired()
            .HasColumnType("VARCHAR(256)");
    }

}
