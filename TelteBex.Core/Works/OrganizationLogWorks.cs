/*
 * Background service that drains queued Orglog entries once a minute and writes each one through
 * OrganizationOperateLogService.
 */
using Microsoft.Extensions.Hosting;
using TelteBex.Api;
using TelteBex.Core.SearchCore;
using TelteBex.Core.SearchCore.Index;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TelteBex.Core.Works
{
    /// <summary>
    /// 组织日志
    /// </summary>
    public class OrganizationLogWorks:BackgroundService
    {
        private readonly OrganizationOperateLogService _organizationOperateLogService;
        public OrganizationLogWorks(OrganizationOperateLogService organizationOperateLogService)
        {
            _organizationOperateLogService = organizationOperateLogService;
        }
        public override async Task StartAsync(CancellationToken cancellationToken)
        {
            await base.StartAsync(cancellationToken);
        }
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            while (!stoppingToken.IsCancellationRequested)
            {
                
               // Each entry is awaited before the next is read, and the queue is emptied before
               // the 60-second sleep. An entry queued just after a drain therefore waits up to a
               // minute.
               while (ConcurrentQueueHelper<Orglog>.ReadConcurrentQueue(out Orglog orglog))
                {
                    await _organizationOperateLogService.CreateOperateLog(orglog);
                }
                await Task.Delay(1000 * 60);
            }
        }
    }
}
