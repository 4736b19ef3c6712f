/*
 * Adds nothing to StorageContext; only the type name differs.
 */
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Administration.Storage;

public class SqlServerStorageContext(DbContextOptions options) : StorageContext(options);
