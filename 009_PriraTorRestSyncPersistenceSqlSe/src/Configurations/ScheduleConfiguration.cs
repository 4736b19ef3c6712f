/*
 * Maps Schedule to the Schedules table, each row belonging to a project through ProjectId, whose
 * relationship and cascade delete ProjectConfiguration declares. Type and Enabled are required,
 * while StartAtHour and StartAtMinute carry no IsRequired call.
 */
using PriraTor.RestSync.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.RestSync.Persistence.SqlServer.Configurations;

internal class ScheduleConfiguration : IEntityTypeConfiguration<Schedule>
{
    public void Configure(EntityTypeBuilder<Schedule> builder)
    {
        builder.ToTable("Schedules");

        builder.HasKey(entity => entity.Id);

        builder.Property(entity => entity.Id)
            .HasColumnName(nameof(Schedule.Id))
            .IsRequired();

        builder.Property(entity => entity.ProjectId)
            .HasColumnName(nameof(Schedule.ProjectId))
            .IsRequired();

        builder.Property(entity => entity.Enabled)
            .HasColumnName(nameof(Schedule.Enabled))
            .IsRequired();

        builder.Property(entity => entity.Type)
            .HasColumnName(nameof(Schedule.Type))
            .IsRequired();

        // The mapping adds no check constraint, so the database accepts any value the column type
        // can hold.
        builder.Property(entity => entity.StartAtHour)
            .HasColumnName(nameof(Schedule.StartAtHour));

        builder.Property(entity => entity.StartAtMinute)
            .HasColumnName(nameof(Schedule.StartAtMinute));
    }
}
