namespace PriraTor.Environment {
  public enum ByteFormats {
    Auto,
    Bytes,
    Kilobytes,
    Megabytes,
    Gigabytes,
    Terabytes,
    /// <summary>The largest unit the value reaches, in steps of 1000 (KB, MB, GB, TB).</summary>
    Decimal,
    /// <summary>The largest unit the value reaches, in steps of 1024 (KiB, MiB, GiB, TiB).</summary>
    Binary,
    // The unit names the placeholder formatter uses for the same formats.
    B = Bytes,
    KB = Kilobytes,
    MB = Megabytes,
    GB = Gigabytes,
    TB = Terabytes,
    Automatic = Auto,
    // Names Core (110) uses; new members.
    BestFit = Auto,
    Kb = KB,
    KiloBytes = Kilobytes,
    Mb = MB,
    MegaBytes = Megabytes,
    // The IEC binary prefixes (KiB, MiB ...), as the desktop's help-about names them.
    Iec = Binary,
  }

  public static class ByteSizes {
    public const long Kilo = 1024;
    /// <summary>
    /// Binary multiples: 1024 squared.
    /// </summary>
    public const long Mega = 1048576;
    public const long Giga = 1073741824;
    /// <summary>
    /// 1024 to the fourth power, which needs a long.
    /// </summary>
    public const long Tera = 1099511627776;
  }

  /// <summary>
  /// Process exit codes: zero for success and one for any error.
  /// </summary>
  public static class ExitCodes {
    public const int Success = 0;
    public const int Error   = 1;
  }
}
