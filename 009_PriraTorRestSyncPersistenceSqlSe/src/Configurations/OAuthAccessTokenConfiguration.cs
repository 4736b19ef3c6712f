/*
 * Maps OAuthAccessToken to the OAuthAccessTokens table, keyed by Id and tied to a project through
 * a required ProjectId column. The token, expiry, scope and error columns have no IsRequired call,
 * so their nullability follows the entity's property types.
 */
using PriraTor.RestSync.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.RestSync.Persistence.SqlServer.Configurations;

internal class OAuthAccessTokenConfiguration : IEntityTypeConfiguration<OAuthAccessToken>
{
    public void Configure(EntityTypeBuilder<OAuthAccessToken> builder)
    {
        builder.ToTable("OAuthAccessTokens");

        builder.HasKey(entity => entity.Id);

        builder.Property(entity => entity.Id)
            .HasColumnName(nameof(OAuthAccessToken.Id))
            .IsRequired();

        builder.Property(entity => entity.ProjectId)
            .HasColumnName(nameof(OAuthAccessToken.ProjectId))
            .IsRequired();

        // A case-sensitive collation makes SQL Server comparisons on the token tell 'aB' from
        // 'Ab', unlike the case-insensitive Name columns elsewhere.
        builder.Property(entity => entity.AccessToken)
            .HasColumnName(nameof(OAuthAccessToken.AccessToken))
            .UseCollation("SQL_Latin1_General_CP1_CS_AS");

        builder.Property(entity => entity.ExpiresAt)
            .HasColumnName(nameof(OAuthAccessToken.ExpiresAt));

        // The refresh token gets the same case-sensitive collation as AccessToken.
        builder.Property(entity => entity.RefreshToken)
            .HasColumnName(nameof(OAuthAccessToken.RefreshToken))
            .UseCollation("SQL_Latin1_General_CP1_CS_AS");

        builder.Property(entity => entity.Scope)
            .HasColumnName(nameof(OAuthAccessToken.Scope));

        builder.Property(entity => entity.ErrorCode)
            .HasColumnName(nameof(OAuthAccessToken.ErrorCode));

        builder.Property(entity => entity.ErrorDescription)
            .HasColumnName(nameof(OAuthAccessToken.ErrorDescription));
    }
}
