namespace PriraTor.Connectors.Laserfiche.Library
{
    /// <summary>
    /// Short and Data are described as other names for Long. Unknown marks a field type that could
    /// not be mapped.
    /// </summary>
    internal enum TemplateFieldTypes
    {
        /// <summary>
        /// <para>Variable/fixed length string fields.</para>
        /// </summary>
        String,

        /// <summary>
        /// <para>Date fields.</para>
        /// </summary>
        Date,

        /// <summary>
        /// <para>Date and time fields.</para>
        /// </summary>
        DateTime,

        /// <summary>
        /// <para>Fields that have a predetermined list of valid values.</para>
        /// </summary>
        List,

        /// <summary>
        /// <para>Long integer fields.</para>
        /// </summary>
        Long,

        /// <summary>
        /// <para>Decimal fields.</para>
        /// </summary>
        Number,

        /// <summary>
        /// <para>Another name for a long field. Stores long integers.</para>
        /// </summary>
        Short,

        /// <summary>
        /// <para>Time fields.</para>
        /// </summary>
        Time,

        /// <summary>
        /// <para>Another name for a long field. Stores long integers.</para>
        /// </summary>
        Data,

        /// <summary>
        /// <para>Unknown Template Field type. Not intended to be used in code.</para>
        /// </summary>
        Unknown
    }
}
