// Written for the build: the authority, discovery and line items databases shipped without the EF
// Core migrations their Database.Migrate() calls apply. Their migrations (below, one per context)
// create the tables of the context's model with the operations EF Core's model differ produces for
// the model against an empty database; the authority one keeps to the Identity (AspNet*) tables,
// since AuthorityDatabaseMigrations creates the others with its own SQL.
// A row version column (IsRowVersion: a concurrency token generated on add and update) gets its
// value from the database, a new random text on insert (column default) and on every update (a
// trigger), so the row version converter reads it back unchanged.
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;

namespace PriraTor.AuthorityServer.Persistence.Sqlite;

internal static class ModelTablesMigration
{
    public static void CreateTables(MigrationBuilder migration_builder, DbContext model_context, Func<string, bool> table_filter)
    {
        using (model_context)
        {
            var model = model_context.GetService<IDesignTimeModel>().Model;
            var relational_model = model.GetRelationalModel();
            var operations = model_context.GetService<IMigrationsModelDiffer>().GetDifferences(null, relational_model)
                .Where(operation => operation switch
                {
                    CreateTableOperation create_table => table_filter(create_table.Name),
                    CreateIndexOperation create_index => table_filter(create_index.Table),
                    _ => false,
                })
                .ToList();
            migration_builder.Operations.AddRange(operations);

            foreach (var create_table in operations.OfType<CreateTableOperation>())
            {
                var table = relational_model.FindTable(create_table.Name, create_table.Schema);
                foreach (var column in create_table.Columns.Where(c => IsRowVersion(table?.FindColumn(c.Name))))
                {
                    column.DefaultValueSql = ROW_VERSION_VALUE;
                    migration_builder.Sql(
                        $"CREATE TRIGGER [{create_table.Name}_{column.Name}] AFTER UPDATE ON [{create_table.Name}] " +
                        $"BEGIN UPDATE [{create_table.Name}] SET [{column.Name}] = {ROW_VERSION_VALUE} WHERE rowid = NEW.rowid; END;");
                }
            }
        }
    }

    private const string ROW_VERSION_VALUE = "(lower(hex(randomblob(8))))";

    private static bool IsRowVersion(IColumn column) =>
        column != null && column.PropertyMappings.Any(mapping =>
            mapping.Property.IsConcurrencyToken && mapping.Property.ValueGenerated == ValueGenerated.OnAddOrUpdate);
}
