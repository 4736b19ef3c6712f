using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using PriraTor.RestSync.Persistence.SqlServer;

namespace RestSync.Tests.Persistence;

/// <summary>
/// SQL Server doesn't run here: its path is followed as far as it goes without a server.
/// </summary>
public class SqlServerMigrationTests
{
    [Fact]
    public void Migrations_create_the_tables_in_the_services_schema()
    {
        using var db = new AppDbContext(new AppDbContextOptions { ConnectionString = "Server=127.0.0.1;Database=RestSync;Integrated Security=false" });

        // The script that DatabaseMigrator's Migrate() runs, migration by migration.
        var script = db.GetService<IMigrator>().GenerateScript();

        Assert.Contains("CREATE TABLE [ERS].[__EFMigrationsHistory]", script);
        Assert.Contains("CREATE TABLE [ERS].[Projects]", script);
        Assert.Contains("[Name] nvarchar(450) COLLATE SQL_Latin1_General_CP1_CI_AS NOT NULL", script);
        Assert.Contains("CREATE UNIQUE INDEX [UX_Jobs_ProjectId_Name] ON [ERS].[Jobs]", script);
        Assert.False(db.Database.HasPendingModelChanges());
    }
}
