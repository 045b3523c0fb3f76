/*
 * Writes one operation-log document to the search index by handing it straight to the injected
 * search engine and returning that engine's boolean result; the transient registration gives each
 * resolution a new instance.
 */
using Furion.DependencyInjection;
using TelteBex.Core.SearchCore.Index;
using TelteBex.Elasticsearch;
using System;
using System.Threading.Tasks;

namespace TelteBex.Core.SearchCore
{
    /// <summary>
    /// 操作日志搜索引擎
    /// </summary>
    public class OrganizationOperateLogService : ITransient
    {
        private readonly ISearchEngine _searchEngine;

        public OrganizationOperateLogService(
            ISearchEngine searchEngine)
        {
            _searchEngine = searchEngine;
        }
        /// <summary>
        /// 记录操作日志
        /// </summary>
        /// <param name="organizationLogIndex"></param>
        /// <returns></returns>
        public async Task<bool> CreateOperateLog(Orglog organizationLogIndex)
        {
            return await _searchEngine.CreateDocAsync(organizationLogIndex);
        }
    }
}
