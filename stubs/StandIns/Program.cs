// The stand-ins' host: one ASP.NET program answering for the outside servers on this machine.
// Options: --urls (default http://127.0.0.1:80;http://127.0.0.1:9200, the Elasticsearch stand-in answers on port 9200), --db (MySQL connection string), --integration-key (the ECM's integration key), --util-token (the ECM's system util token),
// --cas-user (the user the CAS stand-in signs in when the login request names none), --org (the org JSON file of the
// third-party stand-ins, see ThirdOrg.cs), --cert-dir (certificate of https://127.0.0.1:443, made by stubs/setup.sh).
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;

namespace StandIns
{
    public static class StandInHost
    {
        public static WebApplication Create(string[] args)
        {
            var config = new ConfigurationBuilder().AddCommandLine(args).Build();
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            var certDir = config["cert-dir"] ?? "/etc/teltebex-standins";
            var https = File.Exists(Path.Combine(certDir, "server.crt"));
            if (https)
            {
                builder.WebHost.ConfigureKestrel(kestrel => kestrel.ConfigureHttpsDefaults(options =>
                    options.ServerCertificate = X509Certificate2.CreateFromPemFile(Path.Combine(certDir, "server.crt"), Path.Combine(certDir, "server.key"))));
            }

            var app = builder.Build();
            foreach (var url in (config["urls"] ?? "http://127.0.0.1:80;http://127.0.0.1:9200" + (https ? ";https://127.0.0.1:443" : "")).Split(';'))
            {
                app.Urls.Add(url);
            }

            ThirdOrg.File = config["org"];

            var sql = new Sql(config["db"] ?? "Server=127.0.0.1;Port=3306;Database=edoc2v5;User ID=docking;Password=docking;");
            Ecm.Map(app, sql, config["integration-key"] ?? "ecm-integration-key");
            EcmThirdParty.Map(app, sql, config["util-token"] ?? "ecm-util-token");
            EcmTeams.Map(app, sql);
            EcmFiles.Map(app, sql);
            Elasticsearch.Map(app);
            Cas.Map(app, config["cas-user"]);
            DingTalk.Map(app);
            Feishu.Map(app);
            WeChatWork.Map(app);
            Seeyon.Map(app);
            Landray.Map(app);
            Uums.Map(app);
            Fanwei.Map(app);
            OaTasks.Map(app);
            return app;
        }

        public static void Main(string[] args)
        {
            Create(args).Run();
        }
    }
}
