/*
 * Turns an integration client's node and child responses into the web model that the browser
 * receives. One AutoMapper instance is built once per type and kept in a static field.
 * FromIntegrationClient is the only way to get an instance, because the constructor is private.
 */
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Web.Models.Fields
{
    public class IntegrationBrowseResults
    {
        /// <summary>
        /// Built once when the type is first used and shared by every call; because it is static,
        /// the mapping setup must not depend on per-request state.
        /// </summary>
        private static readonly IMapper _mapper = CreateMapper();

        private IntegrationBrowseResults()
        { }

        private static IMapper CreateMapper()
        {
            var config = new MapperConfiguration(cfg =>
            {
                // The node's Properties are copied into a list, so the result no longer depends on
                // the source sequence.
                cfg.CreateMap<BrowseNode, ResponseBrowseNode>()
                    .ForMember(dest => dest.Properties, opt => opt.MapFrom(src => src.Properties.ToList()));
                cfg.CreateMap<NodeProperty, IntegrationDisplayProperty>();
            });

            return config.CreateMapper();
        }

        /// <summary>
        /// nodeDetails must not be null, because its Node is read without a check. nodeChildren may
        /// be null: the null-conditional operators then hand null to the mapper rather than
        /// throwing.
        /// </summary>
        internal static IntegrationBrowseResults FromIntegrationClient(GetNodeResponse nodeDetails, GetNodeChildrenResponse nodeChildren)
        {
            var results = new IntegrationBrowseResults
            {
                Node = _mapper.Map<ResponseBrowseNode>(nodeDetails.Node)
            };
            results.DisplayProperties = _mapper.Map<IEnumerable<IntegrationDisplayProperty>>(nodeChildren?.DisplayProperties);
            // Null entries in the child list are dropped before mapping, so the mapper never
            // receives a null child node.
            results.Children = _mapper.Map<IEnumerable<ResponseBrowseNode>>(nodeChildren?.Children?.Where(y => y != null));
            return results;
        }

        public ResponseBrowseNode Node { get; private set; }

        public IEnumerable<IntegrationDisplayProperty> DisplayProperties { get; private set; }

        public IEnumerable<ResponseBrowseNode> Children { get; private set; }
    }
}
