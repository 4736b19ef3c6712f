using NodaTime;

namespace PriraTor.AuthorityServer.Contracts.LineItems
{
    public class PrimaryMetaSettings
    {
        /// <summary>
        /// Unique identifier for the job.
        /// </summary>
        public string Uid { get; set; }

        /// <summary>
        /// Time the document set the job is part of was created.
        /// </summary>
        public Instant CreatedTime { get; set; }

        /// <summary>
        /// Who created the job.
        /// </summary>
        public string CreatedBy { get; set; }

        /// <summary>
        /// Time the document set the job is part of was modified.
        /// </summary>
        public Instant ModifiedTime { get; set; }

        /// <summary>
        /// who modified this job.
        /// </summary>
        public string ModifiedBy { get; set; }

        /// <summary>
        /// Build version number stored alongside the creation and modification metadata.
        /// </summary>
        public int BuildVersion { get; set; }


        /// <summary>
        /// Returns an independent copy, so edits to the clone leave this instance unchanged.
        /// </summary>
        public PrimaryMetaSettings Clone()
        {
            // MemberwiseClone gives a shallow copy; Instant is a value type and strings are
            // immutable, so the clone shares no mutable state.
            return MemberwiseClone() as PrimaryMetaSettings;
        }
    }
}
