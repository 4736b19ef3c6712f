/*
 * Reads terms from one term set of a SharePoint term store through the client object model. Create
 * queues loads of the session, term store and term set, fetches them in one round trip, then
 * builds the client. Each query method queues work on the shared ClientContext and calls
 * ExecuteQuery. The listing methods return SPTerm models without deprecated terms, while the
 * single-term lookups return raw Term objects. Disposing the client disposes the ClientContext it
 * was given.
 */
using PriraTor.Connectors.SharePoint.Library.Taxonomy;
using Microsoft.Extensions.Logging;
using Microsoft.SharePoint.Client;
using Microsoft.SharePoint.Client.Taxonomy;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.SharePoint.Library
{
    public class TaxonomyClient : IDisposable
    {
        private const string INVALID_CHARS_REGEX = @"[;""<>|&\t]";
        private bool _isDisposed = false;

        private ILogger Logger { get; }

        private ClientContext Context { get; }

        private TaxonomySession Session { get; }

        private TermStore TermStore { get; }

        private TermSet TermSet { get; }

        private TaxonomyClient(ILogger logger, ClientContext context, TaxonomySession session, TermStore term_store, TermSet term_set)
        {
            Logger = logger;
            Context = context;
            Session = TaxonomySession.GetTaxonomySession(context);
            TermStore = term_store;
            TermSet = term_set;
        }

        /// <summary>
        /// GetById, GetTermSet and Load only queue requests; nothing is fetched until ExecuteQuery
        /// runs all three together.
        /// </summary>
        internal static TaxonomyClient Create(ILogger logger, ClientContext context, Guid term_store_id, Guid term_set_id)
        {
            logger.LogInformation($"Getting TaxonomySession");
            var session = TaxonomySession.GetTaxonomySession(context);
            logger.LogInformation($"Getting TermStore: {term_store_id}");
            var term_store = session.TermStores.GetById(term_store_id);
            logger.LogInformation($"Getting TermSet: {term_set_id}");
            var term_set = term_store.GetTermSet(term_set_id);

            context.Load(session);
            context.Load(term_store);
            context.Load(term_set);
            context.ExecuteQuery();

            return new TaxonomyClient(logger, context, session, term_store, term_set);
        }

        public IEnumerable<SPTerm> GetRootTerms()
        {
            Logger.LogInformation($"Getting root terms from term set: TermStoreId={TermSet.Id}");

            return QueryTermCollection(TermSet.Terms);
        }

        public IEnumerable<SPTerm> GetChildTerms(Guid term_id)
        {
            Logger.LogInformation($"Getting child terms from term: TermId={term_id}");

            // GetTerm only queues the lookup; the parent and its children are fetched by the
            // single ExecuteQuery inside QueryTermCollection.
            var parent_term = TermSet.GetTerm(term_id);

            return QueryTermCollection(parent_term.Terms);
        }
        
        internal Term GetTermByLabelAndId(string term_label_and_id)
        {
            Logger.LogInformation($"Getting term by label and id: " + term_label_and_id);

            // The id is whatever follows the last '|'. For "Sales|<guid>" only the Guid is parsed
            // and the label is ignored. With no '|', LastIndexOf gives -1, so the whole string is
            // parsed. Guid.Parse throws on text that is not a Guid.
            var id_start = term_label_and_id.LastIndexOf('|') + 1;
            var term_id = Guid.Parse(term_label_and_id.Substring(id_start));
            var result = TermSet.GetTerm(term_id);
            Context.Load(result);
            Context.ExecuteQuery();

            if(result == null)
            {
                throw new Exception($"Unable to load term: {term_label_and_id}");
            }

            Logger.LogInformation($"Found term: " + result.PathOfTerm);
            return result;
        }

        internal Term GetTermByLabel(string term_label)
        {
            Logger.LogInformation($"Getting term by label: " + term_label);

            // Exact match on any label of the term, default or not, keeping one result and leaving
            // out terms unavailable for tagging.
            var labelMatchInformation = new LabelMatchInformation(Context)
            {
                TermLabel = term_label,
                DefaultLabelOnly = false,
                StringMatchOption = StringMatchOption.ExactMatch,
                ResultCollectionSize = 1,
                TrimUnavailable = true
            };

            var result = TermSet.GetTerms(labelMatchInformation);
            Context.Load(result);
            Context.ExecuteQuery();

            // No match throws. With ResultCollectionSize 1, First is the only result.
            if (result.Any())
            {
                Logger.LogInformation($"Found term: " + result.First().PathOfTerm);
                return result.First();
            }
            else
            {
                throw new Exception("Unable to load term: " + term_label);
            }
        }

        /// <summary>
        /// The terms of the term set that have a label starting with the text (at most 100), with their labels and
        /// paths. (Written for the build: the terms dialog's search calls it.)
        /// </summary>
        public IEnumerable<SPTerm> SearchForTermsByLabel(string term_label)
        {
            Logger.LogInformation($"Searching for terms by label: " + term_label);

            // Prefix match over all labels, capped at 100 results, leaving out terms unavailable
            // for tagging.
            var label_match_information = new LabelMatchInformation(Context)
            {
                TermLabel = term_label,
                DefaultLabelOnly = false,
                StringMatchOption = StringMatchOption.StartsWith,
                ResultCollectionSize = 100,
                TrimUnavailable = true
            };

            return QueryTermCollection(TermSet.GetTerms(label_match_information));
        }

        private IEnumerable<SPTerm> QueryTermCollection(TermCollection collection)
        {
            // The Where filter is part of the queued query. IncludeWithDefaultProperties also
            // loads Labels and PathOfTerm, which the SPTerm constructor copies.
            var query = Context.LoadQuery(collection.Where(term => !term.IsDeprecated).IncludeWithDefaultProperties(term => term.Labels, term => term.PathOfTerm));

            // Session was obtained from Context, so this executes the query just queued.
            Session.Context.ExecuteQuery();

            return ConvertTermsToModels(query);
        }

        private IEnumerable<SPTerm> ConvertTermsToModels(IEnumerable<Term> collection)
        {
            // ToArray builds the models now, so callers get a fixed array. Each model gets this
            // client's term set id.
            return collection.Select(term =>
            new SPTerm(term,TermSet.Id)).ToArray()
            ;
        }

        /// <summary>
        /// Only the first call does work. When disposing is false the context is left alone.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    Context.Dispose();
                }

                _isDisposed = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
        }
    }
}
