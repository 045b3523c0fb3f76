// The stand-ins' host: one ASP.NET program answering for the outside servers on this machine.
// Options: --urls (default http://127.0.0.1:80;http://127.0.0.1:9200, the Elasticsearch stand-in answers on port 9200), --db (MySQL connection string), --integration-key (the ECM's integration key),
// --cas-user (the user the CAS stand-in signs in when the login request names none).
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;

namespace StandIns
{
    public static class StandInHost
    {
        public static WebApplication Create(string[] args)
        {
            var config = new ConfigurationBuilder().AddCommandLine(args).Build();
            var app = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory }).Build();
            foreach (var url in (config["urls"] ?? "http://127.0.0.1:80;http://127.0.0.1:9200").Split(';'))
            {
                app.Urls.Add(url);
            }

            Ecm.Map(app, config["db"] ?? "Server=127.0.0.1;Port=3306;Database=edoc2v5;User ID=docking;Password=docking;",
                config["integration-key"] ?? "ecm-integration-key");
            Elasticsearch.Map(app);
            Cas.Map(app, config["cas-user"]);
            return app;
        }

        public static void Main(string[] args)
        {
            Create(args).Run();
        }
    }
}
