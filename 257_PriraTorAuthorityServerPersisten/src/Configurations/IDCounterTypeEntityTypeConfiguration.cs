/*
 * Maps counter types onto the IDCounterTypes table and seeds its two fixed rows.
 */
using PriraTor.AuthorityServer.Persistence.SqlServer.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Configurations;

internal class IDCounterTypeEntityTypeConfiguration : IEntityTypeConfiguration<IDCounterTypeDto>
{
    public void Configure(EntityTypeBuilder<IDCounterTypeDto> entity)
    {
        entity.ToTable("IDCounterTypes");

        entity.Property(e => e.Id)
            .HasColumnType("INT")
            .IsRequired()
            .ValueGeneratedOnAdd();

        entity.Property(e => e.Name)
            .HasColumnType("NVARCHAR(256)")
            .IsRequired();

        // Seed rows need explicit key values even though Id is database-generated. Migrations
        // insert Standard as 1 and TimedReset as 2, and editing or removing an entry makes the
        // next migration update or delete that row.
        entity.HasData(new IDCounterTypeDto
        {
            Id = 1,
            Name = "Standard",
        }, new IDCounterTypeDto
        {
            Id = 2,
            Name = "TimedReset",
        });
    }
}
