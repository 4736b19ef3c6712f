/*
 * Builds the first SQLite schema: a Pools table keyed by id with license, expiry and quota, and a
 * Captures table whose pool column references Pools.id, with indexes on device, user and
 * timestamp.
 */
using FluentMigrator;

namespace PriraTor.WebApps.Capture.Migrations
{
    [Migration(201907301002)]
    public class _201907301002_InitialMigration : Migration
    {
        public override void Up()
        {
            // If Pools already exists the whole migration returns, so Captures is taken to be
            // present as well and neither table is touched.
            if (Schema.Table("Pools").Exists())
                return;
            
            Create.Table("Pools")
                .WithDescription("Tracking of pools, and corresponding license")
                .WithColumn("id").AsString().PrimaryKey().NotNullable().Indexed("Quotas_id_uindex")
                .WithColumn("license").AsString().NotNullable()
                .WithColumn("expiry").AsInt32().NotNullable().WithDefaultValue(0).Indexed("Pools_expiry_index")
                .WithColumn("quota").AsInt32().NotNullable().WithDefaultValue(0);

            Create.Table("Captures")
                .WithDescription("Tracks individual captures")
                .WithColumn("id").AsString().PrimaryKey().NotNullable()
                .WithColumn("pool").AsString().NotNullable().ForeignKey("Pools", "id")
                .WithColumn("device").AsString().NotNullable().Indexed("Captures_devices_index")
                .WithColumn("user").AsString().Indexed("Captures_user_index")
                .WithColumn("units").AsInt32()
                .WithColumn("timestamp").AsInt32().NotNullable().WithDefaultValue(0).Indexed("Captures_timestamp_index");
        }

        public override void Down()
        {
            // Rolling back is refused, so once applied this migration cannot be migrated down.
            throw new System.NotSupportedException();
        }
    }
}
