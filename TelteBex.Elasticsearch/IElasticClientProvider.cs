/*
 * Exposes the shared ElasticClient that SearchEngine sends every request through.
 */
using Nest;

namespace TelteBex.Elasticsearch
{
    public interface IElasticClientProvider
    {
        ElasticClient Client { get; }
    }
}
