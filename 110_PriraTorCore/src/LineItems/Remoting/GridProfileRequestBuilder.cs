/*
 * Builds the input and output document requests for the authority server. Each request carries the
 * document name, the caller's row version unchanged, the INI text from GridProfileIniSerialiser
 * and freshly made meta settings.
 */
using NodaTime;
using PriraTor.AuthorityServer.Contracts;
using PriraTor.AuthorityServer.Contracts.LineItems;
using PriraTor.Configuration.Models;
using PrimaryMetaSettings = PriraTor.AuthorityServer.Contracts.LineItems.PrimaryMetaSettings;

namespace PriraTor.Core.LineItems.Remoting
{
    public class GridProfileRequestBuilder
    {
        private readonly GridProfileIniSerialiser _serialiser;
        private readonly int _settingsBuildVersion;

        public GridProfileRequestBuilder(GridProfileIniSerialiser serialiser, int settings_build_version)
        {
            _serialiser = serialiser;
            _settingsBuildVersion = settings_build_version;
        }

        public InputDocument MakeInputDocumentRequest(GridInputDocumentConfiguration input_document, byte[] row_version)
        {
            return new InputDocument
            {
                Name = input_document.Name,
                Meta = MakePrimaryMetaSettings(input_document.Uid),
                RowVersion = row_version,
                CompactedData = _serialiser.Serialise(input_document)
            };
        }

        public OutputDocument MakeOutputDocumentRequest(GridOutputDocumentConfiguration output_document, byte[] row_version)
        {
            return new OutputDocument
            {
                Name = output_document.Name,
                Meta = MakePrimaryMetaSettings(output_document.Uid),
                RowVersion = row_version,
                CompactedData = _serialiser.Serialise(output_document)
            };
        }

        /// <summary>
        /// Reads the clock once, so the created and modified times are identical, and records the
        /// current OS user as both creator and modifier. Every request therefore looks newly
        /// created, and BuildVersion comes from the constructor.
        /// </summary>
        private PrimaryMetaSettings MakePrimaryMetaSettings(string uid)
        {
            Instant now = SystemClock.Instance.GetCurrentInstant();
            return new PrimaryMetaSettings
            {
                Uid = uid,
                CreatedBy = System.Environment.UserName,
                CreatedTime = now,
                ModifiedBy = System.Environment.UserName,
                ModifiedTime = now,
                BuildVersion = _settingsBuildVersion
            };
        }
    }
}
