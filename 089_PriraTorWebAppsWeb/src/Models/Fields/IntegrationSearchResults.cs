/*
 * Maps an integration search response into web models. Each search node becomes an
 * IntegrationSearchResult, with its properties as key/value pairs, and the response's display
 * properties become IntegrationDisplayProperty items. One static AutoMapper instance, built on
 * first use, serves every conversion.
 */
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Web.Models.Fields
{
    /// <summary>
    /// One search hit, with its own container and child flags and its parent's id and name.
    /// </summary>
    public class IntegrationSearchResult
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public bool? IsContainer { get; set; }

        public bool? HasChildren { get; set; }

        public string ParentId { get; set; }

        public string ParentName { get; set; }

        public IEnumerable<KeyValuePair<string, string>> Properties { get; set; }
    }

    public class IntegrationSearchResults
    {
        private static readonly IMapper Mapper = createMapper();

        private static IMapper createMapper()
        {
            var config = new MapperConfiguration(cfg =>
            {
                // Properties is copied into a list when each node is mapped.
                cfg.CreateMap<SearchNode, IntegrationSearchResult>()
                    .ForMember(dest => dest.Properties, opt => opt.MapFrom(src => src.Properties.ToList()));
                // This mapping feeds DisplayProperties in the constructor below.
                cfg.CreateMap<NodeProperty, IntegrationDisplayProperty>();
            });

            return config.CreateMapper();
        }

        /// <summary>
        /// results must not be null; both lists are mapped straight away, so the object is complete
        /// once constructed.
        /// </summary>
        internal IntegrationSearchResults(SearchResponse results)
        {
            Data = Mapper.Map<IEnumerable<IntegrationSearchResult>>(results.Results);
            DisplayProperties = Mapper.Map<IEnumerable<IntegrationDisplayProperty>>(results.DisplayProperties);
        }

        public IEnumerable<IntegrationDisplayProperty> DisplayProperties { get; private set; }

        public IEnumerable<IntegrationSearchResult> Data { get; private set; }
    }
}
