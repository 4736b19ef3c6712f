/*
 * Maps the counter type entity onto the IDCounterTypes table, with a database-generated ID and a
 * required Name declared as VARCHAR(256), which SQLite stores as text without enforcing the
 * length.
 */
using PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Configurations;

internal class IDCounterTypeEntityTypeConfiguration : IEntityTypeConfiguration<IDCounterTypeDto>
{
    public void Configure(EntityTypeBuilder<IDCounterTypeDto> entity)
    {
        entity.ToTable("IDCounterTypes");

        entity.Property(e => e.ID)
            .IsRequired()
            .ValueGeneratedOnAdd();

        entity.Property(e => e.Name)
            .IsRequired()
            .HasColumnType("VARCHAR(256)");
    }

}
