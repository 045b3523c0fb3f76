/*
 * Implements ISearchEngine on the client from IElasticClientProvider. Each call first looks up the
 * EntityIndexMetadataAttribute of the entity type, cached per type, and sends the request to its
 * Alias. Write and delete calls log the response debug text on failure and return only IsValid.
 * Search and aggregation hand back the raw response for the caller to check.
 */
using TelteBex.Extensions;
using Microsoft.Extensions.Logging;
using Nest;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TelteBex.Elasticsearch
{
    /// <summary>
    /// 搜索引擎实现
    /// </summary>
    public class SearchEngine : ISearchEngine, Furion.DependencyInjection.ISingleton, Furion.DependencyInjection.IPrivateDependency
    {
        private readonly ILogger<SearchEngine> _logger;
        private readonly IElasticClientProvider _provider;

        /// <summary>
        /// Per-type cache of the metadata attribute, so reflection runs once for each entity type.
        /// </summary>
        private readonly ConcurrentDictionary<Type, EntityIndexMetadataAttribute> _metadataDicts =
            new ConcurrentDictionary<Type, EntityIndexMetadataAttribute>();

        public SearchEngine(ILogger<SearchEngine> logger, IElasticClientProvider elasticClientProvider)
        {
            this._logger = logger;
            this._provider = elasticClientProvider;
        }

        private EntityIndexMetadataAttribute GetMetadata<T>() where T : EntityIndex
        {
            // Two threads may both miss the cache and read the attribute. TryAdd keeps the first
            // result, and the other thread returns its own lookup of the same attribute.
            if (!this._metadataDicts.TryGetValue(typeof(T), out var metadata))
            {
                metadata = typeof(T).GetAttribute<EntityIndexMetadataAttribute>();

                if (metadata.IsNull())
                {
                    // A missing attribute throws here, and only CreateDocAsync catches it. In the
                    // non-async SearchAsync and AggregateAsync the exception is thrown at the call
                    // itself rather than through the task.
                    throw new Exception($"类型 {typeof(T)} 未设置 EntityIndexMetadataAttribute");
                }

                this._metadataDicts.TryAdd(typeof(T), metadata);
            }

            return metadata;
        }


        public async Task<bool> CreateIndexIfNotExistsAsync<T>(string indexSuffix) where T : EntityIndex
        {
            var metadata = this.GetMetadata<T>();

            // Example: Alias orders with suffix 2 creates index orders_2 carrying alias orders.
            // With no suffix the index itself is named orders and no alias is added, since an
            // index and its alias cannot share a name.
            var indexName = indexSuffix.IsNotNull() ? $"{metadata.Alias}_{indexSuffix}" : metadata.Alias;

            var existsResponse = await this._provider.Client.Indices.ExistsAsync(indexName);

            // An existing index returns true without its settings or mapping being checked.
            if (existsResponse.Exists)
            {
                return true;
            }

            var indexstate = new Nest.IndexState
            {
                Settings = new Nest.IndexSettings()
                {
                    NumberOfReplicas = 1,
                    NumberOfShards = 1
                }
            };

            // Fields are mapped from the attributes on T through AutoMap, with one shard and one
            // replica.
            var response = await this._provider.Client.Indices.CreateAsync(indexName, createIndexDescriptor =>
                createIndexDescriptor
                    .Aliases(aliasDescriptor => indexName == metadata.Alias ? aliasDescriptor : aliasDescriptor.Alias(metadata.Alias))
                    .InitializeUsing(indexstate)
                    .Map<T>(typeMappingDescriptor => typeMappingDescriptor.AutoMap())
            );

            if (!response.IsValid)
            {
                this._logger.LogError("debug information: " + response.DebugInformation);
            }

            return response.IsValid;
        }

        public async Task<bool> IndexDocAsync<T>(T doc) where T : EntityIndex
        {
            var metadata = this.GetMetadata<T>();

            // Index replaces any document with the same id, whereas the create call in
            // CreateDocAsync fails when that id already exists.
            var response = await this._provider.Client
                .IndexAsync(doc, descriptor => descriptor.Index(metadata.Alias));

            if (!response.IsValid)
            {
                this._logger.LogError("debug information: " + response.DebugInformation);
            }

            return response.IsValid;
        }


        public async Task<bool> CreateDocAsync<T>(T doc) where T : EntityIndex
        {
            // Unlike the other writes, any exception, including a missing metadata attribute, is
            // logged and reported as false.
            try
            {
                var metadata = this.GetMetadata<T>();

                var response = await this._provider.Client.CreateAsync<T>(doc, descriptor => descriptor.Index(metadata.Alias));

                if (!response.IsValid)
                {
                    this._logger.LogError("debug information: " + response.DebugInformation);
                }

                return response.IsValid;
            }
            catch (System.Exception ex)
            {
                this._logger.LogError($"CreateDocAsyncError:{ex}");
                return false;
            }
        }

        public async Task<bool> DeleteDocAsync<T>(Func<QueryContainerDescriptor<T>, QueryContainer> querySelector)
            where T : EntityIndex
        {
            var metadata = this.GetMetadata<T>();

            // Deletes every document in the alias that matches the query.
            var response = await this._provider.Client.DeleteByQueryAsync<T>(descriptor =>
                descriptor.Index(metadata.Alias).Query(querySelector)
            );

            if (!response.IsValid)
            {
                this._logger.LogError("debug information: " + response.DebugInformation);
            }

            return response.IsValid;
        }

        public Task<ISearchResponse<T>> SearchAsync<T>(int from, int size,
            Func<SortDescriptor<T>, IPromise<IList<ISort>>> sortSelector,
            Func<QueryContainerDescriptor<T>, QueryContainer> querySelector) where T : EntityIndex
        {
            var metadata = this.GetMetadata<T>();

            // The response is returned unchecked, so callers test IsValid, as PageResult does.
            return this._provider.Client.SearchAsync<T>(s => s
                .Index(metadata.Alias)
                .From(from)
                .Size(size)
                .Sort(sortSelector)
                .Query(querySelector)
            );
        }

        public Task<ISearchResponse<T>> AggregateAsync<T>(Func<QueryContainerDescriptor<T>, QueryContainer> querySelector,
            Func<AggregationContainerDescriptor<T>, IAggregationContainer> aggregationsSelector) where T : EntityIndex
        {
            var metadata = this.GetMetadata<T>();

            // Results are read from the Aggregations of the response; the query only narrows which
            // documents are aggregated.
            return this._provider.Client.SearchAsync<T>(s => s
                .Index(metadata.Alias)
                .Size(0) //不需要返回具体记录
                .Query(querySelector)
                .Aggregations(aggregationsSelector)
            );
        }
    }
}
