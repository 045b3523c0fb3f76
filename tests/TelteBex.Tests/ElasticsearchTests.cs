using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Nest;
using TelteBex.Api;
using TelteBex.Core.SearchCore;
using TelteBex.Core.SearchCore.Index;
using TelteBex.Core.Works;
using TelteBex.Elasticsearch;
using Xunit;

namespace TelteBex.Tests
{
    /// <summary>
    /// The TelteBex.Elasticsearch search library and the org operation log, against the Elasticsearch stand-in.
    /// </summary>
    [Collection("docking")]
    public class ElasticsearchTests : IAsyncLifetime
    {
        private readonly DockingFactory _factory;
        private readonly string _run = Guid.NewGuid().ToString("N").Substring(0, 8);

        public ElasticsearchTests(DockingFactory factory)
        {
            _factory = factory;
        }

        public Task InitializeAsync() => StandInServer.StartAsync();

        public Task DisposeAsync() => Task.CompletedTask;

        private ISearchEngine Engine => _factory.Services.GetRequiredService<ISearchEngine>();

        private Orglog Log(int n, long type) => new Orglog
        {
            Id = _run + n,
            Account = _run,
            OperationType = type,
            OperationContent = "content" + type,
            OperatorName = n % 2 == 0 ? "张三 admin" : "李四",
            OperationTime = $"2026-12-0{n} 10:00:00"
        };

        [Fact]
        public async Task TheIndexIsCreatedAndTheQueuedLogIsWrittenByTheWorks()
        {
            Assert.True(await Engine.CreateIndexIfNotExistsAsync<Orglog>());

            ConcurrentQueueHelper<Orglog>.Append(Log(1, 7));
            var works = new OrganizationLogWorks(_factory.Services.GetRequiredService<OrganizationOperateLogService>());
            using var stop = new CancellationTokenSource();
            await works.StartAsync(stop.Token);
            var watch = Stopwatch.StartNew();
            ISearchResponse<Orglog> found;
            do
            {
                await Task.Delay(100);
                found = await Engine.SearchAsync<Orglog>(0, 10, s => s, q => q.Term(t => t.Field(f => f.Account).Value(_run)));
            }
            while (found.Total == 0 && watch.Elapsed < TimeSpan.FromSeconds(10));

            stop.Cancel();
            await works.StopAsync(new CancellationToken(true));
            Assert.Equal(new[] { _run + "1" }, found.Documents.Select(d => d.Id));
        }

        [Fact]
        public async Task DocumentsAreSearchedSortedPagedAggregatedAndDeletedByQuery()
        {
            Assert.True(await Engine.CreateIndexIfNotExistsAsync<Orglog>());
            for (var n = 1; n <= 5; n++)
            {
                Assert.True(n == 5 ? await Engine.IndexDocAsync(Log(n, n % 2)) : await Engine.CreateDocAsync(Log(n, n % 2)));
            }

            Assert.False(await Engine.CreateDocAsync(Log(1, 1)));

            QueryContainer Query(QueryContainerDescriptor<Orglog> q) => QueryBuilder<Orglog>.Create(q)
                .Must(m => m.Term(t => t.Field(f => f.Account).Value(_run)))
                .Must(m => m.Range(r => r.Field(f => f.OperationType).GreaterThanOrEquals(0)))
                .MustNot(m => m.Match(t => t.Field(f => f.OperatorName).Query("admin")))
                .Build();

            var page = await Engine.SearchAsync<Orglog>(1, 1, s => s.Descending(f => f.OperationTime), Query);
            var result = page.PageResult<Orglog, string>(new PageInputBase { PageNo = 2, PageSize = 1 }, log => log.Id);
            Assert.Equal((3, 3, 2), (result.TotalRows, result.TotalPage, result.PageNo));
            Assert.Equal(new[] { _run + "3" }, result.Rows);

            var shouldWithinMust = await Engine.SearchAsync<Orglog>(0, 10, s => s, q => QueryBuilder<Orglog>.Create(q)
                .Must(m => m.Term(t => t.Field(f => f.Account).Value(_run)))
                .Should(m => m.Term(t => t.Field(f => f.OperationType).Value(1)))
                .Build());
            Assert.Equal(3, shouldWithinMust.Total);

            var aggregated = await Engine.AggregateAsync<Orglog>(q => q.Term(t => t.Field(f => f.Account).Value(_run)),
                a => a.Terms("contents", t => t.Field(f => f.OperationContent)));
            Assert.Equal(new[] { ("content1", 3L), ("content0", 2L) }, aggregated.Aggregations.Terms("contents").Buckets.Select(b => (b.Key, b.DocCount ?? 0)));

            Assert.True(await Engine.DeleteDocAsync<Orglog>(q => q.Term(t => t.Field(f => f.Account).Value(_run)) && q.Term(t => t.Field(f => f.OperationType).Value(0))));
            var left = await Engine.SearchAsync<Orglog>(0, 10, s => s.Ascending(f => f.OperationTime), q => q.Term(t => t.Field(f => f.Account).Value(_run)));
            Assert.Equal(new[] { _run + "1", _run + "3", _run + "5" }, left.Documents.Select(d => d.Id));
        }
    }
}
