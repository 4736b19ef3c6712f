/*
 * EF Core context exposing the profile, notification and delegation tables. It configures the
 * manager self-reference on Profile.
 */
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Account.Profile.Sqlite
{
    public class SqliteProfileContext : DbContext
    {
        public SqliteProfileContext(DbContextOptions options) : base(options) { }
        public DbSet<Profile> Profiles { get; set; }
        public DbSet<ProfileNotification> Notifications { get; set; }
        public DbSet<ProfilePermissionDelegate> DelegatePermissions { get; set; }

        protected override void OnModelCreating(ModelBuilder builder)
        {
            base.OnModelCreating(builder);
            builder.Entity<Profile>(b =>
            {
                b.ToTable("Profiles");
                // The foreign key is the Manager string, referencing IdentityId. This makes
                // IdentityId an alternate key, which EF requires to be unique. The relationship is
                // optional and has no inverse collection.
                b.HasOne(x => x.ManagerProfile)
                    .WithMany()
                    .HasForeignKey(y => y.Manager)
                    .HasPrincipalKey(y => y.IdentityId)
                    .IsRequired(false);
                b.HasKey(dto => dto.Id);
            });
        }
    }
}
