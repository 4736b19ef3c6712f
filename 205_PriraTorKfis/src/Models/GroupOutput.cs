namespace PriraTor.Kfis.Models
{
    /// <summary>
    /// Per-group output produced by the group output step, to be serialised
    /// into the output index.
    /// </summary>
    public class GroupOutput
    {
        /// <summary>
        /// True when the group is excluded from the output index.
        /// </summary>
        public bool Ignored { get; set; }
    }
}
