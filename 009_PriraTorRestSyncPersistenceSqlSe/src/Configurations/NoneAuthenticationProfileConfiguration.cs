/*
 * Registers an empty EF Core configuration for NoneAuthenticationProfile, leaving its table, key
 * and columns to conventions or other model configuration.
 */
using PriraTor.RestSync.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.RestSync.Persistence.SqlServer.Configurations;

internal class NoneAuthenticationProfileConfiguration : IEntityTypeConfiguration<NoneAuthenticationProfile>
{
    public void Configure(EntityTypeBuilder<NoneAuthenticationProfile> builder)
    {
    }
}
