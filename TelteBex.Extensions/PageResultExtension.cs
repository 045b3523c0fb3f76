/*
 * Converts a PagedList into an API PageResult by copying the page number, size, total pages and
 * total rows, and mapping each item to TDest. When no mapper is given, Mapster's Adapt does the
 * mapping.
 */
using TelteBex.Api;
using Mapster;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TelteBex.Extensions
{
    public static class PageResultExtension
    {
        public static PageResult<TDest> PageResult<TSrc, TDest>(this PagedList<TSrc> page, Func<TSrc, TDest> mapper = null)
            where TSrc : new()
        {
            if (mapper == null)
            {
                mapper = (TSrc src) => src.Adapt<TDest>();
            }

            return new PageResult<TDest>()
            {
                PageNo = page.PageIndex,
                PageSize = page.PageSize,
                TotalPage = page.TotalPages,
                TotalRows = page.TotalCount,
                Rows = page.Items.Select(mapper).ToList()
            };
        }

        /// <summary>
        /// Each mapper call is awaited before the next starts, so items are mapped one at a time
        /// and rows keep the page's order.
        /// </summary>
        public static async Task<PageResult<TDest>> PageResultAsync<TSrc, TDest>(this PagedList<TSrc> page, Func<TSrc, Task<TDest>> mapper = null)
            where TSrc : new()
        {
            if (mapper == null)
            {
                mapper = (TSrc src) => Task.FromResult(src.Adapt<TDest>());
            }

            var rows = new List<TDest>();

            foreach (var item in page.Items)
            {
                rows.Add(await mapper(item));
            }

            return new PageResult<TDest>()
            {
                PageNo = page.PageIndex,
                PageSize = page.PageSize,
                TotalPage = page.TotalPages,
                TotalRows = page.TotalCount,
                Rows = rows
            };
        }
    }
}
