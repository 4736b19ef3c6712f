/*
 * Same model as StorageContext, under a separate type name.
 */
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Administration.Storage;

public class SqliteStorageContext(DbContextOptions options) : StorageContext(options);
