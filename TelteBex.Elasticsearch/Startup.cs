/*
 * Binds ElasticClientOption through the options system; ElasticClientProvider takes the configured
 * Uris from it when it connects.
 */
using Microsoft.Extensions.DependencyInjection;
using System;

namespace TelteBex.Elasticsearch
{
    public static class Startup
    {
        public static IServiceCollection AddElasticSearch(this IServiceCollection services, Action<ElasticClientOption> configureOptions)
        {
            services.Configure(configureOptions);

            return services;
        }
    }
}
