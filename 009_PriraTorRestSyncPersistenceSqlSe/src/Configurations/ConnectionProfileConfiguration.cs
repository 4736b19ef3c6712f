/*
 * Maps connection profiles to the ConnectionProfiles table as a hierarchy keyed by the Type
 * string, with the SFTP profile as the one registered subtype.
 */
using PriraTor.RestSync.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.RestSync.Persistence.SqlServer.Configurations;

internal class ConnectionProfileConfiguration : IEntityTypeConfiguration<ConnectionProfile>
{
    public void Configure(EntityTypeBuilder<ConnectionProfile> builder)
    {
        builder.ToTable("ConnectionProfiles");

        builder.HasKey(entity => entity.Id);
        builder.Property(entity => entity.Id)
            .HasColumnName("Id")
            .IsRequired();
        // Type is both a required column and the discriminator below, so its stored text decides
        // which class a row loads as.
        builder.Property(entity => entity.Type)
            .HasColumnName("Type")
            .IsRequired();
        // The case-insensitive collation makes SQL comparisons on Name ignore case, so "Prod" and
        // "prod" match in a query.
        builder.Property(entity => entity.Name)
            .HasColumnName("Name")
            .UseCollation("SQL_Latin1_General_CP1_CI_AS")
            .IsRequired();

        // Configure discriminator to use Type property as the discriminator
        builder.HasDiscriminator(entity => entity.Type)
            .HasValue<SftpConnectionProfile>("SFTP");
    }
}
