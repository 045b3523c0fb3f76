/*
 * Turns a search response into a page of mapped rows, using Mapster when no mapper is given; an
 * invalid response yields default.
 */
using TelteBex.Api;
using Nest;
using System.Linq;

namespace TelteBex.Elasticsearch
{
    public static class QueryExtensions
    {
        public static PageResult<TDest> PageResult<TSrc, TDest>(
            this ISearchResponse<TSrc> @this, PageInputBase input, System.Func<TSrc, TDest> mapper = null) where TSrc : class, new()
        {
            if (!@this.IsValid)
            {
                return default;
            }

            if (mapper == null)
            {
                mapper = src => Mapster.TypeAdapter.Adapt<TDest>(src);
            }

            // TotalPage rounds up: 25 hits at page size 10 gives 2 + 1 = 3, and 20 hits gives 2. A
            // page size of zero throws on division, and Total is narrowed to int.
            return new PageResult<TDest>
            {
                PageSize = input.PageSize,
                PageNo = input.PageNo,
                TotalPage = (int)(@this.Total % input.PageSize == 0 ? @this.Total / input.PageSize : @this.Total / input.PageSize + 1),
                TotalRows = (int)@this.Total,
                Rows = @this.Documents.Select(mapper).ToList()
            };
        }
    }
}
