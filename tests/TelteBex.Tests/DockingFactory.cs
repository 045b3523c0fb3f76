using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using MySqlConnector;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TelteBex.Tests
{
    /// <summary>
    /// One running program for every test that needs it (its hosted services share one Quartz scheduler).
    /// </summary>
    [CollectionDefinition("docking")]
    public class DockingCollection : ICollectionFixture<DockingFactory>
    {
    }

    /// <summary>
    /// The program as it starts, on the local MariaDB that stubs/setup.sh prepares.
    /// </summary>
    public class DockingFactory : WebApplicationFactory<Program>
    {
        public const string ConnectionString = "Server=127.0.0.1;Port=3306;Database=edoc2v5;User ID=docking;Password=docking;";

        /// <summary>
        /// The hosted services' loops wait up to a minute: the test run does not wait for them at its end.
        /// </summary>
        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            builder.ConfigureServices(services => services.Configure<HostOptions>(options => options.ShutdownTimeout = TimeSpan.FromSeconds(1)));
        }

        /// <summary>
        /// Runs SQL of the test's own against edoc2v5; parameters are @p0, @p1 …
        /// </summary>
        public static async Task SqlAsync(string sql, params object[] values)
        {
            await using var connection = new MySqlConnection(ConnectionString);
            await connection.OpenAsync();
            await using var command = new MySqlCommand(sql, connection);
            for (var i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, values[i]);
            }

            await command.ExecuteNonQueryAsync();
        }
    }
}
