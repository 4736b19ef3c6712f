/*
 * Adds the JobPac token settings to the shared AuthenticationProfiles table. The EndPoint property
 * is stored under the column name TokenEndpoint.
 */
using PriraTor.RestSync.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.RestSync.Persistence.SqlServer.Configurations;

internal class JobPacAuthenticationProfileConfiguration : IEntityTypeConfiguration<JobPacAuthenticationProfile>
{
    public void Configure(EntityTypeBuilder<JobPacAuthenticationProfile> builder)
    {
        builder.Property(entity => entity.EndPoint)
            .HasColumnName("TokenEndpoint");
        builder.Property(entity => entity.Environment)
            .HasColumnName("Environment");
        builder.Property(entity => entity.EncryptionKey)
            .HasColumnName("EncryptionKey");
        builder.Property(entity => entity.AppCode)
            .HasColumnName("AppCode");
        builder.Property(entity => entity.AppVersion)
            .HasColumnName("AppVersion");
        // Username and Password use the same column names as the basic profile, so both subtypes
        // share these columns in the hierarchy table instead of adding separate ones.
        builder.Property(entity => entity.Username)
            .HasColumnName("Username");
        builder.Property(entity => entity.Password)
            .HasColumnName("Password");
    }
}
