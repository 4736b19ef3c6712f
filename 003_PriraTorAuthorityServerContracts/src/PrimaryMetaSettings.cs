/*
 * Holds record metadata: a Uid, NodaTime Instants and user names for creation and modification,
 * and a build version.
 */
using NodaTime;

namespace PriraTor.AuthorityServer.Contracts
{
    public class  PrimaryMetaSettings
    {
        public string Uid { get; set; }
      
        public Instant CreatedTime { get; set; }
      
        public string CreatedBy { get; set; }
        
        public Instant ModifiedTime { get; set; }
        
        public string ModifiedBy { get; set; }

        public int BuildVersion { get; set; }
      
        /// <summary>
        /// MemberwiseClone makes a shallow copy; because each field is a string, an Instant or an
        /// int, the copy shares nothing mutable.
        /// </summary>
        public PrimaryMetaSettings Clone()
        {
            return MemberwiseClone() as PrimaryMetaSettings;
        }
    }
}
