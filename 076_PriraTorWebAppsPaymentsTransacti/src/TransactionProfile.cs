/*
 * Defines the AutoMapper profile that converts between the nested Transaction model and the flat
 * TransactionDto. Scalar converters come first: strings to and from Guid, DateTimeOffset and
 * IMetadataCollection. Whenever a map meets those types, the matching converter is used. Going to
 * the DTO, each nested part (Charge, Response, Source) is mapped onto the same DTO instance,
 * filling its own prefixed columns. Coming back, each part is rebuilt from the whole DTO through
 * the reverse maps. Metadata passes through _metadataConverter by way of an in-memory stream.
 */
using System;
using System.IO;
using AutoMapper;
using PriraTor.WebApps.Administration.Storage.Dto.Transactions;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Serialization.Xml;
using PriraTor.WebApps.Serialization.Readers;

namespace PriraTor.WebApps.Payments.Transactions.Mapping
{
    internal class TransactionProfile : Profile
    {
        /// <summary>
        /// One reader instance serves both directions of the metadata conversion and lives as long
        /// as the profile.
        /// </summary>
        private readonly ITypeReader<IMetadataCollection> _metadataConverter = new XmlMetadataReader();

        public TransactionProfile()
        {
            // Input that does not parse yields Guid.Empty instead of an exception, so "abc"
            // becomes 00000000-0000-0000-0000-000000000000.
            CreateMap<string, Guid>()
                .ConvertUsing((s, _) => Guid.TryParse(s, out var guid) ? guid : Guid.Empty);

            CreateMap<Guid, string>()
                .ConvertUsing(guid => guid.ToString());

            // The "O" round-trip format keeps the offset and full precision, so the string can be
            // parsed back to the same instant.
            CreateMap<DateTimeOffset, string>()
                .ConvertUsing(offset => offset.ToString("O"));

            // Unlike the Guid converter, a malformed string makes DateTimeOffset.Parse throw.
            CreateMap<string, DateTimeOffset>()
                .ConvertUsing(s => DateTimeOffset.Parse(s));

            CreateMap<string, IMetadataCollection>()
                .ConvertUsing(s => deserialiseMetadata(s));

            CreateMap<IMetadataCollection, string>()
                .ConvertUsing(m => serialiseMetadata(m));

            // Each AfterMap calls the Map(source, destination) overload, which writes into the
            // existing dto instead of creating a new one, so the three parts all land in a single
            // flat record.
            CreateMap<Transaction, TransactionDto>()
                .AfterMap((transaction, dto, ctx) => ctx.Mapper.Map(transaction.Charge, dto))
                .AfterMap((transaction, dto, ctx) => ctx.Mapper.Map(transaction.Response, dto))
                .AfterMap((transaction, dto, ctx) => ctx.Mapper.Map(transaction.Source, dto));

            // Each nested member is built from the whole DTO, and the TransactionDto-to-part maps
            // further down pick out the columns it needs.
            CreateMap<TransactionDto, Transaction>()
                .ForMember(transaction => transaction.Charge, expression => expression.MapFrom(dto => dto))
                .ForMember(transaction => transaction.Response, expression => expression.MapFrom(dto => dto))
                .ForMember(transaction => transaction.Source, expression => expression.MapFrom(dto => dto));

            // Only ChargeType.Credit maps to true, and every other type maps to false.
            CreateMap<Charge, TransactionDto>()
                .ForMember(dto => dto.ChargeAmount, expression => expression.MapFrom(charge => charge.Amount))
                .ForMember(dto => dto.ChargeCurrency, expression => expression.MapFrom(charge => charge.Currency))
                .ForMember(dto => dto.ChargeCredit, expression => expression.MapFrom(charge => charge.Type == Charge.ChargeType.Credit));

            // False always becomes Debit, so a charge type other than Credit or Debit does not
            // survive a round trip.
            CreateMap<TransactionDto, Charge>()
                .ForMember(charge => charge.Amount, expression => expression.MapFrom(dto => dto.ChargeAmount))
                .ForMember(charge => charge.Currency, expression => expression.MapFrom(dto => dto.ChargeCurrency))
                .ForMember(charge => charge.Type, expression => expression.MapFrom(dto => dto.ChargeCredit ? Charge.ChargeType.Credit : Charge.ChargeType.Debit));

            CreateMap<ProviderTransaction, TransactionDto>()
                .ForMember(dto => dto.ProviderMessage, expression => expression.MapFrom(transaction => transaction.Message))
                .ForMember(dto => dto.ProviderReference, expression => expression.MapFrom(transaction => transaction.Reference))
                .ForMember(dto => dto.ProviderData, expression => expression.MapFrom(transaction => transaction.Data))
                .ForMember(dto => dto.ProviderSuccess, expression => expression.MapFrom(transaction => transaction.Success))
                .ForMember(dto => dto.ProviderResponseCode, expression => expression.MapFrom(transaction => transaction.ResponseCode))
                .ForMember(dto => dto.ProviderTimestamp, expression => expression.MapFrom(transaction => transaction.Timestamp));

            CreateMap<TransactionDto, ProviderTransaction>()
                .ForMember(transaction => transaction.Message, expression => expression.MapFrom(dto => dto.ProviderMessage))
                .ForMember(transaction => transaction.Reference, expression => expression.MapFrom(dto => dto.ProviderReference))
                .ForMember(transaction => transaction.Data, expression => expression.MapFrom(dto => dto.ProviderData))
                .ForMember(transaction => transaction.Success, expression => expression.MapFrom(dto => dto.ProviderSuccess))
                .ForMember(transaction => transaction.ResponseCode, expression => expression.MapFrom(dto => dto.ProviderResponseCode))
                .ForMember(transaction => transaction.Timestamp, expression => expression.MapFrom(dto => dto.ProviderTimestamp));

            CreateMap<TransactionSource, TransactionDto>()
                .ForMember(dto => dto.SourceUser, expression => expression.MapFrom(source => source.UserId))
                .ForMember(dto => dto.SourcePageId, expression => expression.MapFrom(source => source.PageId));

            CreateMap<TransactionDto, TransactionSource>()
                .ForMember(transaction => transaction.UserId, expression => expression.MapFrom(dto => dto.SourceUser))
                .ForMember(transaction => transaction.PageId, expression => expression.MapFrom(dto => dto.SourcePageId));
        }

        /// <summary>
        /// A null string gives null metadata, so an empty column maps to a null collection instead
        /// of failing.
        /// </summary>
        private IMetadataCollection? deserialiseMetadata(string? s)
        {
            if (s == null)
            {
                return null;
            }

            using var stream = new MemoryStream();
            using var writer = new StreamWriter(stream);

            writer.Write(s);
            // Flushing pushes the buffered text into the stream, and resetting Position to 0 lets
            // the reader start at the beginning. Without both steps the reader would see an empty
            // or partial stream.
            writer.Flush();
            stream.Position = 0;

            var metadata = _metadataConverter.Read(stream);

            return metadata;
        }

        private string? serialiseMetadata(IMetadataCollection? metadata)
        {
            if (metadata == null)
            {
                return null;
            }

            using var stream = new MemoryStream();

            _metadataConverter.Write(metadata, stream);

            // Write leaves the position at the end of the data, so it must be rewound before
            // ReadToEnd can return the serialised text.
            stream.Position = 0;

            using (var reader = new StreamReader(stream))
            {
                var result = reader.ReadToEnd();
                return result;
            }
        }
    }
}
