// Written for the build: SqliteAuthorityDbContext applies this from PriraTor.AuthorityServer.Persistence.Sqlite.Configurations; a copy of the SQL Server module's IdentityUserEntityTypeConfiguration.

using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Configurations;

/// <summary>
/// Leaves the listed sign-in user fields out of the schema, so no columns are created for them and
/// they are never read or written.
/// </summary>
internal class IdentityUserEntityTypeConfiguration 
    : IEntityTypeConfiguration<IdentityUser>
{
    public void Configure(EntityTypeBuilder<IdentityUser> entity)
    {
        // Ignored properties keep their in-memory default on loaded users; anything reading
        // lockout or two-factor state here sees only that default.
        entity.Ignore(u => u.AccessFailedCount);
        entity.Ignore(u => u.EmailConfirmed);
        entity.Ignore(u => u.LockoutEnabled);
        entity.Ignore(u => u.LockoutEnd);
        entity.Ignore(u => u.PhoneNumber);
        entity.Ignore(u => u.PhoneNumberConfirmed);
        entity.Ignore(u => u.TwoFactorEnabled);
    }
}
