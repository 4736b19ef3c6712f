using PriraTor.RestSync.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.RestSync.Persistence.SqlServer.Configurations;

/// <summary>
/// Names a column for each SFTP connection setting of SftpConnectionProfile after its property. It
/// sets no table, key, requirement or collation, so those come from EF Core conventions or other
/// model configuration.
/// </summary>
internal class SftpConnectionProfileConfiguration : IEntityTypeConfiguration<SftpConnectionProfile>
{
    public void Configure(EntityTypeBuilder<SftpConnectionProfile> builder)
    {
        builder.Property(entity => entity.HostAddress)
            .HasColumnName(nameof(SftpConnectionProfile.HostAddress));

        builder.Property(entity => entity.Port)
            .HasColumnName(nameof(SftpConnectionProfile.Port));

        builder.Property(entity => entity.Username)
            .HasColumnName(nameof(SftpConnectionProfile.Username));

        builder.Property(entity => entity.Password)
            .HasColumnName(nameof(SftpConnectionProfile.Password));

        // Like Password, PrivateKey and Passphrase have no value conversion, so they are stored as
        // the entity holds them.
        builder.Property(entity => entity.PrivateKey)
            .HasColumnName(nameof(SftpConnectionProfile.PrivateKey));

        builder.Property(entity => entity.Passphrase)
            .HasColumnName(nameof(SftpConnectionProfile.Passphrase));
    }
}
