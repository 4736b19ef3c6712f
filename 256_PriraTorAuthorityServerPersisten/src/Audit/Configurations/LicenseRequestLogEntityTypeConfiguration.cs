/*
 * Maps the audit record of each license request onto a SQLite table named LicenseRequestLog,
 * fixing each column's storage type, name and required status. Once applied to a model builder,
 * these rules shape both the created schema and the SQL used to read and write entries.
 */
using System;
using PriraTor.AuthorityServer.Persistence.Sqlite.Audit.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Audit.Configurations;

internal class LicenseRequestLogEntityTypeConfiguration : IEntityTypeConfiguration<LicenseRequestLogDto>
{
    public void Configure(EntityTypeBuilder<LicenseRequestLogDto> entity)
    {
        entity.ToTable("LicenseRequestLog");

        // The key is stored in a column named ID, and SQLite assigns it on insert, so new entries
        // leave Id unset.
        entity.Property(e => e.Id)
            .HasColumnName("ID")
            .HasColumnType("INTEGER")
            .IsRequired()
            .ValueGeneratedOnAdd();

        entity.Property(e => e.Action)
            .HasColumnType("TEXT")
            .IsRequired();

        // The timestamp is filled in by the database when the insert sends no value for it.
        entity.Property(e => e.Created)
            .HasColumnType("DATETIME")
            .HasDefaultValueSql("CURRENT_TIMESTAMP")
            .IsRequired();

        entity.Property(e => e.DomainName)
            .HasColumnType("TEXT")
            .IsRequired();

        entity.Property(e => e.LicenseFileName)
            .HasColumnType("TEXT")
            .IsRequired();

        entity.Property(e => e.LicensePoolName)
            .HasColumnType("TEXT")
            .IsRequired();

        entity.Property(e => e.MachineName)
            .HasColumnType("TEXT")
            .IsRequired();

        entity.Property(e => e.Message)
            .HasColumnType("TEXT")
            .IsRequired();

        entity.Property(e => e.UserName)
            .HasColumnType("TEXT")
            .IsRequired();

        entity.Property(e => e.SeatNumber)
            .HasDefaultValueSql("0")
            .HasColumnType("INTEGER")
            .IsRequired();

        // ErrorModel and ErrorModelType are the only columns not marked as required.
        entity.Property(e => e.ErrorModel)
            .HasColumnType("TEXT");

        entity.Property(e => e.ErrorModelType)
            .HasColumnType("TEXT");

        // The flag is stored as an integer, so true is written as 1 and false as 0.
        entity.Property(e => e.Success)
            .HasDefaultValueSql("0")
            .HasConversion<int>()
            .HasColumnType("INTEGER")
            .IsRequired();

        entity.Property(e => e.AlreadyConnected)
            .HasDefaultValueSql("0")
            .HasConversion<int>()
            .HasColumnType("INTEGER")
            .IsRequired();

    }
}
