/*
 * Maps the license request log entity to the LicenseRequestLogs table, where each row records one
 * license action with the domain, machine, user, pool and file names involved. All text columns
 * are unbounded NVARCHAR(MAX), and every column except the two error columns is required. The
 * Created timestamp, seat number and the two flags get database defaults when left unset on
 * insert.
 */
using PriraTor.AuthorityServer.Persistence.SqlServer.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Configurations;

internal class LicenseRequestLogEntityTypeConfiguration
    : IEntityTypeConfiguration<LicenseRequestLogDto>
{
    public void Configure(EntityTypeBuilder<LicenseRequestLogDto> entity)
    {
        entity.ToTable("LicenseRequestLogs");

        // The column name is set to Id explicitly, the same name EF Core would pick by convention.
        entity.Property(e => e.Id)
            .HasColumnName("Id")
            .HasColumnType("INT")
            .IsRequired()
            .ValueGeneratedOnAdd();

        entity.Property(e => e.Action)
            .HasColumnType("NVARCHAR(MAX)")
            .IsRequired();

        entity.Property(e => e.Created)
            .HasColumnType("DATETIMEOFFSET")
            .HasDefaultValueSql("CURRENT_TIMESTAMP")
            .IsRequired();

        entity.Property(e => e.DomainName)
            .HasColumnType("NVARCHAR(MAX)")
            .IsRequired();

        entity.Property(e => e.LicenseFileName)
            .HasColumnType("NVARCHAR(MAX)")
            .IsRequired();

        entity.Property(e => e.LicensePoolName)
            .HasColumnType("NVARCHAR(MAX)")
            .IsRequired();

        entity.Property(e => e.MachineName)
            .HasColumnType("NVARCHAR(MAX)")
            .IsRequired();

        entity.Property(e => e.Message)
            .HasColumnType("NVARCHAR(MAX)")
            .IsRequired();

        entity.Property(e => e.UserName)
            .HasColumnType("NVARCHAR(MAX)")
            .IsRequired();

        // A seat number left at 0 is omitted from the insert, and the database default also stores
        // 0.
        entity.Property(e => e.SeatNumber)
            .HasColumnType("INT")
            .HasDefaultValueSql("0")
            .IsRequired(true);

        // The error model and its type name are the only nullable columns in this table, so
        // successful requests can leave them empty.
        entity.Property(e => e.ErrorModel)
            .HasColumnType("NVARCHAR(MAX)");

        entity.Property(e => e.ErrorModelType)
            .HasColumnType("NVARCHAR(MAX)");

        // Both flags are held in INT columns through an int conversion and default to 0 when not
        // supplied.
        entity.Property(e => e.Success)
            .HasColumnType("INT")
            .HasConversion<int>()
            .HasDefaultValueSql("0")
            .IsRequired();

        entity.Property(e => e.AlreadyConnected)
            .HasColumnType("INT")
            .HasConversion<int>()
            .HasDefaultValueSql("0")
            .IsRequired();
    }
}
