namespace PriraTor.AuthorityServer;

/// <summary>
/// When adding a new constant:
/// Be mindful to version constants per release since v5.14.
/// e.g. (max version 5.1.4 - where v5.2.0 created, so new constants min version is 5.2.0).
/// </summary>
public static class ApplicationConstants
{
    public const string AUTHORITY_SERVER_NAME = "PriraTor Authority Server";
    public const string AUTHORITY_SERVER_SHORTNAME = "Authority Server";


    public const string CONFIG_FILE_NAME = "Authority.cfg";


    /// <summary>
    /// Set max to 65535 as OS can support = 65535.
    /// </summary>
    public const int MAX_TCP_PORT_NUMBER = 65535;


    /// <summary>
    /// Do not change. This value should not increase since v5.2.0. Delete this constant when not used anymore.
    /// </summary>
    public const int MIGRATION_NUMBER = 2000;


    /// <summary>
    /// Throughput data to be stored in DB.
    /// Features aligned with v4.1.1.1000+ ========================================
    /// </summary>
    public const int THROUGHPUT_FEATURE = 1032;
    /// <summary>
    /// Licensing DB.
    /// </summary>
    public const int LICENSE_FILE_DB = 1037;


    /// <summary>
    /// Resource Locking.
    /// </summary>
    public const int RESOURCE_LOCK_FEATURE = 1041;


    /// <summary>
    /// Id counters (counter pools).
    /// </summary>
    public const int ID_COUNTERS_FEATURE = 1047;


    /// <summary>
    /// Disabled Id Counters
    /// </summary>
    public const int DISABLED_ID_COUNTERS_FEATURE = 1067;


    /// <summary>
    /// Lookup Tables (was Pick Lists).
    /// </summary>
    public const int TABLES_FEATURE = 1064;


    /// <summary>
    /// Should be implicit for all other features = > users, user permissions, user roles etc.
    /// </summary>
    public const int USER_DB_MIGRATION = 1069;


    /// <summary>
    /// Migrate pools from json to DB.
    /// </summary>
    public const int POOLS_DB_MIGRATION = 1070;


    /// <summary>
    /// Migrate clients from json to DB.
    /// </summary>
    public const int CLIENTS_DB_MIGRATION = 1070;


    /// <summary>
    /// Migrate machines from json to DB.
    /// </summary>
    public const int MACHINES_DB_MIGRATION = 1070;


    /// <summary>
    /// Migrate onholdmachines from json to DB.
    /// </summary>
    public const int ONHOLDMACHINES_DB_MIGRATION = 1070;


    /// <summary>
    /// Migrate licensepool.json to DB.
    /// </summary>
    public const int MIGRATE_LICENSEPOOL_JSON_TO_DB_MIGRATION = 1070;


    /// <summary>
    /// Dedicated Id Counters
    /// </summary>
    public const int TIMED_ID_COUNTERS_FEATURE = 1071;


    /// <summary>
    /// Shares 1086 with USER_ROLE_FEATURE, so both turn on at the same version.
    /// </summary>
    public const int USER_SETTINGS_FEATURE = 1086;


    /// <summary>
    /// User roles (base permissions).
    /// </summary>
    public const int USER_ROLE_FEATURE = 1086;


    /// <summary>
    /// User Accessible Tabs.
    /// </summary>
    public const int USER_ACCESSIBLE_TABS_FEATURE = 1122;


    /// <summary>
    /// License Request Logs.
    /// </summary>
    public const int LICENSE_REQUEST_LOGS_FEATURE = 1120;


    /// <summary>
    /// Backups
    /// </summary>
    public const int BACKUP_FEATURE = 1103;


    /// <summary>
    /// Grid profiles
    /// </summary>
    public const int GRID_PROFILES_FEATURE = 1106;


    /// <summary>
    /// Values here are not in ascending order; compare by value, not by position.
    /// </summary>
    public const int BACKUP_EMAIL_FEATURE = 1113; // Auto backup email on fail

    public const int BACKUP_RUN_LIMIT_FEATURE = 1116; // Backup perform limit
}
