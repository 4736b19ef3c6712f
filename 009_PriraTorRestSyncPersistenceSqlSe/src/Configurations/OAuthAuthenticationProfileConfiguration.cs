using PriraTor.RestSync.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.RestSync.Persistence.SqlServer.Configurations;

/// <summary>
/// Sets a column name for each OAuth setting of OAuthAuthenticationProfile, matching the property
/// name. Unlike the table-based configurations here it calls neither ToTable nor HasKey, so the
/// table, key and any inheritance mapping come from EF Core conventions or other model
/// configuration. No property is marked required and no collation is set, so nullability follows
/// the property types and string comparisons use the database's default collation.
/// </summary>
internal class OAuthAuthenticationProfileConfiguration : IEntityTypeConfiguration<OAuthAuthenticationProfile>
{
    public void Configure(EntityTypeBuilder<OAuthAuthenticationProfile> builder)
    {
        builder.Property(entity => entity.AuthorizationEndpoint)
            .HasColumnName(nameof(OAuthAuthenticationProfile.AuthorizationEndpoint));

        builder.Property(entity => entity.TokenEndpoint)
            .HasColumnName(nameof(OAuthAuthenticationProfile.TokenEndpoint));

        builder.Property(entity => entity.ClientId)
            .HasColumnName(nameof(OAuthAuthenticationProfile.ClientId));

        builder.Property(entity => entity.ClientSecret)
            .HasColumnName(nameof(OAuthAuthenticationProfile.ClientSecret));

        builder.Property(entity => entity.GrantType)
            .HasColumnName(nameof(OAuthAuthenticationProfile.GrantType));

        // No value conversion is configured, so if this property is an enum EF Core stores its
        // numeric value.
        builder.Property(entity => entity.OAuthClientAuthenticationType)
            .HasColumnName(nameof(OAuthAuthenticationProfile.OAuthClientAuthenticationType));

        builder.Property(entity => entity.RedirectPath)
            .HasColumnName(nameof(OAuthAuthenticationProfile.RedirectPath));

        builder.Property(entity => entity.Username)
            .HasColumnName(nameof(OAuthAuthenticationProfile.Username));

        builder.Property(entity => entity.Password)
            .HasColumnName(nameof(OAuthAuthenticationProfile.Password));

        builder.Property(entity => entity.Scope)
            .HasColumnName(nameof(OAuthAuthenticationProfile.Scope));
    }
}
