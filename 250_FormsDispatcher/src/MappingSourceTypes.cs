namespace Forms_Dispatcher
{
    /// <summary>
    /// Where a mapped form field takes its value from.
    /// </summary>
    public enum MappingSourceTypes
    {
        Ignore,
        StaticValue,
        CsvColumn
    }
}
