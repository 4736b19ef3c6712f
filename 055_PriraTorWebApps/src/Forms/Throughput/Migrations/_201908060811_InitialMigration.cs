/*
 * Creates the schema for quota tracking: a pool table with quota and expiry, and a usage-entry
 * table tied to pools by foreign key.
 */
using FluentMigrator;

namespace PriraTor.WebApps.Forms.Throughput.Migrations
{
    /// <summary>
    /// FluentMigrator orders and records applied migrations by this number.
    /// </summary>
    [Migration(201808060811, "Initial migration")]
    public class _201908060811_InitialMigration : Migration
    {
        public override void Up()
        {
            // String primary keys have no generated default, so inserts must supply ids.
            Create
                .Table("Pools")
                .WithDescription("Pools tracked by NORVETRA")
                .WithColumn("id").AsString().PrimaryKey().NotNullable()
                .WithColumn("quota").AsInt32().NotNullable()
                .WithColumn("expiry").AsDateTime().NotNullable()

                ;

            // Created after Pools because poolId references Pools.id.
            Create
                .Table("QuotaEntries")
                .WithDescription("Entries of quota usage")
                .WithColumn("id").AsString().PrimaryKey().NotNullable()
                .WithColumn("submissionId").AsString().NotNullable()
                .WithColumn("poolId").AsString().NotNullable()
                    .ForeignKey("Pools","id")
                .WithColumn("timestamp").AsDateTime().NotNullable()
                .WithColumn("units").AsInt32().NotNullable()

                ;

        }

        public override void Down()
        {
        }
    }
}
