/*
 * Maps UserSettingDto onto the UserSetting table, storing each setting as a required name,
 * username and value along with a creation time the database fills in.
 */
using PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Configurations;

internal class UserSettingEntityTypeConfiguration: IEntityTypeConfiguration<UserSettingDto>
{
    #region Public Methods

    public void Configure(EntityTypeBuilder<UserSettingDto> entity)
    {
        _ = entity.ToTable("UserSetting");

        _ = entity.Property(e => e.ID).IsRequired().ValueGeneratedOnAdd();

        // An unset Created is omitted on insert, so SQLite records the current UTC time.
        _ = entity.Property(e => e.Created).HasColumnType("DATETIME").HasDefaultValueSql("CURRENT_TIMESTAMP").IsRequired();

        _ = entity.Property(e => e.Name).HasColumnType("VARCHAR(256)").IsRequired();

        _ = entity.Property(e => e.Username).HasColumnType("VARCHAR(256)").IsRequired();

        _ = entity.Property(e => e.Value).HasColumnType("VARCHAR(256)").IsRequired();
    }

    #endregion Public Methods
}
