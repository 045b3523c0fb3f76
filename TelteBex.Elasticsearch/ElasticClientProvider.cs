/*
 * Lazily builds one NEST ElasticClient from the configured URIs and hands it out through Client.
 * The first read connects under a lock, and later reads return the cached instance. The debug text
 * of every response is written to the logger at debug level.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Nest;
using System.Linq;

namespace TelteBex.Elasticsearch
{
    public class ElasticClientOption
    {
        public string[] Uris { get; set; }
    }

    public class ElasticClientProvider : IElasticClientProvider, Furion.DependencyInjection.ISingleton, Furion.DependencyInjection.IPrivateDependency
    {
        private readonly ILogger<ElasticClientOption> _logger;
        private readonly ElasticClientOption _option;
        private ElasticClient _client;

        private readonly object _mutex = new object();

        public ElasticClientProvider(ILogger<ElasticClientOption> logger, IOptions<ElasticClientOption> option)
        {
            this._logger = logger;
            this._option = option.Value;
        }

        /// <summary>
        /// Reads the field without a lock on the fast path. Connect checks again inside the lock,
        /// so callers racing on the first read still share one client.
        /// </summary>
        public ElasticClient Client => this._client ?? this.Connect();

        private ElasticClient Connect()
        {
            if (this._client == null)
            {
                lock (this._mutex)
                {
                    if (this._client == null)
                    {
                        // Only the first URI is used. An empty or null Uris array makes First
                        // throw, and then no client is cached.
                        var connectionSetting = new ConnectionSettings(new System.Uri(this._option.Uris.First()));

                        connectionSetting.EnableDebugMode(response =>
                        {
                            this._logger.LogDebug(response.DebugInformation);
                        });

                        this._client = new ElasticClient(connectionSetting);
                    }
                }
            }

            return this._client;
        }
    }
}
