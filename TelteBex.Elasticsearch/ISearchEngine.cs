/*
 * Declares the index, write, delete, search and aggregation calls that SearchEngine implements;
 * each resolves its target index from the metadata attribute of the entity type.
 */
using Nest;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelteBex.Elasticsearch
{
    public interface ISearchEngine
    {
        /// <summary>
        /// Calls through this interface get null as the default suffix. The SearchEngine class
        /// declares no default, so calls made on it directly must pass one.
        /// </summary>
        Task<bool> CreateIndexIfNotExistsAsync<T>(string indexSuffix = null) where T : EntityIndex;

        Task<bool> IndexDocAsync<T>(T doc) where T : EntityIndex;

        Task<bool> CreateDocAsync<T>(T doc) where T : EntityIndex;

        Task<bool> DeleteDocAsync<T>(Func<QueryContainerDescriptor<T>, QueryContainer> querySelector) where T : EntityIndex;

        Task<ISearchResponse<T>> SearchAsync<T>(int from, int size, Func<SortDescriptor<T>, IPromise<IList<ISort>>> sortSelector,
            Func<QueryContainerDescriptor<T>, QueryContainer> querySelector) where T : EntityIndex;

        Task<ISearchResponse<T>> AggregateAsync<T>(Func<QueryContainerDescriptor<T>, QueryContainer> querySelector,
            Func<AggregationContainerDescriptor<T>, IAggregationContainer> aggregationsSelector) where T : EntityIndex;
    }
}
