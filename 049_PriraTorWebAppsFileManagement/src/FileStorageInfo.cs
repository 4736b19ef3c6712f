/*
 * Reads bundle info from a StoredFileDto. Created and Id are worked out from the DTO on every
 * read.
 */
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement.Infrastructure.EF.Dto;
using NodaTime;

namespace PriraTor.WebApps.FileManagement
{
    class FileStorageInfo : IBundleInfo
    {
        private readonly StoredFileDto _dto;

        public FileStorageInfo(StoredFileDto dto)
        {
            _dto = dto;
        }

        public Instant LastWrite { get; }
        /// <summary>
        /// Turns the DTO's DateTimeOffset into a NodaTime Instant, dropping its offset.
        /// </summary>
        public Instant Created => Instant.FromDateTimeOffset(_dto.Created);

        public string Id => _dto.Id.ToString();
        
        public string CreatedBy { get; set; }

        public string CreatedByUser { get; set; }

        public string BundleVersion { get; set; }
    }
}
