/*
 * Adds the Username and Password columns for basic profiles to the base type's
 * AuthenticationProfiles table; rows of other profile types leave them null.
 */
using PriraTor.RestSync.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.RestSync.Persistence.SqlServer.Configurations;

internal class BasicAuthenticationProfileConfiguration : IEntityTypeConfiguration<BasicAuthenticationProfile>
{
    public void Configure(EntityTypeBuilder<BasicAuthenticationProfile> builder)
    {
        builder.Property(entity => entity.Username)
            .HasColumnName("Username");
        builder.Property(entity => entity.Password)
            .HasColumnName("Password");
    }
}
