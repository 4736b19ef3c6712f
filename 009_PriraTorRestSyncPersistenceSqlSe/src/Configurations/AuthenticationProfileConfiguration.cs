/*
 * Maps the authentication profile types to one AuthenticationProfiles table as a single
 * inheritance hierarchy. The AuthenticationType column tells EF Core which subtype to build for
 * each row. The subtype configurations call no ToTable, so the columns they add also land in this
 * table.
 */
using PriraTor.RestSync.Domain.Entities;
using PriraTor.RestSync.Domain.Enums;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.RestSync.Persistence.SqlServer.Configurations;

internal class AuthenticationProfileConfiguration : IEntityTypeConfiguration<AuthenticationProfile>
{
    public void Configure(EntityTypeBuilder<AuthenticationProfile> builder)
    {
        builder.ToTable("AuthenticationProfiles");

        builder.HasKey(entity => entity.Id);
        builder.Property(entity => entity.Id)
            .HasColumnName("Id")
            .IsRequired();
        builder.Property(entity => entity.ProjectId)
            .HasColumnName("ProjectId")
            .IsRequired();

        // Each enum value maps to exactly one subtype, so a new profile subtype needs its own
        // HasValue line here. A stored value outside these four has no subtype to load into.
        builder.HasDiscriminator(entity => entity.AuthenticationType)
            .HasValue<NoneAuthenticationProfile>(AuthenticationTypes.None)
            .HasValue<BasicAuthenticationProfile>(AuthenticationTypes.Basic)
            .HasValue<OAuthAuthenticationProfile>(AuthenticationTypes.OAuth20)
            .HasValue<JobPacAuthenticationProfile>(AuthenticationTypes.JobPac);

        // The discriminator is this mapped property, not a shadow column, so every row must hold a
        // value.
        builder.Property(entity => entity.AuthenticationType)
            .HasColumnName("AuthenticationType")
            .IsRequired();
    }
}
