/*
 * Maps user settings to the UserSetting table, with a database-generated Id, a creation timestamp
 * defaulted by the server and three required text columns of up to 256 characters each.
 */
using PriraTor.AuthorityServer.Persistence.SqlServer.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Configurations
{
    internal class UserSettingEntityTypeConfiguration : IEntityTypeConfiguration<UserSettingDto>
    {
        public void Configure(EntityTypeBuilder<UserSettingDto> entity)
        {
            entity.ToTable("UserSetting");

            entity.Property(e => e.Id)
                .HasColumnType("INT")
                .IsRequired()
                .ValueGeneratedOnAdd();

            entity.Property(e => e.Created)
                .HasColumnType("DATETIMEOFFSET")
                .HasDefaultValueSql("CURRENT_TIMESTAMP")
                .IsRequired();

            // Name, Username and Value are each required, and no unique index is configured here,
            // so the same Name may repeat for one Username.
            entity.Property(e => e.Name)
                .HasColumnType("NVARCHAR(256)")
                .IsRequired();
                
            entity.Property(e => e.Username)
                .HasColumnType("NVARCHAR(256)")
                .IsRequired();

            entity.Property(e => e.Value)
                .HasColumnType("NVARCHAR(256)")
                .IsRequired();
        }
    }
}
