using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.Mvc.Testing;
using MySqlConnector;
using TelteBex.Core;
using TelteBex.Entity;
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
    /// A test class on the running program: the stand-ins are started and the ECM prepared before each test.
    /// </summary>
    public abstract class DockingTests : IAsyncLifetime
    {
        protected readonly DockingFactory _factory;
        protected readonly HttpClient _client;

        protected DockingTests(DockingFactory factory)
        {
            _factory = factory;
            _client = factory.CreateClient();
        }

        public virtual async Task InitializeAsync()
        {
            await StandInServer.StartAsync();
            await _factory.EnsureEcmAsync();
        }

        public Task DisposeAsync() => Task.CompletedTask;
    }

    /// <summary>
    /// The sync messages the program logs, as the messages they were (an error-level entry is an error message).
    /// </summary>
    public sealed class ProgramLog : ILoggerProvider, ILogger
    {
        public static readonly ConcurrentQueue<SyncMessageInfo> Messages = new ConcurrentQueue<SyncMessageInfo>();

        public ILogger CreateLogger(string categoryName) => this;

        public IDisposable BeginScope<TState>(TState state) => null;

        public bool IsEnabled(LogLevel logLevel) => true;

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            if (state is IReadOnlyList<KeyValuePair<string, object>> values && values.Any(v => v.Key == "SyncName"))
            {
                var value = values.ToDictionary(v => v.Key, v => v.Value?.ToString());
                Messages.Enqueue(new SyncMessageInfo { SyncName = value["SyncName"], Message = value["Message"], IsError = logLevel == LogLevel.Error });
            }
        }

        public void Dispose()
        {
        }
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
            builder.ConfigureLogging(logging => logging.AddProvider(new ProgramLog()));
        }

        /// <summary>
        /// Runs SQL of the test's own against edoc2v5; parameters are @p0, @p1 …
        /// </summary>
        public static Task SqlAsync(string sql, params object[] values) => SqlOnAsync(ConnectionString, sql, values);

        /// <summary>
        /// Runs SQL of the test's own against the database of the connection string.
        /// </summary>
        public static async Task SqlOnAsync(string connectionString, string sql, params object[] values)
        {
            await using var connection = new MySqlConnection(connectionString);
            await connection.OpenAsync();
            await using var command = new MySqlCommand(sql, connection);
            for (var i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, values[i]);
            }

            await command.ExecuteNonQueryAsync();
        }

        /// <summary>
        /// The first column of the rows the SQL selects, as text, in ordinal order.
        /// </summary>
        public static async Task<List<string>> RowsAsync(string sql, params object[] values)
        {
            await using var connection = new MySqlConnection(ConnectionString);
            await connection.OpenAsync();
            await using var command = new MySqlCommand(sql, connection);
            for (var i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, values[i]);
            }

            var list = new List<string>();
            await using var reader = await command.ExecuteReaderAsync();
            while (await reader.ReadAsync())
            {
                list.Add(reader.IsDBNull(0) ? null : reader.GetValue(0).ToString());
            }

            list.Sort(StringComparer.Ordinal);
            return list;
        }

        /// <summary>
        /// The ECM login strategy that the org-sync job requires (持久集成).
        /// </summary>
        public static async Task EnableIntegrationLoginAsync()
        {
            await SqlAsync("delete from docking_appsetting where config_key = @p0", OptionType.LOGINSTRATEGYKEY);
            await SqlAsync("insert into docking_appsetting values (@p0, '{\"EnableValidateInteg\":true}', now())", OptionType.LOGINSTRATEGYKEY);
        }

        /// <summary>
        /// A top department, the operator account and the SDK setting, as an ECM admin would have them.
        /// </summary>
        public async Task EnsureEcmAsync()
        {
            await SqlAsync("insert ignore into org_department (id, code, name, master_position_id) values ('root-id', 'ROOT', '总公司', 'root-pos')");
            await SqlAsync("insert ignore into org_position (id, code, name, dept_id, position_type) values ('root-pos', 'ROOT', '总公司', 'root-id', 1)");
            await SqlAsync("insert ignore into org_user (user_id, user_account, user_name, user_maindid, user_mainpid) values ('admin-id', 'admin', '管理员', 'root-id', 'root-pos')");
            await Services.GetRequiredService<AppSettinsService>().SaveSttingAsync(OptionType.SDKORGSYNCWORKKEY,
                "{\"OperatorAccount\":\"admin\",\"IntegrationKey\":\"" + StandInServer.IntegrationKey + "\",\"EcmVersions\":5150}");
        }
    }
}
