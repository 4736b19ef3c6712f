/*
 * Maps timed reset records to the TimedResetIDCounters table, setting column types, marking every
 * column required and giving ResetCount a zero default.
 */
using PriraTor.AuthorityServer.Persistence.SqlServer.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Configurations
{
    internal class TimedResetIDCounterEntityTypeConfiguration : IEntityTypeConfiguration<TimedResetIDCounterDto>
    {
        public void Configure(EntityTypeBuilder<TimedResetIDCounterDto> entity)
        {
            entity.ToTable("TimedResetIDCounters");

            entity.Property(e => e.Id)
                .HasColumnType("INT")
                .IsRequired()
                .ValueGeneratedOnAdd();

            // CounterId is a plain required integer here, and this class configures no
            // relationship or foreign key for it.
            entity.Property(e => e.CounterId)
                .HasColumnType("INT")
                .IsRequired();

            entity.Property(e => e.ResetCount)
                .HasColumnType("INT")
                .HasDefaultValueSql("0")
                .IsRequired();

            entity.Property(e => e.OriginalValue)
                .HasColumnType("INT")
                .IsRequired();

            entity.Property(e => e.ResetDate)
                .HasColumnType("DATETIMEOFFSET")
                .IsRequired();

            // ResetPeriod is stored as text of up to 256 characters, and SQL Server rejects longer
            // values on save.
            entity.Property(e => e.ResetPeriod)
                .HasColumnType("NVARCHAR(256)")
                .IsRequired();
        }
    }
}
